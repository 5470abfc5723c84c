/*
 * Sends OutEventName to the FSM called FsmName on each object that InitObjectList collects.
 * Subclasses override InitObjectList; the base version returns false, which fires FinishEvent and
 * finishes immediately. If WaitForState is empty the action ends in the same frame. Otherwise
 * OnUpdate polls every frame until each FSM found is in that state.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityUtils;

[ActionCategory("Utils")]
public class SignalFsmBase : FsmStateAction {
	public FsmString FsmName;
	public FsmString OutEventName;
	public FsmString WaitForState;
	public FsmEvent FinishEvent;
	
	protected List<GameObject> objList;

	bool	isWorking = false;
	
	public override void OnEnter () {	
		if(isWorking){
			return;
		}
		if(OutEventName.Value == null){
			Debug.LogWarning("no event specified in SignalFSM aciton!");
			return;
		}
		if(!InitObjectList()){
			// fail to init, we just finish.
			Fsm.Event(FinishEvent);
			Finish();
			return;
		}
		
		foreach(var obj in objList){
			if(obj == null){
				continue;
			}
			// A null FsmName is passed as an empty string.
			var fsm = obj.GetFSM(FsmName.Value != null ? FsmName.Value : string.Empty);
			if(fsm != null){
				fsm.SendEvent(OutEventName.Value);
			}
		}
		if(WaitForState.Value == null || WaitForState.Value.Length == 0){
			// no wait finish, just current frame.
			Fsm.Event(FinishEvent);
			Finish();
		}
	}
	
	public override void OnUpdate ()	{
		if(IsFinished()){
			isWorking = false;
			Fsm.Event(FinishEvent);
			// Finish is called here only when FinishEvent is missing or has no name.
			if(FinishEvent == null || FinishEvent.Name.Length == 0){
				Finish();
			}	
		}
	}
	
	bool IsFinished()
	{
		foreach(var obj in objList){
			if(obj == null){
				continue;
			}
			var fsm = obj.GetFSM(FsmName.Value != null ? FsmName.Value : string.Empty);
			// Objects that are null or have no matching FSM do not hold up completion, and an
			// empty list counts as finished.
			if(fsm != null && fsm.ActiveStateName != WaitForState.Value){
				return false;
			}
		}
		return true;
	}

	public virtual bool InitObjectList()
	{
		return false;
	}
}
