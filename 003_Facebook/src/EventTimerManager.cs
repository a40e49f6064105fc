/*
 * Enforces time windows on games and challenges. Lock and unlock times are stored in bufferme
 * under id-based keys, read back to decide availability, and checked from Update. A game or
 * challenge is available unless its unlock time is still ahead or its lock time has passed, and a
 * missing time sets no bound. AddChallengeToWatchList must run before the string overload of
 * IsChallengeAvailaible can see any times, and it also arms the periodic challenge check by
 * setting the current challenge number.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Xml;

public class EventTimerManager : MonoBehaviour {

	private int timer = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Post-increment compares the old value, so the check runs every 602nd frame and its
		// period in seconds follows the frame rate.
		if(timer++ > 600){
			bool wassomethingdestroyed = false;
			timer = 0;
			// An unavailable current game takes priority: the scenes are unwound, the end time is
			// logged, and the return skips the challenge check for this tick.
			if(!ScoresHelper.DemoButtonShown() && bufferme.HasKey("current_gamecode") && !IsGameAvailaible(bufferme.GetString("current_gamecode")) && overallinterface.currentgamefontdata != null){
				overallinterface Overall = overallinterface.GetOver().GetComponent<overallinterface>();
				StaticHelper.CurrentChallengeNumber = string.Empty;
				gamelistwebview.Goto_gameloader_OpenLastScenesUntilQuick();
				playerstats.LogGameEndTime_Dispatch(true);
				wassomethingdestroyed = true;
				return;
			}
			// The challenge check is skipped in the scene named TimerTest and when no challenge is
			// current.
			if(SceneManager.GetActiveScene().name != "TimerTest" && StaticHelper.CurrentChallengeNumber != string.Empty && !IsChallengeAvailaible(StaticHelper.CurrentChallengeNumber)){
				if(wassomethingdestroyed){return;}
				playerstats.Game_EndOfChallengeStat(false,"Reached Time limit",true,0);
				overallinterface Overall = overallinterface.GetOver().GetComponent<overallinterface>();
				Overall.OpenLastScenesUntilQuick("game_challengemap","game_gps_globalmap","game_intro",string.Empty,string.Empty,string.Empty);
			}
		}
	}
	public void AddGameToWatchList(string GameId, DateTime? LockTime = null, DateTime? UnlockTime = null){
		if (LockTime != null) {
			// Nullable ToString uses the current culture's default format, which keeps whole
			// seconds only, and the getters parse it back with the same culture.
			bufferme.SetString(GameId + "_Event_LockTime",LockTime.ToString());
		}
		if (UnlockTime != null) {
			bufferme.SetString(GameId + "_Event_UnlockTime",UnlockTime.ToString());
		}
	}
	public DateTime? GetGameLockTime(string GameId){
		if (bufferme.HasKey(GameId + "_Event_LockTime")) {
			return Convert.ToDateTime(bufferme.GetString(GameId + "_Event_LockTime"));
		}
		return null;
	}
	public DateTime? GetGameUnlockTime(string GameId){
		if (bufferme.HasKey(GameId + "_Event_UnlockTime")) {
			return Convert.ToDateTime(bufferme.GetString(GameId + "_Event_UnlockTime"));
		}
		return null;
	}
	/// <summary>
	/// Example: with unlock 10:00 and lock 18:00, the result is false at 09:00 because of the
	/// unlock check, true at 12:00, and false at 19:00 because of the lock check.
	/// </summary>
	public bool IsGameAvailaible(string GameId){
		bool returnresult = true;
		if (GetGameUnlockTime(GameId) != null) {
			if((DateTime)GetGameUnlockTime(GameId) > DateTime.Now){
				returnresult = false;
			}
		}
		if (GetGameLockTime(GameId) != null) {
			if((DateTime)GetGameLockTime(GameId) < DateTime.Now){
				returnresult = false;
			}
		}
		return returnresult;
	}
	public bool IsGameAvailaible(string GameId, DateTime? locktime, DateTime? unlocktime){
		bool returnresult = true;
		if (unlocktime != null) {
			if((DateTime)unlocktime > DateTime.Now){
				returnresult = false;
			}
		}
		if (locktime != null) {
			if((DateTime)locktime < DateTime.Now){
				returnresult = false;
			}
		}
		return returnresult;
	}
	public bool IsChallengeAvailaible(XmlNode challenge){
		string currentid = overallinterface.GetMyValueFromRootNode("Id",challenge);
		bool returnresult = true;
		if (GetChallengeLockTime(challenge) != null) {
			if((DateTime)GetChallengeLockTime(challenge) < DateTime.Now){
				returnresult = false;
			}
		}
		if (GetChallengeUnlockTime(challenge) != null) {
			if((DateTime)GetChallengeUnlockTime(challenge) > DateTime.Now){
				returnresult = false;
			}
		}
		return returnresult;
	}
	public bool IsChallengeAvailaible(string challengeId){
		DateTime? lockingtime = null;
		DateTime? unlockingtime = null;
		// Times come from bufferme, not from the XML, for each challenge node whose Id matches; an
		// id with no match or no stored keys stays available.
		foreach(XmlNode route in overallinterface.challengeroutes){
			foreach(XmlNode challenge in route.SelectSingleNode("Challenges")){
				string idsingle = overallinterface.GetMyValueFromRootNode("Id",challenge);
				if(idsingle == challengeId){
					if (bufferme.HasKey(idsingle + "_Event_LockTime")) {
						lockingtime = Convert.ToDateTime(bufferme.GetString(idsingle + "_Event_LockTime"));
					}
					if (bufferme.HasKey(idsingle + "_Event_UnlockTime")) {
						unlockingtime = Convert.ToDateTime(bufferme.GetString(idsingle + "_Event_UnlockTime"));
					}
				}
			}
		}
		bool returnresult = true;
		if (lockingtime != null) {
			if((DateTime)lockingtime < DateTime.Now){
				returnresult = false;
			}
		}
		if (unlockingtime != null) {
			if((DateTime)unlockingtime > DateTime.Now){
				returnresult = false;
			}
		}
		return returnresult;
	}
	public void AddChallengeToWatchList(XmlNode challenge){
		string id = overallinterface.GetMyValueFromRootNode("Id",challenge);
		StaticHelper.CurrentChallengeNumber = id;
		if (GetChallengeLockTime(challenge) != null) {
			bufferme.SetString(id + "_Event_LockTime",GetChallengeLockTime(challenge).ToString());
		}
		if (GetChallengeUnlockTime(challenge) != null) {
			bufferme.SetString(id + "_Event_UnlockTime",GetChallengeUnlockTime(challenge).ToString());
		}
	}
	public DateTime? GetChallengeLockTime(XmlNode challenge){
		DateTime? returndata = null;
		// An empty LockTime yields null. ToLocalTime treats a value parsed without zone
		// information as UTC and shifts it to local time, while a value parsed with a zone is
		// already local and stays as it is. GetChallengeUnlockTime parses the same way.
		string temp = challenge.SelectSingleNode_InnterText("LockTime");
		if (temp != string.Empty) {
			returndata = Convert.ToDateTime(temp);
			returndata = ((DateTime)returndata).ToLocalTime();
		}
		return returndata;
	}
	public DateTime? GetChallengeUnlockTime(XmlNode challenge){
		DateTime? returndata = null;
		string temp = challenge.SelectSingleNode_InnterText("UnlockTime");
		if (temp != string.Empty) {
			returndata = Convert.ToDateTime(temp);
			returndata = ((DateTime)returndata).ToLocalTime();
		}
		return returndata;
	}
}
