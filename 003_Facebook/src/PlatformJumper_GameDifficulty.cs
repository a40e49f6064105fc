/*
 * Reads the chosen difficulty from the TaltanoLink object in Awake and copies the matching counts
 * and percentages into the powerup spawner, the enemy spawner and the platform generator. The
 * enemy spawner only reads its count in Start, after every Awake, so the value set here is the one
 * it uses.
 */
using UnityEngine;

/// <summary>
/// Controls the difficulty in the game. Amount of enemies, powerups, platforms, and special platforms.
/// </summary>

public class PlatformJumper_GameDifficulty : MonoBehaviour {

    public TaltanoScript.DifficultyLevel difficulty;
    public PlatformJumper_PlatformGenerator platformGenerator;
    public PlatformJumper_PowerupSpawner powerups;
    public PlatformJumper_EnemiesSpawner enemies;

    private PlatformJumper_PauseGame pauseGame;

    public int numberOfEnemiesEasy;
    [Header("Extreme")]
    public int numberOfPowerupsExtreme;
    [Header("Easy")]
    public int numberOfPowerupsEasy = 10;
    public int percentageOfPlatformsEasy = 100;
    
    [Header("Medium")]
    public int numberOfPowerupsMedium = 6;
    public int numberOfEnemiesMedium = 4;
    public int percentageOfSpecialPlatformsMedium = 5;
    public int percentageOfPlatformsMedium = 70;

    [Header("Hard")]
    public int numberOfPowerupsHard = 2;
    public int numberOfEnemiesHard = 10;
    public int percentageOfSpecialPlatformsHard = 30;
    public int percentageOfPlatformsHard = 60;

    /// <summary>
    /// A Header label applies only to the field that follows it. As a result, the Inspector shows
    /// these Extreme values under the Hard heading, and only numberOfPowerupsExtreme under Extreme.
    /// </summary>
    public int numberOfEnemiesExtreme = 20; 
    public int percentageOfSpecialPlatformsExtreme = 60;
    public int percentageOfPlatformsExtreme = 50;

    private void Awake() {
        difficulty = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().Difficulty;
        pauseGame = GetComponent<PlatformJumper_PauseGame>();
        SetDifficultyOptions();
    }

    private void SetDifficultyOptions() {
        // Easy switches special platforms off and leaves their percentage alone. The other levels
        // set the percentage but never set enableSpecialPlatforms, so that flag keeps the
        // generator's own value. Any value outside these four cases changes nothing.
        switch(difficulty) {
            // With the defaults, Easy gives 10 powerups, 100 percent of platforms and
            // numberOfEnemiesEasy enemies, which is 0 unless set in the Inspector.
            case TaltanoScript.DifficultyLevel.Easy:
                powerups.numberOfPowerupsToSpawn = numberOfPowerupsEasy;
                enemies.numberOfEnemiesToSpawn = numberOfEnemiesEasy;
                platformGenerator.enableSpecialPlatforms = false;
                platformGenerator.numberOfPlatformsPercentage = percentageOfPlatformsEasy;
            break;
            case TaltanoScript.DifficultyLevel.Medium:
                powerups.numberOfPowerupsToSpawn = numberOfPowerupsMedium;
                enemies.numberOfEnemiesToSpawn = numberOfEnemiesMedium;
                platformGenerator.percentageOfSpecialPlatforms = percentageOfSpecialPlatformsMedium;
                platformGenerator.numberOfPlatformsPercentage = percentageOfPlatformsMedium;
            break;
            case TaltanoScript.DifficultyLevel.Hard:
                powerups.numberOfPowerupsToSpawn = numberOfPowerupsHard;
                enemies.numberOfEnemiesToSpawn = numberOfEnemiesHard;
                platformGenerator.percentageOfSpecialPlatforms = percentageOfSpecialPlatformsHard;
                platformGenerator.numberOfPlatformsPercentage = percentageOfPlatformsHard;
            break;
            case TaltanoScript.DifficultyLevel.Extreme:
                powerups.numberOfPowerupsToSpawn = numberOfPowerupsExtreme;
                enemies.numberOfEnemiesToSpawn = numberOfEnemiesExtreme;
                platformGenerator.percentageOfSpecialPlatforms = percentageOfSpecialPlatformsExtreme;
                platformGenerator.numberOfPlatformsPercentage = percentageOfPlatformsExtreme;
            break;
        }
    }

}
