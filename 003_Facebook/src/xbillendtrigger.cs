using UnityEngine;

public class xbillendtrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	void OnTriggerEnter2D(Collider2D col) {
		GameObject.Find ("ScriptContainer").GetComponent<XbillMainScript> ().TouchElement (this.gameObject,col.gameObject);
	}
}
