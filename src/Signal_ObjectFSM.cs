/*
 * Rebuilds the object list from the non-null values in Targets on each enter and always reports
 * success.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityUtils;

[ActionCategory("Utils")]
public class Signal_ObjectFSM : SignalFsmBase {
	public FsmGameObject[] Targets;

	public override bool InitObjectList()
	{
		objList = new List<GameObject>();
		foreach(var obj in Targets){
			if(obj.Value != null){
				objList.Add(obj.Value);
			}
		}
		return true;
	}
}
