// A WGS84 position in degrees, as the distance helpers (GeoDistance) take it.
public struct locWGS84
{
	public double Latitude;
	public double Longitude;

	public locWGS84(double lat, double lon)
	{
		Latitude = lat;
		Longitude = lon;
	}
}
