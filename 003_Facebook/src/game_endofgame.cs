/*
 * Prepares the end-of-challenge screen. Start finds the current challenge's XML node, copies its
 * success and failure texts and points into static fields, and begins loading the correct and
 * incorrect answer sounds. Other code reports the outcome by setting the gamewon or gamefailed
 * bufferme key, and Update consumes each flag and plays the matching clip once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


public class game_endofgame : MonoBehaviour {
	public bool geogfullscreen=false;
	Vector3 pos = new Vector3(0, 0, 0);
	public static int PointsOnSuccess;
	public static int PointsOnFail;
	
	public static string AvatarTextOnSuccess = string.Empty;
	public static string AvatarTextOnFail = string.Empty;
	public static string DescriptionOnSuccess = string.Empty;
	public static string DescriptionOnFail = string.Empty;
	
	public static string FacebookPostOnChallengeWon = string.Empty;
	
	AudioSource audioSource;

	public static game_endofgame inst;

	void Start () {
		inst = this;

		// Clear outcome flags left from an earlier round so Update does not play a stale sound.
		bufferme.DeleteKey("gamefailed");
		bufferme.DeleteKey("gamewon");
		bufferme.DeleteKey("gameoverdisplay");

		pos = gameObject.transform.localPosition;
		// Only x changes to 1000; y and z keep their scene values.
		pos.x = 1000;
		gameObject.transform.localPosition = pos;

		int current_challengenr = bufferme.GetInt("current_challengenr",0);
		
		int count = 0;
		XmlNode challengevalue=null;
		// In treasure-hunt mode the node comes from the treasure node, and any exception while
		// selecting it leaves it null.
		if (bufferme.HasKey("treasure_hunt")) {
			challengevalue=null;
			try {
				challengevalue=overallinterface.treasurenode.SelectSingleNode("TreasureChallenge");
			} catch {
				challengevalue=null;
			}
		} else { 
			// Otherwise current_challengenr is a flat index over all routes: with routes of 3 and
			// 2 challenges, index 4 picks the second challenge of the second route, and an index
			// past the end leaves the node null.
			foreach (XmlNode currentroute in overallinterface.challengeroutes) {
				foreach (XmlNode challenge in currentroute.SelectSingleNode("Challenges"))
				{
					if (count==current_challengenr) {
						challengevalue=challenge;
					}
					count++;
				}			
			}
		}

		AvatarTextOnSuccess = overallinterface.GetMyValueFromRootNode("AvatarTextOnSuccess",challengevalue);
		AvatarTextOnFail = overallinterface.GetMyValueFromRootNode("AvatarTextOnFail",challengevalue);
		DescriptionOnSuccess = overallinterface.GetMyValueFromRootNode("DescriptionOnSuccess",challengevalue);
		FacebookPostOnChallengeWon = overallinterface.GetMyValueFromRootNode("FacebookPostOnChallengeWon",challengevalue);

		DescriptionOnFail = overallinterface.GetMyValueFromRootNode("DescriptionOnFail",challengevalue);
		
		string pointsOnSuccessStr = overallinterface.GetMyValueFromRootNode("PointsOnSuccess",challengevalue);
		if (pointsOnSuccessStr==string.Empty) {
			PointsOnSuccess = 0;
		} else {
			// TryParse writes 0 into the field when the text is not an integer.
			int.TryParse(pointsOnSuccessStr, out PointsOnSuccess);
		}
		
		string pointsOnFailStr = overallinterface.GetMyValueFromRootNode("PointsOnFail",challengevalue);
		if (pointsOnFailStr==string.Empty) {
			PointsOnFail = 0;
		} else {
			int.TryParse(pointsOnFailStr, out PointsOnFail);
		}

		StartCoroutine ("SoundLoader");
	}
	IEnumerator SoundLoader () {
		//when coming back into this scene you need to unload the previous sound bites
		Object.Destroy(overallinterface.challengefoundsound);
		overallinterface.challengefoundsound = null;
		Object.Destroy(overallinterface.challengefoundsound2);
		overallinterface.challengefoundsound2 = null;
		if (overallinterface.GetAudioFileName ("CorrectAnswerAudio", null)!=string.Empty) {	
			// Spaces become %20 so the path forms a valid file URL; the yield waits for the
			// download before the clip is read.
			WWW localwww = new WWW("file://" + overallinterface.GetAudioFileName ("CorrectAnswerAudio", null).Replace(" ","%20"));
			yield return localwww;
			overallinterface.challengefoundsound = localwww.GetAudioClip(false); //3d rendering false
		}
		if (overallinterface.GetAudioFileName ("IncorrectAnswerAudio", null)!=string.Empty) {	
			WWW localwww = new WWW("file://" + overallinterface.GetAudioFileName ("IncorrectAnswerAudio", null).Replace(" ","%20"));
			yield return localwww;
			overallinterface.challengefoundsound2 = localwww.GetAudioClip(false); //3d rendering false
		}
	}

	void OnDestroy() {
		bufferme.DeleteKey("gameoverdisplay");
	}
	// Update is called once per frame
	void Update () {
		if (bufferme.HasKey("gamewon"))
		{
			bufferme.DeleteKey("gamewon");
			overallinterface.PlayGlobalAudioNullSafe(overallinterface.challengefoundsound);
		}

		if (bufferme.HasKey("gamefailed"))
		{
			bufferme.DeleteKey("gamefailed");
			overallinterface.PlayGlobalAudioNullSafe(overallinterface.challengefoundsound2);
		}
	}
}
