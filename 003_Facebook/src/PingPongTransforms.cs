using UnityEngine;

public class PingPongTransforms : MonoBehaviour {

    public RectTransform trans1;
    public RectTransform trans2;

    private RectTransform thisRect;

    public float speed = 1;

	// Use this for initialization
	void Start () {
	    thisRect = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
	    thisRect.position = Vector3.Lerp(trans1.position, trans2.position, Mathf.Sin(Time.timeSinceLevelLoad * speed) / 2f + 0.5f);
	}
}
