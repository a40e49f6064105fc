/*
 * Play button for the selected game. A press either launches a game that is already unpacked, or
 * moves the old game folder aside, creates an empty one and spins a loader. On wake it compares
 * the current GPS fix with the last stored one to retire the cached game-list page. It also
 * presses itself once when the game is on the device and the shared autodownload flag is set. The
 * static helpers pick a map zoom level from the widest spread of challenge locations and leave the
 * map centre in alllat and alllon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using System.Globalization;
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using System.IO.Compression;

public class button_play_loader : buttonswap{
	
	public string scenetojump;
	public bool sceneneedstopbar;
	/// <summary>
	/// Keeps the spinner coroutine looping while true; each press sets it.
	/// </summary>
	private bool zip_running = false;
	
	private GameObject snake=null;
	private GameObject e_btn=null;
	private GameObject snake_text=null;
	private TextMesh tmsnake_text=null;
	static private string unziptext = string.Empty;
	
	/// <summary>
	/// Map centre in degrees from the last CalculateZoomOnDistanceBetweenChallenges call that got
	/// past its early return.
	/// </summary>
	public static double alllat=0.0,alllon=0.0;
	
	private Ionic.Zip.ZipFile androidzip;
	
	
	void Awake() {
		
		
		InnerLoc myloc = locate_buffer.GetGPSSmoothValues();
		float mylat = myloc.lat;
		float mylon = myloc.lon;
		
		// Compares only when a previous position was stored and the new fix isn't exactly 0,0.
		if ((gamelistwebview.oldmyLatitude != 0.0f || gamelistwebview.oldmyLongitude != 0.0f) && !(mylat == 0.0f && mylon == 0.0f)) {
		
			double ds = gamelistwebview.CalculateDistance (mylat, mylon, gamelistwebview.oldmyLatitude, gamelistwebview.oldmyLongitude);
		
		
			// A move of more than 1000, in the units CalculateDistance returns, retires the cached
			// list page by renaming it to the old-file name.
			if (ds > 1000f && System.IO.File.Exists (gamelistwebview.GetHTMLFileName ())) {
			
				// File.Move throws when the target exists, so any earlier old copy is removed
				// first.
				if (System.IO.File.Exists (gamelistwebview.GetHTMLFileNameOld ())) {
					System.IO.File.Delete (gamelistwebview.GetHTMLFileNameOld ());
				}
			
				System.IO.File.Move (gamelistwebview.GetHTMLFileName (), gamelistwebview.GetHTMLFileNameOld ());
			
			
			}
		
		
		
		}		
		// Stored unconditionally, so a 0,0 fix also overwrites the previous position.
		gamelistwebview.oldmyLatitude = mylat;
		gamelistwebview.oldmyLongitude = mylon;		
		
		
		
		_Awake();
		this.snake=Helper.FindInChildren(this.gameObject,"loadersnake");
		this.e_btn=Helper.FindInChildren(this.gameObject,"e-btn");
		
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		
		if (this.snake!=null) {
			snake.SetActive(false);
		}
		
		if (this.e_btn!=null) {
			e_btn.SetActive(true);
		}
		
		// Clearing autodownload before pressing makes the automatic start happen once per set
		// flag.
		if (trip_portal.IsTripPresentLocally(bufferme.GetString("current_gamecode")) && overall.autodownload) {
			overall.autodownload=false;
			ButtonPressed();
		}
		
	}
	
	
	void Update() {
		_Update();
	}
	
	public override void ButtonPressed() {
		base.ButtonPressed();
		zip_running=true;
		overallinterface._CURRENTGAME= bufferme.GetString("current_gamecode");
		
		
		// A folder named by the game code inside the game's own folder is taken as an unpacked
		// game that can be played directly.
		if (Directory.Exists(Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+bufferme.GetString("current_gamecode"))) {
			
			StaticHelper.PlayGame(overallinterface._CURRENTGAME,bufferme.GetString("current_languagecode"),gameObject);
			
			
			
			
		} else {
			
			
			
			
			
			// Directory.Move throws if the target exists, so a leftover _old folder is deleted
			// first.
			if (Directory.Exists(Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"_old")) {
				Directory.Delete(Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"_old",true);
			}
			
			
			// Creating the folder first gives the move a source even on a first download; the
			// current contents end up in _old and a new empty folder takes their place.
			Directory.CreateDirectory(Application.persistentDataPath+"/"+overallinterface._CURRENTGAME);
			Directory.Move(Application.persistentDataPath+"/"+overallinterface._CURRENTGAME,Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"_old");
			Directory.CreateDirectory(Application.persistentDataPath+"/"+overallinterface._CURRENTGAME);
			overallinterface.Deletefile = true;
			
			// Started by name so OnDisable can stop it with the same string.
			StartCoroutine("ShowAndSpin");
			
		}
	
	}
	
	private IEnumerator ShowAndSpin() {
		
		snake.SetActive(true);
		e_btn.SetActive(false);
		
		// Turns the loader 4 degrees every 0.03 s, about 133 degrees a second, until zip_running
		// is cleared.
		while (zip_running) {
			var v=snake.transform.localEulerAngles;
			v.z-=4.0f;
			snake.transform.localEulerAngles=v;
			yield return new WaitForSeconds(0.03f);
		}
		snake.SetActive(false);
		e_btn.SetActive(true);
	}
	
	void OnDisable(){
		snake.SetActive(false);
		e_btn.SetActive(true);
		StopCoroutine("ShowAndSpin");
	}
	
	
	
	
	void DialogFinished(bool result){		
		
	}
	public static double toRadian(double val) 
{ 
    return (System.Math.PI / 180) * val; 
} 

// restituisce la distanza in KM 
public static double GeoDistance(locWGS84 loc1, locWGS84 loc2) 
{ 
    // Haversine formula on a sphere of radius 6371 km; two points one degree of latitude apart
    // give 6371 × π/180 ≈ 111.2 km.
    double R = 6371; // Radius of the earth in km 
    double deltaLat = toRadian(loc2.Latitude - loc1.Latitude); 
    double deltaLon = toRadian(loc2.Longitude - loc1.Longitude); 

    double a = System.Math.Sin(deltaLat / 2) * System.Math.Sin(deltaLat / 2) + 
               System.Math.Cos(toRadian(loc1.Latitude)) * System.Math.Cos(toRadian(loc2.Latitude)) *                
               System.Math.Sin(deltaLon / 2) * System.Math.Sin(deltaLon / 2); 

    // Min(1, …) keeps Asin in its domain when rounding pushes sqrt(a) slightly above 1.
    double c = 2 * System.Math.Asin(System.Math.Min(1, System.Math.Sqrt(a))); 

    double D = R * c; 

    return D; 
} 
	/// <summary>
	/// Returns MaxZoomLevel without touching the centre when there is no start location or the game
	/// has no location.
	/// </summary>
	public static int CalculateZoomOnDistanceBetweenChallenges()
	{
		int curnr1 = bufferme.GetInt("current_challengenr");
		overallinterface.LoadRealGameDetails();
		
		// Grown by doubling when full, so routes with more than 100 locations still fit.
		locWGS84[] MyLoc  =  new locWGS84[100];
		int currentLocNr = 0;
		
		
		if (bufferme.GetString("tilemap_startlocation")==string.Empty || overallinterface.NoLocation)return overallinterface.MaxZoomLevel;

		string MyLocstring=bufferme.GetString("tilemap_startlocation");
		string[] MyLocStrings=MyLocstring.Split(',');
		float parsedValue;
		// Locations are "lat,lon" strings read with the invariant culture; an unparsable part
		// becomes 0 because TryParse outputs 0 on failure.
		float.TryParse(MyLocStrings[0],NumberStyles.Float,CultureInfo.InvariantCulture,out parsedValue);
		MyLoc[currentLocNr].Latitude=parsedValue;
		float.TryParse(MyLocStrings[1],NumberStyles.Float,CultureInfo.InvariantCulture,out parsedValue );
		MyLoc[currentLocNr].Longitude=parsedValue;
		currentLocNr++;
		
		foreach (XmlNode child in overallinterface.challengeroutes){
				// ok,.. we have a challenge container here.. so we use this one
	            foreach (XmlNode element in child.SelectSingleNode("Challenges"))
	            {
					string MyLocstringx = overallinterface.GetMyValueFromRootNode("Location", element);
					if (MyLocstringx != String.Empty) {
						MyLocStrings=MyLocstringx.Split(',');
						
						if (currentLocNr >= MyLoc.Length) Array.Resize(ref MyLoc, MyLoc.Length * 2);
						float.TryParse(MyLocStrings[0],NumberStyles.Float,CultureInfo.InvariantCulture,out parsedValue);
						MyLoc[currentLocNr].Latitude=parsedValue;
						float.TryParse(MyLocStrings[1],NumberStyles.Float,CultureInfo.InvariantCulture,out parsedValue );
						MyLoc[currentLocNr].Longitude=parsedValue;
						currentLocNr++;
					}
				}
		

		} 
		
		double winner = 0.0;
		alllat = 0.0;
		alllon = 0.0;
		
		
		double bestfirstlat = 0.0;
		double bestfirstlon = 0.0;
		double bestlastlat = 0.0;
		double bestlastlon = 0.0;
		
		// Compares every pair once; with a single location, winner stays 0 and both ends are that
		// location.
		for (int seqnr = 0; seqnr < currentLocNr; seqnr++) {
			if (seqnr == 0) {
				bestlastlat = MyLoc[seqnr].Latitude;
				bestlastlon = MyLoc[seqnr].Longitude;
				bestfirstlat = bestlastlat;
				bestfirstlon = bestlastlon;
			}
			
			
			alllat += MyLoc[seqnr].Latitude;
			alllon += MyLoc[seqnr].Longitude;
			
			for (int nextseq = seqnr + 1; nextseq < currentLocNr; nextseq++) {
				
				double tempwinner = GeoDistance(MyLoc[seqnr],MyLoc[nextseq]);
				
				
				if (tempwinner > winner) {

					winner = tempwinner;
					
					bestfirstlat = MyLoc[seqnr].Latitude;
					bestfirstlon = MyLoc[seqnr].Longitude;
					bestlastlat = MyLoc[nextseq].Latitude;
					bestlastlon = MyLoc[nextseq].Longitude;
					
				}
				
			}
			
		}
		// The centre is the midpoint of the farthest pair, shifted 0.004 degrees in latitude.
		alllat = (bestfirstlat + bestlastlat) / 2.0 + 4.0 / 1000.0;
		alllon = (bestfirstlon + bestlastlon) / 2.0;
		
	
		// Each zoom step halves the band, starting at (3000, 6000] km for zoom 2. For example,
		// 1000 km misses zooms 2 and 3 and fits (750, 1500] at zoom 4. Distances over 6000 km, or
		// 0, fall through to MaxZoomLevel.
		double distancebetpoints = 6000.0;
		for (int z = 2; z < overallinterface.MaxZoomLevel; z++) {
			
			if (winner <= distancebetpoints && winner > distancebetpoints / 2.0) {
				return z;
			}
			
			distancebetpoints /= 2.0;
							
		}		
		return overallinterface.MaxZoomLevel;
	}

}
