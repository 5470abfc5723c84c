/*
 * PlayMaker action that maps a PopUpDialog's accept and cancel callbacks to AcceptEvent and
 * CancelEvent while the state is active. Both handlers are hooked when the state is entered and
 * unhooked on exit.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("Utils")]
public class DialogListener : FsmStateAction 
{

	[RequiredField]
	public FsmOwnerDefault theDialog;
	public FsmEvent AcceptEvent;
	public FsmEvent CancelEvent;

	public override void OnEnter()
	{
		GameObject dialog = Fsm.GetOwnerDefaultTarget(theDialog);		
		if(dialog != null)
		{
			// Both handlers are attached only when the target has a PopUpDialog; otherwise the
			// state receives neither event.
			PopUpDialog ui = dialog.GetComponent<PopUpDialog>();
			if(ui != null)
			{
				ui.OnAccept += Accept;
				ui.OnCancel += Cancel;
			}
		}
	}

	public override void OnExit()
	{
		GameObject dialog = Fsm.GetOwnerDefaultTarget(theDialog);		
		if(dialog != null)
		{
			PopUpDialog ui = dialog.GetComponent<PopUpDialog>();
			if(ui != null)
			{
				ui.OnAccept -= Accept;
				ui.OnCancel -= Cancel;
			}
		}
	}

	void Accept ()
	{
		Fsm.Event(AcceptEvent);
	}
	void Cancel ()
	{
		Fsm.Event(CancelEvent);
	}
}
