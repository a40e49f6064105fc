/*
 * Builds a looping image carousel inside a UI ScrollRect, either horizontal or vertical, and snaps
 * it each frame to the image that is nearest or was swiped to. StartSpecific must be called first.
 * It instantiates one prefab per sprite, spaced one panel width or height apart, measures that
 * spacing, picks the image closest to the center marker and enables the per-frame update.
 * StartDragging and StopDrag record pointer positions and raise a one-shot flag. On the next frame
 * without a drag, the update decides whether the swipe was long enough to move to a neighbour,
 * moves the outermost image to the far end so the strip keeps going, and eases the content panel
 * toward the chosen image. With exactly two images, a third copy of the first is added and swapped
 * by name instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using CielaSpike;


public class scrollcontrollerV3 : MonoBehaviour
{
    public GameObject ImagePrefab;
    /// <summary>
    /// Counts both the prefabs built and the sprites read from Images. A value of 2 produces three
    /// objects.
    /// </summary>
    public int AmmountOfImages = 3;
    public Transform scrollpanel;
    /// <summary>
    /// Filled in creation order. After objects are moved around, index order no longer matches
    /// on-screen order, so the update methods re-sort by local position every frame.
    /// </summary>
    public GameObject[] allImagesContainer;
    float[] distances;
    public GameObject center;
    public GameObject currentImage;
    /// <summary>
    /// Parsed from the chosen object's name, which holds its sprite index. The extra copy is named
    /// "0", so the value always indexes into Images.
    /// </summary>
    public int currentImageIndex = -1;
    /// <summary>
    /// Panel size on the active axis, used as the slot spacing. Only the field matching Vertical is
    /// filled.
    /// </summary>
    int realWidth;
    int realHeight;
    float realdistance;
    bool dragging;
    /// <summary>
    /// Set by StopDrag and cleared after one frame without a drag, so the swipe decision and the
    /// moving of images happen once per release.
    /// </summary>
    public bool OneTime;
    public bool touched;
    bool start;
    /// <summary>
    /// Multiplied by deltaTime to give the lerp factor. At 60 fps, 40 closes about two thirds of
    /// the remaining gap per frame. Mathf.Lerp clamps the factor at 1, which jumps straight to the
    /// target.
    /// </summary>
    public float fallBackSpeed = 40;
    Vector2 mousedown;
    Vector2 mouseup;
    public RectTransform panel;
    /// <summary>
    /// Distance between neighbouring images in panel local units. It is also the step used when
    /// moving an end image to the other side.
    /// </summary>
    float imageDistance;
    public bool Vertical; 
    public Sprite[] Images;
    public bool test;
    bool started = false;
    public bool Shuffeling;
    public bool superfallback;

    // Start is called before the first frame update
    void Start()
    {
       


    }


    public void StartSpecific()
    {
        // GameObject.Find only returns active objects, so the matching panel must be active when
        // this runs.
        if (!Vertical)
        {
            realWidth = (int)GameObject.Find("GamePanelHorizontal").GetComponent<RectTransform>().rect.width;
        }
        else
        {
            realHeight = (int)GameObject.Find("GamePanelVertical").GetComponent<RectTransform>().rect.height;
        }
        if (AmmountOfImages == 1)
        {
        }
        
        if (AmmountOfImages > 1)
        {
            allImagesContainer = new GameObject[AmmountOfImages];
            if (AmmountOfImages == 2)
            {
                // Three slots are needed so the two images can alternate around the centre, with a
                // copy of image 0 in the third.
                allImagesContainer = new GameObject[3];
            }
            for (int i = 0; i < AmmountOfImages; i++)
            {
                GameObject instImage = Instantiate(ImagePrefab);
             
                instImage.transform.SetParent(scrollpanel);
                // SetParent keeps the world position by default, so the local position and, below,
                // the scale are reset before the layout offset is applied.
                instImage.GetComponent<RectTransform>().localPosition = Vector3.zero;
                if (Vertical)
                {
                    // Slot i sits at i*size - size. With a height of 800 that gives -800, 0, 800,
                    // so image 1 starts in the middle.
                    instImage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero + new Vector2(0, (i * realHeight) - realHeight);
                }
                else
                {
                    instImage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero + new Vector2((i * realWidth) - realWidth, 0);
                }
                instImage.transform.localScale = Vector3.one;
                instImage.FindInChildren("Image").GetComponent<Image>().sprite = Images[i];

                // The name must stay numeric. RefreshCurrentImage converts it to an int, and the
                // two-image branches match objects by it.
                instImage.name = i.ToString();
                allImagesContainer[i] = instImage;
                if (AmmountOfImages == 2)
                {
                    Debug.Log("create element name = " + i);
                }
            }
            if (AmmountOfImages == 2)
            {
                // The copy takes image 0's sprite and name and fills slot 2 at +size, so both
                // sides of image 1 show image 0.
                GameObject instImage = Instantiate(ImagePrefab);
                instImage.FindInChildren("Image").GetComponent<Image>().sprite = allImagesContainer[0].FindInChildren("Image").GetComponent<Image>().sprite;
                instImage.transform.SetParent(scrollpanel);
                instImage.GetComponent<RectTransform>().localPosition = Vector3.zero;
                if (Vertical)
                {
                    instImage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero + new Vector2(0, (2 * realHeight) - realHeight);
                }
                else
                {
                    instImage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero + new Vector2((2 * realWidth) - realWidth, 0);
                }
                instImage.transform.localScale = Vector3.one;

                instImage.name = "0";
                allImagesContainer[2] = instImage;
                if (AmmountOfImages == 2)
                {
                    Debug.Log("create element name = 0"); 
                }
            }
        }
        // Reads elements 0 and 1 of the array built above.
        CalculateImageDistance();
        distances = new float[AmmountOfImages]; 
        // Chooses the starting image before started lets Update run.
        RefreshCurrentImage();
        started = true;
    }

    public void CalculateImageDistance()
    {
        if (!Vertical)
        {
            // Truncated to an int. With x values of -800 and 0 the spacing is 800.
            imageDistance =  (int)Mathf.Abs(allImagesContainer[1].GetComponent<RectTransform>().anchoredPosition.x - allImagesContainer[0].GetComponent<RectTransform>().anchoredPosition.x);
        }
        else
        {
            imageDistance = (int)Mathf.Abs(allImagesContainer[1].GetComponent<RectTransform>().anchoredPosition.y - allImagesContainer[0].GetComponent<RectTransform>().anchoredPosition.y);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps Update idle until StartSpecific has built the images.
        if (started)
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
    }

    public void RefreshCurrentImage()
    {
        // Measures along the active axis in world space. The strict less-than keeps the earlier
        // index when two distances tie.
        distances = new float[allImagesContainer.Length];
        float shortestDistance = 999999;
        for (int i = 0; i < allImagesContainer.Length; i++)
        {
            distances[i] = Vertical
                ? Mathf.Abs(center.transform.position.y - allImagesContainer[i].transform.position.y)
                : Mathf.Abs(center.transform.position.x - allImagesContainer[i].transform.position.x);
        }
        for (int i = 0; i < distances.Length; i++)
        {
            if (distances[i] < shortestDistance)
            {
                shortestDistance = distances[i];
                currentImage = allImagesContainer[i];
                currentImageIndex = System.Convert.ToInt32(currentImage.name);
            }
        }
    }

    void UpdateVertical()
    {
        distances = new float[allImagesContainer.Length];
      
        for (int i = 0; i < allImagesContainer.Length; i++)
        {
            distances[i] = Mathf.Abs(center.transform.position.y - allImagesContainer[i].transform.position.y);
        }
        // Ascending local y, so allImages[0] is the lowest image and the last one is the highest.
        GameObject[] allImages = allImagesContainer.OrderBy(it => it.transform.localPosition.y).ToArray();

        if (!dragging)
        {
            if (OneTime)
            {
                
                Debug.Log(Mathf.Abs(mousedown.y - mouseup.y) + " abs    imagedist/8 =  " + imageDistance / 8);
                // Compares the screen-pixel swipe length with an eighth of the spacing. For a
                // spacing of 800, the pointer must move more than 100.
                if (Mathf.Abs(mousedown.y - mouseup.y) > imageDistance/8)
                {
                    
                    // A downward swipe selects the next higher image in sorted order; an upward
                    // swipe selects the lower one.
                    if (mouseup.y - mousedown.y < 0)
                    {
                        var index = System.Array.IndexOf(allImages, currentImage);
                        currentImage = allImages[index + 1];
                    }
                    else
                    {
                        var index = System.Array.IndexOf(allImages, currentImage);
                        currentImage = allImages[index - 1];
                    }
                }
                  // With three images at -800, 0 and 800, landing on the top one moves the bottom
                  // one up by 800*3 = 2400 to 1600. This keeps a neighbour ready beyond either
                  // end.
                  if(AmmountOfImages != 2)
                  {
                      for (int i = 0; i < allImages.Length; i++)
                      {
                          if (allImages[i] == currentImage)
                          {
                              if (i == allImages.Length - 1)
                              {

                                  allImages[0].transform.localPosition += new Vector3(0, imageDistance * allImagesContainer.Length, 0);
                              }
                              if (i == 0)
                              {
                                 

                                  allImages[allImages.Length - 1].transform.localPosition -= new Vector3(0, imageDistance * allImagesContainer.Length, 0);
                              }
                          }
                      }
                  }
                 else
                 {
                // Finds the twin that shares the current image's name. It moves the twin three
                // slots to the far side, then renames it and gives it the middle image's sprite,
                // so the three slots keep alternating between the two sprites.
                for (int i = 0; i < allImagesContainer.Length; i++)
                {
                    if (allImagesContainer[i].name == currentImage.name && allImagesContainer[i] != currentImage)
                    {
                        if(allImagesContainer[i] == allImages[0])
                        {
                            allImagesContainer[i].GetComponent<RectTransform>().anchoredPosition += new Vector2(0,realHeight * 3);
                        }
                        else
                        {
                            allImagesContainer[i].GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, realHeight * 3);
                        }
                        allImagesContainer[i].name = allImages[1].name;
                                Debug.Log("test1 name = " + allImages[1].name);
                                allImagesContainer[i].FindInChildren("Image").GetComponent<Image>().sprite = allImages[1].FindInChildren("Image").GetComponent<Image>().sprite;
                            }
                }

                 }
                OneTime = false;
            }
            // The target is the negated local y, which brings the current image to the content
            // panel's origin.
            LerpToImage(-(int)currentImage.transform.localPosition.y); //für Vertical richtig rum/ für Horizontal muss -currentImage.y zu -currentImage.x werden 
        }
        else
        {
            // While dragging, mouseup follows the pointer each frame, so the swipe length is ready
            // at release.
            mouseup = Input.mousePosition;
        }
      
    }
    void UpdateHorizontal()
    {
        distances = new float[allImagesContainer.Length];
        for (int i = 0; i < allImagesContainer.Length; i++)
        {
            distances[i] = Mathf.Abs(center.transform.position.x - allImagesContainer[i].transform.position.x);
        }
       
        // Ascending local x, so allImages[0] is the leftmost image.
        GameObject[] allImages = allImagesContainer.OrderBy(it => it.transform.localPosition.x).ToArray();
        if (!dragging)
        {
            if (OneTime) 
            {
                // Horizontal swipes need more than a fifth of the spacing, a looser threshold than
                // the vertical eighth.
                if (Mathf.Abs(mousedown.x - mouseup.x) > imageDistance/5)
                {
                    // A rightward drag selects the left neighbour; a leftward drag selects the
                    // right one.
                    if (mouseup.x - mousedown.x > 0) 
                    {
                        var index = System.Array.IndexOf(allImages, currentImage);
                        currentImage = allImages[index-1];
                    }
                    else
                    {
                        var index = System.Array.IndexOf(allImages, currentImage);
                        currentImage = allImages[index + 1];
                    }
                }

             
                
                if (AmmountOfImages != 2)
                {
                    for (int i = 0; i < allImages.Length; i++)
                    {
                        if (allImages[i] == currentImage)
                        {
                            if (i == allImages.Length - 1)
                            {

                                // Same move as the vertical branch along x. The leftmost image
                                // jumps past the right end by spacing times count.
                                allImages[0].transform.localPosition += new Vector3(imageDistance * allImagesContainer.Length, 0, 0);
                            }
                            if (i == 0)
                            {


                                allImages[allImages.Length - 1].transform.localPosition -= new Vector3(imageDistance * allImagesContainer.Length, 0, 0);
                            }
                        }
                    }
                }
                else
                {
                    // Two-image case on x: the twin of the current image moves 3*realWidth to the
                    // opposite side and takes the middle image's name and sprite.
                    for (int i = 0; i < allImagesContainer.Length; i++)
                    {
                        if (allImagesContainer[i].name == currentImage.name && allImagesContainer[i] != currentImage)
                        {
                            if (allImagesContainer[i] == allImages[0])
                            {
                                allImagesContainer[i].GetComponent<RectTransform>().anchoredPosition += new Vector2(realWidth * 3,0);
                            }
                            else
                            {
                                allImagesContainer[i].GetComponent<RectTransform>().anchoredPosition -= new Vector2(realWidth * 3, 0);
                            }
                            allImagesContainer[i].name = allImages[1].name;
                            allImagesContainer[i].FindInChildren("Image").GetComponent<Image>().sprite = allImages[1].FindInChildren("Image").GetComponent<Image>().sprite;
                        }
                    }

                }
                OneTime = false;
            }
            // Runs every idle frame, so the panel keeps easing until it settles on currentImage.
            LerpToImage(-(int)currentImage.transform.localPosition.x);
        }
        else
        {
            mouseup = Input.mousePosition;
        }
    }


    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so number is 0 or 1 and picks sorted
    /// index 1 or 0. The next idle frame lerps to it without moving any images.
    /// </summary>
    public void shuffle2()
    {
       
        GameObject[] allImages = allImagesContainer.OrderBy(it => it.transform.localPosition.x).ToArray();
        int number = UnityEngine.Random.Range(0, 2);

        currentImage = allImages[1 - number];
    }

    public void shuffleMore()
    {
        GameObject[] allImages = allImagesContainer.OrderBy(it => it.transform.localPosition.x).ToArray();
        // Any index from 0 to count-1 can come up, and Update then eases the panel toward it.
        int number = UnityEngine.Random.Range(0, allImagesContainer.Length);
        currentImage = allImages[number];
    }
    /// <summary>
    /// Inertia is switched off and velocity zeroed around the position change, so the ScrollRect
    /// carries no leftover momentum against the snap. The ScrollRect must sit on the panel's
    /// parent.
    /// </summary>
    void LerpToImage(int position)
    {
        if (!Vertical)
        {
            panel.transform.parent.GetComponent<ScrollRect>().inertia = false;
            float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * fallBackSpeed);
            Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
            panel.anchoredPosition = newPosition;
            panel.transform.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
            panel.transform.parent.GetComponent<ScrollRect>().inertia = true;
        }
        else
        {
            panel.transform.parent.GetComponent<ScrollRect>().inertia = false;
            float newY = Mathf.Lerp(panel.anchoredPosition.y, position, Time.deltaTime * fallBackSpeed);
            Vector2 newPosition = new Vector2(panel.anchoredPosition.x, newY);
            panel.anchoredPosition = newPosition;
            panel.transform.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
            panel.transform.parent.GetComponent<ScrollRect>().inertia = true;
        }
    }
    public void StartDragging()
    {
        touched = true;
        dragging = true;
        // The start flag limits hiding the helpers and recording mousedown to the first call of a
        // drag, until StopDrag clears it.
        if (!start)
        {
            if (GameObject.Find("VerticalHelper"))
            {
                // Once hidden, a helper is inactive and Find no longer returns it, so later drags
                // skip this.
                GameObject.Find("VerticalHelper").SetActive(false);
            }
            if (GameObject.Find("HorizontalHelper"))
            {
                GameObject.Find("HorizontalHelper").SetActive(false);
            }
            mousedown = Input.mousePosition;
        }
        start = true;
        // Clearing OneTime stops a release that has not yet been handled from being applied in the
        // middle of a new drag.
        OneTime = false;
    }
    public void StopDrag()
    {
        start = false;
        dragging = false;
        // The next frame without a drag reads this flag, compares mousedown with mouseup and
        // updates currentImage.
        OneTime = true;
        mouseup = Input.mousePosition;
    }
}
