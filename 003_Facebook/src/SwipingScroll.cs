/*
 * Turns one drag on a ScrollRect into a single step of ScrollRectSnap.indexH, comparing the
 * normalized position at the first drag event with the position at drag end.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipingScroll : MonoBehaviour {
    ScrollRectSnap scrollSnap;
    ScrollRect scrollRect;

    /// <summary>
    /// -1 marks that no drag is in progress. OnEndDrag restores it so the next drag records a fresh
    /// start.
    /// </summary>
    float startScroll = -1f;

    void Awake () {
	    scrollSnap = GetComponent<ScrollRectSnap>();
        scrollRect = GetComponent<ScrollRect>();
    }
	
	void Update () {
	
	}

    public void OnDrag () {
        if(startScroll == -1f)
        {
            if (scrollRect.horizontal)
                startScroll = scrollRect.horizontalNormalizedPosition;
            else
                startScroll = scrollRect.verticalNormalizedPosition;
        }
    }

    public void OnEndDrag ()
    {
        float b;

        if (scrollRect.horizontal)
            b = scrollRect.horizontalNormalizedPosition;
        else
            b = scrollRect.verticalNormalizedPosition;

        float distance = b-startScroll;
        // Vertical scroll rects flip the sign so that both orientations step the index the same
        // way.
        if (scrollRect.vertical)
            distance *= -1;

        startScroll = -1;
        // For example, a horizontal drag from 0.40 to 0.42 gives 0.02, which is above 0.005, so
        // indexH goes up by 1. Moves within ±0.005 leave the index unchanged.
        if (distance < -0.005f)
        {
            scrollSnap.indexH -= 1;
        }
        if (distance > 0.005f)
        {
            scrollSnap.indexH += 1;
        }
    }
}
