/*
 * Turns a ScrollRect panel into an endless carousel that snaps to one image at a time,
 * horizontally or vertically. While no drag is active, Update eases the panel toward currentImage
 * each frame. StopDrag flags the end of a swipe, so the next Update compares press and release
 * positions once, steps to the neighbour in the swipe's direction, and moves the image at the far
 * end of the sorted row to the other side so the selection always keeps neighbours. StartDragging
 * and StopDrag have to be called from outside around each drag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class scrollcontroller : MonoBehaviour
{

    public RectTransform panel;
    public GameObject[] images;
    public RectTransform center;
    public float fallBackSpeed = 40f;
    public float lerpmultiplyer = 1f;
    private float lerpMultiplier = 1f;

    private float[] distances;
    private bool dragging = false;
    /// <summary>
    /// Spacing between neighbouring images in panel units, taken from the first two images, so at
    /// least two are needed.
    /// </summary>
    private int imageDistance;
    private int minButtonNum;
    private int copiedRight;
    private bool OneTime = false;
    public GameObject currentImage;
    private float distanceToLerp;
    private Vector2 mousedown;
    private Vector2 mouseup;
    private bool start;
    public bool touched = false;
    public bool Vertical = false;


    void Start()
    {
        int numberOfimages = images.Length;
        distances = new float[numberOfimages];

        // Skipped when already set; CalculateImageDistance can be called again after the layout
        // changes.
        if (imageDistance < 1)
        {
            CalculateImageDistance();
        }

    }

    public void CalculateImageDistance()
    {

        if (!Vertical)
        {
            imageDistance = (int)Mathf.Abs(images[1].GetComponent<RectTransform>().anchoredPosition.x - images[0].GetComponent<RectTransform>().anchoredPosition.x);
        }
        else
        {
            imageDistance = (int)Mathf.Abs(images[1].GetComponent<RectTransform>().anchoredPosition.y - images[0].GetComponent<RectTransform>().anchoredPosition.y);
        }
    }

    void Update()
    {
        if (Vertical)
        {
            UpdateVertical();
        }
        else
        {
            UpdateHorizontal();
        }
    }

    private void UpdateVertical()
    {

        float minDistance = 999999f;

        for (int i = 0; i < images.Length; i++)
        {
            distances[i] = Mathf.Abs(center.transform.position.y - images[i].transform.position.y);

        }

        // With no selection yet, the image nearest to center becomes current.
        if (currentImage == null)
        {
            for (int i = 0; i < distances.Length; i++)
            {
                if (distances[i] < minDistance)
                {
                    minDistance = distances[i];

                    currentImage = images[i];
                }
            }
        }


        if (dragging == false)
        {
            if (OneTime)
            {
                Debug.Log(" selected = " + currentImage.name);
                GameObject[] orderedimages = images.OrderByDescending(it => it.transform.position.y).ToArray(); //this is sorting the array

                // Integer division: with spacing 300 a swipe must exceed 37 units to change the
                // selection; shorter swipes snap back to the same image.
                if (Mathf.Abs(mousedown.y - mouseup.y) > imageDistance / 8)              // this is needed when selecting the next addvertising.
                {
                    // Dragging down selects the image above (index - 1 in the top-first order),
                    // dragging up the one below.
                    if (mouseup.y - mousedown.y < 0)
                    {
                        int startindex = System.Array.IndexOf<GameObject>(orderedimages, currentImage);

                        if (startindex > 0)
                        {
                            currentImage = orderedimages[startindex - 1];
                        }
                    }
                    else
                    {
                        int startindex = System.Array.IndexOf<GameObject>(orderedimages, currentImage);
                        currentImage = orderedimages[startindex + 1];
                    }
                }

                // When the selection is at either end, the image at the opposite end is moved one
                // full row length (imageDistance * count) to its far side, so the next swipe still
                // finds a neighbour.
                for (int i = 0; i < orderedimages.Length; i++)
                {
                    if (orderedimages[i] == currentImage)
                    {
                        if (i == orderedimages.Length - 1)
                        {
                            orderedimages[0].transform.localPosition -= (new Vector3(0, imageDistance * (float)images.Length, 0));
                        }
                        if (i == 0)
                        {
                            orderedimages[orderedimages.Length - 1].transform.localPosition += (new Vector3(0, imageDistance * (float)images.Length, 0));
                        }
                    }
                }

                OneTime = false;
            }


            // The target is minus the image's local position, which puts that image at the panel
            // origin.
            LerpToImage(-(int)currentImage.transform.localPosition.y);


        }
        else
        {
            // The pointer is tracked during the drag so the release point is known when StopDrag
            // arrives.
            mouseup = Input.mousePosition;
        }
    }

    private void UpdateHorizontal()
    {

        float minDistance = 999999f;

        for (int i = 0; i < images.Length; i++)
        {
            distances[i] = Mathf.Abs(center.transform.position.x - images[i].transform.position.x);

        }

        if (currentImage == null)
        {
            for (int i = 0; i < distances.Length; i++)
            {
                if (distances[i] < minDistance)
                {
                    minDistance = distances[i];

                    currentImage = images[i];
                }
            }
        }


        if (dragging == false)
        {
            if (OneTime)
            {
                Debug.Log(" selected = " + currentImage.name);
                Debug.Log(" lerpdistance = " + distanceToLerp);
                GameObject[] orderedimages = images.OrderBy(it => it.transform.position.x).ToArray(); //this is sorting the array

                // The horizontal threshold is a fifth of the spacing, e.g. 60 for 300.
                if (Mathf.Abs(mousedown.x - mouseup.x) > imageDistance / 5)             // this is needed when selecting the next addvertising.
                {
                    // Dragging right selects the image to the left (index - 1 in the left-first
                    // order), dragging left the one to the right.
                    if (mouseup.x - mousedown.x > 0)
                    {
                        int startindex = System.Array.IndexOf<GameObject>(orderedimages, currentImage);
                        if (startindex > 0)
                        {
                            currentImage = orderedimages[startindex - 1];
                        }
                    }
                    else
                    {
                        int startindex = System.Array.IndexOf<GameObject>(orderedimages, currentImage);
                        currentImage = orderedimages[startindex + 1];
                    }
                }

                for (int i = 0; i < orderedimages.Length; i++)
                {
                    if (orderedimages[i] == currentImage)
                    {
                        if (i == orderedimages.Length - 1)
                        {
                            orderedimages[0].transform.localPosition += new Vector3(imageDistance * (float)images.Length, 0, 0);
                        }
                        if (i == 0)
                        {
                            orderedimages[orderedimages.Length - 1].transform.localPosition -= new Vector3(imageDistance * (float)images.Length, 0, 0);
                        }
                    }
                }

                OneTime = false;
            }


            LerpToImage(-(int)currentImage.transform.localPosition.x);


        }
        else
        {
            mouseup = Input.mousePosition;
        }
    }

    private void LerpToImage(int position)
    {

        if (!Vertical)
        {
            float xPos;
            panel.transform.parent.GetComponent<ScrollRect>().inertia = false;                              // this is needed to stop Inertia after a swipe.
            // Each frame covers deltaTime * fallBackSpeed of the remaining gap, e.g. about 0.67 at
            // 60 fps; Lerp clamps that share at 1, so slow frames land exactly.
            xPos = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * fallBackSpeed);
            Vector2 newPosition = new Vector2(xPos, panel.anchoredPosition.y);
            panel.anchoredPosition = newPosition;
            panel.transform.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
            panel.transform.parent.GetComponent<ScrollRect>().inertia = true;
        }
        else
        {
            float yPos;
            panel.transform.parent.GetComponent<ScrollRect>().inertia = false;                              // this is needed to stop Inertia after a swipe.
            yPos = Mathf.Lerp(panel.anchoredPosition.y, position, Time.deltaTime * fallBackSpeed);
            Vector2 newPosition = new Vector2(panel.anchoredPosition.x, yPos);
            panel.anchoredPosition = newPosition;
            panel.transform.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
            panel.transform.parent.GetComponent<ScrollRect>().inertia = true;
        }

    }



    /// <summary>
    /// Repeated calls during one drag keep the first press position, because mousedown is taken
    /// only while start is false.
    /// </summary>
    public void StartDragging()
    {
        touched = true;
        dragging = true;
        if (!start)
        {
            mousedown = Input.mousePosition;
            Debug.Log("mouse pos set.");
        }
        start = true;
        OneTime = false;
    }

    /// <summary>
    /// OneTime lets the next idle Update judge this swipe exactly once.
    /// </summary>
    public void StopDrag()
    {
        start = false;
        dragging = false;
        OneTime = true;
    }
}
