using UnityEngine;

public class wobblesizechallengemap : MonoBehaviour {
float value = 0;
float startscalex;
float startscaley;
float maxscaler = 0.075f;
	// Use this for initialization
	void Awake () {
		Start();
	}
	
	// Use this for initialization
	void Start () {
		startscalex = gameObject.transform.localScale.x;
		startscaley = gameObject.transform.localScale.y;
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 locscale = gameObject.transform.localScale;

		value += 0.1f;
		locscale.x =maxscaler * startscalex * (Mathf.Sin(value)*2.5f + 12.125f);
		locscale.y =maxscaler * startscaley * (Mathf.Sin(value)*2.5f + 12.125f);
		gameObject.transform.localScale = locscale;
	}
}
