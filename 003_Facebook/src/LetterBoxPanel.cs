/*
 * Lays out and fills the letter boxes of a type-the-answer challenge. Setting correct_answer shows
 * one child box per character and hides the rest, turning each space into a gray block. Setting
 * text_display writes the typed letters into the non-block boxes in order. Each frame, Update
 * switches between the check and quit buttons by how many letters are typed, and the challenge
 * checks compare the two strings with spaces removed. On start, the grid shrinks step by step
 * until the panel height passes a threshold.
 */
using UnityEngine;
using UnityEngine.UI;

using Debug=UnityEngine.Debug;
using Rect=UnityEngine.Rect;
using Event=UnityEngine.Event;
using GameObject=UnityEngine.GameObject;
using Image=UnityEngine.UI.Image;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LetterBoxPanel : ChallengeStatus
{
    private InputField inputField;
    public static LetterBoxPanel inst;
    private LetterBox[] boxesList;
    private Vector2 initCellSize;
    private Vector2 initSpacing;
    private Canvas canvas;
    public static bool showbuttonsnow = true;
    private bool IsClicked = false;
    GameObject ButtonCheck;
    GameObject ButtonQuit;
    public float sizeDeltaHeight;
    private float initCanavasScale;

    void Awake()
    {
        showbuttonsnow = true;
        ButtonCheck = Helper.FindInChildren(GameObject.Find("Canvas"), "ButtonCheck");
        ButtonQuit = Helper.FindInChildren(GameObject.Find("Canvas"), "ButtonQuit");

        inst = this;
        canvas = FindObjectOfType<Canvas>();
        inputField = FindObjectOfType<InputField>();
        // Boxes are kept in child order, so box i shows character i of the answer.
        boxesList = new LetterBox[transform.childCount];
        for (int i=0; i<transform.childCount; i++) {
            boxesList[i] = transform.GetChild(i).gameObject.GetComponent<LetterBox>();
        }

        // Assigning the default through the property runs its setter, laying out the boxes as soon
        // as they are collected.
        correct_answer = correct_answer_impl;
    }

    string correct_answer_impl = "default answer lllllllllllllllllllllllllllllll";

    public string correct_answer {
        get
        {
            return correct_answer_impl;
        }
        set
        {
            correct_answer_impl = value;
            UpdateLetterBoxesLayOut(correct_answer_impl);
        }
    }

    string text_display_impl = string.Empty;

    public string text_display
    {
        get
        {
            return text_display_impl;
        }
        set
        {
            text_display_impl = value;
            // Spaces typed by the player don't use up the limit: with the answer "NEW YORK" (7
            // letters) and typed text "NEW Y", the limit is 7 + 1 = 8.
            inputField.characterLimit = correct_answer_impl.Replace(" ", string.Empty).Length +text_display_impl.Count(x => x == ' ');
            FillWithCurrentText(text_display_impl);


            // Once the letter counts match, the input field is deactivated in the next Update
            // rather than here.
            if (isGoodLength()) dothisinmainloop = true;
        }
    }

    public void ShowCorrectAnswer() {
        text_display = correct_answer;
    }

    public float scale_boxes_impl = 1f;
    public float tmp1 = 1f;
    public float tmp2 = 1f;
    /// <summary>
    /// Scales the grid's cell size and spacing from the sizes read in Start, so it must not be set
    /// before Start has run.
    /// </summary>
    public float scale_boxes {
        get { return scale_boxes_impl; }
        set { scale_boxes_impl = value;
            GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
            grid.cellSize = initCellSize * value;
            grid.spacing = initSpacing * value;
        }
    }

    void Start() {
        StartCoroutine(Blink());

        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
        initCellSize = grid.cellSize;
        initSpacing = grid.spacing;
        initCanavasScale = canvas.scaleFactor;

        StartCoroutine( FindSizeRoutine() );
    }

    IEnumerator Blink()
    {
        yield return new WaitForSeconds(3);
        if (!IsClicked)
        {
            // GetComponentInChildren returns the panel's own RectTransform first, and iterating a
            // transform yields its direct children, so every box blinks; each child needs a
            // Blinkthis component.
            foreach (RectTransform fr in GetComponentInChildren<RectTransform>())
            {
                fr.gameObject.GetComponent<Blinkthis>().Blink(1.00f, 1.05f, 1.00f);
            }
        }
    }

    public void StopBlink()
    {
        foreach (RectTransform fr in GetComponentInChildren<RectTransform>())
        {
            fr.gameObject.GetComponent<Blinkthis>().Stopblink();
        }
    }

    IEnumerator FindSizeRoutine()
    {
        yield return new WaitForEndOfFrame();
        RectTransform thisRect = GetComponent<RectTransform>();
        float lastF = 1f;
        // Tries scales 1.2, 1.16, 1.12 and so on down to just above 0.1, one per frame. The first
        // scale at which the height reading drops below -383 is undone and the previous one kept
        // (1 if it was the first try). If no scale does, the last one tried stays.
        for (float scale=1.2f; scale>0.1f; scale = scale - 0.04f) {
            scale_boxes = scale;
            if (thisRect.sizeDelta.y < -383f) {
                scale_boxes = lastF;
                yield break;
            }
            lastF = scale;
            yield return new WaitForEndOfFrame();
        }

    }

    Rect GetWorldContourOfBoxes()
    {
        // Starting from extreme values lets the first corner set both bounds; with no boxes the
        // result is an inverted rect.
        Vector2 min = new Vector2(999999,999999);
        Vector2 max = new Vector2(-999999,-999999);
        foreach (LetterBox box in boxesList)
        {
            RectTransform rt = box.GetComponent<RectTransform>();
            Vector3[] worldCorners = new Vector3[4];
            rt.GetWorldCorners(worldCorners);
            // Each corner is an array member: bottom left 0, top left 1, top right 2 and bottom right 3.
            foreach (Vector3 crn in worldCorners)
            {
                min.x = Mathf.Min(crn.x, min.x);
                min.y = Mathf.Min(crn.y, min.y);
                max.x = Mathf.Max(crn.x, max.x);
                max.y = Mathf.Max(crn.y, max.y);
            }
        }

        return new Rect(min, max-min);
    }

    bool dothisinmainloop = false;

    void Update() {

        if (showbuttonsnow == true)
        {
            // Check appears once the typed letters reach the answer's letter count: for "NEW
            // YORK", 7 letters show Check and 6 show Quit.
            if (inputField.text.Replace(" ", string.Empty).Length < correct_answer.Replace(" ", string.Empty).Length)
            {
                ButtonCheck.SetActive(false);
                ButtonQuit.SetActive(true);
            }
            else
            {
                ButtonCheck.SetActive(true);
                ButtonQuit.SetActive(false);
            }
        }



        if (dothisinmainloop)
        {
            dothisinmainloop = false;
            this.inputField.DeactivateInputField();
        }

        sizeDeltaHeight  = GetComponent<RectTransform>().sizeDelta.y;
    }

    bool isGoodLength() {
        return correct_answer.Replace(" ",String.Empty).Length == text_display.Replace(" ", string.Empty).Length;
    }

    public override bool IsChallengeCorrect()
    {
        // Case and spaces are ignored, so "new york" matches "NEWYORK".
        return correct_answer.Replace(" ", string.Empty).ToUpper() == text_display.Replace(" ", string.Empty).ToUpper();
    }

    public override bool IsChallengeFilledIn()
    {
        if (bufferme.HasKey("button_answer"))
        {
            bufferme.DeleteKey("button_answer");
            this.text_display = string.Empty;
            for (int i = 0; i < correct_answer.Replace(" ", string.Empty).Length; i++)
            {
                text_display += " ";
            }
            return true;
        }

        // Otherwise the challenge counts as filled in when there are at least as many non-space
        // characters as the answer has letters.
        return text_display.Replace(" ",string.Empty).Length >= correct_answer.Replace(" ", string.Empty).Length;
    }

    public override string GetChallengeAnswer() {
        return text_display;
    }

    public override void SetChallengeAnswer(string answer) {
        text_display = answer;
    }

    public void SetColorToAllVisible(Color col) {
        // Only indices of the current answer are touched, bounded by the box count, so only the
        // boxes the layout keeps active change.
        for (int i=0; i<correct_answer.Length; i++) {
            if (i >= boxesList.Length) break;
            LetterBox box = boxesList[i];
            box.SetColorBorder(col);
        }
    }

    public void SetSmallBorderToAllVisible(bool isSmall) {
        for (int i = 0; i < correct_answer.Length; i++)
        {
            if (i >= boxesList.Length) break;
            LetterBox box = boxesList[i];
            box.SetSmallBorder(isSmall);
        }
        
    }

    private void FillWithCurrentText(string current_text) {
        current_text = current_text.Replace (" ", string.Empty);

        int current_text_index = 0;
        for (int i=0; i<correct_answer.Length; i++) {
            if (i >= boxesList.Length) break;
            LetterBox box = boxesList[i];
            // Block boxes are skipped without using up a letter: typing "NEWYO" for "NEW YORK"
            // fills boxes 0–2 and 4–5, skips block 3 and empties boxes 6–7.
            if (box.text == " ") continue;

            if (current_text_index < current_text.Length) {
                box.text = current_text[current_text_index].ToString ();
                ++current_text_index;
            }
            else box.text = string.Empty;
        }

    }

    private void UpdateLetterBoxesLayOut(string layout_str) {
        // The limit counts letters only, so "NEW YORK" allows 7 characters across 8 visible boxes.
        inputField.characterLimit = layout_str.Replace(" ", string.Empty).Length;
        for (int i=0; i<boxesList.Length; i++) {
            LetterBox box = boxesList[i];

            if (i >= layout_str.Length)
            {
                box.SetActive(false);
            }
            else
            {
                box.SetActive(true);
                box.textAsLayout = layout_str[i].ToString();
            }
        }
    }
}
