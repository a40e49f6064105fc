/*
 * Handles the video challenge's buttons: the big button opens the recording scene, and cancel
 * gives rewardScript a result with both flags false and lets it dispatch.
 */
using UnityEngine;
using UnityEngine.UI;

public class game_challenge_Video : MonoBehaviour {


	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnBigVideoButtonPressed()
	{
		overallinterface.instance.OpenNextScene("game_videoRecord");
	}

	public void OnCancelButtonPressed()
	{
		rewardScriptData dataToDisplay = new rewardScriptData(false, false);
		rewardScript.dataToDisplay=dataToDisplay;
		rewardScript.SceneDispatcher(false);
	}
}
