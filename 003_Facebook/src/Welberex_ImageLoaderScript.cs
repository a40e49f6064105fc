using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine.UI;
using System.IO;
using BestHTTP;




public class Welberex_ImageLoaderScript : MonoBehaviour
{

	public Image gameImage;
	public GameObject Percentage;
	public int revision;
	public string OwnerID;

	public GameObject Mask;
	public GameObject MaskDesign;
	public Image portrait;
	public Sprite StopWatchIcon;
	
	bool ImageRequested;
	bool issetactive;
	bool isvisible;
	public bool IsPasswordProtected;
	public bool isDownloaded;
	Texture2D empty;
	Texture2D gameImageTexture;
	Texture2D portraitTexture;
    public string LanguageCode = string.Empty;

	bool Loading;
	bool IsDoingThreadStuff;
	bool portraitAvailaible;

	int timer;

    int Timer = -1;

	WWW localwww;

	bool LoadingAnImage;
	
	// Use this for initialization
	void Start ()
	{
      Helper.DebugAwake("START " + this.GetType().ToString());
		gameImage = Helper.FindInChildren (gameObject, "SummaryImage").GetComponent<Image> ();
		gameImage.color = Color.grey;
		
		Image[] children = GetComponentsInChildren<Image> (true);
		foreach (Image child in children) {
			child.enabled = false;
		}
		
		issetactive = false;
		
		// Create a 1x1 transparent texture
		empty = new Texture2D (1, 1, TextureFormat.RGB24, false);


      Helper.DebugAwake("START " + this.GetType().ToString());



	}
	
	void OnDestroy ()
	{
		this.localwww = null;

		if (gameImageTexture != null) {
			#if (UNITY_4 || UNITY_5)
			Destroy (gameImageTexture);
			#else
			DestroyImmediate(gameImageTexture);
			#endif
		}
		
		if (portraitTexture != null) {
			#if (UNITY_4 || UNITY_5)
			Destroy (portraitTexture);
			#else
			DestroyImmediate(portraitTexture);
			#endif
		}
	}
	
	// Update is called once per frame
	void Update ()
	{


		


		if (gameObject.transform.position.y < -400 || gameObject.transform.position.y > Screen.height + 400) {
			if (isvisible)
			{
				if (MaskDesign.activeInHierarchy)
				{
					MaskDesign.SetActive(true);
				}
				Image[] children = GetComponentsInChildren<Image> (true);
				Text[] Texts = GetComponentsInChildren<Text> (true);
				foreach (Image child in children) {
					child.enabled = false;
					if (child == gameImage)
					{
						gameImage.color = Color.grey;
					}
				}
				foreach (Text Temporary in Texts) {
					Temporary.enabled =false;
				}
				isvisible = false;
			}
		}
		else 
		{
			if (!isvisible)
			{
				Image[] children = GetComponentsInChildren<Image> (true);
				Text[] Texts = GetComponentsInChildren<Text> (true);
				foreach (Image child in children) {
					if (child.gameObject.name != "LockIcon")
					{
						child.enabled = true;
					} else {
						if (IsPasswordProtected || isDownloaded)
						{
							child.enabled = true;
						}
					}
					if (child == gameImage)
					{
						if (this.localwww!=null)
						{
							gameImage.color = Color.white;
						}
					}
				
				}
				foreach (Text Temporary in Texts) {
					Temporary.enabled = true;
				}
				
				isvisible = true;
			}
			if (portraitAvailaible == false) {
				if (Mask.activeInHierarchy)	{
					Mask.SetActive(false);
				}

				if (MaskDesign.activeInHierarchy)
				{
					MaskDesign.SetActive(false);
				}
			}
		}
		
		if (Percentage.activeInHierarchy) {
			if (isvisible) {
				float downloadpercent = 0;
				GameObject[] DownloadItems = GameObject.FindGameObjectsWithTag("downloaditem");
				foreach (GameObject item in DownloadItems) {
					if (item.GetComponent<DownloadAndDecompress>().immovablegameId == gameObject.name) {
						downloadpercent = item.GetComponent<DownloadAndDecompress>().HowMuchAmIDownloading();
					}
				}
				if (downloadpercent != 0){
					int test = (int)downloadpercent;
					Percentage.GetComponent<Text>().text = test + "%";
				}
				else {
					Percentage.GetComponent<Text>().text = string.Empty;
				}
			} else {
				if (Percentage.GetComponent<Text>().text != string.Empty)
				{
					Percentage.GetComponent<Text>().text = string.Empty;
				}
			}
		}

		
		if(gameObject.transform.position.y < -900 || gameObject.transform.position.y  > Screen.height + 900) {
			if(issetactive) {
				// hide your things
				gameImage.enabled = false;
				portrait.enabled = false;
				
				portrait.sprite = Sprite.Create (empty, new Rect(0,0,empty.width,empty.height), new Vector2());
				gameImage.sprite = Sprite.Create (empty, new Rect(0,0,empty.width,empty.height), new Vector2());
				
				
				if (gameImageTexture != null) {
					#if (UNITY_4 || UNITY_5)
					Destroy (gameImageTexture);
					#else
					DestroyImmediate(gameImageTexture);
					#endif
				}
				
				if (portraitTexture != null) {
					#if (UNITY_4 || UNITY_5)
					Destroy (portraitTexture);
					#else
					DestroyImmediate(portraitTexture);
					#endif
				}
				
				gameImageTexture = null;
				portraitTexture = null;
				ImageRequested = false;
				issetactive = false;
			}
		} else if (!issetactive) {

			if (!ImageRequested) {
				StartCoroutine ("GetImage", gameObject.name.Split(',')[0]);
				ImageRequested = true;
			}
			issetactive = true;
		}
	}


	
	IEnumerator GetImage(string id)
	{
		StaticHelper.LoadingImage = true;
		if (id == string.Empty || id == null) {
			yield return null;
		}


		
		
		
		string path = Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + id + "_" + revision +".jpg";

		while (!File.Exists (path)) {
			yield return new WaitForSeconds(.1f);
		}

		while (LoadingAnImage == true) {
			yield return new WaitForSeconds(.1f);
		}

		LoadingAnImage = true;
		Texture2D oldtexture = gameImageTexture;
		
		if (this.localwww == null) {

			this.localwww = new WWW ("file://" + path.Replace (" ", "%20"));

			yield return localwww;
		}
		LoadingAnImage = false;
		this.gameImageTexture = localwww.textureNonReadable;
		if (this.gameImageTexture != null) {
			this.gameImage.color = Color.white;
			this.gameImage.sprite = Sprite.Create (gameImageTexture, new Rect (0, 0, gameImageTexture.width, gameImageTexture.height), new Vector2 ());
		}

		StaticHelper.LoadingImage = false;


		if (oldtexture != null) {
			Destroy(oldtexture);
		}
	}
	

	
	static void DialogFinished(bool result)
	{
	}
}
