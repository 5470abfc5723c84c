/*
 * Marker component with no code of its own; attaching it forces a MeshRenderer and MeshFilter onto
 * the object, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
public class DepthMask : MonoBehaviour {
}
