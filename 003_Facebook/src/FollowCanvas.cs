/*
 * Each frame, centres this orthographic camera on the canvas and sets its half-height to half the
 * canvas's scaled height, so the canvas fills the view vertically.
 */
using UnityEngine;

public class FollowCanvas : MonoBehaviour {
	public RectTransform canvas;
	private Camera cam;
	
	void Start () {	
		cam = GetComponent<Camera>();
		TheAction();
	}

	void Update () {
		TheAction();
	}
	void TheAction() {
		Vector2 canvasSize = canvas.sizeDelta;
		canvasSize.x *= canvas.localScale.x;
		canvasSize.y *= canvas.localScale.y;
		Vector3 newPos = transform.position;
		newPos.x = canvas.transform.position.x;
		newPos.y = canvas.transform.position.y;		// keep the center
		transform.position = newPos;
		
		cam.orthographicSize = canvasSize.y / 2;
	}
}
