/*
 * Moves a spawned alien or friend down the screen and reports hits with the ship, the object named
 * SS, to the MainAvoidScript on ScriptContainer. Movement stops while the options panel is open,
 * and objects below y -6 are destroyed. Trigger hits are told apart by whether the object's name
 * contains alien or friend, a name clones keep from their template.
 */
using UnityEngine;

public class avoidalienscript : MonoBehaviour {

	public MainAvoidScript mainAvoidScript;
	
	private TaltanoLinkScript script;

	public float speed = 0.1f;

	// Use this for initialization
	void Start () {
		script = 	GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript>();
	}
	
	// Update is called once per frame
	void Update () {

		if (!script.IsOptionsPanelShown) {
						// Scaled by deltaTime times 60, so speed is distance per 1/60 s; a speed
						// of 0.1 gives 6 units a second at any frame rate.
						transform.position = transform.position + new Vector3 (0, -speed * Time.deltaTime * 60, 0);
				} 

		if (transform.position.y <= -6) {
						Destroy (gameObject);
				} 

		if (!mainAvoidScript.IsAvoid) {
			// Applies only when IsAvoid is false. A still-visible friend more than 1.5 units below
			// SS opens the options panel, while a caught friend, whose sprite is hidden, is
			// skipped.
			if(transform.position.y < GameObject.Find("SS").transform.position.y - 1.5f && gameObject.name.Contains("friend")){

				if(!((SpriteRenderer)gameObject.GetComponent ("SpriteRenderer")).enabled){
					return;
				}
				if (!script.IsOptionsPanelShown) {
					script.ToggleOptions(true);
				}
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		Debug.Log ("hit");
		if (col.collider.gameObject.name == "SS") {
			GameObject.Find("ScriptContainer").GetComponent<MainAvoidScript>().CollisionDetected(gameObject);
		} 		
	}

	void OnTriggerEnter2D(Collider2D col){
		Debug.Log ("hit trigger");
		if (col.gameObject.name == "SS" && gameObject.name.Contains("alien")) {
			GameObject.Find("ScriptContainer").GetComponent<MainAvoidScript>().CollisionDetected(gameObject);
		}

		if (col.gameObject.name == "SS" && gameObject.name.Contains("friend")) {
			GameObject.Find("ScriptContainer").GetComponent<MainAvoidScript>().FriendCollisionDetected(gameObject);
		}
	}

	void OnCollisionEnter(Collision col){
		if (col.collider.gameObject.name == "SS") {
			GameObject.Find("ScriptContainer").GetComponent<MainAvoidScript>().CollisionDetected(gameObject);
		} 		
	}
}
