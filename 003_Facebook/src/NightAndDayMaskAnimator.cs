using UnityEngine;

public class NightAndDayMaskAnimator : MonoBehaviour {

	public float speed;
	public float maxScale = 1.0f;

	// Use this for initialization
	void Start () {
		transform.localScale = new Vector3(0, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {
		float scale = ((Mathf.Sin(Time.time * speed - Mathf.PI*0.5f) + 1.0f)*0.5f)*maxScale;
		transform.localScale = new Vector3(scale, scale, scale);
	}
}
