/*
 * Copies the size, and optionally the anchors, rotation and world position, from another
 * RectTransform on Start and each frame while update is true. TheAction can also be called
 * directly.
 */
using UnityEngine;

public class FollowOtherUiSize : MonoBehaviour {
	public RectTransform otherUi;
	private RectTransform thisUi;
	public bool AlsoUpdateAnchor;
	public bool AlsoUpdatePosition;
	public bool AlsoUpdateRotation;
	
	public bool update = true;
	
	public void TheAction () {
		if(otherUi != null)
		{
			if(AlsoUpdateAnchor)
			{
				thisUi.anchorMin = otherUi.anchorMin;
				thisUi.anchorMax = otherUi.anchorMax;
				// anchoredPosition is copied together with the anchors because it is measured
				// relative to them.
				thisUi.anchoredPosition = otherUi.anchoredPosition;
			}
			
			thisUi.sizeDelta = otherUi.sizeDelta;
			if(AlsoUpdateRotation)
			{
				thisUi.localRotation = otherUi.localRotation;
			}
			
			if(AlsoUpdatePosition)
			{
				thisUi.position = otherUi.position;
			}
		}
	}
		
    void Awake () {
		thisUi = GetComponent<RectTransform>();
	}
	
	void Start () {
		TheAction();
	}
	
	void Update () {
		if(update) TheAction();
	}
}
