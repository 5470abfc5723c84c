using UnityEngine;

/// <summary>
/// Shows text on the object's tk2dTextMesh.
/// </summary>
public class TextContainer : MonoBehaviour
{
	public void SetText(string text)
	{
		tk2dTextMesh mesh = GetComponent<tk2dTextMesh>();
		if (mesh != null)
		{
			mesh.text = text;
		}
	}
}
