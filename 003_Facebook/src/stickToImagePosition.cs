/*
 * Each frame moves this object to Image's anchored position transformed through Image's
 * RectTransform, with z taken from value, optionally rescaling by screen aspect.
 */
using UnityEngine;

public class stickToImagePosition : MonoBehaviour {

	public  GameObject Image;

	private Vector3 originalScale;

	public bool rescale = false;

	public int value = -30;

	void Start () {
		originalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 screenPoint = Image.GetComponent<RectTransform>().anchoredPosition;
		
		screenPoint.z = value;

		float aspectRatio = (float)Screen.width/(float)Screen.height;

		// Example: a 1080x1920 screen gives aspect 0.5625 and ratioDiff 0.0025, so rescale
		// multiplies x and y by 0.9975.
		float ratioDiff = aspectRatio - 0.56f;

		if(rescale)
		{transform.localScale = new Vector3(originalScale.x*(1.0f-ratioDiff), originalScale.y*(1.0f-ratioDiff), originalScale.z);}
		
		transform.position = Image.GetComponent<RectTransform>().TransformPoint(screenPoint);
	}
}
