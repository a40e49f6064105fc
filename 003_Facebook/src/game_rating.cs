/*
 * Shows a game's portrait background and loads its details for the rating screen. The portrait
 * comes from the cache folder when present; otherwise it is downloaded, shown, added to the
 * texture stack and saved as JPG for later visits. Game details are fetched when online and
 * written to the game's gamedetails.txt, or read from that file when offline. Update copies the
 * star panel's rating into the static starvalue every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using BestHTTP;


public class game_rating : MonoBehaviour
{
	GameObject bgpicture;
	GameObject buy_button;
	GameObject play_button;
	GameObject download_button;
	GameObject continue_delete;
	checkinternet internet;
	/// <summary>
	/// Texture created by LoadImage; released in OnDisable.
	/// </summary>
	Texture2D texture = null;
	string gamedetails = string.Empty;

	public static float starvalue = 1;
	Camera m_ViewCamera;
	PanelStars panelStars;
	bool touching;

	void Awake()
	{
		GameObject gameObject = overallinterface.GetOver();
		internet = gameObject.GetComponent<checkinternet>();
		m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		panelStars = GameObject.FindObjectOfType<PanelStars>();
		bgpicture = GameObject.Find("bgpicture");
		bgpicture.SetActive(false);
		// The cached file's presence decides between a local load and a download.
		if (!File.Exists(Application.persistentDataPath + "/" + bufferme.GetString("cache") + "/portrait_" + bufferme.GetString("current_gamecode") + ".jpg"))
		{
			string url = bufferme.GetString("current_imageurl");
			// Asks the server for the portrait version of the game image.
			var request = checkinternet.get(Helper.HTTP_Logger(url + "&orientation=Portrait"), ImageDownloaded);
			checkinternet.BestHTTPHeader(request);
			request.Send();
		}
		else
		{
			StartCoroutine("LoadImage");
		}

		if (internet.connected)
		{
			// create standard header.
			var request = checkinternet.get(Helper.HTTP_Logger(trip_portal.BASEURL + "GameDetails?id=" + bufferme.GetString("current_gamecode") + "&languageCode=" + bufferme.GetString("current_languagecode")), OnRequestFinished);
			request.SetHeader("Content-Type", "application/json; charset=UTF-8");
			checkinternet.BestHTTPHeader(request);
			request.Send();
		}
		else
		{
			// Offline without a saved file, gamedetails stays empty.
			if (File.Exists(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/gamedetails.txt"))
				gamedetails = File.ReadAllText(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/gamedetails.txt");
			FillGameDetails();
		}
	}

	void OnDisable()
	{
		Destroy(texture);
	}

	void FillGameDetails()
	{
	}

	void Update()
	{
		starvalue = panelStars.rating;
	}

	/// <summary>
	/// Result 0 saves and stores the response; 1 keeps the current details; 2 returns without
	/// calling FillGameDetails.
	/// </summary>
	void OnRequestFinished(HTTPRequest request, HTTPResponse response)
	{
		int error = overallinterface.TestInternetFailed(response, request, "[GR_GD]");
		switch (error)
		{
			case 0:
				Directory.CreateDirectory(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode"));
				File.WriteAllText(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/gamedetails.txt", response.DataAsText);
				gamedetails = response.DataAsText;
				break;
			case 1:
				break;
			case 2:
				return;
		}
		FillGameDetails();
	}

	IEnumerator LoadImage()
	{
		// An empty texture exists during the load and is destroyed once the file's texture
		// replaces it.
		texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
		string path = Application.persistentDataPath + "/" + bufferme.GetString("cache") + "/portrait_" + bufferme.GetString("current_gamecode") + ".jpg";
		// Spaces are escaped because the path becomes a file URL.
		WWW localwww = new WWW("file://" + path.Replace(" ", "%20"));
		yield return localwww;
		Destroy(texture);
		texture = localwww.textureNonReadable;
		bgpicture.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
		bgpicture.SetActive(true);
	}

	/// <summary>
	/// On success the downloaded bytes are decoded, shown, and re-encoded as JPG into the cache
	/// path that Awake checks, so later visits use LoadImage.
	/// </summary>
	private void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
	{
		int error = overallinterface.TestInternetFailed(resp, req, "[GR_DI]");
		switch (error)
		{
			case 0:
				// RGB24 has no alpha channel, matching the JPG format it is saved in.
				Texture2D bufferplayer1 = new Texture2D(0, 0, TextureFormat.RGB24, false);
				bufferplayer1.LoadImage(resp.Data);
				bgpicture.GetComponent<Renderer>().material.SetTexture("_MainTex", bufferplayer1);
				bgpicture.SetActive(true);
				// save it in texture stack.
				texturestack.TextureStackAdd(bufferplayer1, "game_rating.cs ImageDownloaded()");

				// save it in persistent data folder.
				string path = Application.persistentDataPath + "/" + bufferme.GetString("cache") + "/portrait_" + bufferme.GetString("current_gamecode") + ".jpg";
				byte[] val = bufferplayer1.EncodeToJPG();
				System.IO.File.WriteAllBytes(path, val);
				val = null;
				break;
			case 1:
				break;
			case 2:
				return;
		}
	}
}
