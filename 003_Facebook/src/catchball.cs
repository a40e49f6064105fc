/*
 * Pins this object each frame at the screen's horizontal centre, one tenth of the screen height
 * up, one unit in front of the sibling camera "camera360".
 */
using UnityEngine;

public class catchball : MonoBehaviour {
	private Camera mycam;
	private float startdistance=1;
	// Use this for initialization
	void Awake () {
		mycam=Helper.FindInChildren(gameObject.transform.parent.gameObject,"camera360").GetComponent<Camera>();
	}

	/// <summary>
	/// LateUpdate runs after Update, so any camera motion made in Update is already applied.
	/// </summary>
	void LateUpdate () {

		Vector3 xstartpos=mycam.ScreenToWorldPoint(new Vector3(Screen.width/2f,Screen.height/10f,startdistance));
		transform.position=xstartpos;
	}
}
