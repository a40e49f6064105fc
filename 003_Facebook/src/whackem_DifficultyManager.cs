/*
 * Turns the difficulty chosen through the link script into concrete game settings. While the
 * shared state is SettingDifficultyOptions, Update reads the difficulty, copies the matching spawn
 * counts to the spawner and point values to the points manager, activates the matching hole field,
 * and hands its child holes to the hole manager. It then advances the state to
 * CreateContentWithImagesAndSound and disables itself, so the setup runs once per enable.
 */
using UnityEngine;

public class whackem_DifficultyManager : MonoBehaviour
{
    public whackem_Spawner spawnManager;
    public whackem_PointsManager pointsManager;
    public Whackem_HoleManager holeManager;

    public GameObject holefield_easy;
    public GameObject holefield_medium;
    public GameObject holefield_hard;
    public GameObject holefield_extreme;

    [Header("Difficulty Level")]
    public DifficultyLevel currentDifficulty;
    /// <summary>
    /// The declaration order matters: Update casts the link script's Difficulty value straight to
    /// this enum, so 0 is Easy, 1 Medium, 2 Hard and 3 Extreme.
    /// </summary>
    public enum DifficultyLevel { Easy, Medium, Hard, Extreme }

    /// <summary>
    /// Set by the third switch in SetDifficultySettings and read right after it to collect the
    /// holes.
    /// </summary>
    private GameObject currentHolefieldUsed;
    private whackem_GameState gameState;
    private TaltanoLinkScript taltanoLinkScript;

    /// <summary>
    /// Per-difficulty score values; SetDifficultySettings copies the four for the chosen level into
    /// the points manager's fields of the same names without the suffix.
    /// </summary>
    [Header("Points")]
    public int pointsPerMole_Easy = 10;
    public int pointsPerEnemy_Easy = -30;
    public int pointsPerBonus_Easy = 20;
    public int pointsPerMis_Easy = -5;

    [Space()]
    public int pointsPerMole_Medium = 15;
    public int pointsPerEnemy_Medium = -45;
    public int pointsPerBonus_Medium = 30;
    public int pointsPerMis_Medium = -7;

    [Space()]
    public int pointsPerMole_Hard = 20;
    public int pointsPerEnemy_Hard = -60;
    public int pointsPerBonus_Hard = 40;
    public int pointsPerMis_Hard = -10;

    [Space()]
    public int pointsPerMole_Extreme = 25;
    public int pointsPerEnemy_Extreme = -75;
    public int pointsPerBonus_Extreme = 50;
    public int pointsPerMis_Extreme = -12;

    /// <summary>
    /// Per-difficulty spawn counts, copied into the spawner the same way; all four levels default
    /// to 120, 25 and 5, so only inspector edits make them differ.
    /// </summary>
    [Header("Spawn Settings")]
    public int amountOfMolesToSpawn_Easy = 120;
    public int amountOfEnemiesToSpawn_Easy = 25;
    public int amountOfBonusItemsToSpawn_Easy = 5;

    [Space()]
    public int amountOfMolesToSpawn_Medium = 120;
    public int amountOfEnemiesToSpawn_Medium = 25;
    public int amountOfBonusItemsToSpawn_Medium = 5;

    [Space()]
    public int amountOfMolesToSpawn_Hard = 120;
    public int amountOfEnemiesToSpawn_Hard = 25;
    public int amountOfBonusItemsToSpawn_Hard = 5;

    [Space()]
    public int amountOfMolesToSpawn_Extreme = 120;
    public int amountOfEnemiesToSpawn_Extreme = 25;
    public int amountOfBonusItemsToSpawn_Extreme = 5;

    // Use this for initialization
    void Start ()
    {
        gameState = whackem_GameState.instance;
        // Looked up by object name, so a scene without an object called TaltanoLink carrying this
        // script throws here rather than later.
        taltanoLinkScript = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();

    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(gameState.GetCurrentGameState() == whackem_GameState.GameState.SettingDifficultyOptions)
        {
            // A value outside 0 to 3 casts to an unnamed enum value that matches no case below,
            // leaving spawn and point values untouched and currentHolefieldUsed null, so reading
            // its child count throws.
            currentDifficulty = (DifficultyLevel)taltanoLinkScript.Difficulty;
            SetDifficultySettings();
            gameState.SetCurrentGameState(whackem_GameState.GameState.CreateContentWithImagesAndSound); 
            // Disabling after advancing the state stops this block from running again even if the
            // state later returns to SettingDifficultyOptions.
            this.enabled = false;
        }
	}

