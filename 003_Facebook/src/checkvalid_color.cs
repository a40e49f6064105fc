/*
 * Colours a form field's frame red while it still lacks input and cyan otherwise, checking again
 * on every frame.
 */
using UnityEngine;

public class checkvalid_color : MonoBehaviour {
	
	tk2dSlicedSprite sprite;
	ni_edittext mytext;
	tk2dTextMesh mytm;
	Color normal;
	Color redcol;
	GameObject myobject;
	GameObject mypicture;

	ni_edittext[] mytext4 = new ni_edittext[4];
	tk2dTextMesh[] mytm4 = new tk2dTextMesh[4];
	
	void Awake()
	{
		normal = new Color(73.0f/255f, 225.0f/255f, 255.0f/255f );
		redcol = new Color( 255.0f/255f, 73.0f/255f, 73.0f/255f );
		
		sprite = gameObject.GetComponent<tk2dSlicedSprite>();

		// One of three modes is chosen once here: a "picture" child, a single "text" child, or
		// four children "text0" to "text3". In the last mode all four must exist.
		mypicture = Helper.FindInChildren( gameObject, "picture" );
		if( mypicture == null ) {
			myobject = Helper.FindInChildren( gameObject, "text" );
			if( myobject != null ) {
				mytext = Helper.FindInChildren( gameObject, "text").GetComponent<ni_edittext>();
				mytm = Helper.FindInChildren( gameObject, "text").GetComponent<tk2dTextMesh>();
			}
			else {
				for( int i = 0; i < 4; i++ ) {
					mytext4[i] = Helper.FindInChildren( gameObject, "text" + i ).GetComponent<ni_edittext>();
					mytm4[i] = Helper.FindInChildren( gameObject, "text" + i ).GetComponent<tk2dTextMesh>();
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( mypicture == null ) {
			if( myobject != null ) {
				// The field counts as unfilled while its shown text still equals the edit box's
				// initialtext.
				if (mytext.initialtext == mytm.text) {
					sprite.color = redcol;
				} else {
					sprite.color = normal;
				}
			} else {
				// One untouched box among the four is enough to turn the frame red.
				bool ok = true;
				for (int i = 0; i < 4; i++) {
					if (mytext4[i].initialtext == mytm4[i].text) {
						ok = false;
					}
				}
				if (ok) {
					sprite.color = normal;
				} else {
					sprite.color = redcol;
				}
			}
		} else {
			// In picture mode, an inactive picture object is treated as missing input.
			if (mypicture.active == false) {
				sprite.color = redcol;
			} else {
				sprite.color = normal;
			}
		}
		
	}
}
