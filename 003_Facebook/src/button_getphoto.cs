/*
 * Shows a previously saved photo for the current game and challenge. Awake builds a per-game file
 * name, makes sure the game folder exists, and loads the JPEG onto the sibling "picture" object's
 * material when the file is there. If it is not, the picture is hidden. The loaded texture is
 * destroyed along with the component.
 */
using System;
using System.IO;
using NativeToolKitPackage;
using UnityEngine;

public class button_getphoto : buttonswap
{
	public bool bUseOriginalImageSize;

	public bool iPadPopover_CloseWhenSelectImage;

	private bool saveAsPng;

	public string picfilename = string.Empty;

	private GameObject picture;

	private Texture2D texture;

	private int textureWidth = 512;

	private int textureHeight = 512;

	private string lastMessage = string.Empty;

	private void Awake()
	{
		// An "xx" placeholder becomes the current challenge number; with challenge 3, "photoxx"
		// becomes "photo3".
		if (this.picfilename.Contains("xx"))
		{
			this.picfilename = this.picfilename.Replace("xx", bufferme.GetInt("current_challenge_nr", 0).ToString());
		}
		this._Awake();
		this.picture = Helper.FindInChildren(base.gameObject.transform.parent.gameObject, "picture");
		Directory.CreateDirectory(Application.persistentDataPath + "/game" + bufferme.GetInt("current_uid", 0));
		// The path is persistentDataPath/game{uid}/{picfilename}_{uid}.jpg; with uid 7 and
		// "photo3", that is game7/photo3_7.jpg.
		if (File.Exists(Application.persistentDataPath + "/game" + bufferme.GetInt("current_uid", 0) + "/" + this.picfilename + "_" + bufferme.GetInt("current_uid", 0) + ".jpg"))
		{
			this.texture = texturestack.LoadTextureStackFile(string.Concat(new object[]
			{
				Application.persistentDataPath,
				"/game",
				bufferme.GetInt("current_uid", 0),
				"/",
				this.picfilename,
				"_",
				bufferme.GetInt("current_uid", 0),
				".jpg"
			}), true);
			this.picture.GetComponent<Renderer>().material.SetTexture("_MainTex", this.texture);
		}
		else
		{
			this.picture.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		// The texture made at load time is destroyed here so it does not outlive the button.
		if (this.texture != null)
		{
			UnityEngine.Object.Destroy(this.texture);
		}
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
	}
}
