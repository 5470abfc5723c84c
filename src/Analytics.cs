using UnityEngine;

/// <summary>
/// gameCount counts launches across sessions plus games started in this run.
/// </summary>
public class Analytics : MonoBehaviour {

    public static int gameCount;
    public static void NewGame()
    {
        gameCount++;
    }

	// Use this for initialization
	void Start () {
        // Each launch raises the stored count by one before any game is played.
        gameCount = PlayerPrefs.GetInt("GameCount",0) + 1;
        
        PlayerPrefs.SetInt("GameCount", gameCount);
        PlayerPrefs.Save();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
