/*
 * Downloads a compiled game archive with an authorization header, logs progress every 0.1 seconds,
 * and times the download. The bytes go to downloaded.zip in persistentDataPath only when no error
 * is reported. OnGUI shows the byte count and the running or final time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class downloadtest : MonoBehaviour {
	WWW testfile;
	float timestart;
	bool downloaded=false;
	// Use this for initialization
	IEnumerator Start () {

		Dictionary<string, string> headerInfo = new Dictionary<string, string>();
		headerInfo.Add("AuthorizationToken","YOUR_AUTHORIZATION_TOKEN");
		
		timestart=Time.time;
		testfile = new WWW("https://api.gameserver.example/api/CompiledGame?id=YOUR_GAME_ID&LanguageCode=nl&quality=normal",null,headerInfo);
		while(!testfile.isDone)
		{
			Debug.Log("Downloaded:"+testfile.bytesDownloaded);
			yield return new WaitForSeconds(0.1f);
			
		}
		Debug.Log(testfile.error);
		// From here timestart holds the elapsed duration instead of the start time; OnGUI uses the
		// downloaded flag to know which one it holds.
		timestart=Time.time-timestart;
		downloaded=true;
		Debug.Log("Download time :"+timestart);
		if(string.IsNullOrEmpty(testfile.error))
			File.WriteAllBytes(Application.persistentDataPath+"/downloaded.zip" , testfile.bytes);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		GUIStyle bStyle = GUI.skin.GetStyle("Button");
		// This changes the shared skin's Button style, so every GUI button drawn after it uses
		// size 25.
		bStyle.fontSize=25;
		if(testfile!=null)
        {
			GUI.Button(new Rect(0,50,Screen.width,50),"Downloaded : "+testfile.bytesDownloaded);
			if(!downloaded)
			{
           		GUI.Button(new Rect(0,100,Screen.width,50),"Elapsed time :"+(Time.time-timestart));
			}
			else
			{
				GUI.Button(new Rect(0,100,Screen.width,50),"Download time :"+timestart);	
			}
			GUI.Button(new Rect(0,150,Screen.width,50),string.Empty);	
        }


	}
}
