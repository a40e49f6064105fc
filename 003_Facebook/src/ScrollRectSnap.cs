/*
 * Eases a ScrollRect's child named Fitter so the selected element sits centered, moving 10% of the
 * remaining gap per frame while the mouse button is up. PrepareInfiniteBlobs clones the fitter's
 * children twice into three parallel lists, and the middle copy, blobs[1], supplies all selection
 * targets. The indexH setter wraps out-of-range indices and shifts the fitter by the strip length
 * so the view does not jump. dim chooses the axis, and element names must end in a number after
 * the "ImagePieceClone_" prefix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectSnap : MonoBehaviour
{
    private float[] points;

    private RectTransform rectTransform;

    private ScrollRect scrollRect;

    private int indexHImpl;

    public int indexV;

    /// <summary>
    /// Points to the currently selected element.
    /// </summary>
    public RectTransform targetRect;

    private RectTransform fitter;
    private RectTransform thisTrans;

    /// <summary>
    /// Holds the originals and two clone sets, always the same length; RemoveIndexFromBlop removes
    /// the same index from all three.
    /// </summary>
    private List<Transform>[] blobs = new List<Transform>[3];

    public bool ListenToEvents = true;
    public dimention dim { set; get; }

    public int GetTextureNumber()
    {
        return blobs[1].Count;
    }

    public void PrepareInfiniteBlobs(Transform fitter)
    {
        // The count is read before cloning. Because SetParent appends each clone as the last
        // sibling, GetChild(i) below this count still returns an original. Clone names are copied
        // so name parsing works on clones.
        var allChildCount = fitter.childCount;
        //set up infinite
        blobs[0] = new List<Transform>(allChildCount);
        for (int i = 0; i < allChildCount; i++)
        {
            blobs[0].Add(fitter.GetChild(i));
        }

        blobs[1] = new List<Transform>(allChildCount);
        for (int i = 0; i < allChildCount; i++)
        {
            var elem = fitter.GetChild(i).gameObject;
            var clon = Instantiate(elem).transform;
            clon.SetParent(elem.transform.parent);

            clon.localScale = elem.transform.localScale;

            clon.gameObject.name = elem.name;
            blobs[1].Add(clon);
        }
        blobs[2] = new List<Transform>(allChildCount);
        for (int i = 0; i < allChildCount; i++)
        {
            var elem = fitter.GetChild(i).gameObject;
            var clon = Instantiate(elem).transform;
            clon.SetParent(elem.transform.parent);

            clon.localScale = elem.transform.localScale;
            clon.gameObject.name = elem.name;
            blobs[2].Add(clon);
        }
        //infinite end
    }

    public int FindAnIndexHForImageIndex(int imageIndex)
    {
        for (int ih = 0; ih < blobs[1].Count; ++ih)
        {
            if (indexH_To_ImageIndex(ih) == imageIndex)
                return ih;
        }
        Debug.Log("WARNING 404");
        return -1;
    }

    /// <summary>
    /// For example, "ImagePieceClone_12" gives 12; -1 is passed through unchanged.
    /// </summary>
    public int indexH_To_ImageIndex(int ih)
    {
        if (ih == -1)
            return -1;
        string clipName = blobs[1][ih].name.Substring("ImagePieceClone_".Length);
        return int.Parse(clipName);
    }


    public void SetTargetTrans(RectTransform rectTans)
    {
        targetRect = rectTans;
    }

    public bool IsAsGoodAsDone()
    {
        return blobs[0].Count <= 0;
    }

    private float fitterDim
    {
        set
        {
            var p = fitter.anchoredPosition;
            if (dim == dimention.horizontal)
                p.x = value;
            else
                p.y = value;
            fitter.anchoredPosition = p;
        }

        get
        {
            return dim == dimention.horizontal ? fitter.anchoredPosition.x : fitter.anchoredPosition.y;
        }
    }

    private float getElementDim(Component element)
    {
        // Every element needs a LayoutElement, whose min width or height is taken as its size.
        var layout = element.GetComponent<LayoutElement>();
        if (dim == dimention.horizontal)
        {
            return layout.minWidth;
        }
        else
        {
            return layout.minHeight;
        }
    }


    public int indexH
    {
        get { return indexHImpl; }
        // With 5 elements, a value of 5 wraps to 0 and -1 wraps to 4 (marked as negative).
        // originalFitterTarget is measured before targetRect changes. On a forward wrap, the
        // fitter keeps the same offset from the new target; on a backward wrap, it shifts by the
        // whole strip length.
        set
        {
            indexHImpl = value;
            var originalFitterTarget = GetFitterTarget() - fitterDim;

            bool repositionOrigin = false;
            bool wentNegative = false;

            if (indexHImpl >= blobs[1].Count)
            {
                indexHImpl -= blobs[1].Count;
                repositionOrigin = true;
            }
            if (indexHImpl < 0)
            {
                indexHImpl += blobs[1].Count;
                repositionOrigin = true;
                wentNegative = true;
            }

            indexHImpl = CorrectedIndexH(indexHImpl);
            if (indexHImpl == -1)
            {
                targetRect = null;
                return;
            }
            targetRect = (blobs[1][indexHImpl] as RectTransform);

            if (repositionOrigin)
            {
                if (wentNegative)
                {
                    if (dim == dimention.horizontal)
                        fitterDim -= GetAccumulatedLayoutDim();
                    else
                        fitterDim += GetAccumulatedLayoutDim();
                }
                else
                {
                    fitterDim = originalFitterTarget - (GetFitterTarget() - fitterDim);
                }
            }
        }
    }

    private float GetAccumulatedLayoutDim()
    {
        float dim = 0;
        foreach (var item in blobs[1])
        {
            dim += getElementDim(item);
        }
        return dim;
    }

    /// <summary>
    /// Adding 5 × Count before the modulo brings negatives down to -5 × Count into range: with
    /// Count 4, -3 becomes 17, then 1.
    /// </summary>
    public int CorrectedIndexH(int indexH)
    {
        if (blobs[1].Count == 0)
        {
            return -1;
        }
        indexH += (blobs[1].Count) * 5;
        indexH %= blobs[1].Count;
        return indexH;
    }

    public void RemoveIndexFromBlop(int index)
    {
        foreach (var list in blobs)
        {
            list.RemoveAt(index);
        }
    }

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();

        fitter = transform.Find("Fitter") as RectTransform;

        thisTrans = GetComponent<RectTransform>();
    }

    void Start()
    {
        // Inertia is off, so after release only the snap easing moves the content.
        scrollRect.inertia = false;
    }

    float GetFitterTarget()
    {
        if (dim == dimention.horizontal)
        {
            float tarSize = getElementDim(targetRect);
            // The anchored position that centers the target. For a view 800 wide, an element 200
            // wide at x = 1000: (800 - 200) / 2 - 1000 = -700. The vertical branch negates the
            // centering term.
            return (thisTrans.sizeDelta.x - tarSize) / 2f - (targetRect.anchoredPosition.x);
        }
        else
        {
            float tarSize = getElementDim(targetRect);
            return -(thisTrans.sizeDelta.y - tarSize)/2f - (targetRect.anchoredPosition.y);
        }
    }
	
	void Update ()
	{
        if (targetRect && !Input.GetMouseButton(0))
	    {
	        // A gap of 100 shrinks to 90 after one frame, so the speed depends on frame rate.
	        fitterDim += (GetFitterTarget() - fitterDim)*0.1f;
	    }		
	}

    public int GetSelectedImageIndex()
    {
        if (targetRect == null)
        {
            return -1;
        }
        string clipName = targetRect.name.Substring("ImagePieceClone_".Length);
        return int.Parse(clipName);
    }
}
