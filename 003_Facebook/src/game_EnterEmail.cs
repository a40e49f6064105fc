/*
 * Runs a challenge screen where the player types an e-mail address. The answer counts as filled in
 * only when the address validates, and it is always scored as correct. Awake hides Back and Info
 * when the buffer key "game_entermail_special" is set, which is the end-of-game entry mode;
 * otherwise Start restores a saved answer and locks the field. Each frame, Update shows either the
 * check button or the fail and quit buttons, depending on whether the address is valid.
 * ButtonCheckPressed branches on the same key, and both branches call UploadAnswer, which sends a
 * query-string PUT through BestHTTP.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using System;

public class game_EnterEmail : ChallengeStatus
{
	InputField input;
	public Text questionText;
	/// <summary>
	/// Resolved in Awake to whichever ChallengeStatus Unity finds first; Start and
	/// ButtonCheckPressed read and write the answer through it.
	/// </summary>
	ChallengeStatus challengeStatus;
	Color origCol;

	GameObject validbutton;
	GameObject failbutton;
	GameObject ButttonBack;
	GameObject ButtonInfo;
	GameObject ButtonQuit;
	
	/// <summary>
	/// Set in Start only when a saved answer exists; it makes a confirm skip stats, upload and
	/// reward and go straight to the next challenge or map.
	/// </summary>
	bool wasAlreadyAnswered;
	overallinterface	overall;
	void Awake()
	{
		GameObject bottombuttons = GameObject.Find ("challenge_bottom buttons");
		validbutton = Helper.FindInChildren(bottombuttons,"ButtonCheck");
		failbutton = Helper.FindInChildren(bottombuttons,"ButtonFail");
		ButttonBack = Helper.FindInChildren(bottombuttons,"ButttonBack");
		ButtonInfo = Helper.FindInChildren(bottombuttons,"ButtonInfo");
		ButtonQuit = Helper.FindInChildren(bottombuttons,"ButtonQuit");

		// In end-of-game mode only the check, fail and quit buttons remain, because Update manages
		// only those three.
		if(bufferme.HasKey("game_entermail_special"))
		{
			ButttonBack.SetActive(false);
			ButtonInfo.SetActive(false);
		}

		GameObject b = overallinterface.GetOver();
		if (b)
		{
			overall = b.GetComponent<overallinterface>();	
		}

		
		challengeStatus = FindObjectOfType<ChallengeStatus>();
		input = FindObjectOfType<InputField>();
		
		overallinterface.LoadRealGameDetails();
		overallinterface.FillInChallengeNodeFromChallengeNr(-1);
	}
	
	void Start()
	{
		GameObject.Find("InputPlaceholder").GetComponent<Text>().text = localization.GetTextWithKey("CHALLENGE_ENTER_EMAIL","Type your e-mails here...",true);
		
		// A stored answer of "-1" means the challenge has not been answered yet, the same marker
		// game_button_answer tests, so only a real saved address is restored.
		if(!bufferme.HasKey("game_entermail_special"))
		{
			string answer = trip_portal.ChallengeLoadAnswer(bufferme.GetInt("current_challengenr", 0));
			if(!String.IsNullOrEmpty(answer) && answer!="-1")
			{
				challengeStatus.SetChallengeAnswer(answer);
				wasAlreadyAnswered = true;
				// Disabling the field and the MovingParentMover freezes the restored address so it
				// cannot be edited.
				input.enabled=false;
				FindObjectOfType<MovingParentMover>().enabled = false;
			}
		}
	}
	void Update ()
	{
		// Re-evaluated every frame, so typing one character can flip between the check button and
		// the fail/quit pair.
		if(IsChallengeFilledIn())
		{
			validbutton.SetActive(true);
			failbutton.SetActive(false);
			ButtonQuit.SetActive(false);
		}
		else
		{
			validbutton.SetActive(false);
			failbutton.SetActive(true);
			ButtonQuit.SetActive(true);
		}
	}

	public void ButtonCheckPressed()
	{
		if(bufferme.HasKey("game_entermail_special"))
		{
			Debug.Log("EMAIL"+input.text);
			playerstats.Game_EndOfChallengeStat(true, input.text, false, 0);
			UploadAnswer();
			// Treasure hunts count as complete only when both "treasure_hunt" and
			// "treasure_hunt_done" are present; other games ask trip_portal.ChallengeFinished.
			int completedgame = 0;
			if(bufferme.HasKey("treasure_hunt"))
			{
				if(bufferme.HasKey("treasure_hunt_done"))
				{
					completedgame = 1;
				}
			}
			else
			{
				if(trip_portal.ChallengeFinished())
					completedgame = 1;
			}
			
			// The leaderboard opens only for a completed game whose rating has not been shown yet,
			// and this early return leaves "game_entermail_special" set.
			if(!GameSaver.data.ShowedRatingAlready)
			{
				if (completedgame == 1) 
				{
					overall.OpenNextSceneQuick("eog_leaderboard", string.Empty);
					return;
				}
			}
			
			// The key is removed before moving on, so the next screens run in normal mode.
			bufferme.DeleteKey("game_entermail_special");
				
			overallinterface.TreatNextChallenge(overall, false);
			return;
		}
		else
		{
			if(challengeStatus.IsChallengeFilledIn() == true)
			{
				timer_display.StopChallengeTimer();
				
				// The state and answer are stored under current_challengenr, which is 0 when the
				// key is missing.
				trip_portal.ChallengeSaveState(bufferme.GetInt("current_challengenr", 0));
				trip_portal.ChallengeSetAnswer(bufferme.GetInt("current_challengenr", 0), challengeStatus.GetChallengeAnswer());
				
				// Only the first confirmation records stats, uploads and saves the reward; a
				// restored answer only advances.
				if(!wasAlreadyAnswered)
				{
					playerstats.Game_EndOfChallengeStat(true, input.text, false, 0);
					UploadAnswer();
					StaticHelper.ChallengeEnd_Reward_TripSave_Score(challengeStatus.IsChallengeCorrect(), true); // かならず保存
					rewardScript.SceneDispatcher(false);
				}
				else
				{
					SimpleSceneCalls.inst.GotoNextChallengeOrMap();
				}
			}
			else
			{
				string text = localization.GetTextWithKey("QUESTION_NEEDTOFILLIN_TITLE", "Not Yet!",true);
				string body = localization.GetTextWithKey("EMAIL_NEEDTOFILLIN_BODY", "You need to provide a valid e-mail address.",true);
				game_treasurehint_popup_missing.inst.Show(text, body);
			}
		}
		
				
		// Reached only from the normal branch, because the special branch always returns first.
		bufferme.DeleteKey("game_entermail_special");
	}
	
	public override bool IsChallengeFilledIn()
	{
		return Register_script.IsValidEmail(input.text);
	}
	
	public override bool IsChallengeCorrect()
	{
		return true;
	}
	
	public override string GetChallengeAnswer()
	{
		return input.text;
	}
	
	public override void SetChallengeAnswer(string answer)
	{
		input.text = answer;
	}

	
	public void UploadAnswer()
	{		
		// Builds the Answer endpoint from BASEURL by rewriting "http" to "https" and swapping the
		// localhost:2573 port for 44300, then adds the answering user and the game author's id.
		string URLpost = trip_portal.BASEURL.Replace("http", "https").Replace("localhost:2573", "localhost:44300") + "Answer?AnsweringUserId=" + bufferme.GetString("current_userid");
		URLpost += "&QuestioningUserId=" + StaticHelper.GetGameDetailsAuthorId(bufferme.GetString("current_gamecode"));
		// In end-of-game mode the challenge id comes from the buffer; otherwise it is the Id
		// attribute of the current challenge XML, or a placeholder text when that attribute is
		// absent.
		if(bufferme.HasKey("game_entermail_special"))
		{
			URLpost += "&ChallengeId=" + bufferme.GetString("endofgameemail_challengenr");
		}
		else
		{
			URLpost += "&ChallengeId=" + overallinterface.challenge.Attributes.GetNamedItem_Value("Id", "challenge id not found in xml");
		}
		URLpost += "&Question=" + WWW.EscapeURL(questionText.text);
		URLpost += "&Answer=" + WWW.EscapeURL(input.text);
		// The timestamp is UTC in the default ToString format of the current culture and is
		// escaped like the other values.
		URLpost += "&dateTime=" + WWW.EscapeURL(DateTime.UtcNow.ToString());
		
		HTTPRequest request = checkinternet.put(Helper.HTTP_Logger(URLpost), RequestDoneExit);
		checkinternet.BestHTTPHeader(request);
		request.Send();
	}
	/// <summary>
	/// The callback only logs the response message; a failed request is neither retried nor
	/// reported to the player.
	/// </summary>
	void RequestDoneExit(HTTPRequest req, HTTPResponse resp)
	{
		if (resp!=null && resp.Message!=null)
		{
			Debug.Log(resp.Message);
		}
	}
	public void OnInfoButtonPressed()
	{
		bufferme.SetInt("showinfo", 0);
		GameObject.Find("Canvas").GetComponent<Canvas>().enabled = false;
	}
	/// <summary>
	/// Quit shares the check path. Because Update shows Quit only while the address is invalid, in
	/// normal mode this ends in the "Not Yet" popup, while in end-of-game mode the typed text is
	/// recorded and the game moves on.
	/// </summary>
	public void OnQuitButtonPressed()
	{
		ButtonCheckPressed();
	}
}
