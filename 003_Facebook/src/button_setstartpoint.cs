/*
 * Map editor button that stores the map's fixed point as the route's starting point and returns to
 * the previous scene.
 */
using UnityEngine;

public class button_setstartpoint : buttonswap{
	
	MapNav mymap;
	void Awake() {
		
		_Awake();
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		mymap=GameObject.Find("Map").GetComponent<MapNav>();
	}
	
	public override void ButtonPressed() {
		base.ButtonPressed();
		
		if (Input.location.status == LocationServiceStatus.Running || Input.location.status == LocationServiceStatus.Initializing)
		{
			Input.location.Stop();
		}
		
		
		// A route with no starting point yet is marked "tbd" and its challenge count starts at 0.
		if (bufferme.GetString("current_startingpoint")==string.Empty) {
			bufferme.SetString("current_startingpoint","tbd");
			bufferme.SetInt("current_challenge_amount",0);
			
		}
		
		bufferme.SetString("current_startingpoint_latitude",mymap.fixLat.ToString());
		bufferme.SetString("current_startingpoint_longitude",mymap.fixLon.ToString());
		overall.OpenLastScene();
		
	}
}
