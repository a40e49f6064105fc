/*
 * Uploads a chosen numbered test file to the server's NewStats endpoint, then saves a filtered
 * copy of the XML reply on disk. OnGUI draws "-" and "+" buttons that step through the
 * testbinNN.txt files that exist, and a SEND button that calls UploadAllText. UploadAllText copies
 * the chosen file to servercheat.txt and PUTs its bytes with RequestDone as the callback.
 * RequestDone may resend the same request, counting the resends in retrycount. Otherwise it
 * deserializes AppData, drops the deletable entries and writes the result to servercheatout.txt.
 */
using UnityEngine;
using GarviLio;
using BestHTTP;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System;
using Error;


public class servercheat : MonoBehaviour {

	/// <summary>
	/// Counts resends of the current request and is reset to 0 once a reply is accepted or the
	/// retries run out.
	/// </summary>
	int retrycount;
	/// <summary>
	/// Selected file number, written with two digits: 1 becomes testbin01.txt and 12 becomes
	/// testbin12.txt. OnGUI keeps it at 1 or above and on a file that exists.
	/// </summary>
	int testbinvalue = 1;

	// Use this for initialization
	void Awake () {
	}

	
	// Update is called once per frame
	void Update () {

	}



	public void UploadAllText()
	{
		// Overwrite is true, so each upload replaces the previous servercheat.txt with the current
		// selection.
		System.IO.File.Copy (Application.persistentDataPath + "/testbin" + testbinvalue.ToString("D2") + ".txt", Application.persistentDataPath + "/servercheat.txt", true);



		string text = System.IO.File.ReadAllText (Application.persistentDataPath + "/servercheat.txt");
		Debug.Log ("To server[" + text + "]");
		byte[] test = System.IO.File.ReadAllBytes (Application.persistentDataPath + "/servercheat.txt");
		string myurl = trip_portal.BASEURL.Replace ("http", "https").Replace ("localhost:2573", "localhost:44300") + "NewStats?text=text";


		HTTPRequest request = checkinternet.put(Helper.HTTP_Logger(myurl), RequestDone);
		request.AddBinaryData("Content", test);

		request.SetHeader("Content-Type", "application/octet-stream");
		request.AddHeader("Accept", "application/xml");
		checkinternet.BestHTTPHeader(request);
		request.Send();
	}


	void RequestDone(HTTPRequest req, HTTPResponse resp)
	{
		// Results 0 and 1 can trigger a resend, while result 2 returns without touching
		// retrycount.
		switch (overallinterface.TestInternetFailed(resp, req, "[UP_STTS]"))
		{
		case 0:
			// Resends only while fewer than three resends have happened, a response exists and its
			// text contains the FormatException marker. With retrycount at 0, 1 and 2 it resends,
			// so the third such reply falls through to parsing.
			if(retrycount < 3 && resp != null && resp.DataAsText.Contains("<string>System.FormatException"))
			{
				// Sends the same request object again, so RequestDone runs again for it.
				req.Send();
				retrycount++;
			}
			else
			{
				retrycount = 0;
				Debug.Log("From server[" + resp.DataAsText + "]");

				MemoryStream data = new MemoryStream (resp.Data);
				XmlSerializer ser = new XmlSerializer (typeof(AppData));

				AppData appData = ser.Deserialize (data) as AppData;

				if (appData == null) {
					Debug.Log ("Serializer failed");
				}
			
				// Stats keep entries that are not deletable or that have a null StopTime. Scores
				// and ratings keep only the entries that are not deletable.
				appData.stats = appData.stats.Where (it => !it.CanbeDeleted || (it.CanbeDeleted && it.StopTime == null)).ToList ();
				appData.scores = appData.scores.Where (it => !it.CanbeDeleted).ToList ();
				appData.ratings = appData.ratings.Where (it => !it.CanbeDeleted).ToList ();
				var path = Application.persistentDataPath + "/servercheatout.txt";
				// Append is false, so the output file is replaced and written as UTF-8.
				using (StreamWriter writer = new StreamWriter(path, false, System.Text.Encoding.UTF8))
				{
					ser.Serialize(writer, appData);
				}
				string text = System.IO.File.ReadAllText (Application.persistentDataPath + "/servercheatout.txt");
				Debug.Log("Final[" + text + "]");
			}
			break;
			
		case 1:
			if(retrycount < 3 && resp != null && resp.DataAsText.Contains("<string>System.FormatException"))
			{
				req.Send();
				retrycount++;
			}
			else
			{
				retrycount = 0;
			}
			break;
			
		case 2:
			return;
			
		}
	}

	void OnGUI()
	{
		// GUIStyle is a reference type, so setting the font size here changes the shared skin's
		// label style.
		GUIStyle myStyle = GUI.skin.label;
		int tempFloat = 20;
		GUI.skin.button.fontSize = tempFloat;
		GUI.skin.box.fontSize = tempFloat;
		myStyle.fontSize = tempFloat;


		// Remembers the previous number so that a step onto a missing file can be undone.
		int temptestbinvalue;
		temptestbinvalue = testbinvalue;
		if (GUI.Button(new Rect(0, 0, Screen.width/3, Screen.height/8), "-"))
		{
			testbinvalue = testbinvalue - 1;
		}
		if (GUI.Button(new Rect(Screen.width*2/3, 0, Screen.width/3, Screen.height/8), "+"))
		{
			testbinvalue = testbinvalue + 1;
		}
		if (testbinvalue <1)
		{
			testbinvalue =1;
		}
		// For example, if testbin01 to testbin03 exist and the value is 3, "+" gives 4,
		// testbin04.txt is missing, and the value returns to 3.
		if ((!File.Exists(Application.persistentDataPath + "/testbin" + testbinvalue.ToString("D2") + ".txt")))
		{
			testbinvalue = temptestbinvalue;
		}
		GUI.Box(new Rect(Screen.width/3, 0, Screen.width/3, Screen.height/8), "testbin" + testbinvalue.ToString("D2") + ".txt");        

		if (GUI.Button(new Rect(0, Screen.height/8, Screen.width/3, Screen.height/8), "SEND"))
		{
			UploadAllText();
		}

	}

}
