/*
 * Each frame measures the great-circle distance from the smoothed GPS position to the current
 * challenge, or to the treasure location when a treasure hunt is active, and writes it on the
 * TextMesh. The first time the distance falls under the brand's trigger distance it vibrates and
 * sets launchfader on whichever target manager Awake found.
 */
using UnityEngine;
using System.Xml;

public class displaydistance : MonoBehaviour {
	TextMesh text;
	game_targetmap tmap;
	game_target_ebeacon emap;
	bool DistanceChecked;

	double toRadian(double val) {
		return System.Math.PI / 180 * val;
	}

	/// <summary>
	/// Haversine formula with a 6371 km radius, returning kilometres; Min(1, ...) keeps rounding
	/// from pushing Asin past its domain. Example: two points 0.01 degrees of latitude apart give
	/// 6371*0.01*pi/180, about 1.11 km.
	/// </summary>
	public double GeoDistance(locWGS84 loc1, locWGS84 loc2) {
		double radius = 6371; // earth radious in kms
		double dLat = toRadian(loc2.Latitude - loc1.Latitude);
		double dLon = toRadian(loc2.Longitude - loc1.Longitude);

		double a  = System.Math.Sin(dLat/2) * System.Math.Sin(dLat/2) + System.Math.Cos(toRadian(loc1.Latitude)) * System.Math.Cos(toRadian(loc2.Latitude)) * System.Math.Sin(dLon/2) * System.Math.Sin(dLon/2);
		double c  = 2 * System.Math.Asin(System.Math.Min(1,System.Math.Sqrt(a)));
		return radius * c;
	}
	
	// Use this for initialization
	void Awake () {
		text = gameObject.GetComponent<TextMesh> ();
		text.color = overallinterface.DistanceToTargetTextColor;
		// That's a bit dumb, but there are two target managers, one Beacon and one Geolocalisation
		if(GameObject.Find("game_targetmap")!=null)
		{
			tmap=GameObject.Find("game_targetmap").GetComponent<game_targetmap>();
		}
		else
		{
			// Used only when no game_targetmap object exists, so exactly one of tmap and emap is
			// set.
			emap=GameObject.Find("settitle").GetComponent<game_target_ebeacon>();
		}
		if(BrandData.BrandPreciseName=="EuropeanParliament")
		{
			Vector3 newpos = gameObject.transform.localPosition;
			newpos.y=0.131f;
			gameObject.transform.localPosition=newpos;
		}
	}

	void Start () {

		string gamefont=bufferme.GetString("globalgamefont");
		if(gamefont!=null)
		{
			switch(gamefont)
			{
			case "helvetica":
				// Helvetica text is raised by 0.036; gabriola and any other font keep their
				// position.
				transform.localPosition+=new Vector3(0,0.036f,0);
				break;						

			case "gabriola":
				transform.localPosition+=new Vector3(0,0f,0);	
				break;	
			}			
		}

	}
	
	// Update is called once per frame
	void Update () {
		int challengenr=bufferme.GetInt("current_challengenr",0);
		InnerLoc ibuffer=locate_buffer.GetGPSSmoothValues();
		locWGS84 mylocation;
		mylocation = new locWGS84();
		mylocation.Latitude=ibuffer.lat;
		mylocation.Longitude=ibuffer.lon;
		int mytext;

		
		// current_challengenr defaults to 0, so the first challenge location is used until another
		// is stored.
		double mydistance=GeoDistance(mylocation,overallinterface.challengelocations[challengenr]);

		if(bufferme.HasKey("treasure_hunt"))
		{
			locWGS84 target_location;
			target_location = new locWGS84();
			XmlNode curnode=overallinterface.treasurenode.SelectSingleNode("TreasureChallenge");
			string lat_text=overallinterface.GetMyValueFromRootNode("Location",curnode);
			if(lat_text!=string.Empty)
			{
				// Location is expected as "lat,lon". A value that fails to parse becomes 0, and an
				// empty value leaves target_location as constructed.
				string[] myarray=lat_text.Split(new char[]{','});
				float converted;
				float.TryParse(myarray[0],out converted);
				target_location.Latitude=converted;
				float.TryParse(myarray[1],out converted);
				target_location.Longitude=converted;
				
			}

			mydistance=GeoDistance(mylocation,target_location);

		}



		if(!DistanceChecked)
		{
			// Converts metres to the kilometres GeoDistance returns: 50 becomes 0.05.
			float distancetotalk=BrandData.DistanceTrigger/1000f;  // DistanceTrigger in meters

			if(mydistance<distancetotalk)
			{
				Handheld.Vibrate();
				// DistanceChecked makes the vibration and fader fire only once for this component.
				DistanceChecked=true;
				if(tmap!=null)
				{
					tmap.launchfader=true;
				}
				else
				{
					emap.launchfader=true;
				}
			}
		}



		// Below 1 km the distance is shown as truncated metres (0.4567 gives "456 m"); otherwise
		// as truncated kilometres (2.9 gives "2 Km").
		if(mydistance<1)
		{
			mydistance*=1000;
			mytext=(int)(mydistance);
			text.text=mytext.ToString()+" m";
		}
		else
		{
			mytext=(int)(mydistance);
			text.text=mytext.ToString()+" Km";
		}
	}
}
