/*
 * PlayMaker action that adds each non-null Elements entry to a Scroller on the owner target, first
 * cloning it when bPrefabs is set, and then finishes.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("Utils")]
public class ScrollAddElement : FsmStateAction 
{

	public FsmOwnerDefault theScroller;
	public FsmGameObject[] Elements;
	public bool bPrefabs = true;

	public override void OnEnter()
	{
		GameObject scrollerObject = Fsm.GetOwnerDefaultTarget(theScroller);		
		if(scrollerObject != null)
		{
			Scroller scroller = scrollerObject.GetComponent<Scroller>();
			if(scroller != null)
			{
				foreach(FsmGameObject e in Elements)
				{
					if(e.Value == null)
						continue;
					
					if(bPrefabs == false)
						scroller.AddElement(e.Value);
					else
					{					
						GameObject go = (GameObject)GameObject.Instantiate(e.Value);
						if(go != null)
							scroller.AddElement(go);
					}

				}
			}
		}
		
		// Finish runs even when the target or its Scroller is missing, so the state never waits on
		// this action.
		Finish();
	}

}
