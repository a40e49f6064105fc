/*
 * Walks up the folder tree from Treasure/Challenge/ChallengeCompletedPopup looking for
 * filename.png, then filename.jpg. The first file found is decoded into a texture owned by this
 * component and set as the renderer's _MainTex. OnDestroy frees that texture.
 */
using System;
using UnityEngine;
using System.IO;

public class loadcorrespondingimage_treasur : MonoBehaviour {

	public string filename;
	private Texture2D texture = null;


	void Awake () {
		if (overallinterface.EarlReject())
			return;


		overallinterface.LoadRealGameDetails ();

		string directory = string.Empty;

			directory = overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/Treasure/Challenge/ChallengeCompletedPopup";
			directory = Application.persistentDataPath + "/" + directory;

		// ".../G/D/Treasure/Challenge/ChallengeCompletedPopup" is tried, then
		// ".../G/D/Treasure/Challenge", and so on down to ".../G/D"; the game root itself is never
		// searched.
		while (directory != Application.persistentDataPath+"/"+overallinterface._CURRENTGAME)
		{
			string scanner = directory + "/" + filename + ".png";
			if (!System.IO.File.Exists(scanner))
				scanner = scanner.Replace(".png", ".jpg");

			if (System.IO.File.Exists(scanner))
			{
                // PNG gets ARGB32 to keep alpha, JPG RGB24; LoadImage resizes the 0x0 texture to
                // the image.
                if (scanner.Contains(".png"))
                    texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                else
                    texture = new Texture2D(0, 0, TextureFormat.RGB24, false);

                byte[] image = System.IO.File.ReadAllBytes(scanner);
				texture.LoadImage(image);
				texture.wrapMode = TextureWrapMode.Clamp;
				
				gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
				image = null;
			
				break;
			}

			directory = directory.Substring(0,directory.LastIndexOf("/"));
		}
	}
	
	void OnDestroy()
	{
		// The texture was created here and not registered anywhere else, so it is destroyed with
		// the component.
		if (texture != null)
			Destroy(texture);


	}
}
