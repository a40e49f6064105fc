/*
 * Picks a challenge from the button's name and opens the point-selection map scene.
 */
using System;
using UnityEngine;

public class button_gomapselectpoint : buttonswap
{
	private void Awake()
	{
		this._Awake();
		this.overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		// A name like "challenge12" gives 12; a name that does not parse leaves num at 0, which is
		// still stored.
		string text = base.gameObject.name.Replace("challenge", string.Empty);
		int num;
		int.TryParse(text, out num);
		bufferme.SetInt("current_challenge_nr", num);
		// The scene is not reopened when it is already loaded.
		if (overallinterface.loadedLevelname() != "gps_selectchallengepoint")
		{
			this.overall.OpenNextScene("gps_selectchallengepoint", string.Empty);
		}
	}
}
