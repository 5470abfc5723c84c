using UnityEngine;
public class GameService : MonoBehaviour
{
	// Use this for initialization
	void Awake () {
        GameServiceMgr.Instance.Init();
	}

	void LoginToService(){
		GameServiceMgr.Instance.SignIn();
	}

	void Start()
	{
        LoginToService();
	}

	// Update is called once per frame
	void Update () {
	
	}
}
