/*
 * Destroys its own GameObject once destroyAfterSeconds (2 by default) have passed after Start,
 * using a delayed Invoke.
 */
using UnityEngine;

public class Boxing_AutoDestroyAfterXSeconds : MonoBehaviour {

	public float destroyAfterSeconds = 2f;

	// Use this for initialization
	void Start () {
		Invoke ("DestroyMe", destroyAfterSeconds);
	}
	
	void DestroyMe () {
		Destroy (gameObject);
	}
}
