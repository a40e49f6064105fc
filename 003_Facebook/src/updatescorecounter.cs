/*
 * Counts the displayed score up from the stored old score to the current score every 0.2 s, saving
 * each step as the new old score so progress carries over, and beeps on each step once the clip
 * has loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Zenlevanapp;

public class updatescorecounter : MonoBehaviour {

	private AudioSource audioSourcebeep;
	AudioClip ScoreBeep;
	Text myText;
	int origscore=0;
	int targetscore=0;
	float lasttime=0;

	IEnumerator GetSounds () {
		var pathname = overallinterface.GetAudioFileName("ScoreBeep", null);
		if (pathname != string.Empty) {
			WWW localwww = new WWW ("file://" + pathname.Replace(" ","%20"));
			yield return localwww;
			ScoreBeep = localwww.GetAudioClip (false);
			localwww.Dispose();

			audioSourcebeep = gameObject.AddComponent<AudioSource>();
			audioSourcebeep.clip = ScoreBeep;
			audioSourcebeep.Play();
		}
	}

	void Awake () {
		myText=gameObject.GetComponent<Text>();

		//now we get the target score
		origscore = bufferme.GetInt("oldscore_"+bufferme.GetString("current_gamecode"), 0);
		targetscore = bufferme.GetInt("score_"+bufferme.GetString("current_gamecode"), 0);
		StartCoroutine("GetSounds");

	}

	void Update () {
		if (Time.time > lasttime) {
			lasttime = Time.time + 0.2f;
			origscore = bufferme.GetInt("oldscore_"+bufferme.GetString("current_gamecode"), 0);
			targetscore = bufferme.GetInt("score_"+bufferme.GetString("current_gamecode"), 0);
			// The step grows with the gap: 5000 left gives 1000, 150 gives 50, 30 keeps the
			// default 10, and 0 stops counting.
			int addmore=10;
			int calc = targetscore - origscore;
			if (calc > 2000000) addmore = 1000000;
			else if (calc > 200000) addmore = 100000;
			else if (calc > 20000) addmore = 10000;
			else if (calc > 2000) addmore =  1000;
			else if (calc > 1000) addmore = 200;
			else if (calc > 300) addmore = 100;
			else if (calc > 100) addmore = 50;
			else if (calc > 50) addmore = 20;
			else if (calc == 0) addmore = 0;
			origscore+=addmore;
			// The last step is clamped so it never passes the target.
			if (targetscore<origscore) origscore=targetscore;
			// With a culture that groups thousands by commas, 12345 shows as 12.345.
			myText.text = origscore.ToString("N0").Replace(",",".");
			bufferme.SetInt("oldscore_"+bufferme.GetString("current_gamecode"), origscore);

			if (ScoreBeep && calc != 0) {
				audioSourcebeep.Play();
			}
		}
	}
}
