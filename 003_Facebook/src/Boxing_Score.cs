/*
 * Accumulates taps from AddNumberOfTaps and, while playing, copies the total each frame to the
 * score, the main game link and the score text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boxing_Score : MonoBehaviour {

	public int maxMinigameScore = 250;

	public int currentAmountOfTaps;

	public int toReachTaps;

	public int score;
	public Text scoreText;

	// to access main game
	private TaltanoLinkScript taltanoLink;


	void Start() {
		taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
	}
	
	void Update () {
		// A count of zero leaves the score and text unchanged.
		if (Boxing_GameState.Instance.currentState == Boxing_GameState.State.Playing && currentAmountOfTaps != 0) {

			score = currentAmountOfTaps;

			taltanoLink.Score = score;
				
			scoreText.text = score.ToString();
		}
	}


	public void AddNumberOfTaps(int amount) {
		currentAmountOfTaps += amount;
		Debug.Log("Adding number of taps: " + amount);
	}

}
