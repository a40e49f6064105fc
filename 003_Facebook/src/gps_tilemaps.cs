/*
 * Shows a scrollable, pinch-zoomable map built from a fixed grid of cloned quad tiles, each
 * textured from a cached image file named by its slippy-map tile column, row and zoom. Awake
 * builds a grid big enough to cover the screen plus a margin, then starts LoadAllMaps, which
 * converts the start longitude and latitude to tile coordinates and loads every tile. Each frame,
 * Update turns drags into moves of scrollobject and two-finger touches into scale changes of
 * scaleobject, then calls AllowScroll. AllowScroll compares the grid's corner screen positions
 * with those saved by PrepareAllowScroll. When an edge enters the margin, it recycles the opposite
 * row or column and reloads its images through LoadHorizontal or LoadVertical.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class gps_tilemaps : MonoBehaviour
{
    /// <summary>
    /// Exact fractional tile coordinates of the start point, set in LoadAllMaps and exposed
    /// statically.
    /// </summary>
    public static double xnullpos;
    public static double ynullpos;

    /// <summary>
    /// Start position in degrees and the zoom level used in every tile file name.
    /// </summary>
    private double lon = 4.101798;
    private double lat = 51.03367;
    private int zoom = 15;
    
    private GameObject scrollobject;
    private GameObject localtiles;
    /// <summary>
    /// Tile grid indexed [column, row]; row 0 is the top row and column 0 the left column, and the
    /// Add methods rotate entries so this layout holds after scrolling.
    /// </summary>
    private TileObj[,] Tiles;

    /// <summary>
    /// Index of the centre tile, whose smallgfx marker is the only one shown.
    /// </summary>
    private int tilesmidx;
    private int tilesmidy;
    private int tileswidth;
    private int tilesheight;
    private GameObject emptytexture;
    private GameObject testtexture;
    private GameObject smallgfx;
    private GameObject scaleobject;

    private GameObject toclone;
    private bool wasIpressed;
    private Vector3 startpos;
    private Vector3 startpos2;
    public Camera m_ViewCamera;
    private bool icanmove;

    private bool wasIpinch;
    /// <summary>
    /// Screen size times 1.2, the right and top bound of a margin that reaches 20% past each screen
    /// edge; the left and bottom bound is -0.2 times the screen size.
    /// </summary>
    private float ScreenWidth;
    private float ScreenHeight;
    /// <summary>
    /// Drag deltas of the last move step; AllowScroll reads them to choose which edge row or column
    /// to check for missing files.
    /// </summary>
    private float diffy;
    private float diffx;
    private float lastscale;
    private bool firstdouble;
    /// <summary>
    /// Grid corner screen positions and scaleobject transform saved just before a move, so
    /// AllowScroll can tell whether an edge crossed into the margin during that move.
    /// </summary>
    private Vector3 Preparebotl;
    private Vector3 Preparetopr;
    private Vector3 PrepareScale;
    private Vector3 PreparePos;
    private float startpresstime;

    private PointF PixelGlobeCenter;
    private double XPixelsToDegreesRatio;
    private double YPixelsToRadiansRatio;
    private double PixelTileSize = 256;
    private double RadiansToDegreesRatio = 360.0 / Math.PI / 2.0;
    private double DegreesToRadiansRatio = Math.PI / 180.0;

    private void Awake()
    {
        // For a 1000-pixel-wide screen the margin spans -200 to 1200 pixels, so tiles are recycled
        // before they come into view.
        ScreenWidth = Screen.width * 1.2f;
        ScreenHeight = Screen.height * 1.2f;
        m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        emptytexture = GameObject.Find("emptytexture");
        testtexture = GameObject.Find("testtexture");
        scrollobject = GameObject.Find("scrollobject");
        scaleobject = Helper.FindInChildren(scrollobject, "scaleobject");
        localtiles = Helper.FindInChildren(scrollobject, "localtiles");
        toclone = Helper.FindInChildren(scrollobject, "toclone");

        Vector3 b = new Vector3(0, 0, 0);
        Vector3 c = new Vector3(ScreenWidth, ScreenHeight, 0);

        // Both screen corners are converted to world space so that c holds the covered world width
        // and height, one tile being one world unit.
        b = m_ViewCamera.ScreenToWorldPoint(b);
        c = m_ViewCamera.ScreenToWorldPoint(c);
        c -= b;
        Debug.Log("Width:" + c.x);

        // Tiles needed per axis, computed from half the covered extent plus padding; for a world
        // width of 10, d = (10 + 2) / 2 + 1 = 7 tiles across.
        float d = (Mathf.Abs(c.x) + 2f) / 2 + 1f;
        float e = (Mathf.Abs(c.y) + 2f) / 2 + 1f;
        int tilesAcross = ((int)d);
        int tilesDown = ((int)e);

        Tiles = new TileObj[((int)d), ((int)e)];
        
        tilesmidx = tilesAcross / 2; tilesmidy = tilesDown / 2;
        tileswidth = tilesAcross; tilesheight = tilesDown;
        float f = tilesAcross * 0.5f;

        // Clones are laid out one unit apart, x rising to the right from -tilesAcross/2 and y
        // falling row by row, which matches the row-0-at-top layout of Tiles.
        for (int y = 0; y < tilesDown; y++)
        {
            float num2 = -tilesAcross * 0.5f;
            for (int x = 0; x < tilesAcross; x++)
            {
                Tiles[x, y].GfxTiles = Instantiate(toclone);

                Tiles[x, y].GfxTiles.transform.SetParent(toclone.transform.parent);
                Tiles[x, y].GfxTiles.transform.localPosition = new Vector3(num2, f, 0);
                // Scaling the unit-spaced tiles by 1.01 makes neighbours overlap by 1% of a tile.
                Tiles[x, y].GfxTiles.transform.localScale = new Vector3(1.01f, 1.01f, 1.01f);
                Tiles[x, y].GfxTiles.name = "tile_" + x + "_" + y;
                Tiles[x, y].GfxTilesTexture = null;
                Tiles[x, y].namex = 0;
                Tiles[x, y].namey = 0;
                // Names and file flags are placeholders until LoadAllMaps assigns real tile
                // coordinates.
                Tiles[x, y].fileexist = false;

                num2 += 1f;
                smallgfx = Helper.FindInChildren(Tiles[x, y].GfxTiles, "smallgfx");
                smallgfx.SetActive(false);
            }
            f -= 1f;
        }
        // The template is destroyed only after every clone has been made from it.
        Destroy(toclone);
        Debug.Log("MID x:" + tilesmidx + "  y:" + tilesmidy);
        // smallgfx ends up pointing at the centre tile's marker, which LoadAllMaps later moves to
        // the exact start point.
        smallgfx = Helper.FindInChildren(Tiles[tilesmidx, tilesmidy].GfxTiles, "smallgfx");
        smallgfx.SetActive(true);
        StartCoroutine("LoadAllMaps");
    }
	/// <summary>
	/// Saves the screen positions of the bottom-left corner of the bottom-left tile and the
	/// top-right corner of the top-right tile. It must run before each move so AllowScroll sees the
	/// state before and after that move.
	/// </summary>
	private void PrepareAllowScroll(){
		GameObject bottomLeftMarker = Tiles[0,tilesheight-1].GfxTiles;
		GameObject topRightMarker = Tiles[tileswidth-1,0].GfxTiles;
		
		bottomLeftMarker=Helper.FindInChildren(bottomLeftMarker, "botl");
		topRightMarker=Helper.FindInChildren(topRightMarker, "topr");

		Preparebotl = m_ViewCamera.WorldToScreenPoint(bottomLeftMarker.transform.position);
		Preparetopr = m_ViewCamera.WorldToScreenPoint(topRightMarker.transform.position);
		
		PrepareScale= scaleobject.transform.localScale;
		PreparePos= scaleobject.transform.localPosition;
	}
    /// <summary>
    /// Runs after a move. It first recycles rows or columns for any grid edge that crossed into the
    /// margin. It then measures, along the current drag axis, how far the first tile without a file
    /// has come past the margin edge, and moves scaleobject back by that amount.
    /// </summary>
    private void AllowScroll() {
		bool forbidnonexist=true;

        GameObject marker = Tiles[0, tilesheight - 1].GfxTiles;
        GameObject topRightMarker = Tiles[tileswidth - 1, 0].GfxTiles;

        marker = Helper.FindInChildren(marker, "botl");
        topRightMarker = Helper.FindInChildren(topRightMarker, "topr");

        Vector3 botl = m_ViewCamera.WorldToScreenPoint(marker.transform.position);
        Vector3 topr = m_ViewCamera.WorldToScreenPoint(topRightMarker.transform.position);

        bool AtRight = false;
        bool AtLeft = false;
        bool AtTop = false;
        bool AtBottom = false;

        // An edge counts only on the frame it passes from outside the margin to inside, so one
        // crossing recycles one row or column.
        if (Preparetopr.x > ScreenWidth && topr.x <= ScreenWidth)
        {
            AtRight = true;
        }
        if (Preparetopr.y > ScreenHeight && topr.y <= ScreenHeight)
        {
            AtTop = true;
        }
        if (Preparebotl.x < -Screen.width * 0.2f && botl.x >= -Screen.width * 0.2f)
        {
            AtLeft = true;
        }
        if (Preparebotl.y < -Screen.height * 0.2f && botl.y >= -Screen.height * 0.2f)
        {
            AtBottom = true;
        }

        // Reaching the right edge recycles the left column to the right, and reaching the top
        // recycles the bottom row to the top.
        if (AtRight)
        {
            AddVertical(true);
        }
        if (AtLeft)
        {
            AddVertical(false);
        }
        if (AtTop)
        {
            AddHorizontal(true);
        }
        if (AtBottom)
        {
            AddHorizontal(false);
        }

        
		Vector3 workpos=Vector3.zero;
		
		// Only the first tile without a file on the edge fixes the correction distance; later
		// tiles only decide whether any of them is horizontally within the margin.
		bool first=false;

		if(diffy!=0f){
			for(int i=0;i<tileswidth;i++){
				
				TileObj edgeTile;

				// A positive diffy moves content up, so the bottom row is the one that may expose
				// missing tiles; a negative diffy checks the top row.
				if(diffy>0f){
					edgeTile = Tiles[i,tilesheight-1];
				}
				else{
					edgeTile = Tiles[i,0];
				}
				if(!edgeTile.fileexist){
					// Here botl and topr are reused to hold the tile's top-left and bottom-right
					// corners.
					marker = Helper.FindInChildren(edgeTile.GfxTiles, "topl");
					botl = m_ViewCamera.WorldToScreenPoint(marker.transform.position);
					marker = Helper.FindInChildren(edgeTile.GfxTiles, "botr");
					topr = m_ViewCamera.WorldToScreenPoint(marker.transform.position);

					if(!first){
						first=true;
						
						if(diffy>0f){
							// If the missing tile's top is still below the margin, the loop stops
							// and forbidnonexist stays true, so no correction is applied.
							if(botl.y<-Screen.height * 0.2f){
								break;
							}
							workpos = new Vector3(0f, -Screen.height * 0.2f, 0f);
							workpos=m_ViewCamera.ScreenToWorldPoint(workpos);
							Vector3 ds=Helper.FindInChildren(edgeTile.GfxTiles, "topl").transform.position;
							// The correction is the world distance between the tile's top edge and
							// the bottom margin line; x and z are cleared so only the y axis is
							// adjusted.
							workpos.y=ds.y-workpos.y;
						}
						else{
							if(topr.y>ScreenHeight){
								break;
							}
							workpos = new Vector3(0f, ScreenHeight, 0f);
							workpos=m_ViewCamera.ScreenToWorldPoint(workpos);
							Vector3 ds=Helper.FindInChildren(edgeTile.GfxTiles, "botr").transform.position;
							workpos.y=ds.y-workpos.y;
						}
						
						workpos.x=workpos.z=0f;
					}
					
					// The correction is applied only when a missing tile overlaps the margin
					// horizontally, so a missing tile fully off to the side does not stop vertical
					// scrolling.
					if(((botl.x>=-Screen.width * 0.2f&&botl.x<=ScreenWidth)||(topr.x>= -Screen.width * 0.2f&&topr.x<=ScreenWidth))){
						forbidnonexist=false;
					}
				}
			}
		}
		
		
		first=false;
		
		if(diffx!=0f){
			for(int i=0;i<tilesheight;i++){
				
				TileObj edgeTile;
				
				// A negative diffx moves content left and exposes the right column; a positive
				// diffx checks the left column.
				if(diffx<0f){
					edgeTile = Tiles[tileswidth-1,i];
				}
				else{
					edgeTile = Tiles[0,i];
				}
				if(!edgeTile.fileexist){
					marker = Helper.FindInChildren(edgeTile.GfxTiles, "topl");
					botl = m_ViewCamera.WorldToScreenPoint(marker.transform.position);
					marker = Helper.FindInChildren(edgeTile.GfxTiles, "botr");
					topr = m_ViewCamera.WorldToScreenPoint(marker.transform.position);

					if(!first){
						first=true;
						
						// Mirrors the vertical case: the distance is taken from the missing tile's
						// near edge to the left margin line or the right margin line, and only x
						// is kept.
						if(diffx>0f){
							if(topr.x< -Screen.width * 0.2f){
								break;
							}
							workpos = new Vector3(-Screen.width * 0.2f, 0f, 0f);
							workpos=m_ViewCamera.ScreenToWorldPoint(workpos);
							Vector3 ds=Helper.FindInChildren(edgeTile.GfxTiles, "botr").transform.position;
							workpos.x=ds.x-workpos.x;
						}
						else{
							if(botl.x>ScreenWidth){
								break;
							}
							workpos = new Vector3(ScreenWidth, 0f, 0f);
							workpos=m_ViewCamera.ScreenToWorldPoint(workpos);
							
							Vector3 ds=Helper.FindInChildren(edgeTile.GfxTiles, "topl").transform.position;
							
							workpos.x=ds.x-workpos.x;
						}
						
						workpos.y=workpos.z=0f;
					}
					
					// As in the row pass, a missing tile has to overlap the margin vertically
					// before the correction can be applied.
					if(((botl.y>=-Screen.height * 0.2f&&botl.y<=ScreenHeight)||(topr.y>= -Screen.height * 0.2f&&topr.y<=ScreenHeight))){
						forbidnonexist=false;
					}
				}
			}
		}
		// Subtracting workpos pulls the map back so the first missing tile's edge sits on the
		// margin line.
		if(!forbidnonexist){
			Vector3 pos = scaleobject.transform.localPosition;
			pos -= workpos;
			scaleobject.transform.localPosition = pos;
		}
	}

    /// <summary>
    /// Rotates every column by one row: with up false the top tile moves below the bottom row, with
    /// namey + 1; with up true the bottom tile moves above the top row, with namey - 1. The moved
    /// GameObject is reused, so no tiles are created or destroyed while scrolling.
    /// </summary>
    private void AddHorizontal(bool up)
    {
        for (int i = 0; i < tileswidth; i++)
        {
            TileObj tmp;
            if (!up)
            {
                tmp = Tiles[i, 0];
                // Shifting the remaining entries keeps row 0 as the top row of the grid.
                for (int j = 0; j < tilesheight - 1; j++)
                {
                    Tiles[i,j] = Tiles[i,j + 1];
                }
                tmp.namey = Tiles[i,tilesheight - 1].namey + 1;
                Vector3 pos = Tiles[i, tilesheight - 1].GfxTiles.transform.localPosition;
                pos.y -= 1f;
                // The empty texture is shown at once, so the old image is not displayed at the new
                // position while loading runs.
                tmp.GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", emptytexture.GetComponent<Renderer>().material.GetTexture("_MainTex"));
                tmp.GfxTiles.transform.localPosition = pos;
                // File names follow root_x_y_zoom under the game's MapTiles folder; this check
                // only sets the flag that AllowScroll reads until the load confirms it.
                string fl = Application.persistentDataPath + @"/"+overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + @"_" + tmp.namex + "_" + tmp.namey + "_" + zoom;
                if (File.Exists(fl))
                {
                    tmp.fileexist = true;
                }
                else
                {
                    tmp.fileexist = false;
                }
                Tiles[i, tilesheight - 1] = tmp;
                StartCoroutine(LoadHorizontal(tilesheight - 1));
            }
            else
            {
                tmp = Tiles[i, tilesheight - 1];
                for (int j = tilesheight - 1; j > 0; j--)
                {
                    Tiles[i, j] = Tiles[i, j - 1];
                }
                tmp.namey = Tiles[i, 0].namey - 1;
                Vector3 pos = Tiles[i, 0].GfxTiles.transform.localPosition;
                pos.y += 1f;
                tmp.GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", emptytexture.GetComponent<Renderer>().material.GetTexture("_MainTex"));
                tmp.GfxTiles.transform.localPosition = pos;
                string fl = Application.persistentDataPath + @"/"+overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + @"_" + tmp.namex + "_" + tmp.namey + "_" + zoom;
                if (File.Exists(fl))
                {
                    tmp.fileexist = true;
                }
                else
                {
                    tmp.fileexist = false;
                }
                Tiles[i, 0] = tmp;
                StartCoroutine(LoadHorizontal(0));
            }
        }
    }
    /// <summary>
    /// Same rotation per row along x: with right true the left tile moves past the right column,
    /// with namex + 1; otherwise the right tile moves before the left column, with namex - 1.
    /// </summary>
    private void AddVertical(bool right)
    {
        for (int i = 0; i < tilesheight; i++)
        {
            TileObj tmp;
            if (right)
            {
                tmp = Tiles[0, i];
                for (int j = 0; j < tileswidth - 1; j++)
                {
                    Tiles[j,i] = Tiles[j + 1, i];
                }
                tmp.namex = Tiles[tileswidth - 1, i].namex + 1;
                Vector3 pos = Tiles[tileswidth - 1,i].GfxTiles.transform.localPosition;
                pos.x += 1f;
                tmp.GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", emptytexture.GetComponent<Renderer>().material.GetTexture("_MainTex"));
                tmp.GfxTiles.transform.localPosition = pos;
                string fl = Application.persistentDataPath + @"/"+overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + @"_" + tmp.namex + "_" + tmp.namey + "_" + zoom;
                if (File.Exists(fl))
                {
                    tmp.fileexist = true;
                }
                else
                {
                    tmp.fileexist = false;
                }
                Tiles[tileswidth - 1, i] = tmp;
                StartCoroutine(LoadVertical(tileswidth - 1));
            }
            else
            {
                tmp = Tiles[tileswidth - 1, i];
                for (int j = tileswidth-1; j > 0; j--)
                {
                    Tiles[j,i] = Tiles[j - 1,i];
                }
                tmp.namex = Tiles[0, i].namex - 1;
                Vector3 pos = Tiles[0, i].GfxTiles.transform.localPosition;
                pos.x -= 1f;
                tmp.GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", emptytexture.GetComponent<Renderer>().material.GetTexture("_MainTex"));
                tmp.GfxTiles.transform.localPosition = pos;
                string fl = Application.persistentDataPath + @"/"+overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + @"_" + tmp.namex + "_" + tmp.namey + "_" + zoom;
                if (File.Exists(fl))
                {
                    tmp.fileexist = true;
                }
                else
                {
                    tmp.fileexist = false;
                }
                Tiles[0, i] = tmp;
                StartCoroutine(LoadVertical(0));
            }
        }
    }
	/// <summary>
	/// Each frame handles input. A right-button press arms pinch mode and a left press arms drag
	/// mode; pinch takes priority while armed, and releasing the left button clears both modes.
	/// </summary>
	void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            firstdouble = true;
            lastscale = scaleobject.transform.localScale.x;
            wasIpinch = true;
        }
        if (Input.GetMouseButtonDown(0))
        {
            wasIpressed = true;
            startpos = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
            icanmove = false;
        }
		// Called every frame, so the first AllowScroll after a move compares against this frame's
		// positions.
		PrepareAllowScroll();
        if (wasIpinch)
        {
            if (Input.touchCount == 2)
            {
                Vector3 touch0Pos = new Vector3(0, 0, 0);
                Vector3 touch1Pos = new Vector3(0, 0, 0);

                touch0Pos.x = Input.touches[0].position.x;
                touch0Pos.y = Input.touches[0].position.y;
                touch0Pos.z = 0;
                touch1Pos.x = Input.touches[1].position.x;
                touch1Pos.y = Input.touches[1].position.y;
                touch1Pos.z = 0;

                touch0Pos = m_ViewCamera.ScreenToWorldPoint(touch0Pos);
                touch1Pos = m_ViewCamera.ScreenToWorldPoint(touch1Pos);
                // The first two-finger frame records the starting finger positions; later frames
                // scale relative to that distance.
                if (firstdouble)
                {
                    startpos = touch0Pos;
                    startpos2 = touch1Pos;
                    firstdouble = false;
                }

                Vector3 halfway = (touch0Pos + touch1Pos) / 2;
                
                // buff is the pinch midpoint in scaleobject's unscaled local units. Re-applying it
                // at the new scale and subtracting from the midpoint keeps the point under the
                // fingers fixed.
                Vector3 buff = halfway - scaleobject.transform.position;
                buff = buff / scaleobject.transform.localScale.x;

                float startPinchDistance = Vector3.Distance(startpos, startpos2);
                float pinchDistance = Vector3.Distance(touch0Pos, touch1Pos);
                // Example: lastscale 1 with fingers that start 2 units apart and are now 3 apart
                // gives scale 1.5.
                float pinchScale = lastscale * (pinchDistance / startPinchDistance);
                
                buff = buff * pinchScale;
                buff = halfway - buff;

                Vector3 newscale = new Vector3(pinchScale, pinchScale, pinchScale);
                scaleobject.transform.localScale = newscale;
                scaleobject.transform.position = buff;

                AllowScroll();
            }
        }
        else if (wasIpressed)
        {
            Vector3 testPoint2 = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);

            // afterx holds the y delta and aftery the x delta; diffx and diffy are assigned to
            // match the real axes.
            float afterx = testPoint2.y - startpos.y;
            float aftery = testPoint2.x - startpos.x;

            // Movement under 0.022 world units in both axes is ignored until the threshold is
            // passed once, after which every frame's delta is applied.
            if (Mathf.Abs(afterx) > 0.022f || Mathf.Abs(aftery) > 0.022f)
            {
                icanmove = true;
            }

            if (icanmove)
            {
                startpos = testPoint2;
                testPoint2 = scrollobject.transform.localPosition;
                // The move is split into an x step and a y step, each followed by AllowScroll,
                // with PrepareAllowScroll in between, so each check sees only one axis change.
                testPoint2.x += aftery;
                diffx = aftery;
				diffy = 0f;
                scrollobject.transform.localPosition = testPoint2;
                AllowScroll();

				PrepareAllowScroll();
                testPoint2 = scrollobject.transform.localPosition;
                testPoint2.y += afterx;
				diffy = afterx;
				diffx = 0f;
                scrollobject.transform.localPosition = testPoint2;
                AllowScroll();
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            firstdouble = false;
            icanmove = false;
            wasIpressed = false;
            wasIpinch = false;
        }
    }
    /// <summary>
    /// Finds the grid slot that currently holds gfx, so a load result lands wherever that tile sits
    /// now, even after rows or columns have shifted. It sets the slot's file flag and, when tex is
    /// given, stores it and returns the replaced texture. It returns null when tex is null or gfx
    /// is not found.
    /// </summary>
    private Texture StoreTile(GameObject gfx, bool exist, Texture tex)
    {
        for (int x = 0; x < tileswidth; x++)
        {
            for (int y = 0; y < tilesheight; y++)
            {
                if (Tiles[x, y].GfxTiles == gfx)
                {
                    Texture old = Tiles[x, y].GfxTilesTexture;
                    Tiles[x, y].fileexist = exist;
                    if (tex != null) Tiles[x, y].GfxTilesTexture = tex;
                    return tex != null ? old : null;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Loads the images of one row one file at a time, waiting each frame until a load finishes.
    /// </summary>
    IEnumerator LoadHorizontal(int line)
    {
        // The row's tiles are captured up front because the grid can shift between yields while
        // loading is still running.
        TileObj[] mine = new TileObj[tileswidth];
        for (int k = 0; k < tileswidth; k++)
        {
            mine[k] = Tiles[k, line];
        }
        int xx = 0;
        while (xx < tileswidth)
        {
            string file = "file://" + Application.persistentDataPath + @"/"+overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + @"_" + mine[xx].namex + "_" + mine[xx].namey + "_" + zoom;
            Texture oldtext = null;
            if (mine[xx].GfxTilesTexture!=null)
            {
                oldtext = mine[xx].GfxTilesTexture;
            }
            WWW mytest = new WWW(file.Replace(" ", "%20"));
            while (!mytest.isDone)
            {
                yield return null;
            }

            // A load error, or a response whose text contains "error", counts as a missing tile:
            // it gets testtexture and its grid entry is flagged as having no file.
            if (mytest.error != null || mytest.text.Contains("error"))
            {
                mine[xx].fileexist = false;
                mine[xx].GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", testtexture.GetComponent<Renderer>().material.GetTexture("_MainTex"));
                StoreTile(mine[xx].GfxTiles, false, null);
            }
            else
            {
                mine[xx].fileexist = true;
                mine[xx].GfxTilesTexture = mytest.textureNonReadable;
                mine[xx].GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", mine[xx].GfxTilesTexture);
                mine[xx].GfxTiles.GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));

                // Swaps in the new texture through StoreTile and destroys the texture it replaced.
                oldtext = StoreTile(mine[xx].GfxTiles, true, mine[xx].GfxTilesTexture);
                GameObject.DestroyImmediate(oldtext);
            }
            mytest.Dispose();
            xx++;
        }
    }
    /// <summary>
    /// Column counterpart of LoadHorizontal, with the same snapshot, load and texture-swap steps.
    /// </summary>
    IEnumerator LoadVertical(int column)
    {
        TileObj[] mine = new TileObj[tilesheight];
        for (int k = 0; k < tilesheight; k++)
        {
            mine[k] = Tiles[column, k];
        }
        int yy = 0;
        while (yy < tilesheight)
        {
            string file = "file://" + Application.persistentDataPath + @"/"+overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + @"_" + mine[yy].namex + "_" + mine[yy].namey + "_" + zoom;
            Texture oldtext = null;
            if (mine[yy].GfxTilesTexture != null)
            {
                oldtext = mine[yy].GfxTilesTexture;
            }
            WWW mytest = new WWW(file.Replace(" ", "%20"));
            while (!mytest.isDone)
            {
                yield return null;
            }

            if (mytest.error != null || mytest.text.Contains("error"))
            {
                mine[yy].fileexist = false;
                mine[yy].GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", testtexture.GetComponent<Renderer>().material.GetTexture("_MainTex"));
                StoreTile(mine[yy].GfxTiles, false, null);
            }
            else
            {
                mine[yy].fileexist = true;
                mine[yy].GfxTilesTexture = mytest.textureNonReadable;
                mine[yy].GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", mine[yy].GfxTilesTexture);
                mine[yy].GfxTiles.GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));

                oldtext = StoreTile(mine[yy].GfxTiles, true, mine[yy].GfxTilesTexture);
                GameObject.DestroyImmediate(oldtext);
            }
            mytest.Dispose();
            yy++;
        }
    }
    /// <summary>
    /// Places the start point, names every tile around it and loads all of them in row order.
    /// </summary>
    IEnumerator LoadAllMaps()
    {
        // Example: lon 0 and lat 0 at zoom 15 give n = 32768 and tile position (16384, 16384), the
        // tile corner at the centre of the world map.
        PointF tilepos = WorldToTilePos(lon, lat, zoom);
        xnullpos = tilepos.x;
        ynullpos = tilepos.y;

        int tilex = (int)tilepos.x;
        int tiley = (int)tilepos.y;

        // The fractional part minus 0.5 is the offset from the tile centre; a fraction of 0.75
        // places the marker 0.25 tiles right of centre. y is negated because tile rows grow
        // downward while world y grows up.
        double dtilex = -0.5 + ((double)tilepos.x - (double)((int)tilepos.x));
        double dtiley = -0.5 + ((double)tilepos.y - (double)((int)tilepos.y));

        smallgfx.transform.localPosition = new Vector3((float)dtilex, -(float)dtiley, -0.05250001f);

        for (int j = 0; j < tilesheight; j++)
        {
            for (int i = 0; i < tileswidth; i++)
            {
                // Tile names are offset so the tile that contains the start point lands at the
                // centre index.
                Tiles[i, j].namex = (tilex - tilesmidx) + i;
                Tiles[i, j].namey = (tiley - tilesmidy) + j;
                string file = "file://"+Application.persistentDataPath + @"/"+overallinterface._CURRENTGAME + "/Resources/MapTiles/" + bufferme.GetString("tilemap_root") + @"_" + Tiles[i, j].namex + "_" + Tiles[i, j].namey + "_" + ((int)tilepos.z);
                Texture oldtext = null;
                if (Tiles[i, j].GfxTilesTexture != null)
                {
                    oldtext = Tiles[i, j].GfxTilesTexture;
                }
                WWW mytest = new WWW(file.Replace(" ", "%20"));
                while(!mytest.isDone){
                    yield return null;
                }
                if (mytest.error != null || mytest.text.Contains("error"))
                {
                    Tiles[i, j].fileexist = false;
                    Tiles[i, j].GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", testtexture.GetComponent<Renderer>().material.GetTexture("_MainTex"));
                }
                else
                {
                    Tiles[i, j].fileexist = true;
                    Tiles[i, j].GfxTilesTexture = mytest.textureNonReadable;
                    Tiles[i, j].GfxTiles.GetComponent<Renderer>().material.SetTexture("_MainTex", Tiles[i, j].GfxTilesTexture);
                    Tiles[i, j].GfxTiles.GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));

                    GameObject.DestroyImmediate(oldtext);
                }
                mytest.Dispose();
            }
        }
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Standard Web Mercator tile coordinates: x is a linear share of longitude across 2^zoom
    /// tiles, and y uses the Mercator latitude transform, with 0 at the top. z carries the zoom,
    /// which LoadAllMaps uses in file names.
    /// </summary>
    private PointF WorldToTilePos(double lon, double lat, int zoom)
    {
        PointF p;
        p = default(PointF);
        int n = 1 << zoom;

        p.x = (lon + 180.0) / 360.0 * n;
        double d1 = Math.Tan(lat * Math.PI / 180.0);
        double d2 = Math.Cos(lat * Math.PI / 180.0);
        p.y = (1 - Math.Log(d1 + 1 / d2) / Math.PI) / 2 * n;
        p.z = zoom;
        return p;
    }

    private PointF FromCoordinatesToPixel(double lon, double lat, double zoomLevel)
    {
        PointF tile = new PointF();
        double pixelGlobeSize = PixelTileSize * Math.Pow(2, zoomLevel);

        XPixelsToDegreesRatio = pixelGlobeSize / 360.0;
        YPixelsToRadiansRatio = pixelGlobeSize / (Math.PI * 2.0);

        double originOffset = pixelGlobeSize / 2;
        PixelGlobeCenter = default(PointF);
        PixelGlobeCenter.x = originOffset;
        PixelGlobeCenter.y = originOffset;

        // X and Y can now be calculated by multiplying the ratios against the lat/lng coordinates.
        // We round these figures off to the nearest whole number because we can't have partial pixels.
        double x = Math.Round(PixelGlobeCenter.x + lon * XPixelsToDegreesRatio);
        double f = Math.Min(Math.Max(Math.Sin(lat * DegreesToRadiansRatio), -.9999), .9999);
        double y = Math.Round(PixelGlobeCenter.y + .5 * Math.Log((1 + f) / (1 - f)) * -YPixelsToRadiansRatio);
        tile.x = x / PixelTileSize;
        tile.y = y / PixelTileSize;
        tile.z = zoomLevel;
        return tile;
    }
}
