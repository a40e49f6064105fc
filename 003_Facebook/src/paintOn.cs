using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class paintOn : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (GetComponent<RawImage> ().texture == null) {
		if (GameObject.Find ("CameraHidden").GetComponent<CameraMasking> ().rt != null) {
				GetComponent<RawImage> ().texture = GameObject.Find ("CameraHidden").GetComponent<CameraMasking> ().rt;
			}
		}
	}
}
