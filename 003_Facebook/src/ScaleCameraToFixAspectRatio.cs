/*
 * Multiplies the camera's orthographic size once by height/width, so with 1080x1920 a size of 10
 * becomes about 17.8. Each frame it calls Resize on the HorizontalCanvas object's
 * ScaleToFitOtherCanvas.
 */
using UnityEngine;

public class ScaleCameraToFixAspectRatio : MonoBehaviour {
	public Camera camera;

    void Start() {
		// determine the game window's current aspect ratio
		float windowaspect = (float)Screen.height / (float)Screen.width;

		camera.orthographicSize = camera.orthographicSize*windowaspect;

		Debug.Log ("orthographic size set");
	}

	void Update () {
		GameObject.Find ("HorizontalCanvas").GetComponent<ScaleToFitOtherCanvas> ().Resize ();
	}
}
