/*
 * Makes sure a thumbnail for one ID and revision is on disk, and downloads it only when the file
 * is missing. The arguments are kept in fields because the download callback needs them to rebuild
 * the same file name. Author thumbnails get an "_author" suffix and are also recorded through
 * SaveAuthorFileToJson. On a retry result the HTTP cache is cleared and the request is sent again,
 * and the object destroys itself once it is done.
 */
using UnityEngine;
using System.IO;
using BestHTTP;

public class DetailsImageDownloaderManager : MonoBehaviour {

	private string ID;
	private string revision;
	private string link;
	private bool IsAuthor;
	
	public void DownloadImage(string Id, string LatestRevision, string ImageLink, bool IsAuthorImage = false)
	{
		ID = Id;
		revision = LatestRevision;
		link = ImageLink;
		IsAuthor = IsAuthorImage;

		Texture2D tempTexture = new Texture2D(0, 0, TextureFormat.RGB24, false);
		Destroy(tempTexture);
		string imagePath = string.Empty;
		// The name depends on ID, revision and the author flag, so a new revision gives a new
		// file; for example, ID "7", revision "3" and an author image give thumb_7_3_author.jpg.
		if (!File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + ID + "_" + revision + (!IsAuthor ? "" : "_author") + ".jpg"))
		{
			imagePath = null;
		}
		else
		{
			imagePath = Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + ID + "_" + revision + (!IsAuthor ? "" : "_author") + ".jpg";
		}

		if (string.IsNullOrEmpty(imagePath))
		{
			string requestLink = link;
			HTTPRequest client = checkinternet.get(Helper.HTTP_Logger(requestLink), new OnRequestFinishedDelegate(OnImageDownloaded));
			client.Send();
		}
		else
		{
			if (IsAuthor)
				StaticHelper.SaveAuthorFileToJson(ID, revision);

            Destroy(this.gameObject);
		}
	}

	void OnImageDownloaded(HTTPRequest req, HTTPResponse resp)
	{
		int test = overallinterface.TestInternetFailed(resp, req, "[GL_IM]");

		switch (test)
		{
			case 0:
				//create texture from response data
				Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false);

				texture.LoadImage(resp.Data);
				texture.wrapMode = TextureWrapMode.Clamp;

				//add this to texturestack for cleanup later on
				texturestack.TextureStackAdd(texture, "game_loader OnImageDownloaded() created image");

				//write the file to disk

				Directory.CreateDirectory(Application.persistentDataPath + "/" + bufferme.GetString("cache"));
				// The decoded texture is re-encoded with EncodeToJPG, so the file holds JPEG bytes
				// whatever format the response used.
				File.WriteAllBytes(Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + ID + "_" + revision + (!IsAuthor ? "" : "_author") + ".jpg", texture.EncodeToJPG());

				if (IsAuthor)
					StaticHelper.SaveAuthorFileToJson(ID, revision);
				break;

			case 1:
				ClearHTTPCache();
				string requestLink = link;
				HTTPRequest client = checkinternet.get(Helper.HTTP_Logger(requestLink), new OnRequestFinishedDelegate(OnImageDownloaded));
				client.Send();
				return;

			case 2:
				break;
		}

		if (this.gameObject != null)
            Destroy(this.gameObject);
	}

	/// <summary>
	/// Removes only the files directly inside HTTPCache; subfolders stay, and nothing happens if
	/// the folder is absent.
	/// </summary>
	void ClearHTTPCache()	{
		if (Directory.Exists(Application.persistentDataPath + "/HTTPCache/"))
		{
			DirectoryInfo fileInfo = new DirectoryInfo(Application.persistentDataPath + "/HTTPCache/");
			foreach (FileInfo cached in fileInfo.GetFiles())
				cached.Delete();
		}
	}
}
