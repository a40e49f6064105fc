/*
 * Rotates the object 3 degrees about z every frame, so its speed follows the frame rate.
 */
using UnityEngine;

public class turnaround : MonoBehaviour {

	void Update () 
	{
		Vector3 vec;
		vec=gameObject.transform.eulerAngles;
		vec.z-=3;
		gameObject.transform.eulerAngles=vec;
	}
}
