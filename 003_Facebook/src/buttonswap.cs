/*
 * Turns an object with a collider into a clickable button. Each frame `_Update` casts a ray from
 * the mouse against the object's own collider. On press it tints the object and its children
 * darker, and on release it tints them back. A release on the collider within 40 pixels of the
 * press point counts as a click: it plays a sound and starts `Scaleback`, which shrinks any
 * enlarged scale back to `MyScaler` and then calls the virtual `ButtonPressed` that subclasses
 * override. `_Awake` must run before `_Update`, because it captures `MyScaler`, creates the
 * `AudioSource`, loads the shared clips and finds the camera.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Helpers;

public class buttonswap : MonoBehaviour
{
    /// <summary>
    /// Created in `_Awake`; each click assigns its clip just before playing.
    /// </summary>
    private AudioSource audioSource;
    /// <summary>
    /// Static clips shared by all instances, loaded only by the first `_Awake` that finds
    /// `soundbutton1` null.
    /// </summary>
    private static AudioClip soundbutton1;
    private static AudioClip soundbutton2;
    private static AudioClip soundbutton3;

    public Camera m_ViewCamera;
    public bool inputbusy = false;
    private Vector3 MyScalerTarget;
    /// <summary>
    /// Current scale factor relative to `MyScaler`. It is 1.1 right after a scaled click, stepped
    /// down by `Scaleback`, and reset to 1 by `ForceSize`.
    /// </summary>
    private float Mymultiplier;
    /// <summary>
    /// Static, so it reflects the latest press or release on any `buttonswap`; every `_Awake`
    /// clears it.
    /// </summary>
    public static bool anybuttonpressed = false;

    public GameObject on;
    public GameObject off;

    /// <summary>
    /// Screen position of the press, compared on release to tell a click from a drag.
    /// </summary>
    private Vector3 originpos;
    /// <summary>
    /// While this shared flag is true, a press on any button records nothing, so its release cannot
    /// fire a click.
    /// </summary>
    public static bool scrollingup = false;

    /// <summary>
    /// Rest scale captured in `_Awake`; `ForceSize` and `Scaleback` scale relative to it.
    /// </summary>
    public Vector3 MyScaler;

    public bool overridebutton = false;
    /// <summary>
    /// Set when a press lands on this button and cleared on any release; it gates both the click
    /// and the re-lightening.
    /// </summary>
    public bool wasIpressed = false;
    public bool usefatherasroot = false;

    public GameObject waitingoverlay;

    public bool soundon = true;

    public string defaultvalue = string.Empty;
    
    /// <summary>
    /// Chooses the press feedback: false tints the object on press and release, true instead
    /// enlarges it to 1.1 on click.
    /// </summary>
    bool ScaleEffect = false;

    public overallinterface overall = null;

    public bool buttonpresssequence = false;

    public bool leftover = false; // keep button looking dark after click if it disables it

    /// <summary>
    /// Protected, so subclasses can stop all input handling in `_Update`.
    /// </summary>
    protected bool isButtonClickable = true;

    private void Awake()
    {
        _Awake();
    }

    private void Reset()
    {
        _Awake();
    }

    /// <summary>
    /// Called from both `Awake` and `Reset`; each call adds a new `AudioSource` component.
    /// </summary>
    public void _Awake()
    {
        Helper.DebugAwake(GetType().ToString());

        GameObject overgo = overallinterface.GetOver();
        if (overgo)
        {
            overall = overgo.GetComponent<overallinterface>();
        }
        
        // Searched for only when not assigned; if no such object exists, the overlay check in
        // `_Update` is skipped.
        if (waitingoverlay == null) waitingoverlay = GameObject.Find("waitingoverlay");

        anybuttonpressed = false;

        audioSource = gameObject.AddComponent<AudioSource>();
        if (soundbutton1 == null)
        {
            soundbutton1 = Resources.Load("sfx_menu_clic_01") as AudioClip;
            soundbutton2 = Resources.Load("sfx_menu_clic_02") as AudioClip;
            soundbutton3 = Resources.Load("sfx_menu_clic_03") as AudioClip;
        }

        // Taken before any click scaling, so it records the rest scale.
        MyScaler = gameObject.transform.localScale;

        ButtonCamera();

        // `_Update` raycasts against this collider on press and release, so one is added if
        // missing.
        BoxCollider MyObject = GetComponent<BoxCollider>();
        if (MyObject == null)
        {
            gameObject.AddComponent<BoxCollider>();
        }

        on = Helper.FindInChildren(gameObject, "on");
        off = Helper.FindInChildren(gameObject, "off");

        ButtonShowNormal();

        Helper.DebugAwake(GetType().ToString());
    }

    private void OnEnable()
    {
        _OnEnable();
    }

    public void _OnEnable()
    {
        ButtonShowNormal();
        // Running the disable path here snaps the scale back to `MyScaler` and stops any sound
        // left playing from before the object was disabled.
        OnDisable();
    }

    private void Update()
    {
        _Update();
    }

    public void _Update()
    {
        // Each early return below skips both press and release handling for the frame. A press
        // made before one of them turns true therefore keeps `wasIpressed` set, and the dark tint,
        // until a later release is handled.
        if (versionoverlay.SpecialDisplay_popup != null && versionoverlay.SpecialDisplay_popup.activeSelf) return;

        if (m_ViewCamera != null && !Helper.IsDestroyed(m_ViewCamera.gameObject) && !m_ViewCamera.gameObject.activeSelf) return;

        if (waitingoverlay != null && waitingoverlay.activeInHierarchy) return;
        if (yesno.YesNo) return;

        // if there is already a gamover or an info display...
        if (!gameObject.name.Contains("override") && bufferme.HasKey("gameoverdisplay"))
        {
            return;
        }

        if (!gameObject.name.Contains("quitinfopopup") && bufferme.HasKey("infooverlay"))
        {
            return;
        }

        if (StaticHelper.DisableButtonswapUpdate) return;

        if (!isButtonClickable) return;

        if (m_ViewCamera == null) return;

        var ray = m_ViewCamera.ScreenPointToRay(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            // Presses are ignored while an object with either name exists in the scene.
            if (GameObject.Find("ScoreCounterWithRewards") != null) return;
            if (GameObject.Find("ChallengeTimeUp") != null) return;

            if (gameObject.name == "continue_button")
                Debug.DebugBreak();

            RaycastHit hit;
            // Only this object's collider is tested, so overlapping buttons can each react to the
            // same press.
            if (gameObject.GetComponent<Collider>().Raycast(ray, out hit, 100000000.0f))
            {
                if (scrollingup == false)
                {
                    // store the original click point
                    originpos = Input.mousePosition;
                    wasIpressed = true;

                    anybuttonpressed = true;

                    if (!ScaleEffect)
                    {
                        if (usefatherasroot)
                        {
                            // With `usefatherasroot` the tint covers the parent and all its
                            // descendants, siblings included.
                            SetAllObjectsColor(gameObject.transform.parent.gameObject, true);
                        }
                        else
                        {
                            SetAllObjectsColor(gameObject, true);
                        }
                    }
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (gameObject.name == "continue_button")
                Debug.DebugBreak();

            // `overridebutton` and `inputbusy` block the click but not the release handling
            // further down.
            if (overridebutton == false && wasIpressed && inputbusy == false)
            {
                RaycastHit hit;
                if (gameObject.GetComponent<Collider>().Raycast(ray, out hit, 100000000.0f))
                {
                    // Drift limit in screen pixels. A press at (100,200) released at (130,220) has
                    // moved about 36 and clicks; released at (140,200) it has moved 40 and does
                    // not.
                    if (Vector3.Distance(originpos, Input.mousePosition) < 40)
                    {
                        if (ScaleEffect)
                        {
                            MyScalerTarget.x = MyScaler.x * 1.1f;
                            MyScalerTarget.y = MyScaler.y * 1.1f;
                            MyScalerTarget.z = MyScaler.z * 1.1f;
                            Mymultiplier = 1.1f;
                            gameObject.transform.localScale = MyScalerTarget;
                        }
                        
                        // Restarting cancels a `Scaleback` still waiting from an earlier click, so
                        // two quick clicks produce one `ButtonPressed`.
                        StopAllCoroutines();
                        StartCoroutine(Scaleback());

                        if (soundon && audioSource != null)
                        {
                            // A shared clip set by `game_intro` replaces the random choice of the
                            // three default clips.
                            if (game_intro.buttonaudioclip != null)
                            {
                                audioSource.clip = game_intro.buttonaudioclip;
                            }
                            else
                            {
                                // With integer bounds `Random.Range` excludes the maximum, so the
                                // result is 0, 1 or 2.
                                switch (Random.Range(0, 3))
                                {
                                    case 0:
                                        audioSource.clip = soundbutton1;
                                        break;
                                    case 1:
                                        audioSource.clip = soundbutton2;
                                        break;
                                    case 2:
                                        audioSource.clip = soundbutton3;
                                        break;
                                }
                            }

                            if (audioSource.enabled)
                            {
                                // A spatial blend of zero plays the click as 2D sound, with no
                                // distance falloff.
                                audioSource.spatialBlend = 0.0f;
                                audioSource.Play();
                            }
                        }
                    }
                }
            }

            if (wasIpressed)
            {

                // Runs whether or not the release counted as a click, undoing the press tint.
                if (!ScaleEffect)
                {
                    if (usefatherasroot)
                    {
                        SetAllObjectsColor(gameObject.transform.parent.gameObject, false);
                    }
                    else
                    {
                        SetAllObjectsColor(gameObject, false);
                    }
                }
            }
            wasIpressed = false;
            anybuttonpressed = false;
        }
    }

    private IEnumerator Scaleback()
    {
        // `StartCoroutine` runs this part at once, before the release re-lightens the button. The
        // object itself is darkened a second step, so it ends one step dark while its children
        // return to normal.
        if (leftover) ColorObject(gameObject, true);

        // Starting from 1.1 this takes five 0.03 s steps (1.08, 1.06, 1.04, 1.02, 1.0); at 1 or
        // below the loop is skipped.
        while (Mymultiplier > 1.0f)
        {
            yield return new WaitForSeconds(0.03f);
            Mymultiplier -= 0.02f;
            // Clamped so the last step lands exactly on the rest scale despite float drift.
            if (Mymultiplier < 1.0f)
            {
                Mymultiplier = 1.0f;
            }

            MyScalerTarget.x = MyScaler.x * Mymultiplier;
            MyScalerTarget.y = MyScaler.y * Mymultiplier;
            MyScalerTarget.z = MyScaler.z * Mymultiplier;
            gameObject.transform.localScale = MyScalerTarget;
        }

        // `ButtonPressed` runs at least 0.08 s after release, even when no scaling happened.
        yield return new WaitForSeconds(0.08f);

        logger.LogText("Button:(" + overallinterface.loadedLevelname() + ")" + gameObject.name);
        ButtonPressed();
    }

    /// <summary>
    /// Hook for subclasses, called once at the end of each `Scaleback` that is not cancelled.
    /// </summary>
    public virtual void ButtonPressed() { }

    /// <summary>
    /// Falls back to the object named "Main Camera" only when no camera is assigned.
    /// </summary>
    public virtual void ButtonCamera()
    {
        if (m_ViewCamera == null)
        {
            ButtonSetCamera("Main Camera");
        }
    }

    public virtual void ButtonShowRollover() { }

    /// <summary>
    /// Shows the `off` child and hides the `on` child; either may be missing.
    /// </summary>
    public virtual void ButtonShowNormal()
    {
        if (on != null)
        {
            on.SetActive(false);
        }
        if (off != null)
        {
            off.SetActive(true);
        }
    }

    /// <summary>
    /// If no object has this name, `m_ViewCamera` is left unchanged; if the object has no `Camera`,
    /// it becomes null.
    /// </summary>
    public void ButtonSetCamera(string cameraname)
    {
        GameObject newGameObject = GameObject.Find(cameraname);
        if (newGameObject != null)
        {
            m_ViewCamera = newGameObject.GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Snaps the object to `MyScaler` and sets `Mymultiplier` to 1, so a later `Scaleback` skips
    /// its shrink loop.
    /// </summary>
    public void ForceSize()
    {
        Mymultiplier = 1.0f;
        MyScalerTarget.x = MyScaler.x * Mymultiplier;
        MyScalerTarget.y = MyScaler.y * Mymultiplier;
        MyScalerTarget.z = MyScaler.z * Mymultiplier;
        gameObject.transform.localScale = MyScalerTarget;
    }

    private void OnDisable()
    {
        _OnDisable();
    }

    public void _OnDisable()
    {
        ForceSize();
        if (audioSource != null)
            audioSource.Stop();
    }

    /// <summary>
    /// Divides or multiplies RGB by 1.4 and leaves alpha alone. 0.7 darkens to 0.5 and lightens
    /// back to 0.7. Lightening is clamped at 1, so 0.8 lightened becomes 1 and then darkens to
    /// about 0.71, not 0.8.
    /// </summary>
    private static Color DarkenColor(Color incol, bool dark)
    {
        Color col = incol;
        if (dark)
        {
            col.r = col.r / 1.4f;
            col.g = col.g / 1.4f;
            col.b = col.b / 1.4f;
        }
        else
        {
            col.r = col.r * 1.4f;
            col.g = col.g * 1.4f;
            col.b = col.b * 1.4f;
            if (col.r > 1)
            {
                col.r = 1;
            }
            if (col.g > 1)
            {
                col.g = 1;
            }
            if (col.b > 1)
            {
                col.b = 1;
            }
        }
        return col;
    }

    // Darken a specific object. Used to darken the button when pressed.
    private static void ColorObject(GameObject obj, bool dark)
    {
        tk2dTextMesh tk2dTextMeshcomponent = null;
        TextMesh textMescomponent = null;
        tk2dSprite tk2dSpritecomponent = null;
        tk2dSlicedSprite tk2dslicedspritecomponent = null;
        tk2dTiledSprite tk2dtiledspritecomponent = null;

        // renderer exists for gameObject
        Renderer r = obj.GetComponent<Renderer>();
        // Only materials that have a `_Color` property are tinted. Reading `Renderer.material`
        // gives this renderer its own material instance.
        if (r != null && r.material.HasProperty("_Color"))
        {
            var col = r.material.GetColor("_Color");
            r.material.SetColor("_Color", DarkenColor(col, dark));
        }
        // Each component type is looked up separately, so an object with several of them has each
        // tinted; a lookup that throws is treated as absent.
        try { tk2dTextMeshcomponent = obj.GetComponent<tk2dTextMesh>(); } catch { tk2dTextMeshcomponent = null; }
        if (tk2dTextMeshcomponent != null)
        {
            tk2dTextMeshcomponent.color = DarkenColor(tk2dTextMeshcomponent.color, dark);
        }
        try { textMescomponent = obj.GetComponent<TextMesh>(); } catch { textMescomponent = null; }
        if (textMescomponent != null)
        {
            textMescomponent.color = DarkenColor(textMescomponent.color, dark);
        }
        try { tk2dSpritecomponent = obj.GetComponent<tk2dSprite>(); } catch { tk2dSpritecomponent = null; }
        if (tk2dSpritecomponent != null)
        {
            tk2dSpritecomponent.color = DarkenColor(tk2dSpritecomponent.color, dark);
        }
        try { tk2dslicedspritecomponent = obj.GetComponent<tk2dSlicedSprite>(); } catch { tk2dslicedspritecomponent = null; }
        if (tk2dslicedspritecomponent != null)
        {
            tk2dslicedspritecomponent.color = DarkenColor(tk2dslicedspritecomponent.color, dark);
        }
        try {  tk2dtiledspritecomponent = obj.GetComponent<tk2dTiledSprite>(); } catch { tk2dtiledspritecomponent = null; }
        if (tk2dtiledspritecomponent != null)
        {
            tk2dtiledspritecomponent.color = DarkenColor(tk2dtiledspritecomponent.color, dark);
        }
    }

    public static void SetAllObjectsColor(GameObject obj, bool dark)
    {
        ColorObject(obj, dark);
        // `GetComponentsInChildren(true)` includes the root and inactive children, so the root,
        // already tinted above, is skipped here.
        foreach (Transform t in obj.GetComponentsInChildren<Transform>(true)) if (t.gameObject != obj) ColorObject(t.gameObject, dark);
    }
}
