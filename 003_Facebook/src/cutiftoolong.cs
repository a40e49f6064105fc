/*
 * Runs in both edit and play mode. Whenever newstring changes, it cuts the text to length
 * characters, adds "...", and writes the result to the sibling Text component.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class cutiftoolong : MonoBehaviour {
public int length;
	

	string temp = string.Empty;
	public string newstring = string.Empty;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
if (newstring!=temp) {
if (newstring.Length>length) {
newstring = newstring.Substring(0,length);
newstring += "...";
}
GetComponent<Text>().text = newstring;
temp = newstring;
}
	}
}
