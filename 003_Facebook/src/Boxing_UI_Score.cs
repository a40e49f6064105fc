/*
 * Each frame, writes the linked score's raw tap count into the Text on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boxing_UI_Score : MonoBehaviour {

	public Boxing_Score score;

	private Text amountOfHits;
	
	void Start() {
		amountOfHits = GetComponent<Text>();
	}

	void Update () {
		amountOfHits.text = score.currentAmountOfTaps.ToString();
	}
}
