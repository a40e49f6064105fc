/*
 * Shows a live camera preview in a RawImage and lets the user switch cameras, flip orientation and
 * save a frame. Start opens the first device at screen size and sets LandscapeLeft. TurnAround and
 * Rotate each stop, destroy and recreate the WebCamTexture, so every change rebinds the image and
 * its material to the new texture.
 */
using System.IO;
using BestHTTP;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;


public class ProfilePictureScript : MonoBehaviour
{
    WebCamTexture webCamTexture;
    public RawImage image;
    string _name=string.Empty;
    // Use this for initialization
    void Start ()
    {
        // With no camera, Start returns before creating webCamTexture.
        WebCamDevice[] devices = WebCamTexture.devices;
        if (devices.Length == 0)
        {
            return;
        }
        _name = devices[0].name;
      

        webCamTexture = new WebCamTexture(_name, Screen.width, Screen.height);
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        image.texture = webCamTexture; 
        image.material.mainTexture = webCamTexture;
        webCamTexture.Play();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Copies the current camera frame into a texture and writes its PNG bytes to thumb_&lt;user
    /// Id&gt;.jpg in the cacheWelberexLarge folder that ProfileMainPage.GetPortrait creates.
    /// </summary>
    void TakePhoto()
    {
        Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height);
        photo.SetPixels(webCamTexture.GetPixels());
        photo.Apply();

        //Encode to a PNG
        byte[] bytes = photo.EncodeToPNG();
        File.WriteAllBytes(Application.persistentDataPath + "/cacheWelberexLarge/thumb_" + StaticHelper.CurrentUserDetails.Id + ".jpg", bytes);
    }

	public void TurnAround()
    {
        webCamTexture.Stop();
        WebCamDevice[] devices = WebCamTexture.devices;

        // Moves to the second camera only when the first is active and a second exists; otherwise
        // it returns to the first, so with one camera it restarts the same device.
        if (webCamTexture.deviceName == devices[0].name && devices.Length > 1)
        {
            _name = devices[1].name;
        }
        else
        {
            _name = devices[0].name;
        }
        Destroy(webCamTexture);
        webCamTexture = new WebCamTexture(_name, Screen.width, Screen.height);
        image.texture = webCamTexture;
        image.material.mainTexture = webCamTexture;
        webCamTexture.Play();
    }

	public void Rotate()
    {
        webCamTexture.Stop();

        var orientation = Screen.orientation;

        // Portrait and LandscapeLeft swap, and any other orientation goes to Portrait; the texture
        // is then recreated at the current Screen size.
        switch (orientation)
        {
            case ScreenOrientation.Portrait:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            case ScreenOrientation.LandscapeLeft:
                Screen.orientation = ScreenOrientation.Portrait;
                break;
            default:
                Screen.orientation = ScreenOrientation.Portrait;
                break;
        }
        Destroy(webCamTexture);
        webCamTexture = new WebCamTexture(_name, Screen.width, Screen.height);
        image.texture = webCamTexture;
        image.material.mainTexture = webCamTexture;
        webCamTexture.Play();
    }
}
