/*
 * Runs a star-rating challenge with an optional text message. Start restores a saved rating, and
 * Update switches between the check and quit buttons depending on whether text was typed or the
 * flag was raised. Finishing goes through EndSequence, which stores the rating and message and
 * then sets two static flags. Update consumes those flags to start EndWithTimer, which waits for
 * the score counter and passes win or loss to the reward scene. The static QuitAndLoose uses the
 * same flags because a static method has no instance to start a coroutine on.
 */
using System.Collections;
using System.Xml.XPath;

using UnityEngine;
using UnityEngine.UI;

public class game_challenge_Rating : ChallengeStatus
{
	PanelStars panelStars;
	InputField inputField;
	ChallengeStatus challengeStatus;

	GameObject ButtonCheck;
	GameObject ButtonQuit;

    public static bool somethinghappened=false;

	GameObject IField;
	Text iftext;

	int savedAnswerInt = 0;
	/// <summary>
	/// Static so QuitAndLoose can set them. Update clears StartEndSequence before starting
	/// EndWithTimer, so one request starts one coroutine.
	/// </summary>
	static bool EndSequenceWinner=false;
	static bool StartEndSequence=false;
	/// <summary>
	/// Set once StateCheckAndEndSequence has rewarded and saved, so repeated check presses do
	/// nothing more.
	/// </summary>
	bool _StateCheckAndEndSequence = false;
	/// <summary>
	/// Set when EndSequence first runs, so it completes at most once per instance whether started
	/// from Start, OnEndThisChallenge or StateCheckAndEndSequence.
	/// </summary>
	bool _EndSequenceOnlyOnce=false;

    void Awake()
    {
        // Static fields keep their value across scene loads, so the flag is cleared for every new
        // instance.
        somethinghappened = false;
		ButtonCheck = Helper.FindInChildren (GameObject.Find ("Canvas"), "ButtonCheck");
		ButtonQuit = Helper.FindInChildren (GameObject.Find ("Canvas"), "ButtonQuit");
		IField = Helper.FindInChildren (GameObject.Find ("Canvas"), "InputField");
		iftext = Helper.FindInChildren (IField, "Text").GetComponent<Text> ();
			
        panelStars = FindObjectOfType(typeof(PanelStars)) as PanelStars;
        inputField = FindObjectOfType(typeof(InputField)) as InputField;
        challengeStatus = FindObjectOfType(typeof(ChallengeStatus)) as ChallengeStatus;

		overallinterface.LoadRealGameDetails();
		overallinterface.FillInChallengeNodeFromChallengeNr(-1);
    }

    void Start()
    {
		string Savedanswer = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr"));
		
		// "-1" and "not_filled_in" mean no stored answer. Any other value replays the stored
		// result and runs the end sequence.
		if (!string.IsNullOrEmpty(Savedanswer) && Savedanswer != "-1" && Savedanswer != "not_filled_in")
        {
			GameObject GameObjStars= GameObject.Find ("PanelStars");
			PanelStars panelStars= GameObjStars.GetComponent<PanelStars>();
			// 9999 is the answer QuitAndLoose saves and is shown as zero stars. A value such as
			// "4" shows four stars, and text that does not parse leaves savedAnswerInt at 0.
			if(Savedanswer=="9999")
			{
				panelStars.DisplayStars(0);
			}
			else
			{
				int.TryParse(Savedanswer, out savedAnswerInt);
				panelStars.DisplayStars(savedAnswerInt);
			}
			StartCoroutine(EndSequence());
		}
	}
	void Update()
	{
        if (somethinghappened||iftext.text.Length>0)
        {
            // The Blinkthis base scale is reset to 0.6 only on the frame the check button goes
            // from hidden to shown.
            if (!ButtonCheck.activeInHierarchy)
            {
				Blinkthis makewobbly = ButtonCheck.GetComponent<Blinkthis> ();
				makewobbly.originalscale=new Vector3(0.6f,0.6f,0.6f);
            }

			ButtonCheck.SetActive(true);
			ButtonQuit.SetActive(false);
        }
        else
        {
			ButtonCheck.SetActive(false);
			ButtonQuit.SetActive(true);
        }
		if(StartEndSequence)
		{
			StartEndSequence=false;
			StartCoroutine(EndWithTimer(EndSequenceWinner));
		}

	}

