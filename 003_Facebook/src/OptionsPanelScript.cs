/*
 * Drives an options overlay that slides in from an off-screen anchor whenever it is enabled,
 * slides back out when one of its three buttons is pressed, and only then hands the chosen action
 * to the TaltanoLinkScript found in the scene. On Start it also picks, from that script's texture
 * list, either an animation object or a static sprite for the panel, plus an optional background.
 * Update moves the panel using the two flags scrollingIn and scrollingOut and rewrites the score
 * text every frame, while OnExit polls scrollingOut so the action runs only after the slide ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionsPanelScript : MonoBehaviour {

    private TaltanoLinkScript script;
    public RectTransform OutsidePanel;
    public Text ScoreText;
    public int BackgroundTextureNumber;
    public GameObject animation;
    public GameObject fixedImage;

    public int textureNumber;

    private bool scrollingIn;
    private bool scrollingOut;
    /// <summary>
    /// Resting position the panel slides between: set to the Awake default on each enable, and to
    /// the current position when a slide-out starts.
    /// </summary>
    private Vector2 originalpositions;

    /// <summary>
    /// Captured in Awake, which Unity runs before the first OnEnable, so the first slide-in already
    /// has a target.
    /// </summary>
    private Vector2 defaultOriginalposition;

    /// <summary>
    /// Frame counters fed into Lerp's t, each reset to 0 before its slide begins.
    /// </summary>
    private int startTimerIn;
    private int startTimerOut;
    public float scrollingspeed = 1;

    private void Awake() {
        this.defaultOriginalposition = this.GetComponent<RectTransform> ().anchoredPosition;
        Debug.Log ("setting default pos");
    }

    // Use this for initialization
    void Start () {
        GameObject ojoLinkObj = GameObject.Find("TaltanoLink");
        // If the link object or its component is missing, script stays null, so the buttons do
        // nothing and the score is never written.
        if(ojoLinkObj == null) { return; }

        TaltanoLinkScript script = ojoLinkObj.GetComponent<TaltanoLinkScript>();
        if(script == null) { return; }
        this.script = script;

        Debug.Log(textureNumber);
        if(this.script.CustomTextures[textureNumber] == null) {
            Debug.LogWarning("error : texture is empty when it shoudln't be. texture n°" + textureNumber);
            return;
        }
        // Textures wider than 512 pixels show the animation object instead; narrower ones become a
        // sprite covering the whole texture, pivoted at its corner.
        if (this.script.CustomTextures [textureNumber].width > 512) {
            this.animation.SetActive (true);
            this.fixedImage.GetComponent<Image> ().enabled = false;
        } else {
            this.animation.SetActive (false);
            this.fixedImage.GetComponent<Image> ().enabled = true;
            this.fixedImage.GetComponent<Image> ().sprite = Sprite.Create (
                this.script.CustomTextures [textureNumber], 
                new Rect (0.0f, 0.0f, this.script.CustomTextures [textureNumber].width, this.script.CustomTextures [textureNumber].height),
                Vector2.zero
            );
        }

        // -1 means no background, so the panel's own Image is turned off.
        if (BackgroundTextureNumber != -1) {
            var sprite = Sprite.Create (this.script.CustomTextures [BackgroundTextureNumber], new Rect (0.0f, 0.0f, this.script.CustomTextures [BackgroundTextureNumber].width, this.script.CustomTextures [BackgroundTextureNumber].height),Vector2.zero);
            this.GetComponent<Image>().sprite = sprite;
            this.GetComponent<Image>().enabled = true;
        } else {
            Debug.Log ("disabling background");
            this.GetComponent<Image> ().enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if(this.scrollingIn) {
            // Lerp clamps t to 0..1, and t grows by scrollingspeed each frame: with the default 1
            // the first frame sits at OutsidePanel (t 0) and the second lands on the target (t 1);
            // with 0.05 the slide takes 20 frames.
            this.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(this.OutsidePanel.anchoredPosition, this.originalpositions, this.startTimerIn++ * this.scrollingspeed);
            // Within 0.1 units the position snaps exactly and the flag clears.
            if (Vector2.Distance(this.GetComponent<RectTransform>().anchoredPosition, this.originalpositions) < 0.1) {
                this.scrollingIn = false;
                this.GetComponent<RectTransform>().anchoredPosition = this.originalpositions;
            }
        }
        if (this.scrollingOut) {
            this.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(this.originalpositions, this.OutsidePanel.anchoredPosition, this.startTimerOut++ * this.scrollingspeed);
            // Clearing scrollingOut here is what lets a waiting OnExit go on.
            if (Vector2.Distance(this.GetComponent<RectTransform>().anchoredPosition, this.OutsidePanel.anchoredPosition) < 0.1) {
                this.scrollingOut = false;
                this.GetComponent<RectTransform>().anchoredPosition = this.OutsidePanel.anchoredPosition;
            }
        }

        if(this.script != null && this.ScoreText != null) {
            // Zero-padded to five characters, so 42 becomes 00042; longer numbers are left as they
            // are.
            this.ScoreText.text = this.script.Score.ToString().PadLeft(5, '0');
        }
    }

    public void OnContinueButtonRessed() {
        if(this.script == null) { return; }
        this.PanelSlideOut();
        StartCoroutine(this.OnExit(1));
    }
    public void OnResetButtonPressed() {
        if(this.script == null) { return; }
        this.PanelSlideOut();
        StartCoroutine(this.OnExit(2));
    }
    public void OnSkipButtonPressed() {
        if(this.script == null) { return; }
        this.PanelSlideOut();
        StartCoroutine(this.OnExit(3));
    }

    /// <summary>
    /// Starts the slide from wherever the panel is now and cancels any slide-in still running.
    /// </summary>
    public void PanelSlideOut() {
        this.scrollingOut = true;
        this.scrollingIn = false;
        this.startTimerOut = 0;
        this.originalpositions = this.GetComponent<RectTransform>().anchoredPosition;
    }

    /// <summary>
    /// Checks every 0.1 seconds until the slide-out finishes, then dispatches: 1 calls
    /// ToggleOptions(false), 2 Reset, 3 SkipButtonPressed; any other value does nothing.
    /// </summary>
    IEnumerator OnExit(int exittype) {

        while (this.scrollingOut) {
            yield return new WaitForSeconds(0.1f);
        }

		switch(exittype) {
			case 1: // CONTINUE
                this.script.ToggleOptions(false);
                break;
			case 2: // RESET
                this.script.Reset();
                break;
			case 3: // SKIP
                this.script.SkipButtonPressed();
                break;
		}
    }

    private void OnEnable() {
        this.startTimerIn = 0;
        this.originalpositions = this.defaultOriginalposition;
        // Jumps to the off-screen anchor so each enable begins a fresh slide toward the default
        // position.
        this.GetComponent<RectTransform>().anchoredPosition = this.OutsidePanel.anchoredPosition;
        this.scrollingIn = true;
    }

    private void OnDisable() {
        this.startTimerIn = 0;
        // Puts the panel back at originalpositions so it is not left off-screen or mid-slide while
        // inactive.
        this.GetComponent<RectTransform>().anchoredPosition = this.originalpositions;
        this.scrollingIn = false;
    }
}
