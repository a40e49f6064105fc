/*
 * Makes the children toggle0, toggle1, ... into a multi-choice group whose choices are stored as
 * one integer bitmask under a named key in bufferme, with bit i standing for toggle i. Awake
 * gathers the children, paints them unselected and loads the mask. Start centres the group and
 * arranges the toggles in three columns, unless forceposition is set. Update repaints every toggle
 * and saves the mask whenever selectedtoggle changes.
 */
using UnityEngine;

public class togglemulti : MonoBehaviour {
	private int ntoggles;
	
	/// <summary>
	/// Bitmask of chosen toggles: 5, binary 101, marks toggle0 and toggle2 as chosen.
	/// </summary>
	public int selectedtoggle;
	private int lastselectedtoggle;
	public string myplayerprefsname = "";
	private GameObject[] toggles = new GameObject[30];
	Color myblue = new Color( 0.0f, 0.37109375f, 0.6796875f );
	Color mywhite = new Color( 0.8f, 0.8f, 0.8f );
	/// <summary>
	/// When set, the toggles keep their positions from the scene and are only rescaled.
	/// </summary>
	public bool forceposition;
	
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
	
		selectedtoggle = bufferme.GetInt ( myplayerprefsname ); 

		// Starting at -1 forces the first Update to paint and save the loaded mask, including a
		// mask of 0.
		lastselectedtoggle = -1;
	}
	
	// Use this for initialization
	void Start () {
		Vector3 pos = gameObject.transform.position;
		pos.x = (rightscreen.x + leftscreen.x) / 2f;
		gameObject.transform.position = pos;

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
			if( forceposition ) {
			}
			else {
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
			}
			
			toggles[i].transform.localScale = scalenew;
		}

	}


	// Update is called once per frame
	void Update () {
		if( lastselectedtoggle != selectedtoggle) {
			// Changing a key that contains "filter" drops the saved LastScrollPos, the same rule
			// the slider follows.
			if( myplayerprefsname.Contains( "filter") ) {
				bufferme.DeleteKey( "LastScrollPos");
			}
			bufferme.SetInt( myplayerprefsname, selectedtoggle);

			// checker walks the bits 1, 2, 4, ... in step with the toggle index. With mask 6,
			// toggle0 is painted white and toggle1 and toggle2 are painted blue.
			int checker = 1;
			for( int i = 0; i < 30; i++ ) {
				if( toggles[i] == null ) {
					break;
				}

				// Every toggle is repainted here, because one new mask can change several toggles
				// at once.
				tk2dSlicedSprite thesprite2 = (tk2dSlicedSprite)toggles[i].GetComponent( typeof(tk2dSlicedSprite) );
				GameObject textobject2 = Helper.FindInChildren (toggles[i], "text");
				if( (selectedtoggle & checker) != 0 ) {
					thesprite2.color = myblue;

					if (textobject2 != null) {
						TextMesh mytm = (TextMesh)textobject2.GetComponent (typeof(TextMesh));
						mytm.color = Color.white;
					}

					textobject2 = Helper.FindInChildren (toggles[i], "icon");
					if (textobject2 != null) {
						tk2dSprite mytm = (tk2dSprite)textobject2.GetComponent (typeof(tk2dSprite));
						mytm.color = Color.white;
					}
				}
				else {

					thesprite2.color = Color.white;
					
					if (textobject2 != null) {
						TextMesh mytm = (TextMesh)textobject2.GetComponent (typeof(TextMesh));
						mytm.color = mywhite;
					}
					
					textobject2 = Helper.FindInChildren (toggles[i], "icon");
					if (textobject2 != null) {
						tk2dSprite mytm = (tk2dSprite)textobject2.GetComponent (typeof(tk2dSprite));
						mytm.color = mywhite;
					}
				}
				checker = checker<<1;
			}

			lastselectedtoggle = selectedtoggle;
		}
	}
}
