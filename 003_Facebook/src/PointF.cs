// A map point in tile or pixel units (x, y) with its zoom level (z), used by the tile map scripts.
public struct PointF
{
	public double x;
	public double y;
	public double z;
}
