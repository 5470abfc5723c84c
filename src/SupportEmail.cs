/*
 * Opens the default mail client with a mailto link built from the address, subject and body, then
 * finishes.
 */
using UnityEngine;

[HutongGames.PlayMaker.ActionCategory("Utils")]
public class SupportEmail : HutongGames.PlayMaker.FsmStateAction {

	public HutongGames.PlayMaker.FsmString emailAddress;
	public HutongGames.PlayMaker.FsmString emailTitle;
	public HutongGames.PlayMaker.FsmString emailBody;
	
	public override void OnEnter () {
		
		string escapedBodyContent = WWW.EscapeURL(emailBody.Value);
		// EscapeURL encodes spaces as '+', which a mail client would show literally, so each is
		// replaced with %20.
		escapedBodyContent = escapedBodyContent.Replace("+","%20");
		
		string escapedEmailTitle = WWW.EscapeURL(emailTitle.Value);
		escapedEmailTitle = escapedEmailTitle.Replace("+","%20");
		
		Application.OpenURL("mailto:" + emailAddress.Value + "?subject=" + escapedEmailTitle + "&body=" + escapedBodyContent);
		
		Finish();
	}
}
