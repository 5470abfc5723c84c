/*
 * PlayMaker action that opens the leaderboard and finishes at once.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("Birdy")]
public class ShowLeaderboard : HutongGames.PlayMaker.FsmStateAction {

	public override void OnEnter ()
	{
		GameServiceMgr.Instance.ShowLeaderboard();
		Finish();
	}

}
