using UnityEngine;

public class xbillmoveToTarget : MonoBehaviour {

	// Use this for initialization
	void Start () {
		direction = (target.transform.position - transform.position).normalized; //get the direction between target position and object position
		//Calculates a valid spawn area in the screen
		WorldRightPoint = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)); 
		worldLeftPoint = Camera.main.ScreenToWorldPoint(new Vector2(0,0));
		script = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ();
	}

	public float speed = 0.05f;
	public GameObject target; //assign the target here

	Vector3 direction;
	Vector3 worldLeftPoint;
	Vector3 WorldRightPoint;

	TaltanoLinkScript script;

	// Update is called once per frame
	void Update () {
		//Check if options are not shown
		if (script.IsOptionsPanelShown) {
			return;
		}
		transform.position += direction * speed * (Time.deltaTime * 60);

		// basic functionality: if object went too off-screen, remove it to avoid endless amount of instantiation
		if (transform.position.x > WorldRightPoint.x+3 ||
			// same check for the left, top and bottom edges of the screen
			transform.position.x < -(WorldRightPoint.x + 3) || 
			transform.position.y > WorldRightPoint.y + 3 || 
			transform.position.y < -(WorldRightPoint.y + 3)) {
			Destroy (gameObject); 
		}
	}
}
