/*
 * PlayMaker action that instantiates a board from a prefab, pauses and initializes it, hides it,
 * and stores it in outBoard. It then fires FinishEvent every update once minTime seconds have
 * passed.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("Birdy")]
public class LoadBoard : HutongGames.PlayMaker.FsmStateAction {

	public ScrollingBoard boardPrefab;
	public HutongGames.PlayMaker.FsmGameObject outBoard;
	public HutongGames.PlayMaker.FsmEvent FinishEvent;
	public float minTime = 1.5f;
	private float timeElapsed;

	public override void OnEnter ()
	{
		timeElapsed = 0;
		ScrollingBoard newBoard = (ScrollingBoard)Object.Instantiate(boardPrefab);
		newBoard.Pause ();
		newBoard.DoInit();
		newBoard.gameObject.SetActive(false);

		outBoard.Value = newBoard.gameObject;
	}

	public override void OnUpdate ()
	{
		timeElapsed += Time.deltaTime;
		if (timeElapsed >= minTime) {
			Fsm.Event(FinishEvent);
		}
	}

}
