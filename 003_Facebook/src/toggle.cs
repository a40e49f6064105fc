/*
 * Makes the children toggle0, toggle1, ... into a single-choice group whose chosen index is saved
 * under a named key in bufferme. Awake collects the children up to the first missing number, at
 * most 30, paints them all as unselected and loads the saved index. Start centres the group and
 * lays the toggles out in three columns scaled to the screen's aspect ratio. Selection changes by
 * assigning the public selectedtoggle; Update repaints and saves on the next frame whenever it
 * differs from the last painted value.
 */
using UnityEngine;

public class toggle : MonoBehaviour {

	private int ntoggles;

	public int selectedtoggle;
	private int lastselectedtoggle;
	public string myplayerprefsname = "";
	/// <summary>
	/// Holds the found children in order; every slot after the first missing name stays null, and
	/// each loop over the array stops there.
	/// </summary>
	private GameObject[] toggles = new GameObject[30];
	Color myblue = new Color( 0.0f, 0.37109375f, 0.6796875f );
	Color mywhite = new Color( 0.8f, 0.8f, 0.8f );

	Camera mycam;
	Vector3 leftscreen;
	Vector3 rightscreen;
	float ratio;
	
	void Awake()
	{
		mycam = GameObject.Find("Main Camera").GetComponent<Camera>();
		leftscreen = Vector3.zero;
		rightscreen = new Vector3( Screen.width, Screen.height, 0f);
		leftscreen = mycam.ScreenToWorldPoint( leftscreen );
		rightscreen = mycam.ScreenToWorldPoint( rightscreen );
		ratio = (float)Screen.width / (float) Screen.height;

		// The same per-challenge substitution as the slider: "xx" is replaced by
		// current_challenge_nr.
		if( myplayerprefsname.Contains("xx")) {
			myplayerprefsname = myplayerprefsname.Replace( "xx", "" + bufferme.GetInt( "current_challenge_nr")  );
		}

		for( int i = 0; i < 30; i++ ) {
			toggles[i] = Helper.FindInChildren( gameObject, "toggle" + i );
			if( toggles[i] == null ) {
				ntoggles = i;
				break;
			}
			
			tk2dSlicedSprite sprite = (tk2dSlicedSprite)toggles[i].GetComponent( typeof(tk2dSlicedSprite) );
			sprite.color = Color.white;

			GameObject textobject = Helper.FindInChildren (toggles[i], "text");
			if (textobject != null) {
				TextMesh mytm = (TextMesh)textobject.GetComponent (typeof(TextMesh));
				mytm.color = mywhite;
			}

			textobject = Helper.FindInChildren (toggles[i], "icon");
			if (textobject != null) {
				tk2dSprite mytm = (tk2dSprite)textobject.GetComponent (typeof(tk2dSprite));
				mytm.color = mywhite;
			}		
		}
	
		selectedtoggle = bufferme.GetInt( myplayerprefsname ); 
		// Starting at -1 makes the first Update always paint and save the loaded index, even when
		// it is 0.
		lastselectedtoggle = -1;
	}
	
	// Use this for initialization
	void Start () {
		Vector3 pos = gameObject.transform.position;
		pos.x = (rightscreen.x + leftscreen.x) / 2f;
		gameObject.transform.position = pos;

		// On a 9:16 portrait screen ratio is 0.5625, so toggles are scaled to 0.7875 of their
		// width; screens with a ratio above about 0.71 keep full width.
		float maxscale = ratio*1.4f;
		if( maxscale > 1f ) {
			maxscale = 1.0f;
		}

		Vector3 scalenew = new Vector3( maxscale, 1f, 1f );

		for( int i = 0; i < 30; i++ ) {
			if( toggles[i] == null ) {
				break;
			}

			pos = toggles[i].transform.position;
			// Columns repeat every three toggles. For ratio 0.5625, indices 0, 3 and 6 go to x =
			// -0.365625, indices 1, 4 and 7 go to 0, and indices 2, 5 and 8 go to 0.365625. The y
			// position is left as placed in the scene.
			switch( i%3 ) {
			case 0:
				pos.x = -0.65f*ratio;
				break;
			case 1:
				pos.x = 0f*ratio;
				break;
			case 2:
				pos.x = 0.65f*ratio;
				break;
			}
			toggles[i].transform.position = pos;	

			toggles[i].transform.localScale = scalenew;
		}

	}
	// Update is called once per frame
	void Update () {
		if( lastselectedtoggle != selectedtoggle) {
			bufferme.SetInt( myplayerprefsname, selectedtoggle);

			// Only the previously painted toggle is reset; on the first pass there is none, so
			// this step is skipped.
			if( lastselectedtoggle != -1 ) {
				tk2dSlicedSprite thesprite = (tk2dSlicedSprite)toggles[lastselectedtoggle].GetComponent( typeof(tk2dSlicedSprite) );
				thesprite.color = Color.white;
			
				GameObject textobject = Helper.FindInChildren (toggles[lastselectedtoggle], "text");
				if (textobject != null) {
					TextMesh mytm = (TextMesh)textobject.GetComponent (typeof(TextMesh));
					mytm.color = mywhite;
				}

				textobject = Helper.FindInChildren (toggles[lastselectedtoggle], "icon");
				if (textobject != null) {
					tk2dSprite mytm = (tk2dSprite)textobject.GetComponent (typeof(tk2dSprite));
					mytm.color = mywhite;
				}
			}

			tk2dSlicedSprite thesprite2 = (tk2dSlicedSprite)toggles[selectedtoggle].GetComponent( typeof(tk2dSlicedSprite) );
			thesprite2.color = myblue;

			GameObject textobject2 = Helper.FindInChildren (toggles[selectedtoggle], "text");
			if (textobject2 != null) {
				TextMesh mytm = (TextMesh)textobject2.GetComponent (typeof(TextMesh));
				mytm.color = Color.white;
			}

			textobject2 = Helper.FindInChildren (toggles[selectedtoggle], "icon");
			if (textobject2 != null) {
				tk2dSprite mytm = (tk2dSprite)textobject2.GetComponent (typeof(tk2dSprite));
				mytm.color = Color.white;
			}		

			lastselectedtoggle = selectedtoggle;
		}

	}
}
