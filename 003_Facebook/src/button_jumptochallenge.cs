/*
 * Button that, on its first press, opens the scene named by the timerscreendone_jumpto key. When
 * the current challenge's state is above 1, it uses OpenNextScene, with either the challenge map
 * or the GPS global map as the second argument, depending on geomap. Otherwise it uses OpenScene.
 */
using UnityEngine;

public class button_jumptochallenge : buttonswap
{

	bool backbuttonactivated = false;

	// Use this for initialization
	void Awake()
	{
		_Awake();
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (backbuttonactivated) return;

		if (m_ViewCamera == null)
		{
			ButtonCamera();
		}

		_Update();
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		if (backbuttonactivated) return;
		backbuttonactivated = true;
		
		if(trip_portal.ChallengeState(bufferme.GetInt("current_challengenr",0)) > 1)
		{

		
			if(!overallinterface.geomap)
			{
			overall.OpenNextScene(bufferme.GetString("timerscreendone_jumpto"),"game_challengemap");
			}
			else
			{
			overall.OpenNextScene(bufferme.GetString("timerscreendone_jumpto"),"game_gps_globalmap");
			}
		}
		else
		{
		overall.OpenScene(bufferme.GetString("timerscreendone_jumpto"));
			
		}
	}
}
