/*
 * Shows a scrollable, zoomable map built from a 5x5 grid of tile images cached on disk around a
 * geographic point, and moves a player marker on it from smoothed GPS readings or from keyboard
 * input when simulating. Start turns the first fix into a projected reference point, iniRef, that
 * all world positions are relative to, then starts MapPosition. MapPosition works out the point to
 * show with CalcFixValues and hands off to Online, which loads the tiles, recentres the map
 * through ReSet, rescales it and eases the orthographic camera to the new size. Online then starts
 * BetterMapDetails, which replaces central tiles with images stitched from their four children one
 * zoom level deeper. Update handles the marker, pinch zoom, drag pan and an automatic zoom state
 * machine, and changes the zoom level only when VerifyZoom finds every needed tile cached. The
 * toggle fields and the mapping and LastZoomBusy flags keep these coroutines from overlapping.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

public class MapNav : MonoBehaviour
{
    /// <summary>
    /// When true, the marker is moved by keyboard input and the start point comes from
    /// fixLat/fixLon; when false, positions come from locate_buffer's smoothed GPS values.
    /// </summary>
    public bool    simGPS = true;
    public float   userSpeed = 5f;
    public float   fixLat = 42.36270f;
    public float   fixLon = -71.05686f;
    /// <summary>
    /// Upper zoom bound for manual and automatic zooming; Awake overwrites it.
    /// </summary>
    public int     maxZoom = 16;
    public int     minZoom = 4;
    /// <summary>
    /// Current tile zoom level; every scale, speed and animation rate below divides by 2^zoom, so
    /// each step in zoom halves world sizes.
    /// </summary>
    public int     zoom = 17;
    public float   camDist = 15f;
    public int     camAngle = 40;
    public float   initTime = 0.05f;
    public int     maxWait = 30;
    public Transform user;
    public bool    buttons = true;
    public float   updateRate = 0.1f;
    public bool    pinchToZoom = true;
    public bool    dragToPan = true;
    public bool    realSpeed = false;
    public float   altitude = 0f;
    public float   heading = 0f;
    public float   accuracy = 0f;
    
    private float  smooth = 1.3f;
    /// <summary>
    /// Set in MapPosition to mapSize[indexSize] / 640, giving 1, 2, 3 or 4 for the four sizes; it
    /// scales the map plane in Online and ReScale.
    /// </summary>
    private float  multiplier;    

    private bool   centered = true;
    
    private bool firstTime = true;

    public string[] maptype;
    public int[] mapSize;
    public int  index;
    public int  indexSize;
    public string dmsLat;
    public string dmsLon;
    public bool autoCenter;
    public string status;
    public bool gpsFix;
    public Vector3 iniRef;
    public bool info;
    public bool triDView;
    public bool ready;
    public bool freeCam;
    public bool mapping;
    public Transform cam;
    public float userLon;
    public float userLat;
    /// <summary>
    /// Fractional tile coordinates of the map centre from the last Online run, for example 1234.75
    /// means three quarters of the way across tile column 1234.
    /// </summary>
    public double xnullpos;
    public double ynullpos;
       	
	private float levelHeight = 0;
	private float yVelocity = 0f;
	private float speed;
	private Camera mycam;
	
	private float currentOrtoSize;
	private LocationInfo loc;
	private Vector3 currentPosition;
	private Vector3 newUserPos;
	private Vector3 currentUserPos;
	
	private float download;
	private WWW www;
	private double longitude;
	private double latitude;
	private Rect rect;
	private float screenX;
	private float screenY;

	private Renderer maprender;
	private Transform mymap;
	private float initPointerSize;
	private double tempLat;
	private double tempLon;
	private bool touchZoom = false;
	private string centre;
	private bool centering = false;	
	
	private float dot;
	/// <summary>
	/// 0 means CalcFixValues uses the camera centre; 1 to 4 shift the computed point to the
	/// neighbouring area north, east, south or west once, after which it is reset to 0.
	/// </summary>
	private int borderTile;
	
	/// <summary>
	/// Row-major 5x5 grid indexed row*5 + column, so slot 12 is the centre tile; objects and
	/// textures share the same index.
	/// </summary>
	private GameObject[] GfxTiles = new GameObject[25];
	private Texture2D[] GfxTilesTexture = new Texture2D[25];
	/// <summary>
	/// Tile x, y and zoom of each grid slot, written by Online and read by BetterMapDetails to find
	/// the child tiles one level deeper.
	/// </summary>
	private long[] tile_x_id = new long[25];
	private long[] tile_y_id = new long[25];
	private long[] tile_z_id = new long[25];
	
	/// <summary>
	/// Ten slots for BetterMapDetails runs: an id of -1 marks a free slot and 0 a busy one; setting
	/// the stopping flag asks the run in that slot to throw away its result.
	/// </summary>
	private bool[] RequestBetterMapDetailsStopping = new bool[10];
	private int[] BetterMapDetailsId = new int[10];
	
	private Vector2 prevDist = new Vector2(0, 0);
	private float actualDist = 0;
	private Transform target;
	
	private float waitfornextupdate = 1;
	
	private Touch touch;
	private Touch touch2;
	private Vector2 curDist;
	
	private float dragSpeed;
	private Rect viewArea;
	private float targetOrtoSize;
	private Vector2 focusScreenPoint;
	private Vector3 focusWorldPoint;
	
	/// <summary>
	/// Pairs of (row, column) grid indices; BetterMapDetails reads only the first nine pairs, which
	/// are the centre tile followed by its eight neighbours.
	/// </summary>
	private int[] orderofbettermap = { 2, 2, 2, 1, 3, 2, 2, 3, 1, 2, 1, 1, 3, 1, 1, 3, 3, 3, 0, 0, 1, 0, 2, 0, 3, 0, 4, 0, 0, 1, 4, 1, 0, 2, 4, 2, 0, 3, 4, 3, 0, 4, 1, 4, 2, 4, 3, 4, 4, 4 };
	
	/// <summary>
	/// Tile coordinates and zoom of the last loaded centre tile; Online reloads the grid only when
	/// one of them changes.
	/// </summary>
	private long Global_tilex = -1, Global_tiley = -1, Global_tilez = -1;
	private Camera GallebexCamera;
	
	private double PixelTileSize = 256d;  //number of mercator pixels for 1 tile
	private double DegreesToRadiansRatio = Math.PI / 180d;
	private GameObject localtiles;
	private GameObject smallgfx;
	private GameObject largergfx;
	
	public bool AutoZoom = false;
	private GameObject MyPositionObj;
	
	private GameObject AutoZoomIcon = null;
	private int AutoZoomState = 0;
	
	private float lastchecked;
	private float shouldcheckonce;
	private bool LastZoomBusy;
	
	private float polldistancetimer;
	
	private int SetDirect;
	private tk2dSprite geomapblackmask;
	private bool MapPositionToggle;
	private bool Offline2Toggle;
	private bool OnlineToggle;
	/// <summary>
	/// Static buffer for the stitched image, sized once to twice the width and height of the first
	/// tile processed and reused by every later run, so all tiles are expected to share that size.
	/// </summary>
	private static Color32[] bigimage;
	
	/// <summary>
	/// Finger positions from the previous frame; pinch and drag measure movement against these
	/// rather than against Unity's touch deltas.
	/// </summary>
	private Vector2 lastfinger1position;
	private Vector2 lastfinger2position;
	private bool finger1pressed;
	private bool finger2pressed;
	private bool waspinch;
	
	private void Awake()
	{
        Helper.DebugAwake(this.GetType().ToString());
	    
		GameObject myblackmask = GameObject.Find("geomapblackmask");
		
		if (myblackmask != null)
		geomapblackmask = myblackmask.GetComponent<tk2dSprite>();
		
		// Clears dialog flags and buffered keys from other screens so the map starts without stale
		// overlays.
		SNAILRUSHDATEPICKER.DatePicker = false;
		yesno.YesNo = false;		
		bufferme.DeleteKey("gameoverdisplay");
		bufferme.DeleteKey("infooverlay");
		StaticHelper.DisableButtonswapUpdate = false;
		
		// -1 never equals a tile index computed by FromCoordinatesToPixel, which is never
		// negative, so the first Online call always loads the grid.
		Global_tilex = -1;
		Global_tiley = -1;
		Global_tilez = -1;
		
		// Marks all ten BetterMapDetails slots free.
		for (int i=0; i<10; i++)
		{
		RequestBetterMapDetailsStopping[i] = false;		
		BetterMapDetailsId[i] = -1;		
		}
		
		
		
		maxZoom = overallinterface.MaxZoomLevel;
		
		
		polldistancetimer = Time.time + 0.5f;
		
		
		LastZoomBusy = false;
		
		lastchecked = Time.time + 0.5f;
		shouldcheckonce = Time.time + 0.1f;
		
		// Overrides the value read from overallinterface above, so the zoom checks in Update use
		// 17.
		maxZoom = 17;
		
		AutoZoomState = 0;	
		
		MyPositionObj = GameObject.Find("MyPosition");
		
		// The target-map scene restores its own saved zoom and always follows the player; other
		// scenes use a separate saved zoom and start with auto-centring off.
		if (overallinterface.loadedLevelname( ) == "game_gps_targetmap")
		{
			if (bufferme.HasKey("forcedscaler"))
			zoom = bufferme.GetInt("forcedscaler");
			
		autoCenter = true;
		}
		else
		{
			if (bufferme.HasKey("forcedscalerglobalmap"))
			zoom = bufferme.GetInt("forcedscalerglobalmap");
			
			autoCenter = false;
		}
		
		
		localtiles = GameObject.Find("localtiles");
		
		// Scene objects are named tiles_row_column, with row j and column i from 0 to 4.
		for (int j=0; j<5; j++)
		{
		for (int i=0; i<5; i++)
		{
		GfxTiles[j*5 + i] = Helper.FindInChildren(localtiles, "tiles_" + j.ToString()  + "_" + i.ToString());
		GfxTilesTexture[j*5 + i] = null;
		}
		}
		
		smallgfx = Helper.FindInChildren(localtiles, "smallgfx");
		
		largergfx = GameObject.Find("largergfx");
		
	    transform.tag = "GameController";
	    GallebexCamera = GameObject.Find("GPSCamera").GetComponent<Camera>();
	    cam = GallebexCamera.transform;
	    mycam = GallebexCamera;
	    user = GameObject.FindGameObjectWithTag("Player").transform;
		mymap = transform;
		maprender = GetComponent<Renderer>();
		screenX = Screen.width;
		screenY = Screen.height;	
		maptype = new String[3] { "map", "sat", "hyb" };
		// Map image sizes in pixels; divided by 640 they become the multiplier used for the map
		// scale.
		mapSize =  new int[4] { 640, 1280, 1920, 2560 };
		if (triDView)
			centre = "refresh";
		
		// Longer screen side divided by 800, for example 1920 / 800 = 2.4 on a 1920x1080 screen.
		if (screenY >= screenX)
		{
		dot = screenY /  800f;
		}
		else
		{
		dot = screenX / 800f;
		}
		
		// Walks selecticon > smalliconroot > smallicon > smallgfx; if any link is missing the
		// field ends up null and the automatic zoom in Update does nothing.
		AutoZoomIcon = GameObject.Find("selecticon");
		if (AutoZoomIcon != null)
		{
		AutoZoomIcon = Helper.FindInChildren(AutoZoomIcon, "smalliconroot");
		if (AutoZoomIcon != null)
		{
		AutoZoomIcon = Helper.FindInChildren(AutoZoomIcon, "smallicon");
		
		if (AutoZoomIcon != null)
		{
		AutoZoomIcon = Helper.FindInChildren(AutoZoomIcon, "smallgfx");
		}
		}
		}
		
        
        Helper.DebugAwake(this.GetType().ToString());
	}
	
	
	private void DialogFinished(bool result) {
    }
	
	
	
	IEnumerator Start()
	{
        Helper.DebugAwake("START 1 " + this.GetType().ToString());
	    // verify a GPS fix first
	    gpsFix = false;   
	    
	    // Central area covering 80 percent of the screen in each direction.
	    rect = new Rect(screenX / 10, screenY / 10, 8 * screenX / 10, 8 * screenY / 10);
	    Vector3 tmp = mymap.eulerAngles;
	    tmp.y = 180f;
	    mymap.eulerAngles = tmp;
	    initPointerSize = user.localScale.x;
	    // The marker starts at the world origin; iniRef below makes that origin correspond to the
	    // starting geographic point.
	    user.position = new Vector3(0, user.position.y, 0);
	    // set camera
		if (triDView)
		{
			mycam.orthographic = false;
			pinchToZoom = false;
			dragToPan = false;
			// Landscape field of view shrinks as the screen widens, for example 95 - 28 * 16/9 ≈
			// 45.2 degrees.
			if (screenY > screenX)
				mycam.fieldOfView = 72.5f;
			else
				mycam.fieldOfView = 95f - (28f * (screenX / screenY));
		}
		else
		{
			mycam.orthographic = true;
	
			// A negative near plane lets the orthographic camera also draw objects slightly behind
			// its own position.
			mycam.nearClipPlane = -100f;
			mycam.farClipPlane = 100f + cam.position.y + 1f;
	
			// Portrait screens size the view from the map's z scale; landscape screens multiply by
			// height over width so the map width fits the wider screen.
			if (screenY >= screenX)
				mycam.orthographicSize = 5f * (mymap.localScale.z);
			else
				mycam.orthographicSize = 5f * (mymap.localScale.x) * ((screenY) / (screenX));
		}
		ready = false;
		Input.compass.enabled = true;
	
	    Helper.DebugAwake("START 2 " + this.GetType().ToString());
	    
	    
		status = "GPS Fix established!";
		// Both branches wait initTime, set iniRef and start MapPosition; they differ only in
		// whether the starting point comes from smoothed GPS or from the fixLat/fixLon fields.
		if (!simGPS)
		{
			yield return new WaitForSeconds(initTime);
			InnerLoc inloc = locate_buffer.GetGPSSmoothValues();
			// Web Mercator projection divided by 100: x = lon * 20037508.34 / 180 / 100, so lon
			// 180 gives 200375.08; z uses ln(tan((90 + lat) * π / 360)) in degrees, which is 0 at
			// the equator and grows northward.
			iniRef.x = (float)(((inloc.lon * 20037508.34f) / 180) / 100);   // convert geo position to relative position 
			iniRef.z = (float)((Math.Log(Math.Tan((90 + inloc.lat) * Math.PI / 360)) / (Math.PI / 180)));
			iniRef.z = (iniRef.z * 20037508.34f) / (180 * 100);
			iniRef.y = 0f;
			fixLon = inloc.lon;
			fixLat = inloc.lat;
			gpsFix = true;
	        Helper.DebugAwake("START 3 " + this.GetType().ToString());
			StartCoroutine( MapPosition() );
	        Helper.DebugAwake("START 4 " + this.GetType().ToString());
		}
		else
		{
			yield return new WaitForSeconds(initTime); 
			iniRef.x = (float)(((fixLon * 20037508.34f) / 180) / 100);   // convert geo position to relative position 
			iniRef.z = (float)((Math.Log(Math.Tan((90 + fixLat) * Math.PI / 360)) / (Math.PI / 180)));
			iniRef.z = (iniRef.z * 20037508.34f) / (180 * 100);
			iniRef.y = 0f;
			gpsFix = true;
	        Helper.DebugAwake("START 5 " + this.GetType().ToString());
			StartCoroutine( MapPosition() );
	        Helper.DebugAwake("START 6 " + this.GetType().ToString());
		}   
		
        Helper.DebugAwake("START 7 " + this.GetType().ToString());
	    // ReScale waits while mapping is true, so it runs only after the MapPosition and Online
	    // work started above has finished.
	    StartCoroutine( ReScale() );
	    Helper.DebugAwake("START 8 " + this.GetType().ToString());
	    
	    // Timers start after one second: marker position follows updateRate, heading every 0.1 s,
	    // altitude and accuracy every 2 s, auto-centring checks every 0.2 s.
	    InvokeRepeating("MyPosition", 1f, updateRate);
		InvokeRepeating("Orientate", 1f, 0.1f);
		InvokeRepeating("AccuracyAltitude", 1f, 2f);
		InvokeRepeating("Check", 1f, 0.2f);
	    
        Helper.DebugAwake("START X " + this.GetType().ToString());
	}
	
	
	private void MyPosition()
	{
		// With real GPS it projects the smoothed fix relative to iniRef into newUserPos, which
		// Update eases the marker toward; in simulation it converts the marker's world position
		// back to latitude and longitude with the inverse of that projection.
		if (gpsFix)
		{
			if (!simGPS)
			{
				InnerLoc loc = locate_buffer.GetGPSSmoothValues();
				// user new position
				newUserPos.x = (float)(((loc.lon * 20037508.34f) / 180) / 100 - iniRef.x);
				newUserPos.z = (float)(Math.Log(Math.Tan((90 + loc.lat) * Math.PI / 360)) / (Math.PI / 180));
				newUserPos.z = (newUserPos.z * 20037508.34f) / (180 * 100) - iniRef.z;
				dmsLat = convertdmsLat(loc.lat);
				dmsLon = convertdmsLon(loc.lon);
				userLon = loc.lon;
				userLat = loc.lat;
			}
			else
			{
				userLon = (float)((100 * (user.position.x + iniRef.x) * 180) / 20037508.34f);
				userLat = (float)(114.59155f * Mathf.Atan(Mathf.Exp((float)(0.000015678559f * (user.position.z + iniRef.z)))) - 90f);
				dmsLat = convertdmsLat(userLat);
				dmsLon = convertdmsLon(userLon);
			}
		}
	}
	
	private void Orientate()
	{
		if (!simGPS && gpsFix)
		{
			// A compass value stored in PlayerPrefs takes precedence over the device compass;
			// without a real GPS fix the heading simply follows the marker's own rotation.
			if (PlayerPrefs.HasKey("claudecoordscompass"))
			{
			heading = PlayerPrefs.GetFloat("claudecoordscompass");
			}
			else
			{
			heading = Input.compass.trueHeading;
			}
		}
		else
		{
			heading = user.eulerAngles.y;
		}
	}
	
	private void AccuracyAltitude()
	{
		// Accuracy is read even before a fix exists; altitude is copied only once gpsFix is set.
		loc = Input.location.lastData;
		if (gpsFix)
		{	
			altitude = loc.altitude;
		}
		accuracy = loc.horizontalAccuracy;
	}
	
	
	private void Check()
	{
	// Re-centres only while auto-centring is on, the map is ready, no rebuild is running and a fix
	// exists.
	if (autoCenter && ready && !mapping && gpsFix)
	{
	
	
	if (lastchecked < Time.time || shouldcheckonce < Time.time)
	{
	
	// After the first pass shouldcheckonce moves 1000 s ahead, so afterwards lastchecked alone
	// spaces re-centring to at most once every 1.5 s.
	shouldcheckonce = Time.time + 1000;	
	lastchecked = Time.time + 1.5f;
	
	// Makes CalcFixValues use the player's position rather than the camera's, and tells ReSet to
	// turn auto-centring back on afterwards.
	centering = true;
        StartCoroutine(MapPosition());
	}
	}
	}
	
	void OnTriggerExit(Collider other)
	{
		// Only the 3D view rebuilds the map when the player leaves this object's trigger.
		if (other.tag == "Player" && autoCenter)
		{
			if (triDView)
			{
			StartCoroutine(MapPosition());
			}
		}
	}


    private void CalcFixValues(float iniRefz = 0)
    {
        // Chooses the geographic point MapPosition will load: the player's position in the 3D view
        // or while centring, otherwise the camera centre, optionally shifted by borderTile.
        if (triDView)
        {
            if (simGPS)
            {
                fixLon = (float)((100 * (user.position.x + iniRef.x) * 180) / 20037508.34f);
                fixLat = (float)(114.59155f * Mathf.Atan(Mathf.Exp((float)(0.000015678559f * (user.position.z + iniRef.z)))) - 90f);
            }
            else
            {
                InnerLoc loc = locate_buffer.GetGPSSmoothValues();
                fixLon = loc.lon;
                fixLat = loc.lat;
            }
        }
        else
        {
            // Each camera-based case applies the inverse projection to the camera position plus
            // iniRef, so +z is north and +x is east.
            if (!centering)
            {
                // position of the map centre, or of the neighbouring area at the given border
                if (borderTile == 0)
                {
                    fixLat = (float) (114.59155f*
                                      Mathf.Atan(
                                          Mathf.Exp((float) (0.000015678559f*(cam.position.z + iniRef.z)))) -
                                          90f);
                    fixLon = (float) ((100*(cam.position.x + iniRef.x)*180)/20037508.34f);
                }
                // Moves the point north by 1.5 times the orthographic size, i.e. three halves of
                // the visible half-height.
                if (borderTile == 1)
                {
                    fixLat = (float) (114.59155f*
                                      Mathf.Atan(
                                          Mathf.Exp((float)
                                                    (0.000015678559f*
                                                     (cam.position.z + 3f*mycam.orthographicSize/2f + iniRef.z)))) -
                                          90f);
                    fixLon = (float) ((100*(cam.position.x + iniRef.x)*180)/20037508.34f);
                    borderTile = 0;
                }
                // Shifts east by 1.5 times the visible half-width, screenX * orthographicSize /
                // screenY; case 4 shifts west by the same amount and case 3 shifts south.
                if (borderTile == 2)
                {
                    fixLat = (float) (114.59155f*
                                      Mathf.Atan(
                                          Mathf.Exp((float) (0.000015678559f*(cam.position.z + iniRef.z)))) -
                                          90f);
                    fixLon = (float)
                             ((100*(cam.position.x + 3f*(screenX*mycam.orthographicSize/screenY)/2f + iniRef.x)*180)/
                              20037508.34f);
                    borderTile = 0;
                }
                if (borderTile == 3)
                {
                    fixLat =
                        (float)
                        (114.59155f*
                         Mathf.Atan(
                             Mathf.Exp((float) (0.000015678559f*(cam.position.z - 3f*mycam.orthographicSize/2f + iniRef.z)))) -
                             90f);
                    fixLon = (float) ((100*(cam.position.x + iniRef.x)*180)/20037508.34f);
                    borderTile = 0;
                }
                if (borderTile == 4)
                {
                    fixLat = (float) (114.59155f*
                                      Mathf.Atan(
                                          Mathf.Exp((float) (0.000015678559f*(cam.position.z + iniRef.z)))) -
                                          90f);
                    fixLon = (float)
                             ((100*(cam.position.x - 3f*(screenX*mycam.orthographicSize/screenY)/2f + iniRef.x)*180)/
                              20037508.34f);
                    borderTile = 0;
                }
            }
            else
            {
                if (simGPS)
                {
                    fixLon = (float)((100 * (user.position.x + iniRef.x) * 180) / 20037508.34f);
                    fixLat = (float)(114.59155f * Mathf.Atan(Mathf.Exp((float)(0.000015678559f * (user.position.z + iniRef.z)))) - 90f);
                }
                else
                {
                    InnerLoc loc = locate_buffer.GetGPSSmoothValues();
                    fixLon = loc.lon;
                    fixLat = loc.lat;
                }
            }
        }
    }
	
	
	
    /// <summary>
    /// Working values overwritten by every FromCoordinatesToPixel call.
    /// </summary>
    private double XPixelsToDegreesRatio;
    private double YPixelsToRadiansRatio;
    private PointF PixelGlobeCenter;



	IEnumerator MapPosition()
	{
		// No yield follows this guard, so the whole method runs inside the StartCoroutine call and
		// clears the toggle before returning.
		if (MapPositionToggle)
		yield break;
		
		MapPositionToggle = true;	
		LastZoomBusy = true;
		mapping = true;
		CursorsOff();
		www = null;
		user.gameObject.GetComponent<Renderer>().enabled = false;
		// Computes the new centre before the snapshot below; hiding the marker and setting mapping
		// keeps Update from moving it or zooming until Online finishes.
		CalcFixValues();
		// calculate new values
		multiplier = mapSize[indexSize] / 640f;
		// ReSet places the map from this snapshot, not from fixLat/fixLon, which VerifyZoom may
		// change and restore later.
		tempLat = fixLat;
		tempLon = fixLon;
		
	    StartCoroutine(Online());
		
		MapPositionToggle = false;
	}


	IEnumerator Offline2()
	{
		// The toggle keeps a second call from scheduling Offline again during the 0.1 s wait.
		if (Offline2Toggle)
		yield break;
		
		Offline2Toggle = true;
		
		yield return new WaitForSeconds(0.1f);
		
		Offline();
		
		Offline2Toggle = false;
	}


    /// <summary>
    /// Returns true only if all 25 cached tile files of the 5x5 block around fixLat/fixLon exist at
    /// testzoom, stopping at the first missing one; unlike VerifyZoom it does not recompute the
    /// point.
    /// </summary>
    bool JustVerifyZoom(int testzoom)
    {
		PointF coordpixel = new PointF();
		PointF tilepos = new PointF();
		
		coordpixel = FromCoordinatesToPixel(fixLon, fixLat, testzoom);
	    
		// Truncation selects the tile containing the point, for example 1234.7 becomes 1234, so
		// columns 1232 to 1236 are checked.
		tilepos.x = (int) (coordpixel.x );
		tilepos.y = (int) (coordpixel.y );
		
		for (int j = 0; j < 5;j++)
		{
		for (int i = 0; i < 5;i++)
		{
		
	   // Cache file names are the tilemap_root prefix followed by _x_y_zoom under the current
	   // game's MapTiles folder.
	   string fullname = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + "_" + ((int) tilepos.x - 2 + i) + "_" + ((int) tilepos.y - 2 + j) + "_" + ((int) coordpixel.z);
		
		
		if (!File.Exists( fullname ))
		{
			return false;
		}
		}
		}
		return true;
	}



    bool VerifyZoom(int testzoom)
    {
		// Refuses every zoom change while a rebuild or zoom animation is in progress.
		if (LastZoomBusy)
		return false;
		
		PointF coordpixel = new PointF();
		PointF tilepos = new PointF();
		
		float oldfixLat = fixLat;
		float oldfixLon = fixLon;
		
		// Checks tiles around the point the next MapPosition would load; fixLat/fixLon are
		// restored on every return, but a pending borderTile is consumed by this call.
		CalcFixValues();
		
		
		coordpixel = FromCoordinatesToPixel(fixLon, fixLat, testzoom);
	    
		tilepos.x = (int) (coordpixel.x );
		tilepos.y = (int) (coordpixel.y );
		
		for (int j = 0; j < 5;j++)
		{
		for (int i = 0; i < 5;i++)
		{
		
	   string fullname = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + "_" + ((int) tilepos.x - 2 + i) + "_" + ((int) tilepos.y - 2 + j) + "_" + ((int) coordpixel.z);
		
		
		if (!File.Exists( fullname ))
		{
			fixLat = oldfixLat;
			fixLon = oldfixLon;
			return false;
		}
		}
		}
		fixLat = oldfixLat;
		fixLon = oldfixLon;
		return true;
	}




	IEnumerator BetterMapDetails()
	{
	
		// Lets Online's grid load settle for a frame before the first claimed slot is taken.
		yield return new WaitForSeconds(0.05f);
	
			Texture tempfinaltexture = null;
			int loopbettermaporder = -1;
			
			// Claims the first free slot; Online can ask this run to stop through the stopping
			// flag of that slot.
			for (int qtype=0; qtype < 10 ; qtype++)
			{
				if (BetterMapDetailsId[qtype] == -1)
				{
				BetterMapDetailsId[qtype] = 0;
				loopbettermaporder = qtype;
				break;
				}
				
			}
			
		
	    // Processes the centre tile first and then its eight neighbours, so detail improves around
	    // the middle of the screen first.
	    for(int watch=0; watch<9;watch++)
		{
		
			int row = orderofbettermap[watch * 2 + 0];
			int col = orderofbettermap[watch * 2 + 1];


		if (GfxTilesTexture[row*5+col] != null)
		{
				byte[] imagedata1 = null;
				byte[] imagedata2 = null;
				byte[] imagedata3 = null;
				byte[] imagedata4 = null;
				
				Texture2D texture1 = null;
				Texture2D texture2 = null;
				Texture2D texture3 = null;
				Texture2D texture4 = null;
				
				Color32[] pixels1 = null;
				Color32[] pixels2 = null;
				Color32[] pixels3 = null;
				Color32[] pixels4 = null;
						
				// The composite is twice this size in each direction, since four children one zoom
				// deeper cover the same area as one tile.
				int atilewidth = GfxTilesTexture[row*5+col].width;
				int atileheight = GfxTilesTexture[row*5+col].height;
			
				
				
				// get filenames of the 4 textures we need to apply -> upper level of this tile:
				
				string thefilename = string.Empty;
				Texture2D finaltexture = null;
				
				// Allocated only once, from the first tile seen, and reused by every later run.
				if (bigimage == null)
				bigimage = new Color32[atilewidth * 2 * atileheight * 2];
				
				
				// Child tiles of tile (x, y, z) are (2x or 2x+1, 2y or 2y+1, z+1).
				long xpos = tile_x_id[row * 5 + col] * 2;
				long ypos = tile_y_id[row * 5 + col] * 2;
				long zpos = tile_z_id[row * 5 + col] + 1;
				
				
				// The y+1 children go into the bottom half of the texture, because texture rows
				// start at the bottom while tile rows count downward.
				thefilename = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + "_" + (xpos + 0) + "_" + (ypos + 1) + "_"  + zpos;
				if (File.Exists(thefilename) )
				{
				imagedata1 = File.ReadAllBytes(thefilename);
				}
				
				yield return new WaitForSeconds(0.03f);
				
				thefilename = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + "_" + (xpos + 1) + "_" + (ypos + 1) + "_"  + zpos;
				if (File.Exists(thefilename) )
				{
				imagedata2 = File.ReadAllBytes(thefilename);
				}
				
				yield return new WaitForSeconds(0.03f);
				
				thefilename = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + "_" + (xpos + 0) + "_" + (ypos + 0) + "_"  + zpos;
				if (File.Exists(thefilename) )
				{
				imagedata3 = File.ReadAllBytes(thefilename);
				}
				
				yield return new WaitForSeconds(0.03f);
				
				thefilename = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + "_" + (xpos + 1) + "_" + (ypos + 0) + "_"  + zpos;
				if (File.Exists(thefilename) )
				{
				imagedata4 = File.ReadAllBytes(thefilename);
				}
				
				yield return new WaitForSeconds(0.03f);
				
				// Stays true only if none of the four children is cached; in that case the tile
				// keeps its current texture.
				bool noresult = true;
				
				if (imagedata1 != null)
				{
				noresult = false;
				texture1 = new Texture2D(0, 0, TextureFormat.RGB24, false );
 		        texture1.LoadImage(imagedata1);
				
				yield return new WaitForSeconds(0.03f);
				
				pixels1 = texture1.GetPixels32();
				Destroy(texture1);
				imagedata1 = null;
				}
				
				if (imagedata2 != null)
				{
				noresult = false;
				texture2 = new Texture2D(0, 0, TextureFormat.RGB24, false );
 		        texture2.LoadImage(imagedata2);
				
				yield return new WaitForSeconds(0.03f);
				
				pixels2 = texture2.GetPixels32();
				Destroy(texture2);
				imagedata2 = null;
				}
				
				if (imagedata3 != null)
				{
				noresult = false;
				texture3 = new Texture2D(0, 0, TextureFormat.RGB24, false );
 		        texture3.LoadImage(imagedata3);
				
				yield return new WaitForSeconds(0.03f);
				
				pixels3 = texture3.GetPixels32();
				Destroy(texture3);
				imagedata3 = null;
				}
				
				if (imagedata4 != null)
				{
				noresult = false;
				texture4 = new Texture2D(0, 0, TextureFormat.RGB24, false );
 		        texture4.LoadImage(imagedata4);
				
				yield return new WaitForSeconds(0.03f);
				
				pixels4 = texture4.GetPixels32();
				Destroy(texture4);
				imagedata4 = null;
				}
				
				
				#region test
				// The short waits between reads and decodes spread the work over several frames.
				if (!noresult)
				{
				
				// With only some children cached, the parent is first enlarged 2x by copying each
				// pixel into a 2x2 block, so missing quarters show the coarser image instead of
				// old buffer contents.
				if (pixels1 == null || pixels2 == null || pixels3 == null || pixels4 == null)
				{
				Color32[] ctoscalepixels = GfxTilesTexture[row*5+col].GetPixels32();
				int ctopixel = 0;
				int cbigpixel = 0;
				
				// cbigpixel writes the even output row and cbigpixel2 the odd row below it; each
				// advances 2 * width per source row, so adding 2 * width more skips the row the
				// other pointer filled.
				int cbigpixel2 = atilewidth * 2;
								
				for (int j = 0; j < atileheight; j++)
				{
				for (int i = 0; i < atilewidth; i++)
				{
				{
					
					
					bigimage[cbigpixel] = ctoscalepixels[ctopixel];
					bigimage[cbigpixel2] = ctoscalepixels[ctopixel];
					cbigpixel++;
					cbigpixel2++;
				
					bigimage[cbigpixel] = ctoscalepixels[ctopixel];
					bigimage[cbigpixel2] = ctoscalepixels[ctopixel];
					cbigpixel++;
					cbigpixel2++;
					
					ctopixel++;
				}
				}
				// Trace for width 256: after source row 0, cbigpixel is at 512 and jumps to 1024,
				// the start of output row 2.
				cbigpixel += atilewidth * 2;
				cbigpixel2 += atilewidth * 2;
				}
				}
				
				
				// xxstart walks every pixel of a child image in order, and the work yields after
				// every quarter of the rows, e.g. every 64 rows for 256-pixel tiles.
				int xxstart = 0;
				int endyys = atileheight / 4;
				
				int y = 0;
				
				for (int yycount=0; yycount< atileheight; yycount++)
				{
					
					// At the start of row y xxstart equals y * width, so this is 2 * width * y,
					// the start of that row in the double-width buffer.
					int cbigpixel = xxstart + (y) * atilewidth;
					
					for (int xcount=0; xcount < atilewidth; xcount++)
					{
				
					if (pixels1 != null)
					{
					bigimage[cbigpixel] = pixels1[xxstart];
					}
				
					if (pixels2 != null)
					{
					bigimage[cbigpixel + atilewidth] = pixels2[xxstart];
					}
				
					// Adds half of the buffer, moving children 3 and 4 into the upper half;
					// children 2 and 4 are offset one tile width to the right.
					int baseage = cbigpixel + atileheight * atilewidth * 2;
				
					if (pixels3 != null)
					{
					bigimage[baseage] = pixels3[xxstart];
					}
				
					if (pixels4 != null)
					{
					bigimage[baseage + atilewidth] = pixels4[xxstart];
					}
				
					cbigpixel++;
				
					xxstart++;
					}
					
					endyys--;
					if (endyys == 0)
					{
					endyys = atileheight / 4;
					
					yield return new WaitForSeconds(0.03f);
					}
					
					y++;
				
				
				}
				
				
				pixels1 = null;
				pixels2 = null;
				pixels3 = null;
				pixels4 = null;
				
				// The finished texture is only used if Online has not asked this slot to stop in
				// the meantime.
				finaltexture = new Texture2D(atilewidth * 2, atileheight * 2, TextureFormat.RGB24, false );
				finaltexture.SetPixels32(bigimage, 0);
				finaltexture.wrapMode = TextureWrapMode.Clamp;
				finaltexture.Apply();
				
				// A stop request means the grid now shows other tiles, so the composite is
				// destroyed and the slot freed.
				if (RequestBetterMapDetailsStopping[loopbettermaporder])
				{
					RequestBetterMapDetailsStopping[loopbettermaporder] = false;
					BetterMapDetailsId[loopbettermaporder] = -1;
					Destroy(finaltexture);
					
					yield break;
				}
				else
				{
				// The old texture is destroyed only after the renderer points at the new one.
				tempfinaltexture = GfxTilesTexture[row*5+col];
				
				
				GfxTilesTexture[row*5+col] = finaltexture;
					
					GfxTiles[row*5+col].GetComponent<Renderer>().material.SetTexture("_MainTex", GfxTilesTexture[row*5+col]);
					
					Destroy(tempfinaltexture);
					
				}
				
				}
				
				#endregion
				
		}
		}
		
		// Frees the slot whether or not a stop was requested during the final tiles.
		if (RequestBetterMapDetailsStopping[loopbettermaporder])
		{
			RequestBetterMapDetailsStopping[loopbettermaporder] = false;
			BetterMapDetailsId[loopbettermaporder] = -1;
			
			yield break;
		}
		
		RequestBetterMapDetailsStopping[loopbettermaporder] = false;
		BetterMapDetailsId[loopbettermaporder] = -1;
		
		
	}
	
	
	IEnumerator Fadegeomapblackmask()
	{
	
		// Each step lowers alpha by 0.2 * fixedDeltaTime * 60, which with a 0.02 s fixed step is
		// 0.24, so the mask fades in about five 0.03 s steps.
		float col = 1f;
		while(col > 0)
		{
			geomapblackmask.color = new Color(0f,0f,0f,col);
			yield return new WaitForSeconds(0.03f);
			col-= 0.2f * (Time.fixedDeltaTime * 60);
			if (col < 0f)
			{
			col = 0f;
			}
		}
		
		geomapblackmask.gameObject.SetActive(false);
		
		// Clearing the reference stops Online from starting the fade again.
		geomapblackmask = null;
	}
	
	
	
	IEnumerator Online()
	{
		// A concurrent call only clears LastZoomBusy so zoom checks are not blocked, and leaves
		// the running call to finish.
		if (OnlineToggle)
		{
		LastZoomBusy = false;
		yield break;
		}
		
		OnlineToggle = true;

		// The larger graphic is placed at the fix point; ReSet later shifts the tile group so the
		// centre-tile marker lines up with it.
		SetGeolocation mylarge = largergfx.GetComponent("SetGeolocation") as SetGeolocation;
		mylarge.lon = fixLon;
		mylarge.lat = fixLat;
		mylarge.GeoLocation();
		
		
    	// Fractional tile coordinates of the fix, whose integer part selects the centre tile.
    	PointF tilepos = ( FromCoordinatesToPixel(fixLon, fixLat,zoom));
		
		xnullpos = tilepos.x;
		ynullpos = tilepos.y;
		
		
		long tilex = (long) tilepos.x;
		long tiley = (long) tilepos.y;
		
		// Offset of the point from the tile centre, for example x = 1234.75 gives 0.25; y is
		// negated because tile rows grow southward.
		double dtilex = (double) -0.5f + (tilepos.x - tilex);
		double dtiley = (double) -0.5f + (tilepos.y - tiley);
		
		smallgfx.transform.localPosition = new    Vector3((float) dtilex, -(float) dtiley, -0.05250001f);
		
		
		
		
		// Tiles are reloaded only when the centre tile or the zoom changes; small moves within one
		// tile only shift the marker.
		if (Global_tilex != tilex || Global_tiley != tiley || Global_tilez != (int) tilepos.z)
		{
			Global_tilex = tilex;
			Global_tiley = tiley;
			Global_tilez = (int) tilepos.z;
			
			int k;
			
			// Stops every BetterMapDetails run still in progress, since its results belong to the
			// previous grid.
			for (k=0; k<10; k++)
			{
			if (BetterMapDetailsId[k] != -1)
			{
			RequestBetterMapDetailsStopping[k] = true;
			}
			}
			
			bool refreshany = false;
			
			for (int j = 0; j < 5; j++) // y
			{
			for (int i = 0; i < 5; i++) // x
			{
				tile_x_id[j*5+i] = tilex - 2 + i;
				tile_y_id[j*5+i] = tiley - 2 + j;
				tile_z_id[j*5+i] = (int) tilepos.z;
				
				string fullname = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + "_" + tile_x_id[j*5+i] + "_" + tile_y_id[j*5+i] + "_" + tile_z_id[j*5+i];
				
				// A missing cache file leaves the previous texture in that slot.
				if ((File.Exists( fullname )))
				{
				
				Texture temptexture = null;
				byte[] imagedata = File.ReadAllBytes( fullname );
				temptexture = GfxTilesTexture[j*5+i];
				
				GfxTilesTexture[j*5+i] = new Texture2D(0, 0, TextureFormat.RGB24, false );
				
				GfxTilesTexture[j*5+i].LoadImage(imagedata);
				
				refreshany = true;
				
				GfxTilesTexture[j*5+i].wrapMode = TextureWrapMode.Clamp;
				GfxTiles[j*5+i].GetComponent<Renderer>().material.SetTexture("_MainTex", GfxTilesTexture[j*5+i]);
				
				imagedata = null;
				// The replaced texture is freed immediately to keep texture memory bounded.
				if (temptexture != null)
				DestroyImmediate(temptexture);
				
				}
				
			}
			}
			
			if (geomapblackmask != null)
			{
			StartCoroutine("Fadegeomapblackmask");
			}
			
			// Finer detail is built only if at least one tile was loaded.
			if (refreshany)
			{
			StartCoroutine("BetterMapDetails");
			}
			
			
		}
		
		
		
				
		// The toggle is cleared before the scale animation, so another Online may start while the
		// camera is still easing.
		ReSet();
		user.gameObject.GetComponent<Renderer>().enabled = true;
		ready = true;
		mapping = false;
		
		OnlineToggle = false;
		
		// calculate map scale
		float newScale = (multiplier * 100532.24f) / Mathf.Pow(2, zoom);
		// The scale halves for every zoom step and grows with the multiplier.
		mymap.localScale = new Vector3(newScale, mymap.localScale.y, newScale);
		
		
		if (triDView && freeCam)
		{
			
		}
		else if (triDView && !freeCam)
		{
			Vector3 tmp = cam.localPosition;
			// Keeps the 3D camera at camDist along camAngle, scaled by 2^zoom like the map.
			tmp.z = (-65536f * camDist * Mathf.Cos(camAngle * Mathf.Deg2Rad)) / Mathf.Pow(2, zoom);
			tmp.y = (65536f * camDist * Mathf.Sin(camAngle * Mathf.Deg2Rad)) / Mathf.Pow(2, zoom);
			cam.localPosition = tmp;
		}
		else
		{
			// On the first run the camera is turned to look straight down and starts at 0.75 of
			// full size, so the ease below begins close to the target.
			if (firstTime)
			{
				cam.localEulerAngles = new Vector3(90,0f,0f);
				
				if (screenY >= screenX)
						mycam.orthographicSize = 5f * (mymap.localScale.z) * 0.75f;
					else
						mycam.orthographicSize = 5f * (mymap.localScale.x) * ((screenY) / (screenX)) * 0.75f;
			}
			
			firstTime = false;
			// Target size is rounded to two decimals; the camera settles at 0.625 of it, inside
			// the range pinch zoom allows, 3/8 to 1 times the target.
			if (screenY >= screenX)
			targetOrtoSize = ((Mathf.Round(mymap.localScale.z * 5f * 100f)) / 100f);
			else
			targetOrtoSize = ((Mathf.Round( 5f * (mymap.localScale.x) * ((screenY) / (screenX)) * 100f)) / 100f);
			
			// zooming speed to new map size
			if (!AutoZoom)
			{
			
			while(Mathf.Abs(mycam.orthographicSize - (targetOrtoSize * 0.625f)) > 0.01f)
			{
			currentOrtoSize = mycam.orthographicSize;
			// When Update sets SetDirect to 1, the first animation jumps straight to the target
			// and sets it to 2, so only that one change skips the easing.
			if (SetDirect == 1)
			{
			SetDirect = 2;
			currentOrtoSize = targetOrtoSize * 0.625f;
			}
			else
			{
			// Easing rate is 81920 / 2^zoom units per second, for example 1.25 at zoom 16.
			currentOrtoSize= Mathf.MoveTowards(currentOrtoSize, targetOrtoSize * 0.625f, 81920f * Time.deltaTime / Mathf.Pow(2, zoom));
			}
			mycam.orthographicSize = currentOrtoSize;
			yield return null;
			}
			}
			
			// Drag speed follows the view size so a finger movement pans the same share of the
			// screen at any zoom.
			dragSpeed = 0.08338186f * mycam.orthographicSize;
		}
		
		LastZoomBusy = false;
		
		yield return  null;
	}
	
	
	/// <summary>
	/// Finishes a map update like the end of Online but without loading tiles or rescaling.
	/// </summary>
	void Offline()
	{

		ReSet();
		ready = true;
		mapping = false;


		user.gameObject.GetComponent<Renderer>().enabled = true;
	}
	
	
	void ReSet()
	{
		Vector3 newpos = transform.position;
		
		// Uses the same projection as Start on the snapshot from MapPosition, so the map centre
		// lands at its offset from iniRef.
		newpos.x = (float) (((tempLon * 20037508.34) /180) / 100 ) - iniRef.x;
		newpos.z = (float) ((Math.Log(Math.Tan((90 + tempLat) * Math.PI / 360)) / (Math.PI / 180)));
		newpos.z = (float) ((newpos.z * 20037508.34) / (180 * 100) ) - iniRef.z;
		
		transform.position = newpos;
		
		
		
		// A free camera keeps its position; otherwise it moves over the new map centre.
		if (!freeCam)
		cam.position = new Vector3(transform.position.x, cam.position.y, transform.position.z);
		
		
		// A re-centring rebuild in the 2D view turns auto-centring back on; the target-map scene
		// always keeps it on.
		if (!triDView && centering)
		{
		centered = true; 
		autoCenter = true;
		centering = false;
		}
		
		
		if (overallinterface.loadedLevelname( ) == "game_gps_targetmap")
		{
		centered = true; 
		autoCenter = true;
		centering = false;
		}
		
		// Moves the tile group by the gap between largergfx and smallgfx so the marker inside the
		// centre tile sits on the larger graphic's position.
		Vector3 localtilespos = localtiles.transform.position;
		
		localtilespos.x += largergfx.transform.position.x - (smallgfx.transform.position.x);
		localtilespos.z += largergfx.transform.position.z - (smallgfx.transform.position.z);
		
		localtiles.transform.position = localtilespos;
				
	}
	
	bool ReScaleToggle;
	
	IEnumerator ReScale()
	{
		if (ReScaleToggle)
		yield break;
		
		ReScaleToggle = true;
		
		// Waits until any rebuild ends so the scale is computed from the final zoom and
		// multiplier.
		while(mapping)
		yield return null;
		
		// calculate map scale
		float newScale = (multiplier * 100532.24f) / Mathf.Pow(2, zoom);
		mymap.localScale = new Vector3(newScale, mymap.localScale.y, newScale);
		
		
		if (triDView && freeCam)
		{
			
		}
		else if (triDView && !freeCam)
		{
			Vector3 tmp = cam.localPosition;
			tmp.z = (-65536f * camDist * Mathf.Cos(camAngle * Mathf.Deg2Rad)) / Mathf.Pow(2, zoom);
			tmp.y = (65536f * camDist * Mathf.Sin(camAngle * Mathf.Deg2Rad)) / Mathf.Pow(2, zoom);
			cam.localPosition = tmp;
		}
		else
		{
			if (firstTime)
			{
				cam.localEulerAngles = new Vector3(90,0f,0f);
				
				if (screenY >= screenX)
						mycam.orthographicSize = 5f * (mymap.localScale.z) * 0.75f;
					else
						mycam.orthographicSize = 5f * (mymap.localScale.x) * ((screenY) / (screenX)) * 0.75f;
			}
			
			firstTime = false;
			if (screenY >= screenX)
			targetOrtoSize = ((Mathf.Round(mymap.localScale.z * 5f * 100f)) / 100f);
			else
			targetOrtoSize = ((Mathf.Round( 5f * (mymap.localScale.x) * ((screenY) / (screenX)) * 100f)) / 100f);
			
			// zooming speed to new map size
			if (!AutoZoom)
			{
			
			while(Mathf.Abs(mycam.orthographicSize - (targetOrtoSize * 0.625f)) > 0.01f)
			{
			currentOrtoSize = mycam.orthographicSize;
			currentOrtoSize= Mathf.MoveTowards(currentOrtoSize, targetOrtoSize * 0.625f, 81920f * Time.deltaTime / Mathf.Pow(2, zoom));
			mycam.orthographicSize = currentOrtoSize;
			yield return null;
			}
			}
			
			dragSpeed = 0.08338186f * mycam.orthographicSize;
			
		}
		
		
		ReScaleToggle = false;
	}
	
	
	
	
	void Update()
	{		
		// Mouse button events arrive together with touches; recording the start positions here
		// gives pinch and drag a reference for the first movement.
		if (Input.GetMouseButtonDown(0) && Input.touchCount > 0)
		{
			lastfinger1position = Input.GetTouch(0).position;
			finger1pressed = true;
		}

		if (Input.GetMouseButtonDown(1) && Input.touchCount > 1)
		{
			lastfinger2position = Input.GetTouch(1).position;
			finger2pressed = true;
		}
		
		if (Input.GetMouseButtonUp(0))
		{
		finger1pressed = false;	
		}
		
		if (Input.GetMouseButtonUp(1))
		{
		finger2pressed = false;	
		}
		
		
		
		// Every 4 s the target-map scene picks the deepest zoom whose whole 5x5 block is cached.
		if (overallinterface.loadedLevelname( ) == "game_gps_targetmap" && polldistancetimer < Time.time)
		{
		polldistancetimer = Time.time + 4;
		
			// Example: if 15 and 16 are complete and 17 is not, the upward loop stops at 17 and
			// steps back to 16; if the current level is incomplete it steps down until one is
			// complete or it reaches 2.
			int tempnewzoom = zoom;
			
				if (!JustVerifyZoom(tempnewzoom))
				{
				tempnewzoom--;
				while (!JustVerifyZoom(tempnewzoom))
				{
				tempnewzoom--;
				if (tempnewzoom < 2)
				{
				tempnewzoom = 2;
				break;
				}
				}
				}
				else
				{
				if (JustVerifyZoom(tempnewzoom+1))
				{
				tempnewzoom++;
				
				while (JustVerifyZoom(tempnewzoom))
				{
				tempnewzoom++;
				if (tempnewzoom >= (maxZoom+1))
				break;
				}
				
				
				tempnewzoom--;
				}
				}
				
				
				
				// Changing the zoom saves it and rebuilds; the first such change per component
				// jumps the camera instead of easing it.
				if (zoom != tempnewzoom && !MapPositionToggle)
				{
				
				if (SetDirect == 0)
				SetDirect = 1;
				
				bufferme.SetInt("forcedscaler", tempnewzoom);
				
				zoom = bufferme.GetInt("forcedscaler");
				
				StartCoroutine(MapPosition());
				}
				
		}
		
					// Smoothed GPS is read every frame, but the MyPosition object is moved only
					// once per second.
					InnerLoc utmposinfo = locate_buffer.GetGPSSmoothValues();

			
		if (waitfornextupdate < Time.time)
		{
			waitfornextupdate = Time.time + 1;
			
			if (MyPositionObj != null)
			{
			customgeolocation myc = MyPositionObj.GetComponent("customgeolocation") as customgeolocation;
			myc.lat = utmposinfo.lat;
			myc.lon = utmposinfo.lon;
			myc.EditorGeoLocation();
			}
		}
		
		
		// centre is "refresh" when the camera is exactly over the player and "center" otherwise.
		if (!triDView)
		{
			if ((cam.position.x == user.position.x) && (cam.position.z == user.position.z))
				centre = "refresh";
			else
				centre = "center";
		}
		
		
		
		// Simulated speed shrinks with zoom unless realSpeed is set, for example userSpeed 5 at
		// zoom 16 gives about 0.76 units per second.
		if (realSpeed)
			speed =  userSpeed * 0.05f;
		else
			speed =  userSpeed * 10000 / (Mathf.Pow(2, zoom) * 1f);
		
		
		if (triDView && !freeCam)
		{
			cam.SetParent(user);
			if (ready)
				cam.LookAt(user);
		}
		
		if (ready)
		{
			if (!simGPS)
			{
				// lerp removes "flicker" effect
				currentUserPos.x = user.position.x;
				// A lerp factor of 2 * deltaTime moves the marker a small part of the remaining
				// distance each frame toward the last GPS position.
				currentUserPos.x = Mathf.Lerp(user.position.x, newUserPos.x, 2f * Time.deltaTime);
				currentUserPos.z = user.position.z;
				currentUserPos.z = Mathf.Lerp(user.position.z, newUserPos.z, 2f * Time.deltaTime);    
				user.position = new Vector3(currentUserPos.x, user.position.y, currentUserPos.z);
				
				// Turns the marker only when it is at least 5 degrees off, and SmoothDampAngle
				// picks the shorter way round.
				if (Math.Abs(user.eulerAngles.y - heading) >= 5f)
				{
					float yAngle = Mathf.SmoothDampAngle(user.eulerAngles.y, heading, ref yVelocity, smooth);
					user.eulerAngles = new Vector3(user.eulerAngles.x, yAngle, user.eulerAngles.z);
				}          
			}
			else if (!mapping)
			{
				// Keyboard movement is ignored while a rebuild is running.
				if (Input.GetKey("up") || Input.GetKey("w") )
				{
					user.transform.Translate(Vector3.forward * speed * Time.deltaTime);
				}
				if (Input.GetKey("down") || Input.GetKey("s") )
				{
					user.transform.Translate(-Vector3.forward * speed * Time.deltaTime);
				}
				user.Rotate(Vector3.up, Input.GetAxis("Horizontal") * 80f * Time.deltaTime);		
			}
		}
		
		
		if (mapping && www != null)
		{
			download = www.progress;
		}
		
		// This object's own renderer stays off every frame; the tile objects show the map.
		maprender.enabled = false;
		

		
		// While a rebuild or zoom animation is busy, neither automatic nor touch zooming runs.
		if (!LastZoomBusy)
		{
		if (AutoZoom)
		{
		
		
			if (AutoZoomIcon != null)
			{
				Vector3 screenpos = mycam.WorldToScreenPoint(AutoZoomIcon.transform.position);
			
				// Margins in pixels: b for the outer edge band, g for the inner centre box, k for
				// the box that ends a zoom; with maskapplied at 0 on a 1080-wide screen, b = 54, g
				// = 360, k = 135.
				float bx = Screen.width / 4f;
				float by = Screen.height / 3f;
				
				float gx = Screen.width / 2.5f;
				float gy = Screen.height / 2.5f;
				
				float kx = Screen.width / 3.3f;
				float ky = Screen.height / 3.3f;
				
				if (bufferme.GetInt("maskapplied",0) == 0)
				{
					bx = Screen.width / 20f;
					by = Screen.height /15f;
					gx = Screen.width / 3f ;
					gy = Screen.height / 3f;
					kx = Screen.width / 8f ;
					ky = Screen.height / 8f;
				}
				
			// State 0 waits; 1 zooms out toward the map centre while the icon is near an edge; 2
			// zooms in while it stays near the middle; the k box returns both to 0.
			switch(AutoZoomState)
			{
				case 0:
				{
				if (screenpos.x < bx || screenpos.y < by || screenpos.x > Screen.width - bx || screenpos.y > Screen.height - by)
				AutoZoomState = 1;
				
				
				if (screenpos.x > gx && screenpos.x < Screen.width - gx && screenpos.y > gy && screenpos.y < Screen.height - gy)
				AutoZoomState = 2;
				
				
				break;
				}
				
				case 1:
				{
				if (screenpos.x > kx && screenpos.x < Screen.width - kx && screenpos.y > ky && screenpos.y < Screen.height - ky)
				{
				AutoZoomState = 0;
				}
				else
				{
					// Zooming out grows the view up to the target size and pulls the camera toward
					// the map centre; at that limit the next coarser level loads if its tiles are
					// cached.
					currentOrtoSize = mycam.orthographicSize;
					currentOrtoSize= Mathf.MoveTowards(currentOrtoSize, targetOrtoSize, 163840f * Time.deltaTime / Mathf.Pow(2, zoom));
					mycam.orthographicSize = currentOrtoSize;
		
			currentPosition.x = cam.position.x;
			currentPosition.x = Mathf.MoveTowards(currentPosition.x, mymap.position.x, 327680f * Time.deltaTime / Mathf.Pow(2, zoom));
			currentPosition.z = cam.position.z;
			currentPosition.z = Mathf.MoveTowards(currentPosition.z, mymap.position.z, 327680f * Time.deltaTime / Mathf.Pow(2, zoom));

			cam.position = new Vector3(currentPosition.x, cam.position.y, currentPosition.z);
			
					ClampCam();
					CursorsOff();
					
					dragSpeed = 0.08338186f * mycam.orthographicSize;
					
					
					if (Mathf.Round(mycam.orthographicSize * 1000) / 1000 >= Mathf.Round(targetOrtoSize * 1000) / 1000 && zoom >  minZoom && !mapping && VerifyZoom(zoom - 1))
					{
						
						zoom--;
						StartCoroutine(MapPosition());
				}
				}
				break;
				}
				
				case 2:
				{
				if (screenpos.x < kx || screenpos.y < ky || screenpos.x > Screen.width - kx || screenpos.y > Screen.height - ky)
				{
				AutoZoomState = 0;
				}
				else
				{
					// Zooming in shrinks the view down to 3/8 of the target; at that limit the
					// next finer level loads if its tiles are cached.
					currentOrtoSize = mycam.orthographicSize;
					currentOrtoSize= Mathf.MoveTowards(currentOrtoSize,  3f * targetOrtoSize / 8f, 163840f * Time.deltaTime / Mathf.Pow(2, zoom));
					mycam.orthographicSize = currentOrtoSize;
				
					
					ClampCam();
					CursorsOff();
					
					dragSpeed = 0.08338186f * mycam.orthographicSize;
					
					
					if (Mathf.Round(mycam.orthographicSize * 1000) / 1000 <= Mathf.Round( 3f * targetOrtoSize / 8f * 1000) / 1000 && zoom <  maxZoom && !mapping && VerifyZoom(zoom + 1))
					{
						
						zoom++;
						StartCoroutine(MapPosition());
				}
				}
				
				break;
				}
				
			}
			
			}
			
		
		
		}
		else
		{
		
		// Pinch to zoom (change orthographic camera Size)
		if (pinchToZoom && finger1pressed && finger2pressed && Input.touchCount == 2 && !mapping  )
		{
			// Pinch needs both fingers tracked from their press events and exactly two touches.
			touch = Input.GetTouch(0);
			touch2 = Input.GetTouch(1);
			
			if (touch.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
			{
				// The midpoint when a finger lands becomes the point that zooming in moves toward.
				focusScreenPoint = (touch.position + touch2.position) / 2f;
				
				focusWorldPoint = mycam.ScreenToWorldPoint(new Vector3(focusScreenPoint.x, focusScreenPoint.y, cam.position.y));
			}
			
			if (touch.phase == TouchPhase.Moved &&
				touch2.phase == TouchPhase.Moved)
			{
				touchZoom = true;
				
			
				curDist = touch.position - touch2.position; // current distance between finger touches
				prevDist = (lastfinger1position) - (lastfinger2position); // distance between the previous finger positions
				
				// Positive when the fingers move closer, which enlarges the view and zooms out;
				// negative when they spread apart.
				actualDist =  (prevDist.magnitude - curDist.magnitude);
				
				lastfinger1position = touch.position;
				lastfinger2position = touch2.position;
			
				waspinch = true;
			}
			else
			{
			touchZoom = false;
			}
		}
		
		// Releasing either finger ends pinch zooming.
		if (!finger1pressed || !finger2pressed)
		{
			touchZoom = false;
		}
		
		
		
		if (touchZoom)
		{
			
			
			Camera tempcamera = mycam;
			
		    // The change is proportional to the current size, then clamped to between 3/8 of the
		    // target and the target.
		    mycam.orthographicSize = mycam.orthographicSize + actualDist * Time.fixedDeltaTime * mycam.orthographicSize / 30;
		    mycam.orthographicSize = Mathf.Clamp(mycam.orthographicSize, 3f * targetOrtoSize / 8f, targetOrtoSize);
		
			// Zooming in pans toward the pinch midpoint; zooming out pans back toward the map
			// centre.
			if (actualDist < 0)
			{
			currentPosition.x = cam.position.x;
			currentPosition.x = Mathf.MoveTowards(currentPosition.x, focusWorldPoint.x, -actualDist * 0.7f * 32768f * Time.fixedDeltaTime / Mathf.Pow(2, zoom));
			currentPosition.z = cam.position.z;
			currentPosition.z = Mathf.MoveTowards(currentPosition.z, focusWorldPoint.z, -actualDist * 0.7f * 32768f * Time.fixedDeltaTime / Mathf.Pow(2, zoom));

			cam.position = new Vector3(currentPosition.x, cam.position.y, currentPosition.z);
			}
			else if (actualDist != 0)
			{
			currentPosition.x = cam.position.x;
			currentPosition.x = Mathf.MoveTowards(currentPosition.x, mymap.position.x, actualDist * 0.7f * 32768f * Time.fixedDeltaTime / Mathf.Pow(2, zoom));
			currentPosition.z = cam.position.z;
			currentPosition.z = Mathf.MoveTowards(currentPosition.z, mymap.position.z, actualDist * 0.7f * 32768f * Time.fixedDeltaTime / Mathf.Pow(2, zoom));

			cam.position = new Vector3(currentPosition.x, cam.position.y, currentPosition.z);
			}
			
			dragSpeed = 0.08338186f * mycam.orthographicSize;
			
		ClampCam();
		CursorsOff();
		
		
		// At the largest view size, the smallest drop of one to four levels with a complete cache
		// is chosen; if none qualifies en stays 1 and the check below fails.
		if (Mathf.Round(mycam.orthographicSize * 1000) / 1000 >= Mathf.Round(targetOrtoSize * 1000) / 1000 && zoom >  minZoom && !mapping)
		{
			
			int en = 1;
			if (!VerifyZoom(zoom - 1))
			{
			if (!VerifyZoom(zoom - 2))
			{
				if (!VerifyZoom(zoom - 3))
				{
				if (!VerifyZoom(zoom - 4))
				en = 1;
				else
				en = 4;
				}
				else
				en = 3;
			}
			else
			en = 2;
			}
			
			
			
			if (VerifyZoom(zoom - en))
			{
		      	touchZoom = false;
				zoom-= en;
		      	StartCoroutine(MapPosition());
				
			}
			else
			{
			mycam = tempcamera;
			}
			
		}
		
		// At the smallest view size the next finer level loads, but only one level at a time.
		if (Mathf.Round(mycam.orthographicSize * 1000) / 1000 <= Mathf.Round( 3f * targetOrtoSize / 8f * 1000) / 1000 && zoom <  maxZoom && !mapping)
		{
			
			if (VerifyZoom(zoom + 1))
			{
		      	touchZoom = false;
				zoom++;
		      	StartCoroutine(MapPosition());
			}
			else
			{
			mycam = tempcamera;
			}
		
		}
		
		}
		
		// One-finger drag pans the camera and switches auto-centring off.
		if (!touchZoom && dragToPan)
		{	
			dragSpeed = 0.08338186f * mycam.orthographicSize;
			
			if (!mapping && ready && Input.touchCount == 1)
			{
							autoCenter = false;
				centered = false;
				
				Touch touch = Input.GetTouch(0);
				
				// Touches in the bottom twelfth of the screen do not pan.
				if (touch.position.y > (screenY / 12f))
				{
				
				// Skips the first frame after a pinch, when lastfinger1position is stale and would
				// make the view jump.
				if (!waspinch)
				{
				Vector2 touchDeltaPosition = Input.GetTouch(0).position - (lastfinger1position);
			
				CheckBorders();
				cam.Translate(-touchDeltaPosition.x * Time.fixedDeltaTime * dragSpeed, -touchDeltaPosition.y * Time.fixedDeltaTime *  dragSpeed, 0); 
				ClampCam();
				}
				
				waspinch = false;
				
				lastfinger1position = Input.GetTouch(0).position;
				}
				
			}
		}
		
		}
		}
	}
	
	
	private void CheckBorders()
	{
	}
	
	
	private void CursorsOff()
	{

	}
	
	
	// restrict camera from getting out of the map
	private void ClampCam()
	{
		// Clamps the camera so the visible area stays within the map's extent of localScale * 5
		// either side of its position, with half the visible width and height measured by
		// projecting screen edges into the world.
		Vector3 tmp = cam.position;
		tmp.x = Mathf.Clamp(cam.position.x, mymap.position.x - mymap.localScale.x * 5f + ((mycam.ScreenToWorldPoint(new Vector3(mycam.pixelWidth, 0.5f, cam.position.y)).x) - (mycam.ScreenToWorldPoint(new Vector3(0, 0.5f, cam.position.y)).x)) / 2f, mymap.position.x + mymap.localScale.x * 5f - ((mycam.ScreenToWorldPoint(new Vector3(mycam.pixelWidth, 0.5f, cam.position.y)).x) - (mycam.ScreenToWorldPoint(new Vector3(0, 0.5f, cam.position.y)).x)) / 2f);
		tmp.z = Mathf.Clamp(cam.position.z, mymap.position.z - mymap.localScale.z * 5f + (mycam.ScreenToWorldPoint(new Vector3(0.5f, mycam.pixelHeight, cam.position.y)).z - mycam.ScreenToWorldPoint(new Vector3(0.5f, 0, cam.position.y)).z) / 2f, mymap.position.z + mymap.localScale.z * 5f - (mycam.ScreenToWorldPoint(new Vector3(0.5f, mycam.pixelHeight, cam.position.y)).z - mycam.ScreenToWorldPoint(new Vector3(0.5f, 0, cam.position.y)).z) / 2f);
		cam.position = tmp;
	}
	
	
	
	
	
	private void OnGUI()
	{
	}
	
	// convert latitude and longitude to dms style
	private string convertdmsLat(float lat)
	{
		string dms;
		float deg; float min; float sec;
		
		// Example: 42.3627 gives 42 degrees, 0.3627 * 60 = 21.762 so 21 minutes, 0.762 * 60 =
		// 45.72 seconds, N; exactly 0 is labelled S, and the longitude version labels 0 as W.
		deg = Mathf.Floor(Mathf.Abs(lat));
		min = (float) ((Mathf.Abs(lat) - Mathf.Floor(Mathf.Abs(lat))) * 60);
		sec = (float) ((min - Mathf.Floor(min)) * 60);
		dms = deg + "\u00B0 " + Mathf.Floor(min) + "\' " + sec.ToString("F2") + "\" " + ((lat > 0) ? "N" : "S");
		return dms;
	}
	
	// convert latitude and longitude to dms style
	private string convertdmsLon(float lon)
	{
		string dms;
		float deg; float min; float sec;
		
		deg = Mathf.Floor(Mathf.Abs(lon));
		min = (float) ((Mathf.Abs(lon) - Mathf.Floor(Mathf.Abs(lon))) * 60);
		sec = (float) ((min - Mathf.Floor(min)) * 60);
		dms = deg + "\u00B0 " + Mathf.Floor(min) + "\' " + sec.ToString("F2") + "\" " + ((lon > 0) ? "E" : "W");
		return dms;
	}
	
		private PointF WorldToTilePos(double lon, double lat, int zoom)
		{
			PointF p = new PointF();
			// Standard slippy-map tile numbers: n = 2^zoom tiles per side, so lon 0 gives x = n /
			// 2 and y grows southward from 0 at the northern edge.
			int n = 1 << zoom;
			p.x = (float) ((lon + 180.0) / 360.0 * n);	
		
		    var tan = Math.Tan(lat*Math.PI/180);
			var cos = Math.Cos(lat*Math.PI/180);
		    p.y = (float) ((1 - (Math.Log(tan + 1/cos) / Math.PI)) / 2.0 * n);	
		
			p.z = zoom;
			return p;
		}
	
	
private PointF FromCoordinatesToPixel(double lon, double lat, double zoomLevel)
{
	// https://msdn.microsoft.com/en-us/library/bb259689.aspx

	PointF result = new PointF();
	
	// Get the width in pixels of the world for this zoom level.
	// Number of mercator pixels for the entire world, the shape of the world in pixel, 1 world tile = 1 pixel
	double worldShapeInPixels = PixelTileSize * Math.Pow(2D, zoomLevel);
	
	// Example at zoom 1: the world is 512 pixels wide, lon 0 maps to pixel 256 and then to tile
	// coordinate 1.0; the sine is clamped to ±0.9999 so the logarithm stays finite near the poles.
	XPixelsToDegreesRatio = worldShapeInPixels / 360D;
	YPixelsToRadiansRatio = worldShapeInPixels / (2 * Math.PI);
	
	// midpoint of world in mercator map pixels
	double midPointInPixels = worldShapeInPixels / 2D;
	PixelGlobeCenter = new PointF();
	PixelGlobeCenter.x = midPointInPixels;
	PixelGlobeCenter.y = midPointInPixels;
	
	// Transform Longitude to pixels
	double point_x = System.Math.Round(PixelGlobeCenter.x + lon * XPixelsToDegreesRatio);
	
	// Intermediate step for latitude.
	double sin = Math.Min(Math.Max(Math.Sin((lat * DegreesToRadiansRatio)), -0.9999D), 0.9999D);
	
	// Transform latitude to pixels.
	double point_y = System.Math.Round(PixelGlobeCenter.y + 0.5D * Math.Log((1D + sin) / (1D - sin)) * -YPixelsToRadiansRatio);
  
	// Pixel positions are rounded to whole pixels before dividing by the 256-pixel tile size, so
	// the result is in fractional tile units.
	result.x = point_x / 256;
	result.y = point_y / 256;
	result.z = zoomLevel;

	return result;
}
}
