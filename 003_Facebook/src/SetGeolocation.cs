/*
 * Places an object in the map scene from its lat/lon: once the MapNav found by the GameController
 * tag reports a GPS fix, the coordinates are projected to Web Mercator and offset by that
 * component's iniRef origin, then height, orientation and scale are applied. Start waits for the
 * fix before placing. EditorGeoLocation places without waiting, deriving the origin itself from
 * MapNav's fixLat and fixLon.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("MAPNAV/SetGeolocation")]
public class SetGeolocation : MonoBehaviour
{
	public float lat;
	public float lon;
	public float height;
	public float orientation;
	public float scaleX;
	public float scaleY;
	public float scaleZ;
	private float initX;
	private float initZ;
	// editor settings
	private MapNav gps;
	private bool gpsFix;
	private float fixLat;
	private float fixLon;
	
	void Awake()  {
		gps = GameObject.FindGameObjectWithTag("GameController").GetComponent<MapNav>();
		gpsFix = gps.gpsFix;
	}
	
	/// <summary>
	/// Polls the fix flag every frame, so iniRef is read only after MapNav has a fix.
	/// </summary>
	IEnumerator Start() {
	// wait for a valid GPS fix
		while (!gpsFix)
		{
			gpsFix = gps.gpsFix;
			yield return null;
		}
		
		initX = gps.iniRef.x;
		initZ = gps.iniRef.z;
		GeoLocation();
	}
	
	[ContextMenu ("GeoLocation")]
	public void GeoLocation()  {
		initX = gps.iniRef.x;
		initZ = gps.iniRef.z;
	// Convert geographic to Webmercator meters
		transform.position = new Vector3(lon * 20037508.34f / 18000f - initX, height / 100f, Mathf.Log(Mathf.Tan((90f + lat) * Mathf.PI / 360f)) / (Mathf.PI / 180f) * 1113.195f - initZ);
	// rotate for magnetic north
		Vector3 tempRot = transform.eulerAngles;
  		// Only the yaw is replaced; X and Z rotation keep their current values.
  		tempRot.y = orientation;
  		transform.eulerAngles = tempRot;
	// apply scaling
		if(new Vector3(scaleX, scaleY, scaleZ) != Vector3.zero) {
			// Inspector values that are all zero leave the scale as it is; otherwise they replace it.
			transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
		}
	}
	
	public void EditorGeoLocation()  {
	// updates object position/orientation in editor
		gps = GameObject.FindGameObjectWithTag("GameController").GetComponent<MapNav>();
		fixLat = gps.fixLat;
		fixLon = gps.fixLon;
	// Convert geographic to Webmercator meters
		initX = fixLon * 20037508.34f / 18000f;
		initZ = (float)(Math.Log(Math.Tan((90f + fixLat) * Math.PI / 360d)) / (Math.PI / 180d));
		initZ = initZ * 20037508.34f / 18000f;
		transform.position = new Vector3(lon * 20037508.34f / 18000f - initX, height / 100f, Mathf.Log(Mathf.Tan((90f + lat) * Mathf.PI / 360f)) / (Mathf.PI / 180f) * 1113.195f - initZ);
	// rotate for magnetic north
		Vector3 tempRot = transform.eulerAngles;
  		tempRot.y = orientation;
  		transform.eulerAngles = tempRot;
	// apply scaling
		if(new Vector3(scaleX, scaleY, scaleZ) != Vector3.zero) {
			transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
		}	

	}
}
