/*
 * Drives this object as a vertical playback cursor by mapping the media player's seek position, as
 * a share of the movie length, onto localPosition.y between minpos and maxpos. Awake picks a
 * camera by name when none is assigned and makes sure a BoxCollider exists, deriving half its
 * scaled width. Update does nothing while the date picker or yes/no flags are set. It moves the
 * cursor only in the playing, paused, ready or stopped states, and only while wasIpressed is
 * false.
 */
using UnityEngine;


public class verticalslider : MonoBehaviour {
public float minunit = 0f;
public float maxunit = 1f;
GameObject cursor;
public Camera m_ViewCamera;
public float minpos = -0.168f;
public float maxpos = 0.273f;
public string unit = string.Empty;
Vector3 originpos;
bool wasIpressed = false;
float imagewidth;
public string myplayerprefsname = string.Empty;
bool wasactive = false;
public bool movie360 = false;
float lastchange = 0;
    
    // Use this for initialization
    void Awake () {
        Helper.DebugAwake(this.GetType().ToString());
        
cursor = gameObject;
        
            // With no camera assigned, movie360 chooses "Camera2D" over "Main Camera". If that
            // object is missing, Awake returns early, skipping the collider setup and imagewidth.
            if (m_ViewCamera == null) {
            if (movie360) { GameObject moviecam = GameObject.Find ("Camera2D");
                if(moviecam == null) return;
                m_ViewCamera = GameObject.Find ("Camera2D").GetComponent<Camera>();
            } else { GameObject moviecam = GameObject.Find ("Main Camera");
                if(moviecam == null) return;
                m_ViewCamera = GameObject.Find ("Main Camera").GetComponent<Camera>(); }
            }
        

            BoxCollider mycollider = gameObject.GetComponent<BoxCollider>();
            if(mycollider == null) { gameObject.AddComponent<BoxCollider>(); }
        
        // Fetched again because the result of AddComponent above was not stored in mycollider.
        mycollider = gameObject.GetComponent<BoxCollider>();
        // Half the collider width in scaled units; for example, size.x 2 at scale 0.5 gives 0.5.
        imagewidth = mycollider.size.x * gameObject.transform.localScale.x / 2;
        
        Helper.DebugAwake(this.GetType().ToString());
    }
	
	    // Update is called once per frame
    void Update () {

        if(SNAILRUSHDATEPICKER.DatePicker) return;
        if(yesno.YesNo) return;
        if (MedaiPlayer_Taltano.scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING || MedaiPlayer_Taltano.scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED || MedaiPlayer_Taltano.scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY || MedaiPlayer_Taltano.scrMedia.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED) {
            // is the crusor being dragged by a rush setting or not
            if(!wasIpressed) { 
                int val = MedaiPlayer_Taltano.scrMedia.GetSeekPosition();
                float fraction = 0;
                // A zero movie length leaves fraction at 0, so the cursor sits at minpos and no
                // division by zero happens.
                if(MedaiPlayer_Taltano.moviemillisecondslength != 0) {
                    fraction = ((float)val / MedaiPlayer_Taltano.moviemillisecondslength);
                } 
                // With the default limits, a halfway position (0.5) maps to -0.168 + 0.5 * 0.441 =
                // 0.0525.
                fraction = minpos + fraction * (maxpos-minpos); 

                Vector3 tempV = cursor.transform.localPosition;
                tempV.y = fraction;
                cursor.transform.localPosition = tempV;
            }

            
        }


    }
}
