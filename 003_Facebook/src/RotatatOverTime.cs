/*
 * Rotates the object by the Rotation angles every frame, so spin speed depends on frame rate.
 */
using UnityEngine;

public class RotatatOverTime : MonoBehaviour {
	public Vector3 Rotation;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(Rotation);
	}
}
