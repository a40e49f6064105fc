/*
 * Starts Unity's location service and compass on load when ValidateLocation is set, unless
 * overallinterface.NoLocation disables location outside the GameList scene. OnDestroy re-enables
 * the compass under the same condition. The two static restart methods have empty bodies.
 */
using UnityEngine;

public class location_detector : MonoBehaviour
{
	public bool ValidateLocation;
	static bool GPSOnRequest = false;


	void Awake ()
	{
        RestartLocationOniOS_Record();
       
        
        // The GameList scene overrides NoLocation.
        if (!(overallinterface.NoLocation) || overallinterface.lastloadedlevelname == "GameList")
        {
            if (ValidateLocation)
            {
                // Start(3, 3) asks for 3 m accuracy and updates every 3 m; on GameList it is
                // called before the status check as well.
                if (overallinterface.lastloadedlevelname == "GameList")
                    Input.location.Start(3f, 3f);

                if (Input.location.status != LocationServiceStatus.Running)
                {
                    // A popup is shown each time the service is not yet running at this point.
                    overallinterface.DisplayPopup("Input.location.Start location_detector", string.Empty);


                    Input.location.Start(3f, 3f);
                    Input.compass.enabled = true;
                }
            }
        }
	}

	void OnDestroy ()
	{
        if (overallinterface.NoLocation == false || overallinterface.lastloadedlevelname == "GameList")
        {
            Input.compass.enabled = true;
        }
		
	}

    static double RestartTimer = 0;

    public static void RestartLocationOniOS_Record()
    {
    }

    public static void RestartLocationOniOS()
    {
    }
}
