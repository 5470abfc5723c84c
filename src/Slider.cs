/*
 * Horizontal slider whose Value runs from 0 to 1. Presses on bgInputItem start a drag. While held,
 * Update maps the pointer's x offset from the slider centre to Value each frame, and release sets
 * the final Value. Every set of Value clamps it, repositions the fill and button, and raises
 * OnSlide, OnSlideSlider and OnSlideValue in that order.
 */
using UnityEngine;
using System;

public class Slider : MonoBehaviour {
	public tk2dUIItem bgInputItem;
	public tk2dSprite slideButton;
	public tk2dSprite fill;
	public event Action<float> OnSlideValue;
	public event Action<Slider> OnSlideSlider;
	public event Action OnSlide;
	
	public bool SlideX = true;
	public bool SlideY = false;
	
	private bool touchDown = false;
	
	private float _value = 0.5f;
	
	public float Value{
		get { 
			return _value;
		}
		// Any input is clamped: 1.7 is stored as 1 and -0.2 as 0.
		set {
			_value = Mathf.Clamp01(value);
			SetSliderComponents();
			
			if(OnSlide != null) OnSlide();
			if(OnSlideSlider != null) OnSlideSlider(this);
			if(OnSlideValue != null) OnSlideValue(_value);
		}
	}
	
	void OnEnable(){
		if(GetComponent<Renderer>() == null)
			Debug.LogWarning("slider needs a renderer attached");
		if(bgInputItem != null)
		{
			bgInputItem.OnDownUIItem += TouchBegan;
			bgInputItem.OnReleaseUIItem += TouchEnded;
		}
	}
	
	void OnDisable()
	{
		if(bgInputItem != null)
		{
			bgInputItem.OnDownUIItem -= TouchBegan;
			bgInputItem.OnReleaseUIItem -= TouchEnded;
		}
	}
	
	void Start(){
		SetSliderComponents();
	}
	
	void Update () {
		if(touchDown)
		{
			// The pointer offset over the half-width is clamped to -1 to 1, then mapped to 0 to 1.
			// With a half-width of 5, a pointer 2.5 units right of centre gives 0.5, which becomes
			// 0.75.
			Vector3 delta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
			delta.x /= GetComponent<Renderer>().bounds.extents.x;
			delta.x = Mathf.Clamp(delta.x, -1f, 1f);
			delta.x = (delta.x + 1f) / 2f;
			Value = delta.x;
		}
		else
		{
			// Not dragging, the visuals are still refreshed from the stored value each frame.
			SetSliderComponents();
		}
	}
	
	
	private void TouchBegan(tk2dUIItem item)
	{
		if(item != bgInputItem) return;
		
		touchDown = true;
		
		Vector3 delta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
		delta.x /= GetComponent<Renderer>().bounds.extents.x;
		delta.x = Mathf.Clamp(delta.x, -1f, 1f);
		delta.x = (delta.x + 1f) / 2f;
		Value = delta.x;
	}
	
	private void TouchEnded(tk2dUIItem item)
	{
		if(item != bgInputItem) return;
		
		touchDown = false;
		
		Vector3 delta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
		delta.x /= GetComponent<Renderer>().bounds.extents.x;
		delta.x = Mathf.Clamp(delta.x, -1f, 1f);
		delta.x = (delta.x + 1f) / 2f;
		Value = delta.x;
	}
	
	private void SetSliderComponents()
	{
		if(fill != null){
			Vector3 newScale = fill.transform.localScale;
			newScale.x = _value;
			fill.transform.localScale = newScale;
			// The fill's x scale equals the value, and it is shifted left by the difference of
			// half-widths so its left edge stays on the slider's left edge.
			float fillOffset = -(GetComponent<Renderer>().bounds.extents.x - fill.transform.GetComponent<Renderer>().bounds.extents.x);
			Vector3 newPosition = fill.transform.localPosition;
			newPosition.x = fillOffset;
			fill.transform.localPosition = newPosition;
		}
		if(slideButton != null){
			// Value 0.75 with a half-width of 5 places the button at x 2.5; value 0 places it at
			// -5.
			float slideButtonValue = GetComponent<Renderer>().bounds.extents.x * ((_value * 2f) - 1f);
			Vector3 newPosition = slideButton.transform.localPosition;
			newPosition.x = slideButtonValue;
			slideButton.transform.localPosition = newPosition;
		}
	}
}
