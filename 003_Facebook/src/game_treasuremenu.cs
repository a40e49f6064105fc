/*
 * Builds the hint page, where a hidden template is cloned once per hint. Each clone goes to a
 * fixed spot chosen by the total hint count and shows as open or closed depending on how many
 * hints have been found. Awake finds and hides the template and sets the localized title. Start
 * sizes and places the avatar from the brand settings, lays out the hints, and then chooses which
 * popup or button effects to show. Blink pulses an object's scale between 90% and 100% until its
 * flag is cleared, and StopDance clears the flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class game_treasuremenu : MonoBehaviour {

    /// <summary>
    /// Hidden template; each clone is parented next to it.
    /// </summary>
    GameObject toclone;
    /// <summary>
    /// Clones in creation order, so list index equals hint index; Start uses found count minus one
    /// to reach the latest found hint.
    /// </summary>
    List<GameObject> hintlist;
    /// <summary>
    /// Loop conditions for Blink: treasureblink for the object named treasure_button, blink for any
    /// other object.
    /// </summary>
    public bool blink = false;
    public bool treasureblink = false;

    
    void Awake () {
        this.toclone = Helper.FindInChildren(GameObject.Find("mainbackground"), "toclone");
        this.toclone.SetActive(false);

        TextMesh text = Helper.FindInChildren(GameObject.Find("top_anchor"), "text").GetComponent<TextMesh>();
        string mytext = localization.GetTextWithKey("HintPageTitle", true);
        wraptextmesh.TryWrap(text.gameObject, mytext, false);
        text.color = overallinterface.DefaultSBTitleColor;

    }

    void Start () {

        // Defaults equal case 0, so a size value outside 0-3 keeps these and leaves the avatar
        // scale unchanged.
        float x_offset = -0.2568f;
        float max_height = 770f;
        GameObject avatar = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor"), "avatar");
        Vector3 tmpscale = avatar.transform.localScale;
        // Each size step moves the avatar 0.017 to the right and adds 0.35 to the scale factor;
        // for example, size 2 gives x -0.2228 and scale times 1.7.
        switch(BrandData.StoryBoardAvatarSize) {
            case 0:
                x_offset = -0.2568f;
                max_height = 770f;
            break;
            case 1:
                x_offset = -0.23979999f;
                tmpscale = tmpscale * 1.35f;
                max_height = 725f;
            break;
            case 2:
                x_offset = -0.22279999f;
                tmpscale = tmpscale * 1.7f;
                max_height = 680f;
            break;
            case 3:
                x_offset = -0.2058f;
                tmpscale = tmpscale * 2.05f;
                max_height = 640f;
            break;
        }
        avatar.transform.localScale = tmpscale;

        avatar = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor"), "avatar");
        Vector3 tmppos = avatar.transform.localPosition;
        tmppos.x = x_offset;
        avatar.transform.localPosition = tmppos;

        // For a right-hand avatar, the x position set above is mirrored and the title text moves
        // to a fixed x.
        if (!BrandData.StoryBoardLeftAvatar) {
            avatar = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor"), "avatar");
            tmppos = avatar.transform.localPosition;
            tmppos.x = -tmppos.x;
            avatar.transform.localPosition = tmppos;

            avatar = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor"), "text");
            tmppos = avatar.transform.localPosition;
            tmppos.x = -0.07624426f;
            avatar.transform.localPosition = tmppos;
        }

        // avatar2 copies the avatar's final world position and scale, after any mirroring, so the
        // two overlap.
        avatar = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor"), "avatar");
        GameObject avatar2 = Helper.FindInChildren(Helper.FindInChildren(GameObject.Find("top_anchor"), "inner_anchor"), "avatar2");
        avatar2.transform.position = avatar.transform.position;
        avatar2.transform.localScale = avatar.transform.localScale;

        hintlist = new List<GameObject>();
        int hintcounter = 0;
        float tmpx = 0f;
        float tmpy = 0.5f;
        // The layout depends on the total count; a count above five matches no case, so every
        // clone keeps the initial (0, 0.5).
        for(int i = 0; i < trip_portal.Hints_HowMany(); i ++) {
            switch(trip_portal.Hints_HowMany()) {
            case 1:
                tmpx = 0f;
                tmpy = -0.049f;
                break;
            case 2:
                switch (i) {
                case 0:
                    tmpx = 0f;
                        tmpy = 0.252f;
                    break;
                            case 1:
                        tmpx = 0f;
                        tmpy = -0.302f;
                        break;
                }
                break;
            case 3:
                switch(i) {
                    case 0:
                        tmpx = 0f;
                        tmpy = 0.252f;
                        break;
                    case 1:
                        tmpx = -0.28f;
                        tmpy = -0.18f;
                        break;
                    case 2:
                        tmpx = 0.28f;
                        tmpy = -0.18f;
                        break;
                }
                break;
            case 4:
                switch(i) {
                    case 0:
                        tmpx = 0f;
                        tmpy = 0.383f;
                        break;
                    case 1:
                        tmpx = -0.28f;
                        tmpy = -0.049f;
                        break;
                    case 2:
                        tmpx = 0.28f;
                        tmpy = -0.049f;
                        break;
                    case 3:
                        tmpx = 0f;
                        tmpy = -0.481f;
                        break;
                }
                break;
            case 5:
                switch(i) {
                    case 0:
                        tmpx = 0f;
                        tmpy = 0.025f;
                        break;
                    case 1:
                        tmpx = -0.28f;
                        tmpy = -0.407f;
                        break;
                    case 2:
                        tmpx = 0.28f;
                        tmpy = -0.407f;
                        break;
                    case 3:
                        tmpx = -0.28f;
                        tmpy = 0.456f;
                        break;
                    case 4:
                        tmpx = 0.28f;
                        tmpy = 0.456f;
                        break;
                }
            break;
            }
            GameObject hintclone = GameObject.Instantiate(this.toclone);
            hintclone.transform.SetParent(this.toclone.transform.parent);
            hintclone.transform.localPosition = new Vector3(tmpx, tmpy, -0.1f);
            // Adds 0.2 to x and y and 1 to z of the template's scale.
            hintclone.transform.localScale = hintclone.transform.localScale + new Vector3(0.2f, 0.2f, 1f);
            hintclone.name = "Hint" + hintcounter;
            // Set on each pass, so after the loop it holds the last index, which is the count
            // minus one.
            StaticHelper.HintNumber = hintcounter;
            // Hints with an index below the found count show open; for example, with 3 hints and 2
            // found, Hint0 and Hint1 hide "closed" and Hint2 hides "open".
            if(i < trip_portal.Hints_HowManyFound()) {
                Helper.FindInChildren(hintclone, "closed").SetActive(false);
            } else {
                Helper.FindInChildren(hintclone, "open").SetActive(false);
            }
            hintclone.SetActive(true);
            hintlist.Add(hintclone);
            hintcounter ++ ;
        }


        // Pulses the most recently found hint, then resets the flag to 0 so it happens only once;
        // this needs at least one found hint, because the index is the found count minus one.
        if(bufferme.GetInt("showhintpopup", 0) == 1) {
            StartCoroutine(Blink(hintlist[trip_portal.Hints_HowManyFound() - 1]));
            bufferme.SetInt("showhintpopup", 0);
        }

        // When every hint is found, the popup shows once per game code, and the Treasuredisplay_
        // key with that code records it; otherwise the treasure button's Blinkthis is removed and
        // the quit button's StartBlinking is called with false.
        if(trip_portal.Hints_HowManyFound() == trip_portal.Hints_HowMany()) {
            if(!bufferme.HasKey("Treasuredisplay_" + bufferme.GetString("current_gamecode"))) {
                bufferme.SetInt("Treasuredisplay_" + bufferme.GetString("current_gamecode"), 1);
                game_treasurehint_popup_missing.inst.Show(true);
            }
        } else {
            Blinkthis bl = GameObject.Find("treasure_button").GetComponent<Blinkthis>();
            Destroy(bl);

            bl = GameObject.Find("quit_button").GetComponent<Blinkthis>();
            bl.StartBlinking(false);
        }
    }

    void Update () {
  
    }

    /// <summary>
    /// Starts from the current x scale; every 0.03 s, x and y change by 1% of that start value,
    /// shrinking until x is at or below 90% and then growing until it is back at or above 100%,
    /// with z untouched; a start of 1.0 gives about 10 steps each way, roughly 0.6 s per cycle.
    /// </summary>
    IEnumerator Blink(GameObject gameObject) {
        if(gameObject == null) {
            yield return null;
        }
        bool goup = false;
        this.blink = true;
        this.treasureblink = true;
        float scalevalue = gameObject.transform.localScale.x;
        Vector3 defaultvalue = gameObject.transform.localScale;
        if(gameObject.name == "treasure_button") {
            while(treasureblink == true) {
                if(gameObject.transform.localScale.x <= scalevalue / 10 * 9) {
                    goup = true;
                }
                if(gameObject.transform.localScale.x >= scalevalue) {
                    goup = false;
                }

                if(!goup) {
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x - scalevalue / 100, gameObject.transform.localScale.y - scalevalue / 100, gameObject.transform.localScale.z);
                } else {
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + scalevalue / 100, gameObject.transform.localScale.y + scalevalue / 100, gameObject.transform.localScale.z);
                }
                yield return new WaitForSeconds(0.03f);
            }
        } else {
            while(blink == true) {
                if(gameObject.transform.localScale.x <= scalevalue / 10 * 9) {
                    goup = true;
                }
                if(gameObject.transform.localScale.x >= scalevalue) {
                    goup = false;
                }

                if(!goup) {
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x - scalevalue / 100, gameObject.transform.localScale.y - scalevalue / 100, gameObject.transform.localScale.z);
                } else {
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + scalevalue / 100, gameObject.transform.localScale.y + scalevalue / 100, gameObject.transform.localScale.z);
                }
                yield return new WaitForSeconds(0.03f);
            }
        }
    }
    
    /// <summary>
    /// Clearing the flags ends either loop at its next check, within about 0.03 s.
    /// </summary>
    public void StopDance() {
        StopCoroutine("Blink");
        this.blink = false;
        this.treasureblink = false;
    }

}
