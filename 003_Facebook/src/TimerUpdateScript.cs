/*
 * Shows a countdown until a challenge unlocks, or a count-up since it locked, as a row of cells
 * for days, hours, minutes and seconds. Start chooses the target time and the direction of
 * counting. Each Update rebuilds the cells whenever the largest non-zero unit changes, then writes
 * the zero-padded values. Once less than a second is left, it leaves for another scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimerUpdateScript : MonoBehaviour {
		public Text Title;

        public TimeSpan TimeLeft;
        public DateTime TargetDate;

        public GameObject TimerPrefab;
        public Transform TimerPrefabParent;

		public List<GameObject> timerprefabs;

		public Button Play;

		bool countingDown = true;

        bool Finished = false;
        overallinterface overall;

		void Start(){
			Play.interactable = false;
		bool good = false;
		if(StaticHelper.ChallengeUnlockTime != null){
			// A future unlock time takes precedence; otherwise a lock time in the past switches to
			// counting up since that moment.
			if(StaticHelper.ChallengeUnlockTime > DateTime.Now){
			TargetDate = StaticHelper.ChallengeUnlockTime.Value;
				good = true;
			}
		}
		if(!good){
		if(StaticHelper.ChallengeLockTime != null){
			if(StaticHelper.ChallengeLockTime < DateTime.Now){
			TargetDate = StaticHelper.ChallengeLockTime.Value;
				good = true;
				countingDown = false;
			}
		}
		}
		timerprefabs = new List<GameObject>();
		LoadDesign();

	}


        void Update()
        {
            // Once set, the scene change is requested in every later frame, because this branch
            // returns before any timer work.
            if (Finished)
            {
				overall = overallinterface.GetOver().GetComponent<overallinterface>();
				if(StaticHelper.AutoChalenge){
					overall.OpenLastScenesUntil("game_gps_targetmap","game_target_ebeacon","game_challengemap","game_gps_globalmap");

				}else{
					overall.OpenNextScene("game_storyboard");
				}
				return;
            }
			if (countingDown) {
				TimeLeft = TargetDate - DateTime.Now;
			} else {
				TimeLeft = DateTime.Now - TargetDate;
			}

			int difference = 0;
			// Picks how many cells to show from the largest unit above 1. For example, 0:45:07 has
			// TotalHours 0.75 and TotalMinutes about 45, so it gets 2 cells showing 45 and 07.
			if (TimeLeft.TotalDays > 1) {
				difference = 4;
			} else if (TimeLeft.TotalHours > 1) {
				difference = 3;			
			} else if(TimeLeft.TotalMinutes > 1){
				difference = 2;			
			} else if(TimeLeft.TotalSeconds > 1){
				difference = 1;			
			} else {
				// When one second or less is left, difference stays 0, so the existing cells are
				// destroyed below and none are created.
				Finished = true;
			}

			int temporary = timerprefabs.Count;

			// Cells are rebuilt only when their count changes, so the labels are set and the
			// layout is shifted just once per count.
			if (temporary != difference) {
				for (int cd = 0; cd < temporary; cd++) {
					Destroy (timerprefabs[temporary-1-cd]);
				}
				timerprefabs = new List<GameObject> ();
				for (int abc = 0; abc < difference; abc++) {
					var temp = Instantiate (TimerPrefab);
					temp.transform.SetParent (TimerPrefabParent);
					temp.transform.localScale = Vector3.one;
					timerprefabs.Add (temp);
				}
				switch (difference) {
				case 1:
					Helper.FindInChildren (timerprefabs [0],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_SECONDS", "Seconds");
                    break;
				case 2:
					Helper.FindInChildren (timerprefabs [0],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_MINUTES", "Minutes");
					Helper.FindInChildren (timerprefabs [1],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_SECONDS", "Seconds");
                    break;
				case 3:
					Helper.FindInChildren (timerprefabs [0],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_HOURS", "Hours");
					Helper.FindInChildren (timerprefabs [1],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_MINUTES", "Minutes");
					Helper.FindInChildren (timerprefabs [2],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_SECONDS", "Seconds");
                    break;
				case 4:
					Helper.FindInChildren (timerprefabs [0],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_DAYS", "Days");
					Helper.FindInChildren (timerprefabs [1],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_HOURS", "Hours");
					Helper.FindInChildren (timerprefabs [2],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_MINUTES", "Minutes");
					Helper.FindInChildren (timerprefabs [3],"Label").GetComponent<Text> ().text = localization.GetTextWithKey("TIMER_SECONDS", "Seconds");
                    break;
                }

				foreach (GameObject obj in timerprefabs) {
					var val = Helper.FindInChildren (obj,"Value").GetComponent<RectTransform> ();
					var vector = val.anchoredPosition;
					// Newly created cells have their Value and Label moved down by 10 units each
					// time they are built.
					vector.y = vector.y - 10;
					val.anchoredPosition = vector;
					val = Helper.FindInChildren (obj, "Label").GetComponent<RectTransform> ();
					vector = val.anchoredPosition;
					vector.y = vector.y - 10;
					val.anchoredPosition = vector;
				}
			}

			switch (difference) {
			case 1:
				Helper.FindInChildren (timerprefabs [0], "Value").GetComponent<Text> ().text = TimeLeft.Seconds.ToString();
				break;
			case 2:
				Helper.FindInChildren (timerprefabs [0], "Value").GetComponent<Text> ().text = TimeLeft.Minutes.ToString();
				Helper.FindInChildren (timerprefabs [1], "Value").GetComponent<Text> ().text = TimeLeft.Seconds.ToString();
				break;
			case 3:
				Helper.FindInChildren (timerprefabs [0], "Value").GetComponent<Text> ().text = TimeLeft.Hours.ToString();
				Helper.FindInChildren (timerprefabs [1], "Value").GetComponent<Text> ().text = TimeLeft.Minutes.ToString();
				Helper.FindInChildren (timerprefabs [2], "Value").GetComponent<Text> ().text = TimeLeft.Seconds.ToString();
				break;
			case 4:
				Helper.FindInChildren (timerprefabs [0], "Value").GetComponent<Text> ().text = TimeLeft.Days.ToString();
				Helper.FindInChildren (timerprefabs [1], "Value").GetComponent<Text> ().text = TimeLeft.Hours.ToString();
				Helper.FindInChildren (timerprefabs [2], "Value").GetComponent<Text> ().text = TimeLeft.Minutes.ToString();
				Helper.FindInChildren (timerprefabs [3], "Value").GetComponent<Text> ().text = TimeLeft.Seconds.ToString();
				break;
			}

			foreach (GameObject text in timerprefabs) {
				// Single-digit values get a leading zero, so 7 seconds shows as 07.
				if (Helper.FindInChildren (text,"Value").GetComponent<Text> ().text.Length == 1) {
					Helper.FindInChildren (text,"Value").GetComponent<Text> ().text = "0"+Helper.FindInChildren (text,"Value").GetComponent<Text> ().text;
				}
			}
        }
	void LoadDesign(){
		if (countingDown) {
			Title.text = localization.GetTextWithKey("EVENT_TIMER_SCREEN_NOT_YET", "Not availaible yet, check back in :");
		} else {
			Title.text = localization.GetTextWithKey("EVENT_TIMER_SCREEN_NOT_ANYMORE", "Not availaible anymore since :");
		}
	}


	public void BackButtonPressed(){
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
		overall.OpenLastScenesUntil ("game_gps_globalmap","game_challengemap","game_intro");

	}
	public void PlayButtonPressed(){

	}

}
