/*
 * Slides a UI element back and forth horizontally between minus and plus a quarter of the Canvas
 * width, pausing 1.5 seconds at each end. Update moves it only while hanged is false; reaching a
 * bound flips goingup, sets hanged and starts UnHang, which clears hanged after the wait.
 */
using UnityEngine;
using System.Collections;

public class horizontalbreathing : MonoBehaviour {

    Vector3 startPos;
    float Speed = 30f;
    bool goingup = true;
    bool hanged = false;
	// Use this for initialization
	protected void Start () {
         startPos = transform.position;
	}
	
	// Update is called once per frame
	protected void Update () {

        if (!hanged)
        {
            float paneWidth = GameObject.Find("Canvas").GetComponent<RectTransform>().rect.width;
            Vector2 pos = GetComponent<RectTransform>().anchoredPosition;
            // The bound paneWidth/2 - paneWidth/4 is a quarter width, so an 800-wide canvas gives
            // ±200. Steps are 30 units per frame and the check comes before the move, so x=190
            // moves to 220 before the turn.
            if ( (pos.x < (paneWidth / 2f - paneWidth / 4f) ) && goingup)
            {
                GetComponent<RectTransform>().anchoredPosition += new Vector2( Speed, 0.0f);
            } else if ((GetComponent<RectTransform>().anchoredPosition.x > -(paneWidth / 2f - paneWidth / 4f)) && !goingup)
            {
                GetComponent<RectTransform>().anchoredPosition -= new Vector2(Speed, 0.0f);
            }
            else
            {
                if (goingup)
                {
                    goingup = false;
                    hanged = true;
                    StartCoroutine(UnHang());
                }
                else
                {
                    goingup = true;
                    hanged = true;
                    StartCoroutine(UnHang());
                }
            }
        }
	}

    IEnumerator UnHang()
    {
        yield return new WaitForSeconds(1.5f);
        hanged = false;

    }
}
