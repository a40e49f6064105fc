using Facebook.Unity;
using UnityEngine;
using System.IO;
using BestHTTP;
using Ionic.Zip;
using System.Collections.Generic;
using System;
using System.Collections;
using System.Text;

#if UNITY_WEBGL
using ZXing;
using ZXing.QrCode;
#endif

public class GameDetailsManager : MonoBehaviour
{
    UniWebView uwv;
    System.Guid currentgameId;
    bool sendingData = false;
    public Texture2D icon;
    public GameObject downloadItem;
    public GameObject gameImageDownlaoder;

	string currentlanguagecode = String.Empty;
    float percent = 0;

    public int triggereval = -1;
    bool hastoken = true;
    int chunks;

    InnerLoc loc;
	checkinternet internet;

	string mapPath;
	string newstr = string.Empty;


	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) //APPLICATION PAUSED
			CancelInvoke ();
		else
		{

			InvokeRepeating("CheckLoc", 40, 10);
		}
	}

	// Use this for initialization
	void Start () {

		// Internet test
		GameObject thePersister = overallinterface.GetOver();
		internet = thePersister.GetComponent<checkinternet> ();
		loc = locate_buffer.GetGPSSmoothValues();

		InvokeRepeating("CheckLoc", 10, 10);

		if (string.IsNullOrEmpty(bufferme.GetString ("login_token"))) {
			hastoken = false;
		} else {
			hastoken = true;
		}
	}

	public void CheckLoc()
	{
		if (uwv==null) return;
		InnerLoc test = locate_buffer.GetGPSSmoothValues();
		if (test.lat == 0 || test.lon == 0) {
			return;
		}
		double distance = StaticHelper.GeoDistance(loc.ToWGS(), test.ToWGS());
		if (distance > 0.05) { 
			ForceSendToken ();
		}	
	}

	public void ForceSendToken()
	{
		InnerLoc temploc = locate_buffer.GetGPSSmoothValues();
		loc = temploc;
		LoginData temp = new LoginData { 
			latitude=loc.lat,
			longitude=loc.lon,
			token = bufferme.GetString ("login_token")
		};
		SendClassToPage ("logindata", temp);
	}


    public void DeeplinkReceived(string id,bool pwd)
    {
        checkinternet.calledfrom = "CallDeeplink received";
        DeeplinkData temp = new DeeplinkData
        {
            Id=id,
            IsPasswordProtected=pwd
        };
        SendClassToPage("deeplink", temp);
    }

	void CheckToken() {
		bool containstoken = !string.IsNullOrEmpty(bufferme.GetString("login_token"));
		if (hastoken != containstoken) {
			hastoken = containstoken;
			LoginData temp = new LoginData { token=!hastoken ? string.Empty : bufferme.GetString ("login_token") };
			SendClassToPage ("logindata", temp);
		}
	}

	void Update () {
		CheckToken ();
		if (uwv == null)
		{
			if (gamelistwebview.webView != null)
			{
				uwv=gamelistwebview.webView;
				uwv.OnEvalJavaScriptFinished+=OnEvalJavaScriptFinished;
				uwv.OnReceivedMessage+=OnReceivedMessage;
				gamelistwebview.SendUserDataToWebView();
			}
			return;
		}

		percent = -1;
		if (currentgameId != Guid.Empty)
		{
			DownloadAndDecompress[] gameobjects = GameObject.FindObjectsOfType<DownloadAndDecompress>();
			foreach (DownloadAndDecompress gameobj in gameobjects) {
				if (gameobj.immovablegameId == currentgameId.ToString () && !Directory.Exists(Application.persistentDataPath + "/" + currentgameId.ToString() + "/" +  currentgameId.ToString())) {
						percent = gameobj.HowMuchAmIDownloading ();
				}
			}
		}

		if (percent != -1)
		{
			sendingData=true;

			GameStatus temp = new GameStatus {
				ID = currentgameId.ToString(),
				Status = "Downloading",
				DownloadPercentage = ((int)percent).ToString()
			};

			UpdateJavascript ("gamestatus", JsonUtility.ToJson (temp));
		}
		else if (sendingData == true)
		{
			sendingData=false;

			if (Directory.Exists(Application.persistentDataPath + "/" +  currentgameId.ToString()+ "/" +  currentgameId.ToString()))
			{
				GameStatus temp = new GameStatus {
					Status = "Downloaded"
				};
				UpdateJavascript ("gamestatus", JsonUtility.ToJson (temp));
			}
			else
			{
				GameStatus temp = new GameStatus {
					Status = "Missing"
				};
				UpdateJavascript ("gamestatus", JsonUtility.ToJson (temp));
			}
		}
	}


    void OnEvalJavaScriptFinished(UniWebView view, string message)
    {
    }

    void OnReceivedMessage(UniWebView view, UniWebViewMessage message)
    {
        if (message.path == "details")
        {
            string type = message.args["type"];
			switch (type) {
				case "getdataback":
					if (debugwindow.Visible)
						debugwindow.debugtext+=">"+message.args["id"]+"<\n";
					logger.LogText("Data from HTML:>"+WWW.UnEscapeURL(message.args["id"])+"<");
					break;
				case "buy":
					Debug.Log ("BUY:" + message.rawMessage);
				if (message.rawMessage.Contains ("languagecode")){
					Unibill_Taltano.BuyGame (message.args ["id"],message.args ["languagecode"]);
				} else
					Unibill_Taltano.BuyGame (message.args ["id"],"en");
				break;
				case "play":
					logger.LogTextWithTime ("-- PLAY PRESSED --- ");
					PlayPressed (message.args ["id"],message.args ["languagecode"],message.args ["password"]);
					break;
				case "reset":
					ResetPressed (message.args ["id"]);
					break;
				case "deletegame":
					DeletePressed (message.args ["id"]);
					break;
				case "deletegamenoredirect":
					DeletePressed(message.args ["id"],false);
					break;
				case "login":
					login_sequence.loggingcurrentgameid = bufferme.GetString ("current_gamecode");
					gamelistwebview.LoginToDownloadPressed = true;
				Unibill_Taltano.current_purchase_languagecode = string.Empty;
				Unibill_Taltano.downloadgameid = string.Empty;
					LoginPressed ();
					break;
				case "getstatus":
					GetGameStatus (message.args ["id"],message.args ["languagecode"]);
					break;
				case "getappstatus":
					SendAppStatus ();
					break;
				case "loadgamedetails":
					if (gamelistwebview.displaydebugs)
						Debug.Log ("loadgamedetails");
					bufferme.SetString ("current_gamecode", message.args ["id"]);
					LoadGameDetails (message);
					break;
				case "savebase64gamedetails":
					string url = message.rawMessage.Split(new[]{"savebase64gamedetails&data="}, StringSplitOptions.None)[1];
					var b_data = Convert.FromBase64String(url);
					var decodedText = System.Text.Encoding.UTF8.GetString(b_data);
					decodedText = Uri.UnescapeDataString(decodedText);
				SaveGameDetails (decodedText, url);
					break;
				case "savegamedetails":
					break;
			}
        }

        if (message.path == "error")
            Debug.LogError(message.args["msg"]);
        if (message.path == "log")
            Debug.Log(message.args["data"]);
    }

	public void SendAppStatus()
	{
		AppStatus AppstatusData = new AppStatus {
			connected=internet.connected
		};
		SendClassToPage ("appinfo", AppstatusData);
	}

	void PlayPressed(string Id,string languagecode,string password)
    {
        if (lastpressedtime < Time.time)
        {
            lastpressedtime = Time.time + 2.0f;
            logger.LogTextWithTime("Play pressed " + Id);
            game_loader.freespace = DiskSpace.FreeSpace();
            bufferme.SetString(Id + "_newpasswordfordownload", password);
            StaticHelper.AutoPlayGame(new Guid(Id), languagecode,downloadItem);
        }
    }

    void ResetPressed(string Id)
    {
        logger.LogTextWithTime("Reset pressed " + Id);
        bufferme.SetString("current_gamecode", Id);
        button_resetgame myB = gameObject.AddComponent<button_resetgame>();
        myB.ButtonPressed();
        Destroy(myB);
    }

	void DeletePressed(string Id, bool redirect = true)
    {
        logger.LogTextWithTime("Delete pressed " + Id);
        if (!IsPlainFolderName(Id))
            return;
        bufferme.SetString("current_gamecode", Id);
		if (redirect) {
			string possiblepath = Application.persistentDataPath + "/" + Id + "/gamedetails.txt";
			if (!File.Exists (possiblepath))
				return;
			gamelistwebview.detailsForRedirect = MakeJSSafe(File.ReadAllText (possiblepath));
		} else
			gamelistwebview.dontmerge = true;

		if (!Helper.IsDestroyed (gameObject)) {
			button_deletegame myB = gameObject.AddComponent<button_deletegame> ();
			myB.ButtonPressed ();
			Destroy (myB);
		}

        GetGameStatus(Id, null);

    }


	public static string MakeJSSafe(string data) {
		return data;
	}

    private static bool IsPlainFolderName(string name)
    {
        return !string.IsNullOrEmpty(name)
            && name != "." && name != ".."
            && name.IndexOf('/') < 0 && name.IndexOf('\\') < 0
            && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }

    void LoginPressed()
	{
		button_jumptoscene myB = gameObject.AddComponent<button_jumptoscene> ();
		myB.scenetojump = "startscreen";
        myB.saveFacebook_SceneToJumpBackTo = false;
        myB.ButtonPressed();
        Destroy(myB);

        StaticHelper.isLoginToPlayActive = true;
	}

    public void GetGameStatus(string Id, string languagecode = null)
    {
        currentgameId = new Guid(Id);
		if (!String.IsNullOrEmpty (languagecode))
			currentlanguagecode = languagecode;
        GameStatus statusData = new GameStatus();

        if (Directory.Exists(Application.persistentDataPath + "/" + Id + "/" + Id))
        {
            statusData.Status = "Downloaded";
        }
        else
        {
            statusData.Status = "Missing";
        }
        if (File.Exists(Application.persistentDataPath + "/" + Id + "/game.sav"))
        {
            statusData.IsResettable = true;
        }

        statusData.ID = currentgameId.ToString();
        UpdateJavascript("gamestatus", JsonUtility.ToJson(statusData));

    }


    private void SaveGameDetails(string datajson, string originaljson)
    {
		if (overallinterface.IamInAGame) {
			return;
		}

        IDictionary details = null;
        try
        {
            details=(IDictionary)MiniJSON.Json.Deserialize(datajson);
        }
        catch
        {
            details = null;
        }

        if (details != null)
        {
            if (gamelistwebview.displaydebugs)
                Debug.Log("details != null");

            string gameid = details["Id"] as string;
            if (!IsPlainFolderName(gameid))
            {
                Debug.Log ("details Id invalid");
                return;
            }
			bufferme.SetString ("current_gamecode", gameid);

            string tempDir = Application.persistentDataPath + "/" + gameid + "/gamedetails.txt";
			string originalDir = Application.persistentDataPath + "/" + gameid + "/gamedetails.org";
            if (!Directory.Exists(Application.persistentDataPath + "/" + gameid))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + gameid);
            }
			File.WriteAllText(originalDir, originaljson);
            StaticHelper.DownloadImage(details, gameImageDownlaoder);
            File.WriteAllText(tempDir, datajson);
            GetGameStatus(gameid, null);
        }
		else
			Debug.Log ("details = null");
    }


    public void SendGameDetails(string Id)
    {
        if (gamelistwebview.displaydebugs)
            Debug.Log("---SendGameDetails---");

        if (gamelistwebview.displaydebugs)
            Debug.Log("ReloadGameDetailsBlock:"+ReloadGameDetailsBlock);
		
        if (ReloadGameDetailsBlock == 0)
        {
            string gameDetailsPath = Application.persistentDataPath + "/" + Id + "/gamedetails.txt";
            if (!File.Exists(gameDetailsPath))
            {
                UpdateJavascript("gamedetails", null);
                return;
            }
            else if (internet.connected && !Directory.Exists(Application.persistentDataPath + "/" + Id + "/" + Id))
            {
                if (gamelistwebview.displaydebugs)
                    Debug.Log("File.Delete");
                File.Delete(gameDetailsPath);
                UpdateJavascript("gamedetails", null);
                return;
            }
        }
        else
        {
            ReloadGameDetailsBlock--;
        }
        
		if (gamelistwebview.displaydebugs)
            Debug.Log("Check : gameDetailsJson");
        string gameDetailsJson=Application.persistentDataPath + "/" + Id + "/gamedetails.txt";
        if (File.Exists(gameDetailsJson))
        {
            string gameDetailsOriginalJson=Application.persistentDataPath + "/" + Id + "/gamedetails.org";
            string gamesTemp = File.ReadAllText(gameDetailsJson);
            IDictionary gamesjson = (IDictionary)MiniJSON.Json.Deserialize(gamesTemp);

			if (gamesjson["LatestRevision"]!=null) { 
				string lastrev = ((int)(long)gamesjson["LatestRevision"]).ToString();
				StaticHelper.SaveAuthorFileToJson (Id, lastrev);
			}

            if (File.Exists(gameDetailsOriginalJson))
            {
                gamesTemp = File.ReadAllText(gameDetailsOriginalJson);
                UpdateJavascript("gamedetailsbase64data", gamesTemp);
            }
            GetGameStatus(Id, null);
            triggereval = 0;
            StaticHelper.RefreshStatus(Id);

        }

    }

    private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
		if (gamelistwebview.displaydebugs) {
			Debug.Log ("OnRequestFinished");
		}
		string id = string.Empty;
		if (request != null) {
			id = (string)request.Tag;
		}

		int errorstatus = overallinterface.TestInternetFailed (response, request, "[CH_K]");
		switch (errorstatus) {
			case 0:
				if (response.DataAsText.Contains("joo is aliv")) {
					internet.connected = true;
				} else {
					internet.connected = false;
				}
				break;
			case 1:
				internet.connected = false;
				break;
			case 2:
				break;
		}
		SendGameDetails(id);
    }

	static float lastpressedtime = 0f;

    public static int ReloadGameDetailsBlock = 0;
    public static UniWebViewMessage Lastloaded_message = null;
    public static bool Lastloaded_message_exists = false;

    public static void ReLoadGameDetails()
    {
        if (bufferme.HasKey("current_gamecode"))
        {
            GameDetailsManager manager = GameObject.FindObjectOfType<GameDetailsManager>();
            if (manager != null)
                manager.SendGameDetails(bufferme.GetString("current_gamecode"));
        }
    }

    public void LoadGameDetails(UniWebViewMessage message)
    {
        Lastloaded_message = message as UniWebViewMessage;
        Lastloaded_message_exists = true;
        string id = message.args["id"];

        try
        {
            if (message.args["lat"]!=null && message.args["lon"]!=null)
                LoadMapFromNet(id,message.args["lat"], message.args["lon"]);
        }
        catch{

        }

		if (gamelistwebview.displaydebugs) {
			Debug.Log ("Request Game Details " + id);
		}
        string newUrl = trip_portal.BASEURL.Replace("http:","https:") + "Check/Get";
        HTTPRequest request = checkinternet.get (Helper.HTTP_Logger(newUrl),OnRequestFinished);
		request.DisableCache = true;
		request.Timeout = TimeSpan.FromSeconds(15);
		request.DisableRetry = true;
		request.Tag = id;
		request.Send ();
		if (gamelistwebview.displaydebugs) {
			Debug.Log ("Request Game Details CHeck internet sent");
		}
    }

    public void UpdateJavascript(string type, string data = null)
    {
        string sendit;
        sendit = "MyFunc('" + type + "','" + EscapeForJavascript(data) + "')";

        if (uwv != null)
            uwv.EvaluatingJavaScript(sendit);
    }

    static string EscapeForJavascript(string value)
    {
        if (value == null)
            return null;
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    public void SendClassToPage(string type, System.Object page)
    {
        string toSend = JsonUtility.ToJson(page);
        UpdateJavascript(type, toSend);
        string destination = Application.persistentDataPath + "/class.txt";
        StreamWriter writer = new StreamWriter(destination, false);
        writer.Write(toSend);
        writer.Close();
    }

    void LoadMapFromNet(string ID, string lat, string lon)
    {
		Texture2D mapTexture = new Texture2D (0, 0, TextureFormat.RGB24, false);
		string param = string.Empty;
		string mapfilename = "map"+lat.Replace(".",string.Empty)+lon.Replace(".",string.Empty)+".jpg";

		mapPath = Application.persistentDataPath + "/cacheMapLarge/" + mapfilename;

		if (File.Exists(mapPath))
		{
			SendMapLink(mapPath);
		} else {
			param = "https://maps.googleapis.com/maps/api/staticmap?center=" + lat + "," + lon;
			param += "&zoom=15&size=512x256&path=weight:3%7Ccolor:blue%7Cenc:{coaHnetiVjM??_SkM??~R&key=YOUR_GOOGLE_STATIC_MAPS_KEY";
			HTTPRequest request = checkinternet.get (Helper.HTTP_Logger (param), OnRequestFinishedVersionTest);
			request.Send ();
		}
    }

    private void OnRequestFinishedVersionTest(HTTPRequest request, HTTPResponse response)
    {
		int errorstatus = overallinterface.TestInternetFailed (response, request, "[OI_GOO]");

		switch (errorstatus) {

			case 0:
				Texture2D imageToSave = new Texture2D(0, 0, TextureFormat.RGB24, false);
				imageToSave = response.DataAsTexture2D;

				// Add Taltano logo
				imageToSave = AddTaltanoLogo(imageToSave, icon);

				byte[] imageInBytes = imageToSave.EncodeToJPG();
				Directory.CreateDirectory(Application.persistentDataPath + "/cacheMapLarge");
				File.WriteAllBytes(mapPath, imageInBytes);
				SendMapLink(mapPath);
				imageInBytes = null;
				break;
			case 1:
				Debug.Log ("Google error");
				break;

			case 2:
				break;
		}
    }

	void SendMapLink(string path) {
		UpdateJavascript("mappath", path);
	}

    // Add Taltano logo and watermark to the image
    public Texture2D AddTaltanoLogo(Texture2D background, Texture2D watermark)
	{
		int x = background.width / 2 - watermark.width / 2;
		int y = background.height / 2 - watermark.height / 2;

        int endX = (background.width / 2) + (watermark.width / 2);
		int endY = (background.height / 2) + (watermark.height / 2);
		
		int iy = 0;
		for (int ix = x; ix < endX; ix++)
		{
			int ij = 0;
			for (int j = y; j < endY; j++)
			{
				Color color = watermark.GetPixel(iy, ij);

				// Draw this pixel on the background
				if (color.a > .1f)
					background.SetPixel(ix, j, color);
				ij++;
			}
			iy++;
		}

		background.Apply();

		return background;
	}
		
}

[System.Serializable]
public class GameStatus
{
	public string ID;
	public string Status;
	public string DownloadPercentage;
	public bool IsResettable;
}

[System.Serializable]
public class AppStatus
{
	public bool connected;
}

[System.Serializable]
public class LoginData
{
	public string token;
	public float latitude;
	public float longitude;
	public bool isadmin;
	public bool alwaysreset;
}

[System.Serializable]
public class DeeplinkData
{
    public string Id;
    public bool IsPasswordProtected;
}
