/*
 * Controls one answer cell made of a white background, a coloured border and a letter, all found
 * as named children in Awake. A cell given a space through textAsLayout becomes a gray block, and
 * later letter writes skip it.
 */
using UnityEngine;
using UnityEngine.UI;

using Debug=UnityEngine.Debug;
using Rect=UnityEngine.Rect;
using Event=UnityEngine.Event;
using GameObject=UnityEngine.GameObject;
using Image=UnityEngine.UI.Image;

public class LetterBox : MonoBehaviour
{
    private Image whiteImage;
    private Image colorBorder;
    private Text letterText;
    private Canvas canvas;

    void Awake() {
        whiteImage = transform.Find("WhiteImage").GetComponent<Image>();
        colorBorder = transform.Find("ColorBorder").GetComponent<Image>();
        letterText = transform.Find("Letter").GetComponent<Text>();

        canvas = FindObjectOfType<Canvas>();

        SetSmallBorder(true);
    }    

	public string text
    {
        get { return letterText.text; }
        // A cell holding a single space is a block, so letters written through this setter never
        // replace it.
        set { if (letterText.text != " ") letterText.text = value; }// don't overright blockes
    }

    public string textAsLayout {
        get { return letterText.text;}
        // Layout always clears the letter first, so a cell reused for a letter position loses any
        // earlier block space or typed letter.
        set { letterText.text = string.Empty; 
            if (value == " ") letterText.text = " ";
            MakeBlackBlock(value == " ");
        }
    }

    public void SetActive(bool value) {
        gameObject.SetActive (value);
    }

    private void MakeBlackBlock(bool isBlackBlock) {
        if (isBlackBlock) {
            whiteImage.color = new Color (89f/255f, 89f/255f, 89f/255f);
            whiteImage.transform.SetSiblingIndex (1);
        }
        else {
            whiteImage.color = Color.white;
        }
    }

    public void SetColorBorder(Color col) {
        colorBorder.color = col;
    }

    /// <summary>
    /// Unity UI draws later siblings over earlier ones, so moving one of the two images to index 1
    /// changes which of them is drawn on top.
    /// </summary>
    public void SetSmallBorder(bool isSmall) {
        if (isSmall) {
            whiteImage.transform.SetSiblingIndex (1);
        } else
        {
            colorBorder.transform.SetSiblingIndex (1);
        }
    }
}
