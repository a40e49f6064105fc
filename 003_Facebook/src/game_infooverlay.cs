/*
 * Shows an info overlay by moving this object and its quit popup between an off-screen x of 1000
 * and on-screen positions, driven by keys in bufferme. When Update sees "showinfo", it resets
 * three scroll containers and picks an XML node from "gameoverdisplay" and "rewardinfo". With no
 * node it falls back to badge text from the root node. It then writes the title and text and lays
 * out images cloned from a hidden template along x. "infooverlay" marks the overlay as open, and
 * once that key is removed Update moves the overlay back off screen.
 */
using UnityEngine;
using System;
using System.Xml;

#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void

public class game_infooverlay : MonoBehaviour
{
    /// <summary>
    /// Local position of the overlay; x is 1000 while hidden and 0 while shown, and Update tests x
    /// == 0 to know it is visible.
    /// </summary>
    Vector3 pos;
    /// <summary>
    /// Local position of the quit popup; x is 1000 while hidden and -0.114 while shown.
    /// </summary>
    Vector3 qpos;
    TextMesh infotitle;
    TextMesh infotext;
    TextMesh infotext2;
    GameObject quitinfopopup;

    /// <summary>
    /// Hidden template; each displayed image is an Instantiate of it placed under the same parent.
    /// </summary>
    GameObject imagetoclone;
    /// <summary>
    /// Slots 0 to nnewtexture-1 hold the textures and clones made by the last display. Being
    /// static, they are shared by every instance and are cleared at the start of the next display.
    /// </summary>
    static Texture2D[] newtexture = new Texture2D[10];
    static GameObject[] newobjects = new GameObject[10];
    static int nnewtexture = 0;

    void Awake()
    {
        // Starts closed: a leftover flag would otherwise keep Update from ever hiding a shown
        // overlay.
        bufferme.DeleteKey("infooverlay");
        quitinfopopup = Helper.FindInChildren(gameObject, "quitinfopopup_override");
        infotitle = Helper.FindInChildren(gameObject, "infotitle").GetComponent<TextMesh>();
        // Two text windows get the same text: textwindow sits beside images, textwindowfull is for
        // text alone, and only one is activated at the end of a display.
        infotext = Helper.FindInChildren(Helper.FindInChildren(gameObject, "textwindow"), "infotext").GetComponent<TextMesh>();
        infotext2 = Helper.FindInChildren(Helper.FindInChildren(gameObject, "textwindowfull"), "infotext").GetComponent<TextMesh>();
        imagetoclone = Helper.FindInChildren(gameObject, "imagetoclone");
        imagetoclone.SetActive(false);
        // Moves the overlay off screen to x 1000 so it stays invisible until "showinfo" is set.
        pos = gameObject.transform.localPosition;
        pos.x = 1000;
        gameObject.transform.localPosition = pos;
        qpos = quitinfopopup.transform.localPosition;
        qpos.x = 1000f;
        quitinfopopup.transform.localPosition = qpos;
    }

    void OnDestroy()
    {
        // Clears the open flag so other code does not see the overlay as open after it is gone.
        bufferme.DeleteKey("infooverlay");
    }

