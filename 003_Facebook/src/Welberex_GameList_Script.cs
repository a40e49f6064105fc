/*
 * Builds a scrolling list of game tiles from the JSON array cached in gameslist.txt and fetches
 * thumbnails for games not yet recorded as downloaded. Start parses the file, and FillWithData
 * creates one tile per entry. Start then runs DownloadSmallImages if FillWithData returns false.
 * Downloads go one at a time: the coroutine stores the id in tempid, sends the request and polls
 * the downloading flag, which the callback clears. The callback saves the bytes and sets the
 * sprite on the tile whose name begins with that id. Large images use the same tempid and flag
 * handshake but are stored in cacheWelberexLarge.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.UI;
using System.IO;
using BestHTTP;
using Error;

public class Welberex_GameList_Script : MonoBehaviour {
	public GameObject GameSummaryPrefab;
	/// <summary>
	/// Parsed top-level JSON array; each element is a dictionary that is read for "Id" and "Name".
	/// </summary>
	List<object> basicjson;
	List<string> imageList;
	string GameList;
	/// <summary>
	/// Set before each image request and cleared by the image callbacks; the coroutines wait on it.
	/// </summary>
	bool downloading;
	int timer;
	/// <summary>
	/// Id of the image request in flight. The callbacks use it to name the cache file and find the
	/// tile, so only one request may be outstanding at a time.
	/// </summary>
	string tempid = string.Empty;
	GameObject focus;

	/// <summary>
	/// Cycles 0, 1, 0 through ToggleButtonPressed; Start builds the list only when it is 0.
	/// </summary>
	int ToggleButtonFocus;


	bool GameListeDownloadFinished = true;

	bool nofiles;
	bool waitOnLittleImageDownload;

	bool LittleImagesDownloadFinished;
	bool LargeImagesDownloadFinished;

	void Start()
	{
		if (ToggleButtonFocus == 0)
		{
			// initialize json object from file
			GameList = File.ReadAllText (Application.persistentDataPath + "/gameslist.txt");
			basicjson = (List<object>)Json.Deserialize(this.GameList);
			// An empty array creates no tiles and starts no downloads.
			if (basicjson.Count == 0) {
				return;
			}
			bool tempbool = FillWithData();

			if (tempbool == false) {
				StartCoroutine("DownloadSmallImages");
				waitOnLittleImageDownload = true;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Focus ends up as the last tile, in FindGameObjectsWithTag order, whose world y lies
		// strictly between 0 and 250.
		GameObject[] ListTile = GameObject.FindGameObjectsWithTag("ListTile");

		foreach (GameObject game in ListTile) {
			if (game.transform.position.y<250f)
			{
				if (game.transform.position.y>0)
				{
					focus=game;
				}
			}
		}
	}


	IEnumerator DownloadSmallImages()
	{
		Debug.Log ("DownloadSmallImages");

		// An empty GameList gets a single 0.05 s wait before parsing.
		if (GameList == string.Empty) {
			yield return new WaitForSeconds(.05f);
		}
		List<object> JsonContent = (List<object>)Json.Deserialize(GameList);

		for (int i = 0; i < JsonContent.Count; i++) {
			IDictionary jsondic = (IDictionary)basicjson[i];
			string IdToDownload = (string)jsondic["Id"];

			string[] downloadedId = bufferme.GetString("DownloadedIds").Split(',');
			bool IdExists = false;
			foreach (string ID in downloadedId)
			{
				if (ID == IdToDownload){
					IdExists = true;
				}
			}

			if (IdExists == false) {

				downloading = true;
				string myurl = trip_portal.BASEURL + "GameImage?id=" + IdToDownload;

				this.tempid = IdToDownload;
				HTTPRequest request = checkinternet.get (Helper.HTTP_Logger(myurl + "&imageStyle=GameImageLandscapeThumbnail"), ImageDownloadedSmall);
				
				request.Send();
				
				// Polls every 0.05 s until the callback clears the flag, so downloads never
				// overlap.
				while (downloading)
				{
					yield return new WaitForSeconds(0.05f);
				}
				// Records the id only after its request has been handled.
				bufferme.SetString("DownloadedIds",bufferme.GetString("DownloadedIds") +"," + IdToDownload);
			}
		}
		waitOnLittleImageDownload = false;
	}



	void ImageDownloadedSmall(HTTPRequest req, HTTPResponse resp)
	{
		int test;
		test = overallinterface.TestInternetFailed (resp, req, "[AL_SMIM]");
		switch (test) {
			case 0:
				// CreateDirectory does nothing if the folder already exists.
				Directory.CreateDirectory (Application.persistentDataPath + "/cacheWelberex");
				File.WriteAllBytes (Application.persistentDataPath + "/cacheWelberex/thumb_" + this.tempid + ".jpg", resp.Data);
				GameObject[] ListTile = GameObject.FindGameObjectsWithTag("ListTile");
				foreach (GameObject game in ListTile) {
					// FillWithData names tiles "Id,index", so the part before the comma is the
					// game id; for example, "g7,2" matches "g7".
					if (game.name.Split(',')[0] == this.tempid)
					{
						// Only fills tiles that have no sprite yet.
						if (Helper.FindInChildren(game, "SummaryImage").GetComponent<Image>().sprite == null)
						{
							Helper.FindInChildren(game, "SummaryImage").GetComponent<Image>().sprite = GetSmallSprite(this.tempid);
						}
					}
				}
			break;
			case 1:
			break;
			case 2:
			break;
		}

		downloading = false;
	}

	Sprite GetSmallSprite(string id) {
		if (id == string.Empty || id == null) {
			return null;
		}

		Texture2D texture = texturestack.LoadTextureStackFile (Application.persistentDataPath + "/cacheWelberex/thumb_" + id + ".jpg", true);

		// The sprite spans the whole texture, and new Vector2() puts its pivot at the bottom-left
		// corner.
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
	}

	IEnumerator DownloadLargeImage(string id)
	{
		downloading = true;
		this.tempid = id;
		string myurl = trip_portal.BASEURL + "GameImage?id=" + id;
		HTTPRequest request = checkinternet.get (Helper.HTTP_Logger(myurl + "&imageStyle=GameImageLandscape"), ImageDownloadedLarge);

		request.Send();
		
		while (downloading)
		{
			yield return new WaitForSeconds(0.05f);
		}
		
	}


	void ImageDownloadedLarge(HTTPRequest req, HTTPResponse resp)
	{
		int test;
		test = overallinterface.TestInternetFailed (resp, req , "[AL_LAIM]");
		switch (test) {
		case 0:
			Directory.CreateDirectory (Application.persistentDataPath+ "/cacheWelberexLarge");
			File.WriteAllBytes (Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + this.tempid + ".jpg", resp.Data);
			GameObject[] ListTile = GameObject.FindGameObjectsWithTag("ListTile");
			foreach (GameObject game in ListTile) {
				if (game.name.Split(',')[0] == this.tempid)
				{
					if (Helper.FindInChildren(game, "SummaryImage").GetComponent<Image>().sprite == null)
					{
						Helper.FindInChildren(game, "SummaryImage").GetComponent<Image>().sprite = GetLargeSprite (this.tempid);
					}
				}
			}
			break;
		case 1:
			break;
		case 2:
			break;
		}
		downloading = false;
	}

	Sprite GetLargeSprite(string id) {
		if (id == string.Empty || id == null) {
			return null;
		}

		// Returns null when no large image is cached for the id.
		if (!File.Exists (Application.persistentDataPath+ "/cacheWelberexLarge/thumb_" + id + ".jpg")) {
			return null;
		}
		Texture2D texture = texturestack.LoadTextureStackFile (Application.persistentDataPath+ "/cacheWelberexLarge/thumb_" + id + ".jpg", true);
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
	}



	public void ToggleButtonPressed()
	{
		ToggleButtonFocus += 1;
		if (ToggleButtonFocus >1)
		{
			ToggleButtonFocus = 0;
		}
	}

	bool FillWithData()
	{
		int failvalue= 0;

		for (int i = 0; i < basicjson.Count; i++) {

			IDictionary jsondic = (IDictionary)basicjson[i];
			if (Array.IndexOf(bufferme.GetString("DownloadedIds").Split(','), (string)jsondic["Id"]) < 0) {
				failvalue++;
			}
			//add a prefab


			GameObject Temp = Instantiate(GameSummaryPrefab);
			// Entry 2 with Id "g7" gets the name "g7,2", which the image callbacks split on the
			// comma.
			Temp.name = (string)jsondic["Id"] + ","  + i.ToString();
			Temp.transform.SetParent(GameObject.Find("ScrollPanel").transform);
			Temp.GetComponent<RectTransform>().position = GameObject.Find("gameSummary").GetComponent<RectTransform>().position;
			RectTransform tempp = Temp.GetComponent<RectTransform>();
			// Each tile sits 164 units below the template, times its index: i=0 is at the template
			// and i=3 is 492 units lower.
			tempp.position = tempp.position - new Vector3(0,164*i,0);


			// set the text on the prefab
			Helper.FindInChildren (Temp, "Title").GetComponent<Text> ().text = (string)jsondic ["Name"];
		}
		// Must come after the loop, because the loop reads the template's position and
		// GameObject.Find does not return inactive objects.
		GameObject.Find ("gameSummary").SetActive (false);
		return (failvalue == 0);
	}
	
}
