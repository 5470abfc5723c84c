/*
 * PlayMaker action that asks a Scroller on the target to bring Element into view, animated or not
 * according to Animate, and then finishes immediately.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("Utils")]
public class ScrollToElement : FsmStateAction 
{

	public FsmOwnerDefault Scroller;
	public FsmGameObject Element;
	public FsmBool Animate;

	public override void OnEnter()
	{
		GameObject scrollerObject = Fsm.GetOwnerDefaultTarget(Scroller);		
		if(scrollerObject != null && Element.Value != null)
		{
			Scroller scroller = scrollerObject.GetComponent<Scroller>();
			if(scroller != null)
			{
				scroller.ScrollToElement(Element.Value, Animate.Value);
			}
		}
		
		Finish();
	}

}
