using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("Utils")]
public class OpenURL : FsmStateAction 
{

	public FsmString URL;
	public bool forceHTTP;

	public OpenURL()
	{
	}

	public override void OnEnter()
	{
		string cURL = URL.Value;
		if(forceHTTP)
		{
			if( cURL.StartsWith("http://") == false && cURL.StartsWith("https://") == false )
				cURL = "http://" + cURL;
		}

		Application.OpenURL(cURL);
		Finish();
	}
}
