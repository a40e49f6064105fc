/*
 * Jumps to a configured scene. On the way it records analytics, stops location tracking, and can
 * save the current scene for a later return.
 */
using UnityEngine;

public class button_jumptoscene : buttonswap
{
	public string scenetojump;

	public bool saveFacebook_SceneToJumpBackTo;

	private void Awake()
	{
		this._Awake();
		this.overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}

	public override void ButtonPressed()
	{
		// Skipping registration is logged only when leaving the start screen for a game list
		// scene.
		if (overallinterface.loadedLevelname() == "startscreen")
		{
			if (this.scenetojump == "GameListTestDeveloper" || this.scenetojump == "GameList")
			{
				GlobalAnalytics.LogEvent("SkipRegistration", string.Empty, null);
			}
		}
		base.ButtonPressed();
		if (Input.location.status == LocationServiceStatus.Initializing || Input.location.status == LocationServiceStatus.Running)
		{
			Input.location.Stop();
		}
		if (this.saveFacebook_SceneToJumpBackTo)
		{
			// The current scene is saved as the place to come back to after the Facebook flow.
			FacebookScript.data.SceneToJumpBackTo = overallinterface.loadedLevelname();
		}
		// Pressing the button for the scene already loaded does nothing beyond the steps above.
		if (this.scenetojump != overallinterface.loadedLevelname())
		{
			this.overall.OpenNextScene(this.scenetojump, string.Empty);
		}
	}
}
