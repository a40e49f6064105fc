/*
 * Shows the panel for a challenge whose timer has run out and handles its two buttons. Awake
 * colours the panel's children from a table of child names and colour roles. TimeUpPanelDone
 * resets the stored answer and photo keys, sends most challenge scenes through
 * rewardScript.SceneDispatcher with a new reward object, and then destroys the panel.
 * EOGTimeUpPanel ends the game instead: it stops location services, sets a per-game score flag,
 * and returns to a map or intro scene, rebuilding the scene stack first when no map scene is on
 * it.
 */
using System.Text;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeTimeUp:MonoBehaviour
{
	/// <summary>
	/// Each child object name is followed by its colour role, so entries come in pairs and the
	/// count must stay even.
	/// </summary>
	string[] colorallpanels=
	{
		"TimeUpImage","tertiary",
		"timepanelbackground","primary",
		"timepanelborder","tertiary",
		"timepanel_text","tertiary",
		"time_image","tertiary",
		
		"timeok","secondary",
		"timeokborder","primary",
		"timeok_text","primary"
	};
	
	void Awake()
	{
		Helper.ColorMyChildren(colorallpanels,this.gameObject);

		if(overallinterface.loadedLevelname()=="timer_over")
		{
			
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void TimeUpPanelDone()
	{
		// Both keys are set to 9999 before any scene change, so later code reading them sees this
		// value and not one left from the challenge.
		bufferme.SetInt("button_answer",9999);
		bufferme.SetInt("phototaken",9999);
	
		if(overallinterface.loadedLevelname()=="game_catchthemall" ||
			overallinterface.loadedLevelname()=="game_challenge_Rating" ||
			overallinterface.loadedLevelname()=="game_Do" ||
			overallinterface.loadedLevelname()=="game_challenge_Qr" ||
			overallinterface.loadedLevelname()=="game_Question" ||
			overallinterface.loadedLevelname()=="SwipingChallenge_MarcelV3" ||
			overallinterface.loadedLevelname()=="game_webcamphoto"||
			overallinterface.loadedLevelname()=="game_enteremail")
		{
			// The webcam photo scene is in the list above but excluded here, so it only gets the
			// key reset and the panel close.
			if(overallinterface.loadedLevelname()!="game_webcamphoto")
			{
				
				rewardScriptData chalrew = new rewardScriptData(false,false);

				// SceneDispatcher reads the static dataToDisplay, so it must be assigned before
				// the call.
				rewardScript.dataToDisplay=chalrew;
				
				rewardScript.SceneDispatcher(false);
			}
		}
		
		
		// Runs for every scene, listed or not, so the panel always closes after the button press.
		Destroy(this.gameObject);
	}
	
	public void EOGTimeUpPanel()
	{
		if(Input.location.status==LocationServiceStatus.Running ||
			Input.location.status==LocationServiceStatus.Initializing)
		{
			Input.location.Stop();
		}

		overallinterface overall=overallinterface.Get_overall();

		// The key includes the current game code, so the flag is stored per game.
		bufferme.SetInt("Scoredivide_"+bufferme.GetString("current_gamecode"),1);



		overallinterface.continue_skip_intro=true;
		
		// some extra fail-safe code :)
		if(!overall.SceneStackContains("game_challengemap") &&
			!overall.SceneStackContains("game_gps_globalmap"))
		{
			// When neither map scene is on the stack, the stack is rebuilt as intro followed by
			// the target or challenge map, so OpenLastScenesUntil has a scene to stop at.
			gamelistwebview.Goto_gameloader_GotoLastScenesUntilQuick();
			gamelistwebview.Goto_gameloader_AddSceneToStack();

			overall.AddSceneToStack("game_intro");
			if(overallinterface.geomap)
			{
			overall.AddSceneToStack("game_gps_targetmap");
			}else
			{
				overall.AddSceneToStack("game_challengemap");
			}
			
			overall.OpenLastScenesUntil("game_challengemap","game_gps_globalmap","game_intro");
		}
		else
		{
			overall.OpenLastScenesUntil("game_challengemap","game_gps_globalmap","game_intro");
		}
	}

	public static void TimerQuitChallengeRequest()
	{
	}
}
