/*
 * Scrolls a content container inside the area of this object's renderer by dragging. While
 * pressed, Update moves the content directly with the pointer and records recent velocities. After
 * release, Update adds a fling based on their average, clamps the target to the content bounds and
 * eases toward it with SmoothDamp. Elements added through AddElement pass their presses to
 * inputItem and their clicks to OnElementClicked. Each call of SetContentPosition recomputes
 * ScrollPercentX and ScrollPercentY and raises OnScroll.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Utils;

public class Scroller : MonoBehaviour {
	
	public tk2dUIItem inputItem;		
	public FormattedLayoutContainer contentContainer;
	public tk2dUIMask topMask;
	public tk2dUIMask bottomMask;
	public event Action<Scroller> OnScroll;
	public event Action<tk2dUIItem> OnElementClicked;
	public bool ScrollY = true;
	public bool ScrollX = false;
	public float smoothTime = 0.25f;
	public float ClearInputThreshold = 15f;
	public float ScrollPercentX {
		get;
		private set;
	}
	public float ScrollPercentY {
		get;
		private set;
	}
	
	private bool touchDown;
	/// <summary>
	/// Lets Update run the release step once, on the first frame after touchDown goes false.
	/// </summary>
	private bool wasTouchDown;
	
	private Vector2 touchBeginLocation = new Vector2(0f, 0f);
	private Vector2 touchLocation = new Vector2(0f, 0f);
	private Vector2 targetLocation = new Vector2(0f, 0f);
	private Vector2 releaseLocation = new Vector2(0f, 0f);
	
	private Vector3 moveVelocity = new Vector3(0f, 0f, 0f);
	
	/// <summary>
	/// Up to five per-frame drag velocities, newest first, averaged at release to give the fling.
	/// </summary>
	private List<Vector3> moveVelocities = new List<Vector3>();
	
	void OnEnable(){
		if(GetComponent<Renderer>() == null)
			Debug.LogWarning("scroller needs a renderer attached");
		
		if(contentContainer == null)
		{
			GameObject obj = new GameObject("ContentContainer");
			obj.transform.parent = transform;
			// A container created here starts at the top edge of the renderer's bounds, which is
			// where the Y clamp in Update places content that fits in the view.
			obj.transform.localPosition = new Vector3(0f, GetComponent<Renderer>().bounds.extents.y, 0f);
			obj.transform.localRotation = Quaternion.identity;
			obj.AddComponent<FormattedLayoutContainer>();
			contentContainer = obj.GetComponent<FormattedLayoutContainer>();
		}
		
		if(inputItem != null)
		{
			// Presses on the child elements are reported to inputItem, so a drag that starts on an
			// element still scrolls.
			inputItem.registerPressFromChildren = true;
			inputItem.OnDownUIItem += TouchBegan;
			inputItem.OnReleaseUIItem += TouchEnded;
		}
		if(topMask != null){
			topMask.anchor = tk2dBaseSprite.Anchor.LowerCenter;
			if(topMask.transform != null)
			{
				topMask.transform.localPosition = new Vector3(0f, GetComponent<Renderer>().bounds.extents.y, 0f);
			}
		}
		if(bottomMask != null){
			bottomMask.anchor = tk2dBaseSprite.Anchor.UpperCenter;
			if(bottomMask.transform != null)
			{
				bottomMask.transform.localPosition = new Vector3(0f, -GetComponent<Renderer>().bounds.extents.y, 0f);
			}
		}
		
		// Starts the target at the current position, so the content does not move on enable.
		targetLocation = (Vector2)contentContainer.transform.localPosition;
		contentContainer.Vertical = ScrollY;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(touchDown)
		{
			wasTouchDown = true;
			
			Vector3 input3D = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 input = new Vector2(input3D.x, input3D.y);
			Vector2 moveVector = input - touchLocation;
			
			// Once the pointer is more than ClearInputThreshold world units from where the press
			// began, child presses are cleared, so the drag does not end as an element click.
			if( (touchBeginLocation - input).magnitude > ClearInputThreshold)
				tk2dUIManager.Instance.OverrideClearAllChildrenPresses(inputItem);
			
			touchLocation = input;
			
			if(!ScrollY)
			{
				moveVector.y = 0f;
			}
			if(!ScrollX)
			{
				moveVector.x = 0f;
			}
			contentContainer.transform.localPosition += new Vector3(moveVector.x, moveVector.y, 0f);
			
			// Distance per frame divided by frame time: 2 units moved in 0.02 s gives 100 units
			// per second.
			moveVelocity = new Vector3(moveVector.x, moveVector.y, 0f) / Time.deltaTime;
			moveVelocities.Insert(0, moveVelocity);
			if(moveVelocities.Count > 5)
			{
				moveVelocities.RemoveAt(moveVelocities.Count - 1);
			}
			
			// The target follows the pointer, so easing after release starts from where the
			// content was dropped.
			targetLocation.x = contentContainer.transform.localPosition.x;
			targetLocation.y = contentContainer.transform.localPosition.y;
		}
		else
		{
			if(wasTouchDown)
			{
				wasTouchDown = false;
				
				// The list holds at least one entry here, because wasTouchDown is only set in the
				// branch that inserts a velocity.
				moveVelocity = Vector3.zero;
				foreach(Vector3 vel in moveVelocities)
				{
					moveVelocity += vel;
				}
				moveVelocity /= moveVelocities.Count;
				moveVelocities.Clear();
				
				// Adds the movement between the last sampled frame and the actual release point.
				Vector2 moveVector = new Vector2(releaseLocation.x, releaseLocation.y) - touchLocation;
				
				if(ScrollX)
				{
					// The fling adds velocity times smoothTime: an average of 100 units per second
					// with smoothTime 0.25 pushes the target 25 units further.
					targetLocation.x += moveVector.x + moveVelocity.x * smoothTime;
				}
				if(ScrollY)	
				{
					targetLocation.y += moveVector.y + moveVelocity.y * smoothTime;
				}
			}	
			
			float minScrollXVal = Mathf.Min(0f, -(contentContainer.ContentWidth - GetComponent<Renderer>().bounds.size.x)) - GetComponent<Renderer>().bounds.extents.x;
			// With a view 10 units tall (extents 5) and content 30 tall, Y may range from 5 to 25.
			// Content shorter than the view collapses the range to 5, holding its top at the
			// view's top edge.
			float maxScrollYVal = Mathf.Max(0f, contentContainer.ContentHeight - GetComponent<Renderer>().bounds.size.y) + GetComponent<Renderer>().bounds.extents.y;
			
			// An axis that does not scroll is pinned at 0.
			targetLocation.x = ScrollX ? Mathf.Clamp(targetLocation.x, minScrollXVal, -GetComponent<Renderer>().bounds.extents.x) : 0f;
			targetLocation.y = ScrollY ? Mathf.Clamp(targetLocation.y, GetComponent<Renderer>().bounds.extents.y, maxScrollYVal) : 0f;
			
			float zVal = contentContainer.transform.localPosition.z;
			// moveVelocity is SmoothDamp's running velocity, so the fling speed carries into the
			// easing.
			SetContentPosition(Vector3.SmoothDamp(
					contentContainer.transform.localPosition, 
					new Vector3(targetLocation.x, targetLocation.y, zVal), 
					ref moveVelocity, 
					smoothTime));
		}
	}
	
	public void AddElement(GameObject obj)
	{
		FormattedLayoutContainer container = contentContainer.GetComponent<FormattedLayoutContainer>();	
		container.AddElement(obj, true);
		
		tk2dUIItem[] children = obj.GetComponentsInChildren<tk2dUIItem>();
		foreach(tk2dUIItem child in children)
		{
			child.InternalSetIsChildOfAnotherUIItem(true);
			child.ManuallySetParent(inputItem);
			child.OnClickUIItem += ElementClicked;
		}
		
		// put the masks back in order!
		if(topMask != null){
			Vector3 pos = topMask.transform.localPosition;
			pos.z = contentContainer.transform.localPosition.z;
			topMask.transform.localPosition = pos;
		}
		if(bottomMask != null){
			Vector3 pos = bottomMask.transform.localPosition;
			pos.z = contentContainer.transform.localPosition.z;
			bottomMask.transform.localPosition = pos;
		}
	}
	
	public void RemoveElement(GameObject obj)
	{
		tk2dUIItem[] children = obj.GetComponentsInChildren<tk2dUIItem>();
		foreach(tk2dUIItem child in children)
		{
			child.OnClickUIItem -= ElementClicked;
		}
		FormattedLayoutContainer container = contentContainer.GetComponent<FormattedLayoutContainer>();	
		container.RemoveElement(obj);
		
	}
	
	public void ClearElements()
	{
		FormattedLayoutContainer container = contentContainer.GetComponent<FormattedLayoutContainer>();
		container.ClearElements();
	}
		
	/// <summary>
	/// Returns the container's direct children in transform order.
	/// </summary>
	public List<GameObject> GetElements()
	{
		List<GameObject> elements = new List<GameObject>();
		FormattedLayoutContainer container = contentContainer.GetComponent<FormattedLayoutContainer>();
		for(int i = 0; i < container.transform.childCount; ++i)
		{
			elements.Add(container.transform.GetChild(i).gameObject);
		}
		return elements;
	}
	
	/// <summary>
	/// Elements that are not direct children of the container are ignored.
	/// </summary>
	public void ScrollToElement(GameObject element, bool bAnimate)
	{
		List<GameObject> elements = GetElements();
		if(!elements.Contains(element)) return;
		
		float xVal = ScrollX ? -element.transform.localPosition.x : 0f;
		float yVal = ScrollY ? -element.transform.localPosition.y : 0f;
		
		// The target is the negated element offset, and the next Update clamps it to the scroll
		// range. Without animation the content jumps there at once; otherwise SmoothDamp eases
		// toward it.
		targetLocation.x = xVal;
		targetLocation.y = yVal;
		if(!bAnimate)
		{
			SetContentPosition(new Vector3(xVal, yVal, contentContainer.transform.localPosition.z));
		}
	}
	
	private void TouchBegan(tk2dUIItem item)
	{
		// Only presses reported through inputItem are handled.
		if(item != inputItem) return;
		
		touchDown = true;
		
		touchLocation = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
		touchBeginLocation = touchLocation;
	}
	
	private void TouchEnded(tk2dUIItem item)
	{
		if(item != inputItem) return;
		
		touchDown = false;
		releaseLocation = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
	
	private void SetContentPosition(Vector3 vPos)
	{
		contentContainer.transform.localPosition = vPos;
		ScrollPercentX = Mathf.Abs((vPos.x + GetComponent<Renderer>().bounds.extents.x) / (contentContainer.ContentWidth - GetComponent<Renderer>().bounds.size.x));
		// Worked Y case: view 10 (extents 5), content 30, y 15 gives (15 - 5) / 20 = 0.5.
		ScrollPercentY = Mathf.Abs((vPos.y - GetComponent<Renderer>().bounds.extents.y) / (contentContainer.ContentHeight - GetComponent<Renderer>().bounds.size.y));
		
		ScrollPercentX =  Mathf.Clamp01(ScrollPercentX);
		ScrollPercentY = Mathf.Clamp01(ScrollPercentY);
		
		if(OnScroll != null)
			OnScroll(this);
	}
	
	private void ElementClicked(tk2dUIItem item)
	{
		if(OnElementClicked != null)
		{
			OnElementClicked(item);
		}
	}
}
