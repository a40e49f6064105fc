/*
 * Hides the scene object named PointsText when overallinterface.Type is "Tour", "Audio", "Map" or
 * "AudioGuide"; any other type leaves it as it is.
 */
using UnityEngine;

public class arrangepointsdisplay : MonoBehaviour {
    private GameObject PointsText;

    private void Awake() {
        PointsText = GameObject.Find("PointsText");
        if(PointsText != null) {
            switch(overallinterface.Type){
                case "Tour": {
                    PointsText.SetActive(false);
                    break;
                }
                case "Audio": {
                    PointsText.SetActive(false);
                    break;
                }
                case "Map": {
                    PointsText.SetActive(false);
                    break;
                }
                case "AudioGuide": {
                    PointsText.SetActive(false);
                    break;
                }
            }
        }    
    }

    void Update() {
        // Repeats the check each frame; after hiding, GameObject.Find skips the inactive object
        // and returns null, so later frames do nothing.
        Awake();
    }
}