	public override bool IsChallengeCorrect() 
	{
		return true;
	}

	public override bool IsChallengeFilledIn()
	{
        // A rating of zero still counts as filled in; only negative ratings count as unrated.
        return panelStars.rating >= 0;
	}

	public override string GetChallengeAnswer()
	{
		// For example, rating 3 and message "Great" give "rating= 3 message= Great".
		return "rating= " + panelStars.rating.ToString() + " message= " + inputField.text;
	}

	public override void SetChallengeAnswer(string answer)
	{
		inputField.text = answer;
	}


	public void OnEndThisChallenge()
	{
		Debug.Log("this shoudln't be used. is it ?");
		StartCoroutine(EndSequence());
	}

	public void StateCheckAndEndSequence()
	{
		// When rated, this rewards, saves state and answer, stops the timer and starts
		// EndSequence. Otherwise it shows a localized popup asking for a rating.
		if( challengeStatus.IsChallengeFilledIn())
		{
			if(_StateCheckAndEndSequence){return;}
			_StateCheckAndEndSequence=true;
			StaticHelper.ChallengeEnd_Reward_TripSave_Score(true, true);
			trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr"));
			trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr"), challengeStatus.GetChallengeAnswer());
			timer_display.StopChallengeTimer();
			StartCoroutine(EndSequence());
		}
		else{
			string popup_title =  localization.GetTextWithKey( "RATING_NEEDTOFILLIN_TITLE", "Not Yet!", true);
			string popup_body =  localization.GetTextWithKey( "RATING_NEEDTOFILLIN_RATING_BODY", "You need rate this before!", true);
			game_treasurehint_popup_missing.inst.Show(popup_title, popup_body);
		}
	}

	public static void QuitAndLoose()
	{
		
		trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr"));
		// Saves 9999 as the answer, which Start shows as zero stars when the challenge is
		// reopened.
		trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr"), 9999);
		playerstats.Game_EndOfChallengeStat(true, string.Empty, false, 0);

		EndSequenceWinner=false;
		StartEndSequence=true;
    }



	IEnumerator EndWithTimer(bool win)
	{
		GameObject loadedobj = countscore.CreateScoreCounter();
		// Waits until the score counter reports it has finished before handing the result to the
		// reward scene.
		while(countscore.ScoreCounterRunning(loadedobj))
		{
			yield return null;
		}
		rewardScriptData dataToDisplay=new rewardScriptData(win, false);
		rewardScript.dataToDisplay = dataToDisplay;
		rewardScript.SceneDispatcher();
	}

	IEnumerator EndSequence() 
	{
		if (_EndSequenceOnlyOnce)
		{
			yield break;
		}
		_EndSequenceOnlyOnce = true;
		// After a one-second pause the input field is locked and the state is stored as not
		// finished, with the star rating as the answer. Half a second later the rating and message
		// go to player statistics.
		yield return new WaitForSeconds(1.0f);
		inputField.enabled=false;

		trip_portal.ChallengeSaveStateNotFinished(bufferme.GetInt("current_challengenr"));
		trip_portal.ChallengeSaveAnswer(bufferme.GetInt("current_challengenr"), panelStars.rating);
		yield return new WaitForSeconds(0.5f);
		playerstats.Game_EndOfChallengeStat(true, inputField.text, false, panelStars.rating);
		

		// Hands over to Update, which starts EndWithTimer as a win.
		EndSequenceWinner=true;
		StartEndSequence=true;
	}
}
