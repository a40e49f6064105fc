/*
 * Runs a hidden two-button code: each CheatButton object checks its press against a shared step
 * pattern, and a full match vibrates the device and sets launchfader on whichever map component
 * the scene has. PressActivateCheat must set the static CheatActivation flag before a scene loads,
 * otherwise Awake destroys the cheat buttons. A separate admin-only toggle flips the static
 * DownloadCheat flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class cheatbuttons : MonoBehaviour {

    public static bool CheatActivation;

    game_targetmap tmap;
    game_target_ebeacon emap;


    /// <summary>
    /// Expected button for each step: 0 is CheatButton1 and 1 is CheatButton2.
    /// </summary>
    int[] sequence = { 1, 1, 0, 0, 1, 1 };
    /// <summary>
    /// Static, so both buttons advance the same progress counter. Awake resets it to 0.
    /// </summary>
    static int nsequence;

    public static bool DownloadCheat;

    void Awake()
    {
       
        if (!gameObject.name.Contains("CheatButton"))
        {
            return;
        }
            
        if (!CheatActivation)
        {
            Destroy(gameObject);
            return;
        }
        if (GameObject.Find("game_targetmap") != null)
        {
            this.tmap = GameObject.Find("game_targetmap").GetComponent<game_targetmap>();
        }
        else
        {
           
            this.emap = GameObject.Find("settitle").GetComponent<game_target_ebeacon>();
        }
        nsequence = 0;
    }

    public void PressActivateCheat()
    {
        CheatActivation = true;
    }

    public void PressCheat()
    {
        int expected = 0;
        if (gameObject.name == "CheatButton1") { expected = 0; }
        if (gameObject.name == "CheatButton2") { expected = 1; }

        // A wrong press restarts at step 0, not at a partial match. For example, presses 1,1,1
        // reset on the third press because step 2 expects 0.
        if (sequence[nsequence] == expected)
        {
            nsequence++;
            if (nsequence == sequence.Length)
            {
                nsequence = 0;
                Handheld.Vibrate();
                if (this.tmap != null)
                {
                    this.tmap.launchfader = true;
                }
                else
                { // else u stand in eb screen
                    this.emap.launchfader = true;
                }

            }
        }
        else
        {
            nsequence = 0;
        }
    }

    public void PressTakePicture()
    {
        overallinterface.LoadLevel("profilepicture");
    }

    public void PressDownloadCheat()
    {
        if (bufferme.GetInt("IsAdmin", 0) == 1)
        {
            Text mc = Helper.FindInChildren(gameObject, "Text").GetComponent<Text>();
            // An empty label means off, so the label text also holds the toggle state.
            if (mc.text == string.Empty)
            {
                DownloadCheat = true;
                mc.text = "DOWNLOADCHEAT ON";
            }
            else
            {
                DownloadCheat = false;
                mc.text = string.Empty;
            }
        }
    }
}
