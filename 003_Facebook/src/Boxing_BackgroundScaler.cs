/*
 * Stretches and centres its object to cover the main camera's view at the object's depth, once in
 * Start. It projects the viewport corners (0,0) and (1,1) into world space at the object-to-camera
 * distance. It moves the object to their midpoint and sets its x and y scale to their span plus
 * scalePadding.
 */
using UnityEngine;

public class Boxing_BackgroundScaler : MonoBehaviour {

	public Transform mainCamera;

	public float scalePadding = 0.3f;

	// Use this for initialization
	void Start() {
		float distance = Mathf.Abs (transform.position.z - mainCamera.position.z);
		
		// Calculate Frustum size
		Vector3 min = new Vector3 (0,0,distance);
		Vector3 minWorld = Camera.main.ViewportToWorldPoint (min);
		
		Vector3 max = new Vector3 (1,1,distance);
		Vector3 maxWorld = Camera.main.ViewportToWorldPoint (max);
		
		// Find Frustum Center
		float centerX = Mathf.Lerp (minWorld.x, maxWorld.x, 0.5f);
		float centerY = Mathf.Lerp (minWorld.y, maxWorld.y, 0.5f);
		float centerZ = Mathf.Lerp (minWorld.z, maxWorld.z, 0.5f);
		
		// Set Backgorund transform
		Vector3 center = new Vector3 (centerX, centerY, centerZ);
		
		// Twice the centre-to-edge distance is the full view width; e.g. corners at x -5 and 5
		// give 10, so the x scale becomes 10.3 with the default padding.
		float horizontalScale = (maxWorld.x - centerX) * 2;
		float verticalScale = (maxWorld.y - centerY) * 2;

		transform.position = center;
		transform.localScale = new Vector3 (horizontalScale + scalePadding, verticalScale + scalePadding , 1);
	}


}