    /// <summary>
    /// Public, so it can also be called directly; it applies whatever currentDifficulty holds in
    /// three passes over the same value: spawn counts, point values, then the hole field.
    /// </summary>
    public void SetDifficultySettings()
    {
        switch (currentDifficulty)
        {
            case DifficultyLevel.Easy:
                spawnManager.amountOfBonusItemsToSpawn = amountOfBonusItemsToSpawn_Easy;
                spawnManager.amountOfEnemiesToSpawn = amountOfEnemiesToSpawn_Easy;
                spawnManager.amountOfMolesToSpawn = amountOfMolesToSpawn_Easy;
                break;

            case DifficultyLevel.Medium:
                spawnManager.amountOfBonusItemsToSpawn = amountOfBonusItemsToSpawn_Medium;
                spawnManager.amountOfEnemiesToSpawn = amountOfEnemiesToSpawn_Medium;
                spawnManager.amountOfMolesToSpawn = amountOfMolesToSpawn_Medium;
                break;

            case DifficultyLevel.Hard:
                spawnManager.amountOfBonusItemsToSpawn = amountOfBonusItemsToSpawn_Hard;
                spawnManager.amountOfEnemiesToSpawn = amountOfEnemiesToSpawn_Hard;
                spawnManager.amountOfMolesToSpawn = amountOfMolesToSpawn_Hard;
                break;

            case DifficultyLevel.Extreme:
                spawnManager.amountOfBonusItemsToSpawn = amountOfBonusItemsToSpawn_Extreme;
                spawnManager.amountOfEnemiesToSpawn = amountOfEnemiesToSpawn_Extreme;
                spawnManager.amountOfMolesToSpawn = amountOfMolesToSpawn_Extreme;
                break;
        }


        switch (currentDifficulty)
        {
            case DifficultyLevel.Easy:
                pointsManager.pointsPerBonus = pointsPerBonus_Easy;
                pointsManager.pointsPerEnemy = pointsPerEnemy_Easy;
                pointsManager.pointsPerMis = pointsPerMis_Easy;
                pointsManager.pointsPerMole = pointsPerMole_Easy;
                break;

            case DifficultyLevel.Medium:
                pointsManager.pointsPerBonus = pointsPerBonus_Medium;
                pointsManager.pointsPerEnemy = pointsPerEnemy_Medium;
                pointsManager.pointsPerMis = pointsPerMis_Medium;
                pointsManager.pointsPerMole = pointsPerMole_Medium;
                break;

            case DifficultyLevel.Hard:
                pointsManager.pointsPerBonus = pointsPerBonus_Hard;
                pointsManager.pointsPerEnemy = pointsPerEnemy_Hard;
                pointsManager.pointsPerMis = pointsPerMis_Hard;
                pointsManager.pointsPerMole = pointsPerMole_Hard;
                break;

            case DifficultyLevel.Extreme:
                pointsManager.pointsPerBonus = pointsPerBonus_Extreme;
                pointsManager.pointsPerEnemy = pointsPerEnemy_Extreme;
                pointsManager.pointsPerMis = pointsPerMis_Extreme;
                pointsManager.pointsPerMole = pointsPerMole_Extreme;
                break;
        }

        // Only the chosen field is activated; the others keep whatever active state the scene gave
        // them.
        switch (currentDifficulty)
        {
            case DifficultyLevel.Easy:
                holefield_easy.SetActive(true);
                currentHolefieldUsed = holefield_easy;
                break;

            case DifficultyLevel.Medium:
                holefield_medium.SetActive(true);
                currentHolefieldUsed = holefield_medium;
                break;

            case DifficultyLevel.Hard:
                holefield_hard.SetActive(true);
                currentHolefieldUsed = holefield_hard;
                break;

            case DifficultyLevel.Extreme:
                holefield_extreme.SetActive(true);
                currentHolefieldUsed = holefield_extreme;
                break;
        }

        // Get total holes in holefield
        int totalHoles = currentHolefieldUsed.transform.childCount;

        // One slot per direct child of the field, in sibling order; grandchildren are not counted.
        // For example a field with 9 children yields an array of 9.
        whackem_hole[] savedHoles = new whackem_hole[totalHoles];

        // Create array based on total holes
        for (int i = 0; i < totalHoles; i++)
        {
            // A child without a whackem_hole component leaves a null in its slot rather than being
            // skipped, so the array length always equals the child count.
            savedHoles[i] = currentHolefieldUsed.transform.GetChild(i).GetComponent<whackem_hole>();
        }

        // Assign the holes to the holemanager
        holeManager.holes = savedHoles;
    }
}
