/*
 * PlayMaker action that raises theEvent whenever tk2dUIManager reports any press, and listens only
 * while its state is active.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("Utils")]
public class AnyInput : FsmStateAction 
{

	public FsmEvent theEvent;

	public override void OnEnter()
	{
		tk2dUIManager.Instance.OnAnyPress += OnAnyInput;
	}

	public override void OnExit()
	{
		tk2dUIManager.Instance.OnAnyPress -= OnAnyInput;
	}

	void OnAnyInput()
	{
		Fsm.Event(theEvent);
	}
}
