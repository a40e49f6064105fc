/*
 * Shows the Score from the TaltanoLink object each frame, padded with zeros to five characters,
 * so 42 shows as 00042.
 */
using UnityEngine;

public class ScoreSetter : MonoBehaviour {
	void Start () {
	}	

	// Update is called once per frame
	void Update () {
		GetComponent<UnityEngine.UI.Text> ().text = GameObject.Find ("TaltanoLink").GetComponent<TaltanoLinkScript> ().Score.ToString ().PadLeft (5, '0');
	}
}
