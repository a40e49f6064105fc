// A challenge position read from a "lat,lon" Location text; game_globalmap uses it to flag two challenges placed at the same spot.
using System.Globalization;

public class GeoLoc
{
	public float lat;
	public float lon;

	public GeoLoc(string location)
	{
		if (string.IsNullOrEmpty(location))
		{
			return;
		}
		string[] parts = location.Split(',');
		float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat);
		if (parts.Length > 1)
		{
			float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon);
		}
	}

	/// <summary>
	/// True when both coordinates differ by less than about a metre (0.00001 degree).
	/// </summary>
	public bool IsAlmostSamePlace(GeoLoc other)
	{
		if (other == null)
		{
			return false;
		}
		return System.Math.Abs(lat - other.lat) < 0.00001f && System.Math.Abs(lon - other.lon) < 0.00001f;
	}

	public override string ToString()
	{
		return lat.ToString(CultureInfo.InvariantCulture) + "," + lon.ToString(CultureInfo.InvariantCulture);
	}
}
