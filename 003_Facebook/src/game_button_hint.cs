/*
 * Hint button for treasure-hunt games (GameType 1). It shows the number of hints found and blinks,
 * raising popup and sound flags, when that number changed since it was last acknowledged. A press
 * opens the reward screen once the game end has been shown; otherwise it opens the hint scene.
 */
using UnityEngine;

public class game_button_hint : buttonswap
{
    public string scenetojump;
    
	GameObject counter = null;
	TextMesh tmcounter;
	bool Pressed = false;
	bool hintpopupneeddd =false;

	void Awake () 
	{
		counter = Helper.FindInChildren(this.gameObject, "treasurehintcounter");
		tmcounter = counter.GetComponent<TextMesh>(); 
		tmcounter.color = overallinterface.NrOfUnlockedHintsTextColor;
		tmcounter.text = trip_portal.Hints_HowManyFound().ToString();
		// Clears any earlier hint request, so "treasurehint" is set only by a press on this
		// screen.
		bufferme.DeleteKey("treasurehint");
        _Awake();
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}
	
	void Start ()
	{
        // Destroy is deferred to the end of the frame, so the rest of Start still runs for
        // non-treasure games.
        if(overallinterface.GameType!=1)
        {
            Destroy(this.gameObject);
        }
        
		int newValue = trip_portal.Hints_HowManyFound();
		// The per-game key stores the last acknowledged count; for example, stored 2 and found 3
		// makes the button blink, sets both flags and stores 3, so the next load stays quiet.
		int currValue = bufferme.GetInt(bufferme.GetString("current_gamecode") + "pressdhintvalue2", 0);
		if(currValue != newValue && newValue > 0)
		{
			// After the game end has been shown, the stored count is not updated and nothing
			// blinks.
			if(!GameSaver.data.GameEndShowed)
			{
				bufferme.SetInt(bufferme.GetString("current_gamecode") + "pressdhintvalue2", newValue);
				Blinkthis blinkThis = this.gameObject.GetComponent<Blinkthis>();
				blinkThis.StartBlinking(false);
				
				bufferme.SetInt("showhintpopup", 1);
				bufferme.SetInt("PlayHintSound", 1);
			}
		}
		else
		{
			// Make sure this goes away:
			bufferme.DeleteKey("showhintpopup");
            bufferme.DeleteKey("PlayHintSound");
		}
	}
	
	public override void ButtonPressed ()
	{
		base.ButtonPressed ();
		
		if(GameSaver.data.GameEndShowed)
		{
			// Marks the game as finished and opens the reward screen set to return one screen
			// back.
			bufferme.SetInt("finished_"+bufferme.GetString("current_gamecode"),1);
			
			rewardScriptData rsd = new rewardScriptData(true,true);
			rsd.justGoBackOneScreen=true;
			rewardScript.dataToDisplay = rsd;
			overall.OpenScene("RewardScreen_challenge");
		}
		else
		{
			Pressed = true;
			// The location service is stopped only when it is initializing or running; pressing
			// again does not restart it.
			if(Input.location.status == LocationServiceStatus.Initializing ||
			   Input.location.status == LocationServiceStatus.Running)
			{
				Input.location.Stop();
			}
			bufferme.SetInt("treasurehint",1);
			// The hint scene is opened only when it is not already the loaded level.
			if(scenetojump != overallinterface.loadedLevelname())
				overall.OpenScene(scenetojump);
		}
		
	}
}
