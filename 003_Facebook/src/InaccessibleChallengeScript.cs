/*
 * Handles a press on a challenge that can't be reached. A press inside the shared wait window is
 * ignored; otherwise, after half a second, a hint popup appears unless a challenge priority was
 * stored in the meantime. The camera used for the button depends on which scene is loaded.
 */
using UnityEngine;
using System.Collections;

public class InaccessibleChallengeScript : buttonswap
{
    public override void ButtonPressed()
    {
        if (game_button_selectchallenge.buttonpresswaittime > Time.time)
        {
            return; // button reject, because a kinda like double click would disable the camera subsequently
        }
        StartCoroutine("ShowMeIfNothingElseHappens");
    }



    public override void ButtonCamera()
    {
        if (overallinterface.loadedLevelname() == "game_challengemap")
        {
            ButtonSetCamera("Main Camera");
        }
        else
        {
            ButtonSetCamera("GPSCamera");
        }
    }



    IEnumerator ShowMeIfNothingElseHappens()
    {
        yield return new WaitForSeconds(0.5f);

        if (!bufferme.HasKey("challengepriorityset") && !bufferme.HasKey("challengenonepriorityset"))
        {
            game_treasurehint_popup_missing.inst.Show(false);
        }
    }

}
