/*
 * Sets the main camera's orthographic size to value divided by width/height, halved. Value 10 at
 * 1080x1920 gives 10 / 0.5625 / 2 ≈ 8.89.
 */
using UnityEngine;
using System.Collections;

public class ScaleOrthographicCamera : MonoBehaviour {
	public float value = 10f;

	void Start () {
		float windowaspect = (float)Screen.width / (float)Screen.height;

		float c_value = value / windowaspect;

		Debug.Log (c_value/2f);

		StartCoroutine (_changeCameraSize(c_value/2f));
	}

	void Update () {
		
	}

	IEnumerator _changeCameraSize (float value) {
		// The size is applied only after the first frame has finished rendering.
		yield return new WaitForEndOfFrame ();
		Camera.main.orthographicSize = value;
	}
}
