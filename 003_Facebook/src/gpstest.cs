/*
 * Bridges to Java methods on the current Android activity to check GPS availability and to copy
 * the latest position and compass heading into PlayerPrefs. Both methods are static and swallow
 * every exception, so off Android they return false or do nothing. PollGPS starts the Java-side
 * tracking once per process, guarded by firsttime, and then reads fresh values on every call.
 */
using UnityEngine;

public class gpstest : MonoBehaviour
{
    /// <summary>
    /// Static, so it stays false for the rest of the process after the first poll; it is cleared
    /// before the start call, so a start that throws is not tried again.
    /// </summary>
    public static bool firsttime = true;
    private void Start()
    {
        
    }

    public static bool GPSAvailable()
    {
        try
        {
            using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
                long status = activity.CallStatic<long>("AndroidGPSAvailable");

                // Only a status of exactly 1 counts as available; any other value, or an
                // exception, falls through to false.
                if (status == 1) // GPS Available! 
                {
                    return true;
                }
            }
        }
        catch (System.Exception)
        {
        }
        return false;
    }

    public static void PollGPS()
    {
        try
        {
            using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");

                if (activity != null)
                {
                    if (firsttime)
                    {
                        firsttime = false;
                        activity.CallStatic("StartGPSCoords", new object[] { activity });
                    }

                    activity.CallStatic("GetGPSCoords", new object[] { activity });



                    double Lat = activity.CallStatic<double>("GetGPSLat");
                    double Lon = activity.CallStatic<double>("GetGPSLon");

                    // A reading with either coordinate exactly zero leaves the previously stored
                    // pair untouched; both values are narrowed to float for storage.
                    if (Lon != 0.0f && Lat != 0.0f)
                    {
                        PlayerPrefs.SetFloat("claudecoordslong", (float)Lon);
                        PlayerPrefs.SetFloat("claudecoordslat", (float)Lat);
                    }

                    // The heading is stored on every successful poll, with no zero check.
                    int Compass = activity.CallStatic<int>("GetGPSCompass");
                    PlayerPrefs.SetFloat("claudecoordscompass", (float)(Compass));
                }

                
            }
        }
        catch (System.Exception)
        {
        }
    }
}
