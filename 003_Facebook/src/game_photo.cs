/*
 * Shows a live camera feed in a RawImage and, when ReadCodeBar is set, decodes barcodes from it on
 * a thread-pool worker. Awake picks a front- or back-facing device according to startselfie and
 * starts a WebCamTexture, shared through the static wct, while Update keeps the preview rotated
 * and scaled to the screen. Start launches a permission poll that shows or hides the no-camera
 * warning, plus the NextPixelGet coroutine when barcodes are read. That coroutine and
 * DecodingWorker pass frames through the static _pixels, _width and _height and the scanmenow
 * flag, and decoded text goes to Taltano_NatCam.BarCodeValue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CielaSpike.Unity.Barcode;
using System;
using System.Threading;

public class game_photo : MonoBehaviour
{
	public static WebCamTexture wct;
	public static bool cameraverified;
	public static bool nativeunitycamera;
	string[] deviceNames;
	int currentCamera;
	Quaternion baseRotation;
	
	GameObject photoapply;
	public static Texture2D texture;

	GameObject NoCameraShared;
	GameObject NoCameraIos;
	GameObject NoCameraAndroid;
	GameObject interfacelayer;

	WebCamDevice[] devices;

	public bool ReadCodeBar;
	public static CielaSpike.Unity.Barcode.DecodeResult Result { get; private set; }
	
	static IBarcodeDecoder _decoder;
	public CielaSpike.Unity.Barcode.DecodeOptions Options { get; set; }
	bool DidQRCodeStart;
	static bool QRCodeCanScan;

	public bool startselfie;

	GameObject copyrawimage;
	
	/// <summary>
	/// When set, Awake returns at once, so no camera or UI references are set up.
	/// </summary>
	public bool SkipAwake;
	bool scanmenow;


	void Awake()
	{
		if(SkipAwake)
		{
			return;
		}

		// Barcode reading waits until ScanningAllowed becomes true, which NextPixelGet checks
		// every 0.2 seconds.
		ScanningAllowed = false; // wait a while
		cameraverified = false;

		GameObject go = GameObject.Find("imagecanvastop");
		NoCameraShared = Helper.FindInChildren(go, "CanvasNoCameraWarning");
		NoCameraIos = Helper.FindInChildren(NoCameraShared, "NoCameraIos");
		NoCameraAndroid = Helper.FindInChildren(NoCameraShared, "NoCameraAndroid");

		interfacelayer = GameObject.Find("interfacelayer");

		copyrawimage = GameObject.Find("copyrawimage");

		photoapply = GameObject.Find("RawImage");
		baseRotation = photoapply.transform.rotation;
		devices = WebCamTexture.devices;
		deviceNames = new string[devices.Length];
		// The last matching device in the list wins; if none matches, currentCamera keeps its
		// initial 0, and with no devices the conditional avoids indexing the empty array.
		for (int i = 0; i < devices.Length; ++i)
			
		{
			deviceNames[i] = devices[i].name;
			
			if (startselfie)
			{
				
				if (devices[i].isFrontFacing == true)
				{
					currentCamera = i;
					
				}
			}
			else
			{
				if (devices[i].isFrontFacing == false)
				{
					currentCamera = i;
					
				}
			}
		}
		
		NewWebCamTexture(deviceNames.Length > 0 ? deviceNames[currentCamera] : "");
	}

	void Start()
	{
		nativeunitycamera = true;

		ShowWarning (false);
		StartCoroutine (VerifyAuthorisation());

		if(ReadCodeBar)
		{
			StartCoroutine("NextPixelGet");
		}
	}

	void ShowWarning(bool value)
	{
		// Nothing changes while no WebCamTexture exists.
		if (wct == null)
		{
			return;
		}

		if (value)
		{
			StaticHelper.SetUiVisible( NoCameraShared.GetComponent<RectTransform>(), value);
			// Only one platform message is shown: the iOS one on iPhone players and the Android
			// one on every other platform.
			StaticHelper.SetUiVisible( NoCameraAndroid.GetComponent<RectTransform>(), Application.platform != RuntimePlatform.IPhonePlayer);
			StaticHelper.SetUiVisible( NoCameraIos.GetComponent<RectTransform>(), Application.platform == RuntimePlatform.IPhonePlayer);
		}else
		{
			RectTransform rect = null;
			if(!Helper.IsDestroyed(NoCameraShared))
			{
				rect = NoCameraShared.GetComponent<RectTransform>();

				if(rect != null)
				{
					StaticHelper.SetUiVisible(rect, value);
				}
			}

			if(!Helper.IsDestroyed(NoCameraIos))
			{
				rect = NoCameraIos.GetComponent<RectTransform>();
				
				if(rect != null)
				{
					StaticHelper.SetUiVisible(rect, value);
				}
			}
			if(!Helper.IsDestroyed(NoCameraAndroid))
			{
				rect = NoCameraAndroid.GetComponent<RectTransform>();
				
				if(rect != null)
				{
					StaticHelper.SetUiVisible(rect, value);
				}
			}

		}

		// DisableButtonswapUpdate mirrors the warning, so it is true exactly while the warning is
		// shown.
		StaticHelper.DisableButtonswapUpdate = value;

		if(value)
		{
			if(!Helper.IsDestroyed(NoCameraShared))
			{
				NoCameraShared.SetActive(value);
			}
		}else
		{
			if(!Helper.IsDestroyed(NoCameraShared))
			{
				NoCameraShared.SetActive(value);
			}

		}

	}
	

	IEnumerator VerifyAuthorisation()
	{
		// Runs for the life of the component and checks permission about every 1.2 seconds, 0.2
		// seconds before the check and 1 second after it.
		while(true)
		{
			yield return new WaitForSeconds(0.2f);
			if(StaticHelper.HasCameraPermissions())
			{
				ShowWarning( false );

			}else
			{
				ShowWarning( true );
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	void Update()
	{
		if (wct.isPlaying == true)
		{
			
			
			Vector3 euler = photoapply.transform.eulerAngles;
			euler.z = 270;
			photoapply.transform.eulerAngles = euler;
			
			int rotationby = wct.videoRotationAngle;
			
			// The preview is turned about the view axis by the camera's reported angle plus 180
			// degrees, relative to the rotation saved in Awake; a reported 90 gives 270.
			rotationby = rotationby + 180;
			
			photoapply.transform.rotation = baseRotation * Quaternion.AngleAxis(rotationby, Vector3.forward);
			
			Vector3 previewScale = photoapply.transform.localScale;
			// Front-facing cameras get a negative y sign, which only the else branch below keeps,
			// since the first branch sets y to 1.
			previewScale.y = (devices[currentCamera].isFrontFacing == false) ? 1 : -1;
			
			float ratiowindow = (float)(Screen.height) / (float)(Screen.width);
			float ratioimage = (float)(wct.height) / (float)(wct.width);
			float ratiow = (float)(wct.width) / (float)(wct.height);
			
			// On a 1080x1920 portrait screen with a 640x480 feed, ratiow 1.33 is below 1.78, so x
			// = 1.78 and y = ±1.78 × 0.75 × 0.5625 ≈ 0.75. On a 1920x1080 screen, 1.33 exceeds
			// 0.5625, so x = 1/0.75 ≈ 1.33 and y = 1.
			if (ratiow > ratiowindow)
			{ 
				
				previewScale.x = (1 / ratioimage);
				previewScale.y = 1;
			}else
			{
				
				previewScale.x = ratiowindow;
				previewScale.y = previewScale.y  * (ratiowindow * ratioimage * (float)((float)(Screen.width) / (float)(Screen.height)));
			}
			
			photoapply.transform.localScale = previewScale;
			
			if(copyrawimage != null)
			{
				copyrawimage.transform.eulerAngles = photoapply.transform.eulerAngles;
				copyrawimage.transform.localScale = photoapply.transform.localScale;
			}
		}
	}


	public void OnSkipButtonPressed ()
	{
		StaticHelper.ChallengeEnd_Reward_TripSave_Score (false, true);

		rewardScript.SceneDispatcher (false);
	}
	
	public bool CanISwap()
	{
		if (deviceNames == null)
		{
			return false;
		}
		return (deviceNames.Length > 1);
	}
	
	public void SwapCamera()
	{
		if(CanISwap())
		{
			// Cycles through devices in list order and wraps after the last one; with 3 devices,
			// index 2 goes to 0.
			currentCamera = (currentCamera + 1) % deviceNames.Length;
			NewWebCamTexture(deviceNames[currentCamera]);
		}
	}
	
	
	private void NewWebCamTexture(string webCamName)
	{
		// The old texture is stopped and destroyed before a new one is made, so only one stream
		// from this component is open.
		if(wct)
		{
			wct.Stop();
			GameObject.Destroy(wct);
			wct = null;
		}
		
		wct = new WebCamTexture(webCamName);

		wct.Play();

		UnityEngine.UI.RawImage rii = photoapply.GetComponent<UnityEngine.UI.RawImage> ();
		rii.color = Color.white;
		
		rii.texture = wct;				
	}
	
	
	
	public static bool ScanningAllowed;
	
	void OnDestroy()
	{
		nativeunitycamera = false;
		// Clearing QRCodeCanScan ends both the worker loop and the NextPixelGet loop.
		QRCodeCanScan = false;
		if(wct)
		{
			wct.Stop();
			GameObject.Destroy(wct);
			wct = null;
		}
	}
	
	
	Texture2D oldtexture;
	
	/// <summary>
	/// Runs on a pool thread and reads the static frame fields only while scanmenow is true;
	/// clearing scanmenow tells the coroutine it may copy the next frame. When Decode throws,
	/// Result keeps its previous value.
	/// </summary>
	void DecodingWorker(object state)
	{
		int i = 0;
		while (QRCodeCanScan)
		{
			if(scanmenow == true)
			{
				try
				{
					Result = _decoder.Decode(_pixels, _width, _height);
				}
				catch (Exception ex)
				{
					// The first 51 decode failures are silent, and from the 52nd on each one is
					// logged.
					if (i++ > 50)
					{
						Debug.LogException(ex);
					}
					
				}
				
				if(Result.Success == true)
				{
					Taltano_NatCam.BarCodeValue = Result.Text;
				}
				
				scanmenow = false;
				
			}else
			{
				// Polls every 150 ms while no frame is waiting.
				Thread.Sleep(150);
			}
		}
	}
	
	public static Color32[] _pixels;
	public static int _width, _height;
	
	
	IEnumerator NextPixelGet()
	{
		QRCodeCanScan = false;
		DidQRCodeStart = false;
		
		Result = CielaSpike.Unity.Barcode.DecodeResult.None;
		Options = new DecodeOptions();
		
		while(ScanningAllowed == false)
		{
			yield return new WaitForSeconds(.2f);
		}

		UnityEngine.UI.Image smallpreviewimage = GameObject.Find("smallpreview").GetComponent<UnityEngine.UI.Image>();
		Sprite mycopy = (smallpreviewimage != null) ? smallpreviewimage.sprite : null;
		
		_decoder = Barcode.GetDecoder(Options);
		_decoder.Options.TryHarder = true;
		QRCodeCanScan = true;
		
		ThreadPool.QueueUserWorkItem(DecodingWorker);
		
		QRCodeCanScan = true;

		scanmenow = false;
		
		while(QRCodeCanScan)
		{	
			// Each pass copies the current frame, raises scanmenow and yields until the worker
			// clears it, so a new frame is copied only after the previous one was decoded.
			_pixels = wct.GetPixels32();
			_width = wct.width;
			_height = wct.height;
			scanmenow = true;
			
			while(scanmenow)
			{
				yield return null;
			}
			_pixels = null;
		}
		
	}
}
