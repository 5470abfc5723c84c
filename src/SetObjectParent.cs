using UnityEngine;
using UnityUtils;

// used to set an object's parent.
[HutongGames.PlayMaker.ActionCategory("Utils")]
public class SetObjectParent : HutongGames.PlayMaker.FsmStateAction {
	public HutongGames.PlayMaker.FsmOwnerDefault theObject;
	public HutongGames.PlayMaker.FsmOwnerDefault theParent;
	public override void OnEnter () {
		// A missing target or a self-parent leaves the hierarchy unchanged; the action finishes
		// either way.
		GameObject obj = Fsm.GetOwnerDefaultTarget(theObject);
		GameObject parent = Fsm.GetOwnerDefaultTarget(theParent);
		// do not set to self as parent
		if(obj != null && parent != null && obj != parent){
			obj.SetParent(parent.transform);
		}
		Finish();
	}
}
