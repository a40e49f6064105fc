/*
 * Each frame copies othertransform's anchored x onto this RectTransform and keeps this element's
 * own y.
 */
using UnityEngine;

public class follorImageMovementOnXAxis : MonoBehaviour {

	public RectTransform othertransform;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
GetComponent<RectTransform>().anchoredPosition = new Vector2(othertransform.anchoredPosition.x,GetComponent<RectTransform>().anchoredPosition.y);
	}
}
