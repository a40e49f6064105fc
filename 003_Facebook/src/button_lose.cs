/*
 * Marks the current challenge as not finished and moves on to the next one, stopping location
 * tracking first.
 */
using UnityEngine;

public class button_lose : buttonswap
{
	private void Awake()
	{
		this._Awake();
		this.overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		if (Input.location.status == LocationServiceStatus.Initializing || Input.location.status == LocationServiceStatus.Running)
		{
			Input.location.Stop();
		}
		// The challenge number comes from the "current_challengenr" key, defaulting to 0.
		trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr", 0));
		overallinterface.TreatNextChallenge(this.overall, false);
	}
}
