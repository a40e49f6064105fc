using System; 
using System.Net;
using System.ComponentModel;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public class testdownload : MonoBehaviour
{
	float startt;
	float downloadpercent;
	Text tm;

	bool finished;
	void Awake()
	{
		tm=this.gameObject.GetComponent<Text>();
		startt=Time.time;
	}
	// Use this for initialization
	IEnumerator Start ()
	{
		
		WebClient webClient = new WebClient();
		// The WebClient events only set fields, and the coroutine reads them every 0.2 s.
		webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadFileCompleted);
		webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
		webClient.DownloadFileAsync(new Uri("http://www.downloads.example/download/f70e94a7-de30-4130-9962-3035e37b30a7.zip"),Application.persistentDataPath+"/"+"xxxyy"+".zip");
		// finished is set when the download completes, also when it failed.
		while(!finished)
		{
			tm.text="DL:"+downloadpercent+"%  ("+(Time.time -startt)+"sec)";
			yield return new WaitForSeconds(0.2f);
		}
		webClient.Dispose();
		// The second download reports into the object named Text2, and its time still counts from
		// Awake, so it includes the first download.
		tm=GameObject.Find("Text2").GetComponent<Text>();
		WWW www = new WWW("http://www.downloads.example/download/f70e94a7-de30-4130-9962-3035e37b30a7.zip");
		www.threadPriority=ThreadPriority.High;
		while(!www.isDone)
		{
			// progress runs from 0 to 1, so it is scaled to a percentage.
			downloadpercent=100*www.progress;
			tm.text="DL:"+downloadpercent+"%  ("+(Time.time -startt)+"sec)";
			yield return new WaitForSeconds(0.2f);
		}
		www.Dispose();
	}
	void DownloadProgressCallback(System.Object sender, DownloadProgressChangedEventArgs e)
	{
		downloadpercent=e.ProgressPercentage;
	}
	void DownloadFileCompleted(System.Object sender, AsyncCompletedEventArgs e)
	{
		if(e.Error!=null)
		{
			Debug.Log(e.Error.Message);
		}
		finished=true;
	}
	public void startgame()
	{
		SceneManager.LoadScene("splash");
	}

}
