/*
 * Text label that shows an integer and can animate toward a new value. SetNumber sets a per-second
 * rate, and Update moves the shown value each frame until it reaches the target, where it is
 * clamped.
 */
using UnityEngine;

public class NumberContainer : TextContainer 
{	
	public string FormatString = "C0";
	public float AnimTime = 0.5f;
	
	float curVal = 0f;
	int targetVal;
	float dVal;
	
	public float CurValue { get { return curVal; } }
	
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(dVal != 0)
		{
			curVal += dVal * Time.deltaTime;
			
			if(dVal > 0 && curVal >= targetVal)
			{
				dVal = 0f;
				curVal = targetVal;
			}
			else if(dVal < 0 && curVal <= targetVal)
			{
				dVal = 0f;
				curVal = targetVal;
			}			
		
			this.SetText( ((int)curVal).ToString(FormatString) );
		}
		else if((int)curVal != targetVal)
		{
			curVal = targetVal;	
			this.SetText( ((int)curVal).ToString(FormatString) );
		}
	}
	
	public int GetNumber()
	{
		return targetVal;
	}
	
	public void SetNumber(int num, bool bAnimate = true)
	{
		if(bAnimate == false || AnimTime <= 0f)
		{
			dVal = 0f;
			curVal = num;
			targetVal = num;
			this.SetText(targetVal.ToString(FormatString));
			return;
		}
		
		if(num != targetVal)
		{
			// The rate covers the gap in AnimTime seconds. For example, going from 0 to 100 with
			// AnimTime 0.5 gives 200 per second.
			dVal = (num - curVal) / AnimTime;
		}
		
		targetVal = num;
	}
}
