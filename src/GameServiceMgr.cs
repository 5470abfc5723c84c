/*
 * Singleton that stores the highest score passed to ReportScore in PlayerPrefs, then calls
 * UploadScore; GameService always reports WILDTANGENT.
 */
using UnityEngine;

public class GameServiceMgr
{
	private GameServiceMgr(){}
	public static readonly GameServiceMgr Instance = new GameServiceMgr();	
	private string leaderboardName = string.Empty;
	static string PendingScoreKey = "pendingscore";
	
	public enum Service	{ APPLE_GAMECENTER, AMAZON_GAMECIRCLE, GOOGLE_PLAY, WILDTANGENT};
	public static Service GameService { get { return Service.WILDTANGENT;} }
	
	public void ReportScore( int score ){
		var pendingScore = PlayerPrefs.GetInt( PendingScoreKey, 0);
		// Only a higher score overwrites, e.g. stored 12 and reported 9 keeps 12; UploadScore runs
		// either way.
		if( score > pendingScore )
		{
			pendingScore = score;
			PlayerPrefs.SetInt( PendingScoreKey, pendingScore);
			PlayerPrefs.Save();
		}
		
		UploadScore();
	}
	
	public void SignIn(){

	}
	
	public void ShowLeaderboard(){
	}

	private void UploadScore(){
	}

	void InitGameService(){

	}

    public void Init( ) {
		InitGameService();
	}
}
