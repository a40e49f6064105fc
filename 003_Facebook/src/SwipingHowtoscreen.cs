/*
 * Shows the swiping how-to screen only until it has been seen once, and sets a global line-drawing
 * flag while it is visible.
 */
using UnityEngine;

public class SwipingHowtoscreen : MonoBehaviour {

    void Start () {
        if(GameSaver.data.ShowedSwipingHowtoscreen)
            HideScreen();
        else
            PixelPerfectLine.globalDisable = true;

        GameSaver.data.ShowedSwipingHowtoscreen = true;
    }

    public void HideScreen () {
        gameObject.SetActive(false);
        // Clears the flag that Start sets while the screen is shown.
        PixelPerfectLine.globalDisable = false;
    }

    void Update () {
	
	}
}
