/*
 * Stretches x scale by screen aspect each frame: 1920x1080 gives 0.2012×1.778≈0.358.
 */
using UnityEngine;

public class backgroundajustsize : MonoBehaviour {

	void Awake () {
	float ratio=(float)Screen.width/(float)Screen.height;
	Vector3 newscale =new Vector3(0.2012f*ratio,0.2012f,0.2012f);
	gameObject.transform.localScale=newscale;
		}
	void Update () {
		Awake();
	}
}
