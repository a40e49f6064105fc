/*
 * Shows the image meant for a Facebook post. If overallinterface.ImageToSendToFacebookPost is set,
 * its sprite is reused. Otherwise facebookimage.png or .jpg is loaded from persistentDataPath,
 * registered with texturestack, and applied to a UI Image and/or a renderer, with the renderer
 * widened to match the image's aspect. OnDestroy clears the shared image.
 */
using UnityEngine;
using System.IO;

public class loadfacebookreadyimage : MonoBehaviour {

	float ratio;
	/// <summary>
	/// Set in Awake and read again in OnDestroy.
	/// </summary>
	overallinterface overall = null;
	
	void Awake () {
		overall = overallinterface.GetOver().GetComponent<overallinterface>();

		if (overall.ImageToSendToFacebookPost)
		{
			GetComponent<UnityEngine.UI.Image>().sprite = overall.ImageToSendToFacebookPost.sprite;
		}
		else
		{

			string scanner = Application.persistentDataPath + "/" + "facebookimage.png";

			if (!File.Exists(scanner))
			{
				scanner = Application.persistentDataPath + "/" + "facebookimage.jpg"; //try for jpg
				if (!File.Exists(scanner))
				{
					Debug.LogWarning("facebookimage.png or .jpg not found!");
					return; //earl reject
				}
			}
			
			Texture2D texture = new Texture2D(0,0,TextureFormat.RGB24, false);
			texture.LoadImage(File.ReadAllBytes(scanner));
			texture.wrapMode = TextureWrapMode.Clamp;
			
			// Registered under the path relative to persistentDataPath, e.g. "/facebookimage.png".
			texturestack.TextureStackAdd(texture,scanner.Replace(Application.persistentDataPath,string.Empty));
			
		
			UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image>();
			if (img)
				img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width,texture.height), Vector2.zero);
			
			Renderer ren = gameObject.GetComponent<Renderer>();
			if (ren)
			{
				// Width over height, e.g. 1200x600 gives 2, so x scale becomes 1.6 against an
				// assumed height of 0.8.
				ratio = texture.width;
				ratio = ratio/texture.height;
				Vector3 v = gameObject.transform.localScale;
				v.x = 0.8f*ratio;
				gameObject.transform.localScale = v;
			
				ren.material.SetTexture ("_MainTex", texture);
			}

		}

	}
	
	void OnDestroy()
	{
		overall.ImageToSendToFacebookPost = null;
	}
}
