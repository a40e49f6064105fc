/*
 * Places an object the same way as SetGeolocation, but with a default scale of 1 and a height
 * fixed at one unit. Start waits for the MapNav GPS fix, then EditorGeoLocation projects lat/lon
 * relative to the MapNav iniRef origin and applies orientation and scale.
 */
using UnityEngine;using System.Collections;

public class customgeolocation : MonoBehaviour
{
	public float lat;
	public float lon;
	public float height = 100;
	public float scaleX = 1;
	public float scaleY = 1;
	public float scaleZ = 1;
	public float orientation;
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
	
	IEnumerator Start() {
	// wait for a valid GPS fix
		while (!gpsFix)
		{
			gpsFix = gps.gpsFix;
			yield return null;
		}
		
		initX = gps.iniRef.x;
		initZ = gps.iniRef.z;
		// EditorGeoLocation reads gps.iniRef, so it relies on the MapNav cached in Awake and on
		// the fix awaited above.
		EditorGeoLocation();
	}
	
	public void EditorGeoLocation()  {
	// Convert geographic to Webmercator meters
		initX = gps.iniRef.x;
		initZ = gps.iniRef.z;
		transform.position = new Vector3(lon * 20037508.34f / 18000f - initX, 1, Mathf.Log(Mathf.Tan((90f + lat) * Mathf.PI / 360f)) / (Mathf.PI / 180f) * 1113.195f - initZ);
	// rotate for magnetic north

		Vector3 tempRot = transform.eulerAngles;
  		tempRot.y = orientation;
  		transform.eulerAngles = tempRot;
	// apply scaling
		if(transform.localScale != Vector3.zero) {
			transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
		}
	}
}
