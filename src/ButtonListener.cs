/*
 * PlayMaker action that turns clicks on a tk2dUIItem into SendEvent. It subscribes when the state
 * is entered and unsubscribes on exit, so clicks only count while the state is active.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("Utils")]
public class ButtonListener : FsmStateAction 
{

	[RequiredField]
	public FsmOwnerDefault theButton;
	[RequiredField]
	public FsmEvent SendEvent;
	
	public override void OnEnter()
	{
		// If the owner target or its tk2dUIItem is missing, nothing is subscribed and the state
		// gets no click event.
		GameObject button = Fsm.GetOwnerDefaultTarget(theButton);		
		if(button != null)
		{
			tk2dUIItem ui = button.GetComponent<tk2dUIItem>();
			if(ui != null)
			{
				ui.OnClick += Clicked;
			}
		}
	}

	public override void OnExit()
	{
		GameObject button = Fsm.GetOwnerDefaultTarget(theButton);		
		if(button != null)
		{
			tk2dUIItem ui = button.GetComponent<tk2dUIItem>();
			if(ui != null)
			{
				ui.OnClick -= Clicked;
			}
		}
	}

	void Clicked ()
	{
		Fsm.Event(SendEvent);
	}
}
