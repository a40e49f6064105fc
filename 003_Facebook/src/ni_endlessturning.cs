/*
 * Spins the object 5 degrees about local z every frame, upward when counterclockwise is set, so
 * the speed follows the frame rate.
 */
using UnityEngine;

public class ni_endlessturning : MonoBehaviour {
	
	public bool counterclockwise = false;

	void Update () {

		Vector3 vec = gameObject.transform.localEulerAngles;
		if (counterclockwise)
			vec.z += 5;
		else
			vec.z += -5;
		gameObject.transform.localEulerAngles = vec;
	}
}
