using UnityEngine;

public class cryptsomething : MonoBehaviour {

	// Use this for initialization
	void Start () {
			Debug.Log ("START");
			string crap = bufferme.Decrypt("crap");
			Debug.Log("testtest [" + crap + "]");

		
	}
	
	// Update is called once per frame
	void Update () {
	Start();
	}
}
