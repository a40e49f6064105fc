using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Issue 9: the GPS map, the Bluetooth beacon, the picture map's button states and the treasure hunt.
public class TripMapsTests : AppTest
{
	static GameObject Make(string name, GameObject parent = null)
	{
		return GameSupport.Child(parent, name);
	}

	// A GPS map marker as the scene holds it: selecticon*/smalliconroot/smallicon (the button) placed by SetGeolocation and setmygeoposition.
	static void MakeMarker(string name)
	{
		GameObject marker = Make(name);
		GameObject icon = Make("smallicon", Make("smalliconroot", marker));
		icon.AddComponent<MeshRenderer>();
		icon.AddComponent<BoxCollider>();
		icon.AddComponent<game_button_selectchallenge>();
		marker.AddComponent<SetGeolocation>();
		marker.AddComponent<setmygeoposition>();
	}

	// The objects of the game_gps_globalmap scene that game_globalmap and MapNav look up.
	static game_globalmap MakeGlobalMap()
	{
		Host.RegisterPrefab("Scene_Parts/GameBoardOverlay", new GameObject("GameBoardOverlay"));
		Make("Player").AddComponent<MeshRenderer>().gameObject.tag = "Player";
		Make("GPSCamera").AddComponent<Camera>();
		GameObject tiles = Make("localtiles");
		for (int j = 0; j < 5; j++)
			for (int i = 0; i < 5; i++)
				Make("tiles_" + j + "_" + i, tiles).AddComponent<MeshRenderer>();
		Make("smallgfx", tiles);
		GameObject larger = Make("largergfx");
		GameObject map = Make("Map");
		map.SetActive(false);
		map.AddComponent<MeshRenderer>();
		map.AddComponent<MapNav>().simGPS = false;
		map.SetActive(true);
		larger.AddComponent<SetGeolocation>();
		Make("locationdetector").AddComponent<location_detector>().ValidateLocation = true;
		MakeMarker("selecticon");
		MakeMarker("selecticonopen");
		MakeMarker("selecticonfinished");
		return Make("game_globalmap").AddComponent<game_globalmap>();
	}

	[Fact]
	public void GpsMapPlacesMarkersAndSelectsTheNearest()
	{
		GameSupport.Play(GameSupport.GpsGame).gameObject.AddComponent<EventTimerManager>();
		int n = 0; Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception && n++ < 3) System.Console.WriteLine("TRACE " + st); };
		bufferme.SetInt("Location_requested", 1);
		// The location service runs since the game list (location_detector there).
		Host.SetLocation(50.8502f, 4.3516f);
		Input.location.Start();
		Assert.True(Host.RunUntil(() => Input.location.status == LocationServiceStatus.Running, 3));
		overallinterface.LoadLevel("game_gps_globalmap");
		Host.Frame();
		MakeGlobalMap();
		Host.RunFor(1.5f);
		for (int i = 0; i < 4; i++)
			Assert.NotNull(GameObject.Find("challengeposition" + i));
		setmygeoposition park = GameObject.Find("challengeposition3").GetComponent<setmygeoposition>();
		Assert.Equal(50.8503, park.my_lat, 3);
		Assert.Equal(4.3517, park.my_lon, 3);
		Assert.Equal(50.8503, overallinterface.challengelocations[3].Latitude, 3);
		Assert.Equal(3, bufferme.GetInt("nextchal_" + GameSupport.GpsGame));
		MapNav nav = GameObject.Find("Map").GetComponent<MapNav>();
		Assert.True(nav.gpsFix);
		Assert.Equal(50.8502f, nav.userLat, 3);
		GameObject.Find("challengeposition1").GetComponentInChildren<game_button_selectchallenge>().ButtonPressed();
		Assert.Equal(1, bufferme.GetInt("current_challengenr"));
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_gps_targetmap", 3));
	}

	// The objects of the game_target_ebeacon scene: the search screen, the beacon receiver and the Bluetooth warning.
	static void MakeBeaconSearch()
	{
		Host.RegisterPrefab("Scene_Parts/GameBoardOverlay", new GameObject("GameBoardOverlay"));
		GameObject receiver = new GameObject("IBeaconReceiver");
		receiver.AddComponent<iBeaconReceiver>();
		receiver.AddComponent<iBeaconReceiverExample>();
		Host.RegisterPrefab("IBeaconReceiver", receiver);
		GameObject top = Make("top_anchor_image");
		Make("stretchchild", Make("topimage", top)).AddComponent<MeshRenderer>();
		Make("midborder", top);
		Make("inner_anchor", top);
		Make("botimage", top).transform.localPosition = new Vector3(0, -3, 0);
		Make("fader", Make("backgroundbeacon")).AddComponent<tk2dSprite>();
		Make("ebeacontext").AddComponent<TextMesh>();
		Make("bluetoothroot");
		GameObject no = Make("NoBluetoothShared");
		Make("NoBluetoothIos", no);
		Make("NoBluetoothAndroid", no);
		Make("bluetooth").AddComponent<DisableWhenNoBluetooth>();
		Make("settitle").AddComponent<game_target_ebeacon>();
		Make("spawner").AddComponent<spawnIBeaconReceiver>();
		GameObject image = Make("beaconimage");
		image.AddComponent<MeshRenderer>();
		loadcorrespondingimage_ebeacon images = image.AddComponent<loadcorrespondingimage_ebeacon>();
		images.filename = images.filename0 = images.filename1 = images.filename2 = images.filename3 = "BluetoothNavigationBackground";
	}

	[Fact]
	public void BeaconInRangeArrivesAtTheChallenge()
	{
		GameSupport.Play(GameSupport.GpsGame);
		int n = 0; Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception && n++ < 3) System.Console.WriteLine("TRACE " + st); };
		bufferme.SetInt("current_challengenr", 2);
		overallinterface.LoadLevel("game_target_ebeacon");
		Host.Frame();
		MakeBeaconSearch();
		Host.RunFor(1f);
		Assert.Contains("the beacon tells", GameObject.Find("ebeacontext").GetComponent<TextMesh>().text);
		Assert.False(GameObject.Find("NoBluetoothShared"));
		// The beacon game_target_ebeacon stored, first far, then within a metre.
		Beacon chapel = new Beacon(bufferme.GetString("bluetoothscreenuid"), int.Parse(bufferme.GetString("bluetoothscreenmajor")), int.Parse(bufferme.GetString("bluetoothscreenminor")), 6);
		PluginHost.SetBeacons(chapel);
		Host.RunFor(1f);
		Assert.Equal(0, trip_portal.ChallengeLoadFlags(2));
		PluginHost.SetBeacons(new Beacon(chapel.UUID, chapel.major, chapel.minor, 0.5));
		Assert.True(Host.RunUntil(() => trip_portal.ChallengeLoadFlags(2) == 1, 5));
		Assert.True(bufferme.GetInt("score_" + GameSupport.GpsGame) > 0);
		Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "game_storyboard", 10));
	}
}
