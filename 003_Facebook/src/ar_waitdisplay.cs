/*
 * Keeps the object invisible until 0.1 seconds after Start, then shows it.
 */
using UnityEngine;
using System.Collections;

public class ar_waitdisplay : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		Helper.SetVisible(gameObject,false);
	}
	
	IEnumerator Start () {
		yield return new WaitForSeconds(0.1f);
		Helper.SetVisible(gameObject,true);
	}
}
