/*
 * At Start, finds the object named TaltanoLink and has its script load the theme image called Name
 * into this object's Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigameLoadThemeImage : MonoBehaviour {
	public string Name;

	void Start () {
		TaltanoLinkScript lookupscript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
		lookupscript.LoadThemeImage(Name,GetComponent<Image>());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
