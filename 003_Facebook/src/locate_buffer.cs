/*
 * Keeps one process-wide smoothed device position in static fields. GetGPSSmoothValues runs its
 * update while thisframegotone is false. The update shifts a small history table and fills the
 * newest slot from bufferme values, saved coordinates or Unity's location service. It then eases
 * toward that reading and writes the result back through bufferme. LaunchGPSBackup seeds the
 * state, ForceLocalSettings picks the fallback returned while there is no position, and
 * scaled/scale resize textures by drawing them into a render target.
 */
using UnityEngine;

public struct InnerLoc
{
	public float lon;
	public float lat;
	
	public locWGS84 ToWGS()
	{
		return(new locWGS84 { Latitude = lat, Longitude = lon });
	}
}

public class locate_buffer : MonoBehaviour
{
	public static bool firstinit = true;

	/// <summary>
	/// The array is sized once from this value, and every newest-slot index uses
	/// SetGPSSmoothTableSize-1, so the two must stay equal.
	/// </summary>
	public static int SetGPSSmoothTableSize = 4;
	public static InnerLoc[] SetGPSSmoothTable = new InnerLoc[SetGPSSmoothTableSize];
	private static InnerLoc LastMesuredPosition;
	private static InnerLoc NewMesuredPosition;
	/// <summary>
	/// MyLastPosition is the smoothed output; it moves from LastMesuredPosition toward
	/// NewMesuredPosition as timetomove goes from 0 to 1.
	/// </summary>
	private static InnerLoc MyLastPosition;
	
	private static void SetGPSSmoothValuesInit()
	{
	}

	public static float FakeLon = 0f; 
	public static float FakeLat = 0f; 

	/// <summary>
	/// Non-zero arguments always reseed every position with them. The defaults seed zeros only on
	/// the first call, which later makes GetGPSSmoothValues snap straight to its first reading.
	/// </summary>
	public static void LaunchGPSBackup(float lat = 0f, float lon = 0f)
	{
		if((lat!=0f)||(lon!=0f))
		{
			firstinit = true;
		}
		
		if(firstinit)
		{
			MyLastPosition.lat = lat;
			MyLastPosition.lon = lon;
			
			NewMesuredPosition.lat = lat;
			NewMesuredPosition.lon = lon;
			
			LastMesuredPosition.lat = lat;
			LastMesuredPosition.lon = lon;
			
			SetGPSSmoothTable[SetGPSSmoothTableSize-1].lat = lat;
			SetGPSSmoothTable[SetGPSSmoothTableSize-1].lon = lon;

			firstinit = false;
		}
	}	
	
	public static bool DidIGetGPSValues()
	{
		if(bufferme.GetFloat("Longitude") == 0f && bufferme.GetFloat("Latitude") == 0f)
		{
			return(false);
		}
		else
			return(true);
	}

	public static bool thisframegotone = false; 
	
	private static float timetomove = 1;
	
