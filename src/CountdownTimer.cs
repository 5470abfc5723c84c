using UnityEngine;

/// <summary>
/// Counts Timer seconds down on its object's text from Reset; at zero it hides the house ad it
/// belongs to (the top of its hierarchy), so the game takes input again.
/// </summary>
public class CountdownTimer : MonoBehaviour
{
	public int Timer = 5;

	float endTime;

	public int SecondsLeft
	{
		get { return (int)Mathf.Max(0f, (float)System.Math.Ceiling(endTime - Time.unscaledTime)); }
	}

	public void Reset()
	{
		endTime = Time.unscaledTime + Timer;
		ShowSeconds();
	}

	void Update()
	{
		ShowSeconds();
		if (SecondsLeft <= 0)
		{
			transform.root.gameObject.SetActive(false);
		}
	}

	void ShowSeconds()
	{
		tk2dTextMesh text = GetComponent<tk2dTextMesh>();
		if (text != null)
		{
			text.text = SecondsLeft.ToString();
		}
	}
}
