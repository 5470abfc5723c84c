/*
 * Keeps a static stack of enabled dialogs that all instances share. Enabling a dialog hooks its
 * accept and cancel buttons to its OnAccept and OnCancel events and moves it to the top of the
 * stack. Disabling unhooks the buttons, removes the dialog from the stack and calls BecameTop on
 * the dialog left on top.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utils;

public class PopUpDialog : MonoBehaviour {
	public tk2dUIItem btnAccept;
	public tk2dUIItem btnCancel;
	public bool DimScreenBehindMe = false;
	public bool BlockInputBehindMe = true;
	
	/// <summary>
	/// Ordered from bottom to top: the last entry is the newest enabled dialog.
	/// </summary>
	private static List<PopUpDialog> sDialogStack = new List<PopUpDialog>();
	
	public event Action OnAccept;
	public event Action OnCancel;

	// Use this for initialization
	void Start () {
		
	}
	
	void BecameTop()
    {    
	}

	// Update is called once per frame
	void Update () {
	}
	
    void BecomeTop()
    {
        // Push new delegate onto stack
        bool InStack = sDialogStack.Contains(this);
        // Removing first means a dialog enabled twice appears once, at the top, never as a
        // duplicate.
        if (InStack) sDialogStack.Remove(this);
		
		// A dialog stacked over another is placed 10 units lower on z than the current top, so
		// with three dialogs at z 0 the second sits at -10 and the third at -20.
		if(!sDialogStack.Empty() && sDialogStack.Last() != this)
		{
			Vector3 current = gameObject.transform.position;
			gameObject.transform.position = new Vector3(current.x, current.y, sDialogStack.Last().transform.position.z - 10f);
		}
		sDialogStack.Add(this);

        if (BlockInputBehindMe)
        {
        }
        if (DimScreenBehindMe) 
        {
        }
    }

    void OnEnable()
    {
		if(btnAccept != null)
			btnAccept.OnClick += Accept;
		if(btnCancel != null)
			btnCancel.OnClick += Cancel;
		BecomeTop();
    }

    void OnDisable()
    {
		if(btnAccept != null)
			btnAccept.OnClick -= Accept;
		if(btnCancel != null)
			btnCancel.OnClick -= Cancel;
		
        sDialogStack.Remove(this);
        // After the pop, the dialog now last in the list is told it is on top.
        if (sDialogStack.Count > 0) sDialogStack.Last().BecameTop();
    }
	
	void Accept()
	{
		if(OnAccept != null){
			OnAccept();
		}
	}
	
	
	void Cancel()
	{
		if(OnCancel != null){
			OnCancel();
		}
	}
}
