/*
 * Makes a UI element drift around its anchored base position. Each frame the position is offset by
 * sin(Time.time) times a per-axis strength that eases toward a random target, and a new target is
 * picked every 180 to 359 frames.
 */
using UnityEngine;

public class bobbingaround : MonoBehaviour {

	Vector2 floatMe;
	float originalY;
	float originalX;
	public float floatStrengthX;
	public float floatStrengthY;
	int count;
int changedir;
Vector2 floatstr;
public bool BasePositionOnImage;
Vector2 targetfloat;
	public float changeSpeed=1f;

	void Start () {
		
		changedir = Random.Range(180,360);
		floatstr = randomvect();

	originalY = GetComponent<RectTransform>().anchoredPosition.y;
	originalX = GetComponent<RectTransform>().anchoredPosition.x;
	}

	void OnEnable() {
		
	originalY = GetComponent<RectTransform>().anchoredPosition.y; //this is due to changes in positions in the reminderswindow
	originalX = GetComponent<RectTransform>().anchoredPosition.x; //this is due to changes in positions in the reminderswindow
	}
	
	// Update is called once per frame
	void Update () {
count++;
if (count==changedir) {
count=0;
			// Integer Random.Range leaves out the upper bound, so the next change comes after 180
			// to 359 frames.
			changedir = Random.Range(180,360);
			targetfloat = randomvect();
		}
		floatstr = Vector3.Slerp(floatstr,targetfloat,Time.deltaTime*changeSpeed);
	floatMe = GetComponent<RectTransform>().anchoredPosition;
	// Both axes share one sine, so the element swings along a line; for example, a strength of (2,
	// 4) moves it up to 2 units sideways and 4 vertically.
	floatMe.y = originalY + Mathf.Sin (Time.time) * floatstr.y;
	floatMe.x = originalX + Mathf.Sin (Time.time) * floatstr.x;
	GetComponent<RectTransform>().anchoredPosition = floatMe;
	}
	public Vector2 randomvect() {
	return new Vector2(Random.Range(-floatStrengthX,floatStrengthX),Random.Range(-floatStrengthY,floatStrengthY));
	}
}
