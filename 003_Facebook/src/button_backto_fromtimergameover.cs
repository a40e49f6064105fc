/*
 * Back button for the timer game-over screen. A press, or Escape on Android, stops location
 * services and then returns to a scene chosen by overallinterface.TimerType. Type 0 marks
 * unfinished challenges and goes back to game_intro. Type 1 goes back to a map or the intro.
 * backbuttonactivated latches after the first press, so Update and any later press do nothing
 * more.
 */
using UnityEngine;

public class button_backto_fromtimergameover : buttonswap
{

	bool backbuttonactivated = false;
	
	// Use this for initialization
	void Awake()
	{
		// Skips all setup when overallinterface.EarlReject() returns true.
		if(overallinterface.EarlReject()) return;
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
		
		//GOOGLE 'Back' event
		if(Application.platform == RuntimePlatform.Android)
		{
			if( Input.GetKeyUp( KeyCode.Escape ) )
			{
				if(Input.location.status == LocationServiceStatus.Running || Input.location.status == LocationServiceStatus.Initializing)
				{
					Input.location.Stop();
				}
				
				// With TimerType 1 the Android back key only stops location and does not navigate.
				if(overallinterface.TimerType == 1)
				{
					return;
				}
				overall.OpenLastScenesUntil("game_intro", "" , "" , "" , "", "");
			}
		}
	}
	
	public override void ButtonPressed()
	{
		base.ButtonPressed();
		if (backbuttonactivated) return;
		
		if(Input.location.status == LocationServiceStatus.Running || Input.location.status == LocationServiceStatus.Initializing)
		{
			Input.location.Stop();
		}
		
		backbuttonactivated = true;
		
		if(overallinterface.TimerType == 0)//default game timer
		{
			playerstats.LogGameEndTime_Dispatch(true);
			
			// Saves every challenge whose state is below 2 as not finished, with answer 9999. With
			// states 0, 2 and 1, indices 0 and 2 are changed and index 1 is left alone.
			for(int i = 0 ; i < trip_portal.CountChallenges() ; ++i)
			{
				if(trip_portal.ChallengeState(i) < 2)
				{
					trip_portal.ChallengeSaveStateNotFinished(i);
					trip_portal.ChallengeSaveAnswer(i, 9999);
				}
			}
			
			// Pushes game_intro through the gameloader helpers when it is not already on the
			// stack, so that OpenLastScenesUntil has that scene to stop at.
			if (!overall.SceneStackContains("game_intro"))
			{
				gamelistwebview.Goto_gameloader_GotoLastScenesUntilQuick();
				gamelistwebview.Goto_gameloader_AddSceneToStack();
				overall.AddSceneToStack("game_intro");
			}
			overall.OpenLastScenesUntil("game_intro", "" , "" , "" , "", "");
		}
		
		else if(overallinterface.TimerType == 1)//Non minigame challenge that counts as time instead of the gametimer???
		{
			bufferme.SetInt("Scoredivide_"+bufferme.GetString("current_gamecode"),1);
			
			//must force here bit whack i know
			overallinterface.continue_skip_intro = true;
			
			// When neither map scene is on the stack, pushes game_intro and then a map scene
			// chosen by geomap before unwinding to the first listed scene it finds.
			if (!overall.SceneStackContains("game_challengemap") && !overall.SceneStackContains("game_gps_globalmap"))
			{
				gamelistwebview.Goto_gameloader_GotoLastScenesUntilQuick();
				gamelistwebview.Goto_gameloader_AddSceneToStack();
				overall.AddSceneToStack("game_intro");
				if(overallinterface.geomap)
				{
					overall.AddSceneToStack("game_gps_targetmap");
				}
				else
				{
					overall.AddSceneToStack("game_challengemap");
				}
				
				overall.OpenLastScenesUntil("game_challengemap", "game_gps_globalmap", "game_intro" , "" , "", "");
			}
			else
			{
				overall.OpenLastScenesUntil("game_challengemap", "game_gps_globalmap", "game_intro" , "" , "", "");
			}
		}
		else
		{
			// Any other TimerType goes straight back to game_intro.
			overall.OpenLastScenesUntil("game_intro", "" , "" , "" , "", "");
		}
	}
}
