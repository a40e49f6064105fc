/*
 * Counts the score text up from an old value to a target, playing a beep loaded from a local file
 * on each step when one is configured. Static helpers spawn the score counter prefab and report
 * whether counting is still running. CreateScoreCounter resets CounterInterrupt. It returns null
 * with done set when a lost, non-game-reward result shows no score gain. ScoreCounterRunning
 * reports false once OkButtonPressed has set CounterInterrupt, once done is set, or when no
 * "scorecounter_text" child with this component is found.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
public class countscore : MonoBehaviour {

	AudioSource audioSourcebeep;
	AudioClip ScoreBeep;
	public static bool done;
	public static bool CounterInterrupt;
	public bool counted;
	IEnumerator Start(){
		Text myText=gameObject.GetComponent<Text>();
		if(overallinterface.GetAudioFileName ("ScoreBeep",null)!=string.Empty){
			WWW localwww=new WWW("file://"+overallinterface.GetAudioFileName ("ScoreBeep",null).Replace(" ","%20"));
			yield return localwww;
			ScoreBeep = localwww.GetAudioClip(false);
			localwww.Dispose();
			audioSourcebeep= gameObject.AddComponent<AudioSource>();
			audioSourcebeep.clip=ScoreBeep;
			audioSourcebeep.Play();
		}
		int origscore=bufferme.GetInt ("oldscore_"+bufferme.GetString("current_gamecode"));
		int targetscore=bufferme.GetInt ("score_"+bufferme.GetString("current_gamecode"));
		// With an end-of-game reward, the stored old score is moved to the target so the next
		// count starts there. Otherwise only the gain is counted, from zero: old 500 and new 800
		// count from 0 to 300.
		if (rewardspopup.eogreward) {
			bufferme.SetInt ("oldscore_"+bufferme.GetString("current_gamecode"),targetscore);
		} else {
			targetscore=targetscore-origscore;
			origscore=0;
		}
		myText.text=origscore.ToString();
		if (targetscore>origscore) {
			while(targetscore>origscore){
				yield return new WaitForSeconds(0.1f);
				int scoreadd=10;
				// The step shrinks as the gap closes. A gap of 2500 adds 1000 per 0.1 s tick, a
				// gap of 60 adds 20, and a gap of 50 or less adds 10. Any overshoot is clamped to
				// the target below.
				int scoredifference=Math.Abs(targetscore-origscore);
				if(scoredifference>2000){
					scoreadd=1000;
				}else	if(scoredifference>1000){
					scoreadd=200;
				}else if(scoredifference>300){
					scoreadd=100;
				}else	if(scoredifference>100){
					scoreadd=50;
				}else	if(scoredifference>50){
					scoreadd=20;
				}
				origscore=origscore+scoreadd;
				if(targetscore<origscore){
					origscore=targetscore;
				}
				myText.text=origscore.ToString();
				// ScoreBeep is only assigned in the block that also adds audioSourcebeep, so the
				// source exists whenever this is true.
				if(ScoreBeep){
					audioSourcebeep.Play();
				}
			}
		} else {
			origscore=targetscore;
			myText.text=origscore.ToString();
		}
		counted=true;
	}

	public static GameObject CreateScoreCounter(){
		done=false;
		TaltanoLinkScript	TaltanoLinkScript=UnityEngine.Object.FindObjectOfType<TaltanoLinkScript>();
	
		// The early exit applies only outside the intro, with no TaltanoLinkScript in the scene,
		// outside "game_catchthemall", and for a non-game reward that was lost.
		if (!rewardScript.CameFromIntro && TaltanoLinkScript==null && overallinterface.lastloadedlevelname!="game_catchthemall" && rewardScript.dataToDisplay!=null && !rewardScript.dataToDisplay.isGameReward) {
			if (!rewardScript.dataToDisplay.waswin) {
				int origscore=bufferme.GetInt ("oldscore_"+bufferme.GetString("current_gamecode"));
				int targetscore=bufferme.GetInt ("score_"+bufferme.GetString("current_gamecode"));
				if (targetscore<=origscore) {
					done=true;
					return null;
				}
			}
		}

		CounterInterrupt = false;
		GameObject finishContainer = null;

		finishContainer = Instantiate(Resources.Load("Scene_Parts/rewards/ScoreCounterWithRewards", typeof(GameObject))) as GameObject;
		// The "(Clone)" suffix is stripped so name lookups such as
		// GameObject.Find("ScoreCounterWithRewards") in newscratch find this instance.
		finishContainer.name = finishContainer.name.Replace("(Clone)", string.Empty);
		finishContainer.transform.SetParent(overallinterface.GetRootAttach().transform);
		
		return finishContainer;
	}

	public void OkButtonPressed(){
		CounterInterrupt = true;
	}

	public static bool ScoreCounterRunning(GameObject loadedobj){
		if (loadedobj == null) {
			return false;
		}
		if (CounterInterrupt) {
			return false;
		}
		GameObject score = Helper.FindInChildren (loadedobj, "scorecounter_text");
		if (score == null) {
			return false;
		}

		countscore scorecounter=score.GetComponent<countscore>();
		if(scorecounter==null){
			return false;
		}
		
		if (done) {
			return false;
		}		
		return true;
	}
}
