/*
 * Places this object each frame at a fixed longitude and latitude on the MapNav map: it converts
 * to tile coordinates at the map's zoom, subtracts the map's origin tile and scales by 5.
 */
using UnityEngine;

public class setmygeoposition : MonoBehaviour {
	public double my_lon = 0.0;
	public double my_lat = 0.0;
	private MapNav mnav;
	
	void Awake()
	{
		mnav = GameObject.Find("Map").GetComponent<MapNav>();
		
	}
	
	void Update()
	{
		Vector3 p = WorldToTilePos(my_lon, my_lat, mnav.zoom);
		p.x = (float)(p.x - mnav.xnullpos);
		p.y = (float)(p.y - mnav.ynullpos);
		p.x = p.x*5f;
		p.y = p.y*5f;
		p.z = 0;
		gameObject.transform.localPosition = p;
	}
	
	Vector3 WorldToTilePos(double lon, double lat, int zoom)
	{
		Vector3 _Pixsize = new Vector3(0,0,0);
		// Web Mercator tile x: at zoom 1, longitude 0 gives (0+180)/360*2 = 1.
		_Pixsize.x =(float)((lon + 180.0) / 360.0 * (1<<zoom));
		float result = Mathf.Tan((float)lat * Mathf.PI / 180.0f);
		float res2 = Mathf.Cos((float)lat * Mathf.PI / 180.0f);
		_Pixsize.y = (float)((1f - Mathf.Log(result + 1f / res2) / Mathf.PI) / 2.0f * (1<<zoom));
		_Pixsize.z = zoom;
		return _Pixsize;
	}
}
