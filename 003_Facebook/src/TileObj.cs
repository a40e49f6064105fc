// One tile of gps_tilemaps' grid: its object and texture, the tile numbers it shows, and whether its file exists.
using UnityEngine;

public struct TileObj
{
	public GameObject GfxTiles;
	public Texture GfxTilesTexture;
	public int namex;
	public int namey;
	public bool fileexist;
}
