/*
 * Shows a floating points label where the player pressed. Start registers a pointer-down listener
 * on the object's EventTrigger. The handler picks the amount from the points manager by item kind,
 * spawns the positive or negative prefab, sets its text, parents it and resets its transform. It
 * only displays the amount; the score itself changes in other components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ADS_FindItemInVideo_PointsPopupEffect : MonoBehaviour {

    public GameObject pointsPopupPrefabPositive;
    public GameObject pointsPopupPrefabNegative;
    public bool spawnOnParent = false;
    public Camera mainCamera;
    public Canvas mainCanvas;

    public enum Item { Screen, Image };
    public Item itemPressed;

    public bool hasBeenPressed = false;
    public ADS_FindItemInVideo_PointsManager pointsManager;

    public Color positivePointsColor;
    public Color negativePointsColor;

    private void Start()
    {
        // Requires an EventTrigger on this object; the listener is appended, so entries set in the
        // Inspector stay.
        EventTrigger trigger = GetComponent<EventTrigger>();
        var pointerDown = new EventTrigger.Entry();
        pointerDown.eventID = EventTriggerType.PointerDown;
        pointerDown.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(pointerDown);
    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        // Screen presses always pop up; an Image press pops up only the first time, since
        // hasBeenPressed is never reset here.
        if (itemPressed == Item.Screen || (itemPressed == Item.Image && hasBeenPressed == false))
        {
            int points = 0;
            switch (itemPressed)
            {
                case Item.Image:
                    points = pointsManager.pointsForFindingImage;
                    break;
                case Item.Screen:
                    points = pointsManager.pointsForTappingWrong;
                    break;
            }

            DoPointsPopupEffect(data.pressPosition, points);
            hasBeenPressed = true;
        }
    }

    public void DoPointsPopupEffect(Vector2 pressPosition, int points)
    {
        
        Debug.Log("POSITION PRESSED: " + pressPosition);
        RectTransform mainCanvasRect = mainCanvas.GetComponent<RectTransform>();

        Debug.Log("Screen WIDTH: " + Screen.width);
        Debug.Log("Screen HEIGHT: " + Screen.height);
        // Calculate anchor position
        float x_percentage = pressPosition.x / Screen.width;
        // Fractions of the screen with y flipped: a press at (540, 480) on a 1080 by 1920 screen
        // gives 0.5 and 0.75.
        float y_percentage = 1.0f - (pressPosition.y / Screen.height);
        Debug.Log ("ANCHOR X: " + x_percentage + " ANCHOR Y: " + y_percentage);

        GameObject effectObject = null;
        string prefix = "+";

        if (points < 0)
        {
            effectObject = Instantiate(pointsPopupPrefabNegative, pressPosition, Quaternion.identity);
            effectObject.transform.GetComponent<RectTransform>().anchorMin = new Vector2(y_percentage, x_percentage);
            effectObject.transform.GetComponent<RectTransform>().anchorMax = new Vector2(y_percentage, x_percentage);
            // Negative amounts already carry a minus sign, so -75 shows as "-75" while 250 shows
            // as "+250".
            prefix = string.Empty;
        }
        else
        {
            effectObject = Instantiate(pointsPopupPrefabPositive, pressPosition, Quaternion.identity);
            effectObject.transform.GetComponent<RectTransform>().anchorMin = new Vector2(y_percentage, x_percentage);
            effectObject.transform.GetComponent<RectTransform>().anchorMax = new Vector2(y_percentage, x_percentage);
            
        }
        effectObject.transform.GetChild(0).GetComponent<Text>().text = prefix + points;
        // spawnOnParent makes the label a sibling of this object instead of its child.
        if (spawnOnParent)
        {
            effectObject.GetComponent<RectTransform>().SetParent(transform.parent.transform);
        }
        else
        {
            effectObject.GetComponent<RectTransform>().SetParent(transform);
        }
        // Reset after parenting so the label takes unit scale and sits exactly on its anchor.
        effectObject.GetComponent<RectTransform>().localScale = Vector3.one;
        effectObject.GetComponent<RectTransform>().localPosition = Vector3.zero;
        effectObject.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }
}
