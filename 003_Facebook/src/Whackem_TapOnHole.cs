/*
 * Treats a tap on an empty hole as a miss. When the hole holds no object and the game is not
 * paused, it plays a sound, reports the tap to the points manager, takes a health point, and shows
 * a hammer and a points popup over the hole. Both effects are parented to the hole's parent, which
 * is the same hole field Whackem_ObjectTapped uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class Whackem_TapOnHole : MonoBehaviour {

    private whackem_hole hole;
    private whackem_PointsManager pointsManager;
    private whackem_GameState gameState;
    private bool gameIsPaused;

    private Whackem_PlayerHealth playerHealth;

    private bool soundLoaded;

    [Header("Hammer")]
    public GameObject hammerPrefab;
    public float xOffsetHammer;
    public float yOffsetHammer;

    [Header("Points popup")]
    public GameObject pointsPopupPrefab;

    [Header("Audio")]
    public AudioClip soundToPlayWhenTapped;

    public Color pointsColor = Color.red;
    TaltanoLinkScript taltanoLink;

    void Start() {
        gameState = whackem_GameState.instance;
        hole = GetComponent<whackem_hole>();
        pointsManager = whackem_PointsManager.instance;
        playerHealth = Whackem_PlayerHealth.instance;
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
    }

    /// <summary>
    /// Only Playing and Pause change gameIsPaused; any other state keeps its last value.
    /// </summary>
    void Update() {
        if (gameState.GetCurrentGameState() == whackem_GameState.GameState.Playing)
        {
            if (!soundLoaded)
            {
                // The tap sound is read from CustomSounds[1] only once, on the first Playing
                // frame.
                soundToPlayWhenTapped = TaltanoScript.CustomSounds[1];
                soundLoaded = true;
            }

            gameIsPaused = false;
        }
        else if (gameState.GetCurrentGameState() == whackem_GameState.GameState.Pause)
        {
            gameIsPaused = true;
        }
    }

    public void UserTappedOnHole()
    {
        // A hole that holds a spawned object is ignored here; only taps on empty holes count as
        // misses.
        if (!hole.isBeingUsed && !gameIsPaused)
        {
            PlaySFXEffect();
            pointsManager.PlayerTappedHole();
            playerHealth.ReduceHealth();
            DoHammerEffect();
            DoPointsPopupEffect(pointsManager.GetPointsForTappingHole());            
        }
    }

    private void DoHammerEffect()
    {
        GameObject hammer = Instantiate(hammerPrefab);
        // False keeps the prefab's local layout under the new parent, and its position then
        // becomes the hole's anchored position plus the offsets.
        hammer.transform.SetParent(transform.parent, false);

        Vector2 hammerRectTransformPositon = GetComponent<RectTransform>().anchoredPosition;
        hammerRectTransformPositon.x += xOffsetHammer;
        hammerRectTransformPositon.y += yOffsetHammer;
       
        RectTransform hammerRectTransform = hammer.GetComponent<RectTransform>();
        hammerRectTransform.anchoredPosition = hammerRectTransformPositon;
        hammerRectTransform.position = new Vector3(hammerRectTransform.position.x, hammerRectTransform.position.y, hammerRectTransform.position.z);

    }

    private void DoPointsPopupEffect(int amountOfPoints)
    {
        GameObject pointsPopup = Instantiate(pointsPopupPrefab);
        // Unlike the tapped-object popup, the miss popup always uses pointsColor and adds no plus
        // sign.
        pointsPopup.transform.GetChild(0).GetComponent<Text>().color = pointsColor;
        pointsPopup.transform.GetChild(0).GetComponent<Text>().text = amountOfPoints.ToString();
        pointsPopup.transform.SetParent(transform.parent, false);
        pointsPopup.GetComponent<RectTransform>().localPosition = this.GetComponent<RectTransform>().localPosition;
    }

    private void PlaySFXEffect() {
        hole.GetComponent<AudioSource>().PlayOneShot(soundToPlayWhenTapped);
    }
}
