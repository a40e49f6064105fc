/*
 * Handles a tap on a spawned mole, enemy or bonus. When the game is not paused and tapping is
 * enabled, it plays the tap sound on the hole's AudioSource and takes a health point for an enemy.
 * It spawns a grey hammer for an enemy or a colourful one otherwise, shows a points popup, adds
 * the points, and removes the object through Whackem_GoBackInHoleAfterTime. The object must sit
 * under a hole that sits under the hole field, because Start reads both parents.
 */
using UnityEngine;
using UnityEngine.UI;

public class Whackem_ObjectTapped : MonoBehaviour {

    [Header("Audio")]
    public AudioClip soundToPlayWhenTapped;
    public whackem_Spawner.SpawnableObjects objectType;


    [Header("Hammer")]
    public GameObject colorfullHammerPrefab;
    public GameObject greyHammerPrefab;
    public float xOffsetHammer;
    public float yOffsetHammer;
    public float zOffsetHammer;

    [Header("Points popup system")]
    public GameObject pointsPopupPrefab;
    public float xOffsetPointsPopup;
    public float yOffsetPointsPopup;

    private Transform holeField;
    private RectTransform holeRectTransform;
    

    public Color pointsColorAbove0 = Color.green;
    public Color pointsColorUnder0 = Color.red;

    private Collider2D collider;
    private whackem_PointsManager pointsManager;
    private Whackem_GoBackInHoleAfterTime goBackInHoleScript;
    private whackem_GameState gameState;
    private bool gameIsPaused;

    private Whackem_PlayerHealth playerHealth;

    [HideInInspector]
    public bool tappingIsEnabled = true; 

	void Start () {
        gameState = whackem_GameState.instance;
        pointsManager = whackem_PointsManager.instance;
        playerHealth = Whackem_PlayerHealth.instance;
        goBackInHoleScript = GetComponent<Whackem_GoBackInHoleAfterTime>();
        // The grandparent is the hole field. Hammers and popups are parented there, so they are
        // not destroyed along with this object.
        holeField = transform.parent.transform.parent;
        holeRectTransform = transform.parent.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Only Playing and Pause change gameIsPaused; in any other state it keeps its last value,
    /// starting from false.
    /// </summary>
    void Update() {
        if(gameState.GetCurrentGameState() == whackem_GameState.GameState.Playing) {
            gameIsPaused = false;
        } else if(gameState.GetCurrentGameState() == whackem_GameState.GameState.Pause) {
            gameIsPaused = true;
        }
    }

    public void ObjectHasBeenTapped() {
        if (!gameIsPaused && tappingIsEnabled) { 
            PlaySFXEffect();
            if (objectType == whackem_Spawner.SpawnableObjects.enemy)
            {
                playerHealth.ReduceHealth();
                DoHammerEffect(false);
            }
            else
            {
                DoHammerEffect(true);
            }           
            // The popup reads this type's points before they are added to the score.
            DoPointsPopupEffect(pointsManager.GetPointsForObject(objectType));
            pointsManager.AddPointsForObjectBeingTapped(objectType);
            // DestroyMeNow frees the hole and destroys this object at once, cancelling its pending
            // return into the hole.
            GetComponent<Whackem_GoBackInHoleAfterTime>().DestroyMeNow();
            tappingIsEnabled = false;
        }
    }

    private void PlaySFXEffect() {
        whackem_hole hole = goBackInHoleScript.GetCurrentHole();
        hole.GetComponent<AudioSource>().PlayOneShot(soundToPlayWhenTapped);
    }

    private void EnableTapping() {
        tappingIsEnabled = true;
    }

    private void DoHammerEffect(bool isColorfull) {
        GameObject hammer;
        if (isColorfull){
            hammer = Instantiate(colorfullHammerPrefab);
        }
        else {
            hammer = Instantiate(greyHammerPrefab);
        }
        
        // Passing false keeps the prefab's local layout instead of its world position under the
        // new parent.
        hammer.transform.SetParent(holeField, false);

        Vector2 hammerRectTransformPositon = holeRectTransform.anchoredPosition;
        hammerRectTransformPositon.x += xOffsetHammer;
        hammerRectTransformPositon.y += yOffsetHammer;

        RectTransform hammerRectTransform = hammer.GetComponent<RectTransform>();
        hammerRectTransform.anchoredPosition = hammerRectTransformPositon;
        // Only z is shifted afterwards, in world space, by zOffsetHammer.
        hammerRectTransform.position = new Vector3(
            hammerRectTransform.position.x,
            hammerRectTransform.position.y,
            hammerRectTransform.position.z + zOffsetHammer);
    }

    private void DoPointsPopupEffect(int amountOfPoints) { 
        GameObject pointsPopup = Instantiate(pointsPopupPrefab);

        // Mathf.Sign returns 1 for zero, so 0 points shows as green +0, while -5 shows in red with
        // its own minus sign.
        if (Mathf.Sign(amountOfPoints) == 1)
        {
            pointsPopup.transform.GetChild(0).GetComponent<Text>().color = pointsColorAbove0;
            pointsPopup.transform.GetChild(0).GetComponent<Text>().text = "+" + amountOfPoints.ToString();
        }
        else {
            pointsPopup.transform.GetChild(0).GetComponent<Text>().color = pointsColorUnder0;
            pointsPopup.transform.GetChild(0).GetComponent<Text>().text = amountOfPoints.ToString();
        }

        pointsPopup.transform.SetParent(holeField, false);
        // The popup shares the hole's parent, so copying the hole's local position places it over
        // the hole.
        pointsPopup.GetComponent<RectTransform>().localPosition = holeRectTransform.GetComponent<RectTransform>().localPosition;
    }
}
