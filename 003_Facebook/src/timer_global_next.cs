/*
 * Button that restarts the game-wide timer through timersrc. Unless the current scene is already
 * scenetojump, it then opens scenetojump. An empty scenetojump lets
 * game_storyboard.SceneDispatcher choose the scene, and opens game_storyboard when that call
 * returns false.
 */
using UnityEngine;

public class timer_global_next : buttonswap
{
	public string scenetojump;

	public timer_timer timersrc;
	// Use this for initialization
	void Awake()
	{
	 _Awake();
	overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}
	
	public override void ButtonPressed()
	{
		base.ButtonPressed();

		timersrc.PressNextGlobalTimer();
	
		if(scenetojump != overallinterface.loadedLevelname())
		{
		if(scenetojump == "")
		{
			if(!game_storyboard.SceneDispatcher())
			{
			overall.OpenScene( "game_storyboard" );
			}
		}
		else
		{
		overall.OpenScene(scenetojump);
		}
		}
	}
}
