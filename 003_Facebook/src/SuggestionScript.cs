/*
 * Drives one suggestion tile. Initialize sets its thumbnail, id, gift marker and optional
 * countdown. Each frame, Update refreshes the countdown and looks through the objects tagged as
 * download items for one whose id matches this tile. While that game's folder is missing, the tile
 * shows a percentage spinner and ignores clicks.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.IO;

public class SuggestionScript : MonoBehaviour {
	
	public GameObject spinner;

	public GameObject Gift;

	public GameObject banner;

	private Guid ID;

	private string languagecode;

	private DateTime? timer;

	public GameObject downloadItem;

	bool CanBeClicked = true;

	checkinternet internet;

	public void Start()
	{
		GameObject over = overallinterface.GetOver ();
			
		internet = over.GetComponent<checkinternet> ();
	}

	public void Initialize(Texture2D tex, Guid guid, string languagecode = "", bool hasgift = false, DateTime? timer = null)
	{

		// The sprite covers the whole texture, and Vector2.zero places its pivot at the
		// bottom-left corner.
		Sprite texSprite = Sprite.Create (tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);

		GetComponent<Image> ().sprite = texSprite;

		ID = guid;

		this.languagecode = languagecode;
		
		if (hasgift) {

			if(Gift != null)
				Gift.SetActive (true);
		}
		
		if (timer != null) {
			
			this.timer = (DateTime)timer;
			
			banner.SetActive(true);
			
		}
	}

	float percent = -1;

	// Update is called once per frame
	void Update ()
	{
		if (timer != null) {
			
			TimeSpan tmp = (DateTime)timer - DateTime.Now;
			
			// A remaining time of one day, two hours and thirty minutes shows as "1d 2h 30m ".
			string timerstring = tmp.Days.ToString () + "d " + tmp.Hours.ToString () + "h " + tmp.Minutes.ToString () + "m ";
			// Once the time has passed, the banner is hidden, but its text keeps updating.
			if (tmp <= TimeSpan.Zero) {
				
				banner.SetActive(false);
			}
			
			Helper.FindInChildren (banner, "Text").GetComponent<Text> ().text = timerstring;
		}

		// Each frame starts from -1, meaning no active download. If several items match, the last
		// one wins.
		percent = -1;

		GameObject [] allitems = GameObject.FindGameObjectsWithTag ("downloaditem");

		foreach (GameObject check in allitems) {

			if(check.GetComponent<DownloadAndDecompress>().immovablegameId == ID.ToString())
			{
				if(!Directory.Exists(Application.persistentDataPath + "/" + ID.ToString() + "/" + ID.ToString())){

					percent = check.GetComponent<DownloadAndDecompress>().HowMuchAmIDownloading();

				}
			}


		}

		// Clicks are blocked only while a matching download reports progress.
		if (percent == -1) {

			spinner.SetActive (false);
			CanBeClicked = true;

		} else {
			CanBeClicked = false;
			spinner.SetActive (true);
			spinner.GetComponentInChildren<Text>().text = ((int)(percent)).ToString () + "%";

		}

	}

	void OnConfirmClicked(bool value) {
		if (!value) {
			// quit game 
			GameObject.Find("eog_leaderboard").GetComponent<eog_leaderboard>().QuitScene();
		}
    }

	public void OnClick()
	{
		if (!CanBeClicked)
			               return;
		StaticHelper.AutoPlayGame (ID, languagecode, downloadItem);
	}

	void DialogFinished(bool result)
	{
		
	}

	/// <summary>
	/// Clears the global autoplay flag whenever a tile is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		StaticHelper.AutoPlay = false;
	}
}
