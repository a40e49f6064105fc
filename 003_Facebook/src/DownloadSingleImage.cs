/*
 * Downloads one image, saves it under a revision-tagged name in a cache folder below
 * persistentDataPath, deletes older copies for the same id, then destroys its own GameObject.
 * Either start method runs the coroutine, which waits on a static counter shared by all
 * downloaders and then sends the request. ImageDownloaded handles the reply and may retry once.
 * OnDestroy aborts a pending request and returns the counter slot.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using BestHTTP;

public class DownloadSingleImage : MonoBehaviour {
	
	private int revision;
	private string guid;
	public GameObject ConnectionPanel;
	HTTPRequest request;
	private string UrlFailed = string.Empty;
	public bool autodestroy;
	private string uri_string = string.Empty;
	public static int downloadcount = 0;
	/// <summary>
	/// Becomes 1 only once this instance adds to downloadcount, so OnDestroy gives back only what
	/// was taken.
	/// </summary>
	int datacounted = 0;
	void Update(){
		if(autodestroy){
			StopAllCoroutines();
			Destroy(this.gameObject);
		}
	}
	void OnDestroy(){
		if (request != null) {
			request.Abort();
			request = null;
		}
		downloadcount -= datacounted;
	}
	public void StartGameDownload(string Guid,int revision){
		this.revision = revision;
		guid = Guid;
		StartCoroutine(CRStartGameDownload());
	}
	public void StartGameDownloadDirectUri(string uri, string Guid, int revision){
		this.revision = revision;
		guid = Guid;
		StartCoroutine(CRStartGameDownload(uri));
	}
	IEnumerator CRStartGameDownload(string myuri = ""){
		// No yield separates this check from the increment, so queued downloaders pass one by one
		// and at most three count at once.
		while (downloadcount > 2) {
			yield return new WaitForSeconds(0.03f);
			if(autodestroy){
				yield break;
			}
		}
		datacounted = 1;
		downloadcount += datacounted;
		gameObject.name = "Downloader_clone";
		if(myuri == string.Empty){
		string uri = string.Concat(trip_portal.BASEURL, "GameImage?id=", guid);
		StaticHelper.ClearHTTPCache();
		UrlFailed = uri + "&orientation=Landscape";
		request = checkinternet.get(Helper.HTTP_Logger(uri + "&orientation=Landscape"), ImageDownloaded);
		checkinternet.BestHTTPHeader(request);
		request.Send();
		}
		else{
			StaticHelper.ClearHTTPCache();
			UrlFailed = myuri;
			request = checkinternet.get(Helper.HTTP_Logger(myuri), ImageDownloaded);
			request.Send();
		}
	}
	void ImageDownloaded(HTTPRequest req, HTTPResponse resp){
		int returncode = overallinterface.TestInternetFailed(resp,req,"[OI_GL]");
		switch (returncode) {
		case 0:
			Directory.CreateDirectory(Application.persistentDataPath + "/cacheWelberexLarge");
			// With guid abc and revision 3 this writes thumb_abc_3.jpg, then removes thumb_abc.jpg
			// and thumb_abc_0 to thumb_abc_2.
			File.WriteAllBytes(Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + guid + "_" + revision + ".jpg", resp.Data);
			if(File.Exists( Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + guid + ".jpg")){
				File.Delete( Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + guid + ".jpg");
			}
			for(int i = 0;i < revision; i++){
				if(File.Exists( Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + guid + "_" + i + ".jpg")){
					File.Delete( Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + guid + "_" + i + ".jpg");
				}
			}
			if(this != null){
			if(gameObject != null || ReferenceEquals(gameObject,null)){
				Destroy(this.gameObject);
			}
			}
			break;
		case 1:

			// uri_string is a one-shot flag: the first code 1 resends to the id-based URL, even
			// after a direct URI, and a second code 1 destroys the downloader.
			if(uri_string == string.Empty){
			uri_string = "test";
			string uri = string.Concat(trip_portal.BASEURL, "GameImage?id=", guid);
			StaticHelper.ClearHTTPCache();
			UrlFailed = uri + "&orientation=Landscape";
			HTTPRequest newrequest = checkinternet.get(Helper.HTTP_Logger(uri + "&orientation=Landscape"), ImageDownloaded);
			checkinternet.BestHTTPHeader(newrequest);
			// The return skips clearing request, so OnDestroy can still abort the retry.
			request = newrequest;
			newrequest.Send();
			return;
			}
			else{
				if(!Helper.IsDestroyed(gameObject)){
					Destroy(gameObject);
				}
			}
			break;
		case 2:
			return;
		default:
			break;
		}
		request = null;
	}
}
