/*
 * Moves the object to the screen centre on wake and to each left mouse-down point afterwards,
 * keeping its own z depth.
 */
using UnityEngine;

public class set_selectionicon_position : MonoBehaviour {

	private Camera mycam;

	void Awake () {
		// Needs a camera object named Main Camera.
		mycam = GameObject.Find ("Main Camera").GetComponent<Camera> ();
		Vector3 pos = mycam.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		pos.z = gameObject.transform.position.z; 
		gameObject.transform.position = pos;
	}

	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			Vector3 pos = mycam.ScreenToWorldPoint(Input.mousePosition);
			pos.z = gameObject.transform.position.z; 
			gameObject.transform.position = pos;
		}
	}
}
