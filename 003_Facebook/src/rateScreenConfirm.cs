/*
 * Shows the rate-app confirmation screen. Awake loads the background from the persisted brand
 * files, and Start logs the scene and begins blinking the play button. OnAppRate opens the store
 * only when passed true, then calls Quit, which returns through the scene history to "GameList".
 */
using UnityEngine;
using System.Collections;

public class rateScreenConfirm : MonoBehaviour
{
    private overallinterface overall;
    public GameObject playButton;
    public GameObject background;
    bool quitting;
    void Awake ()
    {
        quitting = false;
        Texture2D ttt = texturestack.LoadTextureStackFile(Application.persistentDataPath + "/brandfiles/" + "app_rating_background.png", true);
        StaticHelper.SetTextureOnGameObject(background, ttt);
    }

    void Start()
    {
        GlobalAnalytics.LogScene("Rate_App_Confirm_Screen");

        StartCoroutine(BlinkPlayButton());

        if (overallinterface.GetOver() != null)
        {
            overall = overallinterface.GetOver().GetComponent<overallinterface>();
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
	
    /// <summary>
    /// Waits 3 s, then repeats 3 s of blinking followed by 8 s of rest while the button is active.
    /// While it is inactive, the loop checks again the next frame, and it keeps running for the
    /// life of the object.
    /// </summary>
    private IEnumerator BlinkPlayButton()
    {
        yield return new WaitForSeconds(3f);
        while (true)
        {
            if (playButton.activeInHierarchy)
            {
                playButton.GetComponent<Blinkthis>().Blink(0.1f, 1.01f, 0.01f);
                yield return new WaitForSeconds(3f);
                playButton.GetComponent<Blinkthis>().Stopblink();
                yield return new WaitForSeconds(8f);
            }
            else
            {
                yield return null;
            }
        }
    }
    
    //play button
    public void OnAppRate(bool value)
    {
        if(value)
        {
            GlobalAnalytics.LogEvent("Rate_App_ButtonClicked", string.Empty);
            open_store.openStore();
        }
        Quit();
    }

    public void Quit()
    {
        if (quitting)
        {
            return;
        }
        // This is set before navigating, so a repeated click or a second OnAppRate call does not
        // open the scenes again.
        quitting = true;
        GameObject g = overallinterface.GetOver();

        // The value is fetched again here because Start assigns overall only when GetOver returned
        // an object.
        overall = g.GetComponent<overallinterface>();
        overall.OpenLastScenesUntil("GameList");
    }
}
