using UnityEngine;

namespace UnityUtils
{
	public static class Extensions
	{
		public static void SetParent(this GameObject obj, Transform parent) {
			obj.transform.parent = parent;
		}

		public static void SetPosX(this Transform t, float x) {
			Vector3 pos = t.position;
			pos.x = x;
			t.position = pos;
		}

		public static void SetPosY(this Transform t, float y) {
			Vector3 pos = t.position;
			pos.y = y;
			t.position = pos;
		}

		public static void SetLocalPosY(this Transform t, float y) {
			Vector3 pos = t.localPosition;
			pos.y = y;
			t.localPosition = pos;
		}

		/// <summary>
		/// The object's PlayMakerFSM of that name; an empty name takes the first one. Null when none.
		/// </summary>
		public static PlayMakerFSM GetFSM(this GameObject obj, string fsmName) {
			foreach (PlayMakerFSM fsm in obj.GetComponents<PlayMakerFSM>()) {
				if (fsmName.Length == 0 || fsm.FsmName == fsmName) {
					return fsm;
				}
			}
			return null;
		}
	}
}
