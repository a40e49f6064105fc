using UnityEngine;

public class rotaterays : MonoBehaviour {

public float speed = 1.0f;
	// Update is called once per frame
	void Update () {
		Vector3 z = this.gameObject.transform.localEulerAngles;
		z.z -= speed * Time.deltaTime * 30;
		this.gameObject.transform.localEulerAngles = z;
		 
	}
}
