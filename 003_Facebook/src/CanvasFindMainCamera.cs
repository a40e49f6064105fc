/*
 * Assigns the canvas's camera in Start: Camera.main when CamName is empty, else the Camera on the
 * object named CamName.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class CanvasFindMainCamera : MonoBehaviour
{
	Canvas canvas;
	public string CamName = string.Empty;

	void Awake ()
	{
		canvas = GetComponent<Canvas> ();
	}

	void Start ()
	{
		if (CamName == string.Empty) {
			canvas.worldCamera = Camera.main;
		} else {
			canvas.worldCamera = GameObject.Find (CamName).GetComponent<Camera> ();
		}
	}
	
	void Update ()
	{

	}
}