	public static InnerLoc GetGPSSmoothValues()
	{
		if (BrandData.NoLocation)
		{
		    InnerLoc TempLocation;
		    
		    TempLocation = new InnerLoc();
		    TempLocation.lat = 0f;
		    TempLocation.lon = 0f;
		
		    return (TempLocation);
		}
		
		int i; 
		
		// While the flag is set, repeated calls skip the shift and the easing step and just return
		// the stored result.
		if(!thisframegotone)
		{
			thisframegotone = true;

			for(i=1;i<SetGPSSmoothTableSize;i++)
			{
				SetGPSSmoothTable[i-1] = SetGPSSmoothTable[i];
			}
			
			LaunchGPSBackup();
			
			if(bufferme.HasKey("Location_requested"))
			{
				gpstest.PollGPS();
					
				// When IsGPSAvailable returns 0, the reading comes from the same bufferme keys
				// this method writes below.
				if(iBeaconReceiver.IsGPSAvailable()==0)
				{
					SetGPSSmoothTable[SetGPSSmoothTableSize-1].lat = bufferme.GetFloat("Latitude");
					SetGPSSmoothTable[SetGPSSmoothTableSize-1].lon = bufferme.GetFloat("Longitude");
				}
				else if(PlayerPrefs.HasKey("claudecoordslat"))
				{
					SetGPSSmoothTable[SetGPSSmoothTableSize-1].lat = PlayerPrefs.GetFloat("claudecoordslat");
					SetGPSSmoothTable[SetGPSSmoothTableSize-1].lon = PlayerPrefs.GetFloat("claudecoordslong");
				}
				else
				{
					// Starts the service only when the user allows it and it is neither starting
					// nor running; a reading is taken only once the status is Running.
					if((Input.location.isEnabledByUser)&&(Input.location.status != LocationServiceStatus.Initializing)&&(Input.location.status != LocationServiceStatus.Running))
					{
						overallinterface.DisplayPopup("Input.location.Start locate_buffer");
						Input.location.Start (3f,3f);
					}
					if(Input.location.status == LocationServiceStatus.Running)
					{
						LocationInfo lastData = Input.location.lastData;

						SetGPSSmoothTable[SetGPSSmoothTableSize-1].lat = lastData.latitude;
						SetGPSSmoothTable[SetGPSSmoothTableSize-1].lon = lastData.longitude;
					}
				}
			}
			else
			{
				// Without Location_requested the saved coordinates are used; PlayerPrefs.GetFloat
				// returns 0 for missing keys.
				SetGPSSmoothTable[SetGPSSmoothTableSize-1].lat = PlayerPrefs.GetFloat("claudecoordslat");
				SetGPSSmoothTable[SetGPSSmoothTableSize-1].lon = PlayerPrefs.GetFloat("claudecoordslong");
			}
			
			if((LastMesuredPosition.lon==0f)&&(LastMesuredPosition.lat==0f))
			{		
				timetomove = 1;	
				LastMesuredPosition = SetGPSSmoothTable[SetGPSSmoothTableSize-1];				
				NewMesuredPosition = SetGPSSmoothTable[SetGPSSmoothTableSize-1];
				MyLastPosition = SetGPSSmoothTable[SetGPSSmoothTableSize-1];
			}
			
			if((SetGPSSmoothTable[SetGPSSmoothTableSize-1].lat!=NewMesuredPosition.lat)||(SetGPSSmoothTable[SetGPSSmoothTableSize-1].lon!=NewMesuredPosition.lon))
			{
				// A jump over 0.01 degrees on either axis snaps all three positions to the
				// reading. A smaller change restarts easing from the current smoothed position.
				// Example: lat 10.000 to 10.005 restarts at timetomove 0.
				if((Mathf.Abs(SetGPSSmoothTable[SetGPSSmoothTableSize-1].lat - NewMesuredPosition.lat)>0.01f) || (Mathf.Abs(SetGPSSmoothTable[SetGPSSmoothTableSize-1].lon - NewMesuredPosition.lon)>0.01f))
				{
					timetomove = 1;	
					LastMesuredPosition = SetGPSSmoothTable[SetGPSSmoothTableSize-1];				
					NewMesuredPosition = SetGPSSmoothTable[SetGPSSmoothTableSize-1];
					MyLastPosition = SetGPSSmoothTable[SetGPSSmoothTableSize-1];
				}
				else
				{
					timetomove = 0;	
					LastMesuredPosition = MyLastPosition;				
					NewMesuredPosition = SetGPSSmoothTable[SetGPSSmoothTableSize-1];
				}
			}
			
			// Each update adds fixedDeltaTime/3.4; at Unity's default of 0.02 s that is about
			// 0.0059, so a restarted ease takes about 170 updates to reach the new reading.
			timetomove = timetomove + Time.fixedDeltaTime/3.4f;
			
			if(timetomove>1)
			{
				timetomove=1;
			}
			
			MyLastPosition.lon = Mathf.Lerp(LastMesuredPosition.lon,NewMesuredPosition.lon,timetomove);
			MyLastPosition.lat = Mathf.Lerp(LastMesuredPosition.lat,NewMesuredPosition.lat,timetomove);

			bufferme.SetFloat("Longitude", MyLastPosition.lon);
			bufferme.SetFloat("Latitude", MyLastPosition.lat);
			bufferme.SetFloat("SavedLongitude", MyLastPosition.lon);
			bufferme.SetFloat("SavedLatitude", MyLastPosition.lat);
		}
	
		// An exact (0,0) result is replaced by the language fallback, which itself stays (0,0)
		// until ForceLocalSettings runs.
		if((MyLastPosition.lon == 0f)&&(MyLastPosition.lat == 0f))
		{
		    InnerLoc TempLocation2;
		    
		    TempLocation2 = new InnerLoc();
		    TempLocation2.lon = FakeLon;
		    TempLocation2.lat = FakeLat;
		    
			return(TempLocation2);
		}
		else
			return(MyLastPosition);
	}
	
