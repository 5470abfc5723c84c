/*
 * When the state is entered, writes theText into the TextContainer on the target object, then
 * finishes at once. A missing object or component is skipped.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("Utils")]
public class SetText : HutongGames.PlayMaker.FsmStateAction {
	public HutongGames.PlayMaker.FsmOwnerDefault	theTextContainer;
	public HutongGames.PlayMaker.FsmString theText;
	public override void OnEnter () {
		GameObject text = Fsm.GetOwnerDefaultTarget(theTextContainer);
		if(text != null && text.GetComponent<TextContainer>() != null){
			text.GetComponent<TextContainer>().SetText(theText.Value);
		}
		Finish();
	}
}
