/*
 * Each frame, sizes this rect to the target's size, capped by maxSize on each axis, and adds
 * extraOnTop to the height only. For example, target height 300, max 250 and extra 10 give 260.
 */
using UnityEngine;

public class FollowScrollPanel : MonoBehaviour {
	public RectTransform targetUi;
	public RectTransform maxSize;
	private RectTransform thisUi;
	public float extraOnTop = 10;
	
	public bool vertical = true;
	public bool horizontal = true;
	
	void Start () {	
		thisUi = GetComponent<RectTransform>();
	}

	void Update () {
		if(vertical)
		{
			Vector2 sd = thisUi.sizeDelta;
			sd.y = Vector2.Min(targetUi.sizeDelta, maxSize.sizeDelta).y;
			sd.y += extraOnTop;
			thisUi.sizeDelta = sd;
		}

		if( horizontal)
		{
			Vector2 sd = thisUi.sizeDelta;
			sd.x = Vector2.Min(targetUi.sizeDelta, maxSize.sizeDelta).x;
			thisUi.sizeDelta = sd;
		}
	}
}
