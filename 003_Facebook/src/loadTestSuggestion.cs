/*
 * OnClick replaces the current scene with the "eog_leaderboard" scene.
 */
using UnityEngine;

public class loadTestSuggestion : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

public void OnClick() {

UnityEngine.SceneManagement.SceneManager.LoadScene("eog_leaderboard");
}

}