	public static void ForceLocalSettings()
	{
		// Russian reuses the Hebrew pair, and any language not listed gets the default pair.
		switch(Application.systemLanguage)
		{
			case SystemLanguage.Spanish:
				FakeLon=-3.685441f;
				FakeLat=40.441486f;
				break;
			case SystemLanguage.Italian:
				FakeLon=12.496711f;
				FakeLat=41.916958f;
				break;
			case SystemLanguage.Hebrew:
				FakeLon=34.77499f;
				FakeLat=32.075405f;
				break;
			case SystemLanguage.German:
				FakeLon=8.699612f;
				FakeLat=50.10691f;
				break;
			case SystemLanguage.French:
				FakeLon=2.335876f;
				FakeLat=48.86781f;
				break;
			case SystemLanguage.Russian:
				FakeLon=34.77499f;
				FakeLat=32.075405f;
				break;
			default:
				FakeLon=3.714079f;
				FakeLat=51.05697f;
				break;
		}
	}
	
	public static Texture2D scaled(Texture2D src, int width, int height, FilterMode mode = FilterMode.Bilinear)
	{
		Rect texR = new Rect(0,0,width,height);
		// _gpu_scale leaves its render target active, so the ReadPixels below copies the scaled
		// image from it.
		_gpu_scale(src,width,height,mode);
	
		//Get rendered data back to a new texture
		Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, false);
		result.Resize(width, height);
		result.ReadPixels(texR, 0, 0, true);
		result.Apply(true);
		return result;
	}
	
	public static void scale(Texture2D tex, int width, int height, FilterMode mode = FilterMode.Bilinear)
	{
		Rect texR = new Rect(0,0,width,height);
		_gpu_scale(tex,width,height,mode);
	
		//Update new texture
		tex.Resize(width, height);
		tex.ReadPixels(texR, 0, 0, false);
		// Apply(true) uploads the pixels read back to the GPU and rebuilds the mipmaps.
		tex.Apply(true);
	}
	
	//# Internal Unility functions
	//# This stuff should not be used by Users directly.
	
	// Internal unility that renders the source texture into the RTex2D texture using GL and a simple shader.
	private static void _gpu_scale(Texture2D src, int width, int height, FilterMode fmode)
	{
	    // The filter mode set here decides how the source is sampled when it is drawn at the new
	    // size.
	    src.filterMode = fmode;
	    src.Apply(true);
	    //Create rendertexture
	    RenderTexture rt = new RenderTexture(width, height, 32);
	    Graphics.SetRenderTarget(rt);
	    //Set up GL
	    GL.LoadPixelMatrix(0, 1, 1, 0);
	    
	    //Clear
	    GL.Clear(true, true, new Color(0, 0, 0, 0));
	    // The pixel matrix set above maps 0..1 onto the whole target with y growing downward, so
	    // this unit rect fills it.
	    Graphics.DrawTexture(new Rect(0, 0, 1, 1), src);
	    // Destroy is deferred until after the current update loop, so the target is still readable
	    // by the caller's ReadPixels.
	    Destroy(rt);
	} 
}
