/*
 * Copies another RectTransform's size onto this one, swapping width and height when transpose is
 * set, so a 1080×1920 source gives 1920×1080. It also runs in edit mode. Both layout callbacks and
 * Update set sizeDelta; Update also copies the anchors and, with centerY, pins the world y
 * position to half the screen height. When no other transform is assigned, the RectTransform of
 * the nearest parent Canvas is used.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class RotationFitter : MonoBehaviour, ILayoutSelfController
{
	public RectTransform otherTransform;

	public bool centerY = true;
	public bool transpose = true;

	void Awake()
	{
		if (otherTransform == null) otherTransform = transform.GetComponentInParent<Canvas>().gameObject.transform as RectTransform;
	}
	
	public void SetLayoutHorizontal()
	{
		var thisRt = transform as RectTransform;
		
		thisRt.sizeDelta = transpose ? new Vector2(otherTransform.sizeDelta.y, otherTransform.sizeDelta.x) : new Vector2(otherTransform.sizeDelta.x, otherTransform.sizeDelta.y);
	}
	
	public void SetLayoutVertical()
	{
		
		var thisRt = transform as RectTransform;
		
		thisRt.sizeDelta = transpose ? new Vector2(otherTransform.sizeDelta.y, otherTransform.sizeDelta.x) : new Vector2(otherTransform.sizeDelta.x, otherTransform.sizeDelta.y);
	}
	
	void Update() 
	{
		if (otherTransform == null) return;

		var thisRt = transform as RectTransform;

		thisRt.anchorMin = otherTransform.anchorMin;
		thisRt.anchorMax = otherTransform.anchorMax;

		if (transpose)
		{
			thisRt.sizeDelta = new Vector2(otherTransform.sizeDelta.y, otherTransform.sizeDelta.x);
		}
		else
		{
			thisRt.sizeDelta = new Vector2(otherTransform.sizeDelta.x, otherTransform.sizeDelta.y);
		}

		if (centerY)
		{
			Vector3 pos = thisRt.position;
			pos.y = Screen.height / 2f;
			thisRt.position = pos;
		}
	}
}
