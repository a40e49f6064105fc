/*
 * Turns the object to follow the device's orientation each frame. Start switches the gyroscope off
 * and on; Update swaps the attitude's y and z, applies fixed 90° and −90° turns, then remaps the
 * components again before setting the world rotation.
 */
using UnityEngine;

public class TrumpBash_gyrogame : MonoBehaviour {
	private Quaternion localRotation;
	private float yaw;
	private float pitch;

	public float speed = 1f;
	public float speedH = 2f;
	public float speedV = 2f;

	void Start() {
		Input.gyro.enabled = false;
		Input.gyro.enabled = true;
	}

	void Update() {
		if (Input.gyro.enabled) {
			Quaternion quad;
			quad = new Quaternion();
			quad.x = Input.gyro.attitude.x;
			quad.y = Input.gyro.attitude.z;
			quad.z = Input.gyro.attitude.y;
			quad.w = Input.gyro.attitude.w;
			quad *= Quaternion.Euler(Vector3.up * 90.0f);
			quad *= Quaternion.Euler(Vector3.right * -90.0f);
			quad = new Quaternion (quad.x, quad.z, -quad.y, -quad.w);
			gameObject.transform.rotation = quad;
		}
	}
}
