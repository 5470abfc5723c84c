/*
 * Stacks child objects in a column or a row and keeps a running content size. AddElement reparents
 * an object and places it after the current extent along the chosen axis. It then grows that
 * extent by the object's measured size, or by UniformElementSize, plus TopPadding. RemoveElement
 * shrinks the extent by the same kind of amount and detaches the child. GetContentBounds supplies
 * the renderer bounds that both use, and ClearElements destroys all children and zeroes the size.
 */
using UnityEngine;

public class FormattedLayoutContainer : MonoBehaviour {

	public float ContentHeight { get { return _contentSize.y; } }
	public float ContentWidth { get { return _contentSize.x; } }
	public float ContentDepth { get { return _contentSize.z; } }
	
	public float UniformElementSize = 0; // If > 0, each element will be this size when added
	public float TopPadding = 0; // extra space to put between elements
	
	public bool Vertical = true;
	
	/// <summary>
	/// Running extent of added elements: only the axis chosen by Vertical accumulates, while z
	/// holds the depth of the last element measured.
	/// </summary>
	private Vector3 _contentSize = new Vector3(0, 0, 0);
	public Vector3 ContentCenter = new Vector3(0,0,0);
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
	
	public void ClearElements()
	{
		foreach(Transform child in transform)
			Destroy(child.gameObject);			

		// Unity defers Destroy to the end of the frame, so the children still exist right after
		// this call even though the size is already zero.
		_contentSize = new Vector3(0, 0, 0);
	}
	
	public void AddElement(GameObject obj, bool bIncludeChildrenInBounds = true)
	{
		// Bounds are measured before reparenting, in world space, from the object's renderers.
		Bounds objSize = GetContentBounds(obj.transform, bIncludeChildrenInBounds);
		
		// Setting parent keeps the world placement, so the local scale and position are saved and
		// restored to keep the object's own offsets relative to this container.
		Vector3 objScale = obj.transform.localScale;
		Vector3 objPos = obj.transform.localPosition;
		
		obj.transform.parent = transform;
		obj.transform.localScale = objScale;
		obj.transform.localPosition = objPos;
		
		if(Vertical)
		{
			// Vertical stacking goes downward. With ContentHeight 2, extents.y 0.5 and TopPadding
			// 0.1, the element's centre lands at y = -2.6.
			obj.transform.localPosition = new Vector3(obj.transform.localPosition.x,
			                                          -(ContentHeight + objSize.extents.y + TopPadding), 
		                                              obj.transform.localPosition.z);
			
			
			// When UniformElementSize is positive it replaces the measured height in the running
			// total, while the placement above still uses the measured half-height.
			if(UniformElementSize > 0.0f)
				_contentSize.y += UniformElementSize;
			else 
				_contentSize.y += objSize.size.y;
			
			_contentSize.y += TopPadding;			
		}
		else
		{
			obj.transform.localPosition = new Vector3(ContentWidth + objSize.extents.x + TopPadding,
			                                          obj.transform.localPosition.y, 
		                                              obj.transform.localPosition.z);
			
			
			if(UniformElementSize > 0.0f)
				_contentSize.x += UniformElementSize;
			else 
				_contentSize.x += objSize.size.x;
			
			_contentSize.x += TopPadding;
		}
		
		// Depth and centre are overwritten rather than accumulated, so they describe only the last
		// element added.
		_contentSize.z = objSize.size.z;
		ContentCenter = objSize.center;
	}
	
	
	public void RemoveElement(GameObject obj)
	{
		// Children are always included in the measured size here, whatever flag was passed when
		// the element was added.
		Bounds objSize = GetContentBounds(obj.transform, true);
		
		_contentSize.z = objSize.size.z;
		ContentCenter = objSize.center;
		
		if(Vertical)
		{
			if(UniformElementSize > 0.0f)
				_contentSize.y -= UniformElementSize;
			else 
				_contentSize.y -= objSize.size.y;
			
			_contentSize.y -= TopPadding;		
		}
		else
		{
			
			if(UniformElementSize > 0.0f)
				_contentSize.x -= UniformElementSize;
			else 
				_contentSize.x -= objSize.size.x;
			
			_contentSize.x -= TopPadding;
		}
		
		// Only the matching child is detached; the remaining siblings keep their positions and
		// nothing shifts to close the gap.
		for(int ii=0; ii<transform.childCount; ii++)
		{
			Transform child = transform.GetChild(ii);
			if(child.gameObject == obj)
			{
				child.parent = null;
				break;
			}
		}
	}
	
	public static Bounds GetContentBounds(Transform t, bool bIncludeChildrenInBounds = true)
	{
		// A transform without a Renderer starts from a zero-size box at the world origin, so
		// Encapsulate stretches the result to include the origin.
		Bounds b = (t.GetComponent<Renderer>() != null) ? t.GetComponent<Renderer>().bounds : new Bounds(Vector3.zero, Vector3.zero);
		
		if(bIncludeChildrenInBounds)
		{
			foreach(Transform child in t)
				b.Encapsulate(GetContentBounds(child, true));
		}
		
		return b;
	}
}
