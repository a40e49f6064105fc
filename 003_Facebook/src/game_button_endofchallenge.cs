/*
 * Ends the running challenge in the way the loaded scene expects: 9999 goes into "button_answer"
 * or "phototaken", or catchenemy.EndOfChallengeLoser is called.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;

public class game_button_endofchallenge : buttonswap
{
	void Awake () 
	{
		_Awake();
	}
	public override void ButtonPressed () 
	{
		base.ButtonPressed();
		
		if(overallinterface.loadedLevelname()=="game_multiplechoice")
		{
			// 9999 goes into the same key that answer buttons fill with their index.
			bufferme.SetInt("button_answer",9999);
		}
		
		if(overallinterface.loadedLevelname()=="game_multiplechoiceimage")	
		{
			bufferme.SetInt("button_answer",9999);
		}

		if(overallinterface.loadedLevelname()=="game_webcamphoto")			
		{
			bufferme.SetInt("phototaken",9999);
		}
		
		if(overallinterface.loadedLevelname()=="game_catchthemall")			
		{
			catchenemy.EndOfChallengeLoser();
		}
	}
}