    void Update()
    {
        // Visible but the flag was removed elsewhere, so slide both overlay and popup back off
        // screen.
        if (pos.x == 0 && !bufferme.HasKey("infooverlay"))
        {
            pos.x = 1000;
            gameObject.transform.localPosition = pos;
            qpos.x = 1000f;
            quitinfopopup.transform.localPosition = qpos;
        }
        if (bufferme.HasKey("showinfo"))
        {
            // Consumes the request so the display is built once per "showinfo".
            bufferme.DeleteKey("showinfo");
            // Resets both text scrollers to their start y and the image strip to its start x, so
            // each display begins unscrolled.
            Vector3 temx = game_scrollInfotext.textscrollfather.transform.position;
            temx.y = game_scrollInfotext.startval;
            game_scrollInfotext.textscrollfather.transform.position = temx;
            temx = game_scrollInfotextfull.textscrollfather.transform.position;
            temx.y = game_scrollInfotextfull.startval;
            game_scrollInfotextfull.textscrollfather.transform.position = temx;
            temx = game_scrollinfoimages.textscrollfather.transform.localPosition;
            temx.x = game_scrollinfoimages.startval;
            game_scrollinfoimages.textscrollfather.transform.localPosition = temx;
            pos.x = 0;
            gameObject.transform.localPosition = pos;
            qpos.x = -0.114f;
            quitinfopopup.transform.localPosition = qpos;
            // Without this flag the first branch of Update would hide the overlay again on the
            // next frame.
            bufferme.SetInt("infooverlay", 1);
            XmlNode rewardnode = null;
            XmlNode treasurechallenge = null;

            // With no "gameoverdisplay" key the node is RewardInfo if "rewardinfo" exists, else
            // ChallengeInfo. Value 1 gives RewardInfo, value 2 gives RewardInfo under the treasure
            // challenge, and any other value leaves the node null.
            if (!bufferme.HasKey("gameoverdisplay"))                
            {
                if (bufferme.HasKey("rewardinfo"))
                {
                    rewardnode = overallinterface.challenge.SelectSingleNode("RewardInfo");
                }
                else
                {
                    rewardnode = overallinterface.challenge.SelectSingleNode("ChallengeInfo");
                }
            }
            else
            {
                switch (bufferme.GetInt("gameoverdisplay", 0))
                {
                    case 1:
                        rewardnode = overallinterface.challenge.SelectSingleNode("RewardInfo");
                        break;
                    case 2: //treasure hunt
                        // Any exception from the treasure lookup is treated as no treasure
                        // challenge, which leads to the badge texts.
                        try
                        {
                            treasurechallenge = overallinterface.treasurenode.SelectSingleNode("TreasureChallenge");
                        }
                        catch
                        {
                            treasurechallenge = null;
                        }
                        if (treasurechallenge != null)
                        {
                            rewardnode = treasurechallenge.SelectSingleNode("RewardInfo");
                        }
                        break;
                }
            }

            string badgeimage = string.Empty;
            string title;
            string text;
            // badgeimage is set only here, so a display shows either the badge image or the node's
            // ChallengeInfoImages, never both.
            if (rewardnode == null) //badge
            {
                title = overallinterface.GetMyValueFromRootNode("BadgeInfoTitle");
                text = overallinterface.GetMyValueFromRootNode("BadgeInfoText");
                badgeimage = overallinterface.GetMyValueFromRootNode("BadgeInfoImage");
            }
            else
            {
                title = overallinterface.GetMyValueFromRootNode("Title", rewardnode);
                text = overallinterface.GetMyInnerTextFromRootNode("Text", rewardnode);
            }

            wraptextmesh.TryWrap(infotitle.gameObject, title);
            wraptextmesh.TryWrap(infotext.gameObject, text);
            wraptextmesh.TryWrap(infotext2.gameObject, text);
            // Color is set both on the TextMesh and on its renderer material's _Color.
            infotitle.color = overallinterface.InfoPageTitleColor;
            infotext.color = overallinterface.InfoPageTextColor;
            infotext2.color = overallinterface.InfoPageTextColor;
            Renderer renderer = infotitle.gameObject.GetComponent<Renderer>();
            renderer.material.SetColor("_Color", overallinterface.InfoPageTitleColor);
            renderer = infotext.gameObject.GetComponent<Renderer>();
            renderer.material.SetColor("_Color", overallinterface.InfoPageTextColor);
            renderer = infotext2.gameObject.GetComponent<Renderer>();
            renderer.material.SetColor("_Color", overallinterface.InfoPageTextColor);

            // Destroys the clones of the previous display before any new ones are made.
            for (int i = 0; i < nnewtexture; i++)
            {
                if (newobjects[i] != null)
                {
                    Destroy(newobjects[i]);
                }
                newobjects[i] = null;
                newtexture[i] = null;
            }
            nnewtexture = 0;
            int curstackforme = 1;
            float newxposition = 0.0f;
            // Set to 0 here and then, per loaded image, to the x value computed below.
            game_scrollinfoimages.maxyval = 0;
            // Stays true until an image actually loads, and at the end selects textwindowfull
            // instead of textwindow.
            bool onlytextandmaybebadgeimage = true;
            if (badgeimage != string.Empty)
            {
                // Path is persistentDataPath/_CURRENTGAME/Resources/<badge image>, with
                // backslashes turned into forward slashes.
                string sourcepath = Application.persistentDataPath
                                    + "/" + overallinterface._CURRENTGAME + "/Resources/" +
                                    badgeimage;
                sourcepath = sourcepath.Replace("\\", "/");

                sourcepath = overallinterface.MakeSureExistingDirectoryMatchesPath(sourcepath);

                GameObject newobject;
                newobject = Instantiate(imagetoclone);
                newobject.transform.SetParent(imagetoclone.transform.parent);
                Vector3 pos = new Vector3(newxposition, 0, 0);
                newobject.transform.localPosition = pos;
                newobject.transform.localEulerAngles = Vector3.zero;
                newtexture[nnewtexture] = texturestack.LoadTextureStackFile(sourcepath, true);
                // A missing file destroys the clone and leaves the counters unchanged, so the slot
                // is reused by the next image.
                if (newtexture[nnewtexture] == null)
                {
                    Debug.Log("ERRORmissing file:" + sourcepath);
                    Destroy(newobject);
                }
                else
                {
                    // X scale keeps the aspect ratio against a height of 1.8. For a 400x200
                    // texture, locscale = 400*1.8/200 = 3.6 and scrollbackscale = 400*0.0088 =
                    // 3.52.
                    float locscale = ((newtexture[nnewtexture].width * 1.8f) / (newtexture[nnewtexture].height));
                    float scrollbackscale = (newtexture[nnewtexture].width * 0.0088f);
                    // The first image sets maxyval to its own x. Later ones add half a step: two
                    // 400-wide images sit at x 0 and 3.872, giving maxyval 0, then 3.872 + 1.936 =
                    // 5.808.
                    if (onlytextandmaybebadgeimage)
                    {
                        game_scrollinfoimages.maxyval = newxposition;
                    }
                    else
                    {
                        game_scrollinfoimages.maxyval = newxposition + (scrollbackscale * 0.55f);
                    }
                    newxposition = newxposition + (scrollbackscale * 1.1f);
                    Vector3 localscale = new Vector3(locscale, 1.8f, 1.8f);
                    newobject.transform.localScale = localscale;
                    newobject.GetComponent<Renderer>().material.SetTexture("_MainTex", newtexture[nnewtexture]);
                    newobject.SetActive(true);
                    newobjects[nnewtexture] = newobject;
                    curstackforme++;
                    nnewtexture++;
                    onlytextandmaybebadgeimage = false;
                }
            }
            else if (rewardnode != null && rewardnode.SelectSingleNode("ChallengeInfoImages") != null)
            {
                // Only child elements named Image are used; each inner text is a path under the
                // game's Resources folder.
                foreach (XmlNode tryme in (rewardnode.SelectSingleNode("ChallengeInfoImages")))
                {
                    if (tryme.Name == "Image")
                    {

                        XmlNode childChallengeToForm = tryme;
                        string sourcepath = Application.persistentDataPath
                                            + "/" + overallinterface._CURRENTGAME + "/Resources/" +
                                            childChallengeToForm.InnerText;
                        sourcepath = sourcepath.Replace("\\", "/");

                        sourcepath = overallinterface.MakeSureExistingDirectoryMatchesPath(sourcepath);

                        GameObject newobject;
                        newobject = Instantiate(imagetoclone);
                        newobject.transform.SetParent(imagetoclone.transform.parent);
                        Vector3 pos = new Vector3(newxposition, 0, 0);
                        newobject.transform.localPosition = pos;
                        newobject.transform.localEulerAngles = Vector3.zero;
                        newtexture[nnewtexture] = texturestack.LoadTextureStackFile(sourcepath, true);
                        if (newtexture[nnewtexture] == null)
                        {
                            Debug.Log("ERRORmissing file:" + sourcepath);
                            Destroy(newobject);
                            // Skips the counter and position updates, so a missing image leaves no
                            // gap in the strip.
                            continue;
                        }
                        float locscale = ((newtexture[nnewtexture].width * 1.8f) / (newtexture[nnewtexture].height));
                        float scrollbackscale = (newtexture[nnewtexture].width * 0.0088f);
                        if (onlytextandmaybebadgeimage)
                        {
                            game_scrollinfoimages.maxyval = newxposition;
                        }
                        else
                        {
                            game_scrollinfoimages.maxyval = newxposition + (scrollbackscale * 0.55f);
                        }
                        newxposition = newxposition + (scrollbackscale * 1.1f);
                        Vector3 localscale = new Vector3(locscale, 1.8f, 1.8f);
                        newobject.transform.localScale = localscale;
                        newobject.GetComponent<Renderer>().material.SetTexture("_MainTex", newtexture[nnewtexture]);
                        newobject.SetActive(true);
                        newobjects[nnewtexture] = newobject;
                        curstackforme++;
                        nnewtexture++;
                        onlytextandmaybebadgeimage = false;
                    }
                }
            }
            // If any image loaded, text goes in the window beside the images; otherwise the
            // full-width window is used.
            if (!onlytextandmaybebadgeimage)
            {
                Helper.FindInChildren(gameObject, "textwindow").SetActive(true);
                Helper.FindInChildren(gameObject, "textwindowfull").SetActive(false);
            }
            else
            {
                Helper.FindInChildren(gameObject, "textwindow").SetActive(false);
                Helper.FindInChildren(gameObject, "textwindowfull").SetActive(true);
            }
        }
    }
}
