/*
 * Downloads a per-user picture from the server into the app's persistent data folder, and skips
 * the request when the file is already cached. Awake builds the disk path template. Start expands
 * the {bufferme:key} tags in both the path and the URL through FillinTags, then sends a request
 * whose Tag carries the target path. FileDownloaded reads that Tag back to know where to write the
 * bytes, and only logs on server errors, failures, aborts and timeouts.
 */
using System;
using System.IO;
using UnityEngine;
using BestHTTP;

public class DownloadToFile : MonoBehaviour {

	public string taggedUrl = "AccountImage?userId={bufferme:current_gamecreator}";
	public string taggedPath = string.Empty;
	
	public bool skipIfExists = true;

    private void Awake()
    {
		// Only the cache folder name is read now; the user tag stays in the template until
		// FillinTags resolves it in Start.
		taggedPath = "/" + bufferme.GetString("cache") + "/user_{bufferme:current_gamecreator}.jpg";
    }

    void Start () {

		string pathOnDisk = Application.persistentDataPath + FillinTags(taggedPath);
		string urlOnline  = trip_portal.BASEURL + FillinTags(taggedUrl);
		
		// With skipIfExists off, an existing file is downloaded again and overwritten.
		if(File.Exists(pathOnDisk) && skipIfExists)
		{
			return;
		}
		
		var request = checkinternet.get(Helper.HTTP_Logger(urlOnline), FileDownloaded);
		// The callback has no other link to this component's path, so the path rides on the
		// request's Tag.
		request.Tag = pathOnDisk;				
		request.Send();

	}
	
	/// <summary>
	/// Replaces each {bufferme:key} with the stored string for key, e.g. "user_{bufferme:id}.jpg"
	/// with id stored as 42 becomes "user_42.jpg". Each pass takes the first tag and the first
	/// closing brace, and Replace clears every repeat of that tag at once.
	/// </summary>
	public static string FillinTags(string orig)
	{
		string s = orig;
		while(s.Contains("{"))
		{
			string tag = "{bufferme:";
			int tagStart = s.IndexOf(tag);
			int tagEnd   = s.IndexOf("}");
			
			string wordWithTag = s.Substring(tagStart, tagEnd - tagStart +1);
			string wordWithoutTag = wordWithTag.Substring(tag.Length, wordWithTag.Length - tag.Length-1);
			string replaceWith = bufferme.GetString(wordWithoutTag);
			
			s = s.Replace(wordWithTag, replaceWith);
		}
		return s;
	}

    void Update () {

    }
	
	private void FileDownloaded(HTTPRequest req, HTTPResponse resp)
	{
		switch(req.State) {
			// The request finished without any problem.
			case HTTPRequestStates.Finished:
				// Only a successful response is written: the whole body goes to the Tag path and
				// replaces any file already there.
				if (resp.IsSuccess)
				{
					string path = req.Tag as string;
					System.IO.File.WriteAllBytes(path, resp.Data);
				}
				else // Something went wrong
				{
					Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
						                               resp.StatusCode,
						                               resp.Message,
						                               resp.DataAsText));
				}
				break;
	
			// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
			case HTTPRequestStates.Error:
				Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
				break;
	
			// The request aborted, initiated by the user.
			case HTTPRequestStates.Aborted:
				Debug.LogWarning("Request Aborted!");
				break;
	
			// Connecting to the server is timed out.
			case HTTPRequestStates.ConnectionTimedOut:
				Debug.LogError("Connection Timed Out!");
				break;
	
			// The request didn't finished in the given time.
			case HTTPRequestStates.TimedOut:
				Debug.LogError("Processing the request Timed Out!");
				break;
		}
	}
}
