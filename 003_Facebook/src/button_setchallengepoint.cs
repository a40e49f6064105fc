/*
 * Map editor button that stores the map's fixed point as the current challenge's location and
 * opens the challenge editor.
 */
using UnityEngine;

public class button_setchallengepoint : buttonswap{
	
	MapNav mymap;
	void Awake() {
		
		_Awake();
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		mymap=GameObject.Find("Map").GetComponent<MapNav>();
	}
	
	public override void ButtonPressed() {
		base.ButtonPressed();
		
		// Stops a running or starting location service before reading the map point.
		if (Input.location.status == LocationServiceStatus.Running || Input.location.status == LocationServiceStatus.Initializing)
		{
			Input.location.Stop();
		}
		
		
		// Keys carry the challenge number: challenge 3 writes current_challenge_latitude3; a
		// missing number defaults to 0.
		string currentchallengelatitude="current_challenge_latitude"+bufferme.GetInt("current_challenge_nr",0);
		string currentchallengelongitude="current_challenge_longitude"+bufferme.GetInt("current_challenge_nr",0);
		bufferme.SetString(currentchallengelatitude,mymap.fixLat.ToString());
		bufferme.SetString(currentchallengelongitude,mymap.fixLon.ToString());
		overall.OpenNextScene("editor_challenge","");
	}
}
