/*
 * Turns a horizontal drag on a cursor object into a value between 0 and maxunit - minunit, and
 * saves that value under a named key in bufferme. Awake resolves the key, works out the half-width
 * of the track and reads the saved fraction. Start places the cursor at that fraction, measured
 * around its starting position. Update then moves the cursor with the pointer and writes the value
 * back on every dragged frame. The cursor must sit at the centre of the track in the scene,
 * because Start measures both ends from it.
 */
using UnityEngine;

public class horizontal_slider : MonoBehaviour {

	public float minunit;
	public float maxunit = 100f;
	public string unit = "";
	public string myplayerprefsname = "";

	GameObject cursor;
	Camera m_ViewCamera;
	float posx1;
	float posx2;
	Vector3 originpos = new Vector3();
	bool wasIpressed = false;
	float imagewidth;
	TextMesh displayvalue;
	float displayfloat;
	
	void Awake()
	{
		cursor = Helper.FindInChildren( gameObject, "cursor");
		
		if( cursor == null ) {
			cursor = gameObject;
		}

		GameObject textobject = Helper.FindInChildren(gameObject, "value");
		if (textobject != null) {
			displayvalue = (TextMesh)textobject.GetComponent( typeof(TextMesh) );
		} else {
			displayvalue = null;
		}

		m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

		// A key such as "speedxx" becomes "speed3" when current_challenge_nr is 3, so each
		// challenge keeps its own value.
		if( myplayerprefsname.Contains("xx")) {
			myplayerprefsname = myplayerprefsname.Replace( "xx", bufferme.GetInt( "current_challenge_nr").ToString() );  
		}

		BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
		if( boxCollider == null ) {
			boxCollider = gameObject.AddComponent<BoxCollider>();
		}
		boxCollider = gameObject.GetComponent<BoxCollider>();

		// Half the collider's scaled width, which is the distance from the cursor's starting point
		// to either end of the track.
		imagewidth = boxCollider.size.x * gameObject.transform.localScale.x / 2.0f;

		// With minunit 0 and maxunit 100, a saved 25 gives a fraction of 0.25; anything above the
		// range is capped at 1.
		displayfloat = bufferme.GetFloat( myplayerprefsname );
		displayfloat /= (maxunit - minunit);

		if( displayfloat > 1f ) {
			displayfloat = 1f;
		}
	}

	void DisplayValue() {
		if( displayvalue == null ) {
			return;
		}

		// The value is truncated toward zero, so 47.9 shows as 47 followed by the unit, and
		// anything below 1 shows an empty label.
		float realvalue = displayfloat * (maxunit - minunit);
		int displayvalueint = (int) realvalue;
		
		if( displayvalueint <= 0 ) {
			displayvalue.text = "";
		} else {
			displayvalue.text = "" + displayvalueint + " " + unit;
		}
	}

	// Use this for initialization
	void Start () {
		posx1 = cursor.transform.position.x - imagewidth;
		posx2 = cursor.transform.position.x + imagewidth;

		float distance = posx2 - posx1;
		distance *= displayfloat;

		Vector3 currentcursorpos = cursor.transform.position;
		currentcursorpos.x = posx1 + distance;
		cursor.transform.position = currentcursorpos;
	
		DisplayValue();
	}
	
	// Update is called once per frame
	void Update () {
		if( SNAILRUSHDATEPICKER.DatePicker ) {
			return;
		}

		if( yesno.YesNo ) {
			return;
		}

		RaycastHit hit;
		Ray ray = m_ViewCamera.ScreenPointToRay(Input.mousePosition);
		// A drag starts only when the press lands on the cursor's own collider and
		// buttonswap.scrollingup is not set.
		if( Input.GetMouseButtonDown(0) ) {
			if( !buttonswap.scrollingup) {
				if( cursor.GetComponent<Collider>().Raycast( ray, out hit, 100000000.0f ) ) {
					originpos = m_ViewCamera.ScreenToWorldPoint( Input.mousePosition );
					wasIpressed = true;
				}
			}
		}	
		if( Input.GetMouseButtonUp(0) ) {
			wasIpressed = false;
		} else {
			if( wasIpressed ) {
				Vector3 currentpos = m_ViewCamera.ScreenToWorldPoint( Input.mousePosition );
				// Only the pointer's movement since the previous frame is added to the cursor, and
				// originpos moves with it, so the cursor keeps its offset from the finger instead
				// of jumping under it.
				float diff = currentpos.x - originpos.x;
				
				originpos = currentpos;

				currentpos = cursor.transform.position;
				
				currentpos.x = currentpos.x + diff;
				if( currentpos.x < posx1 ) {
					currentpos.x = posx1;
				}
				if( currentpos.x > posx2 ) {
					currentpos.x = posx2;
				}
				cursor.transform.position = currentpos;
				
				displayfloat = (currentpos.x - posx1)/(posx2-posx1);

				float storenow = displayfloat * (maxunit - minunit);
				bufferme.SetFloat( myplayerprefsname, storenow);

				// Changing a key that contains "filter" drops the saved LastScrollPos.
				if( myplayerprefsname.Contains( "filter") ) {
					bufferme.DeleteKey( "LastScrollPos");
				}

				DisplayValue();
			}
		}
	}
}
