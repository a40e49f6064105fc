/*
 * Holds per-difficulty presets and the live values the game reads. SetupDifficultyManager copies
 * one preset into the current fields, and IncreaseCurrentDifficulty scales them in place once per
 * step. MainCollectScript reaches it through the static instance and reads the current speed,
 * spawn interval and friend percentage after each call.
 */
using UnityEngine;

public class collect_DifficultyManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, before MainCollectScript's setup runs from Update; if several managers exist,
    /// the last one to wake is used.
    /// </summary>
    public static collect_DifficultyManager instance;

    // EASY SETTINGS
    [Header("Easy")]
    public int amountOfFriendsPercentage_easy = 90;
    public float speedOfFallingItems_easy = 0.05f;
    public int sizeOfBlackOverlayEffect_easy = 10;
    public float durationOfBlackOverlayEffect_easy = 5f;
    public float secondsBetweenSpawning_easy = 1.1f;

    [Header("Medium")]
    public int amountOfFriendsPercentage_medium = 90;
    public float speedOfFallingItems_medium = 0.07f;
    public int sizeOfBlackOverlayEffect_medium = 10;
    public float durationOfBlackOverlayEffect_medium = 5f;
    public float secondsBetweenSpawning_medium = 0.9f;

    [Header("Hard")]
    public int amountOfFriendsPercentage_hard = 90;
    public float speedOfFallingItems_hard = 0.1f;
    public int sizeOfBlackOverlayEffect_hard = 10;
    public float durationOfBlackOverlayEffect_hard = 5f;
    public float secondsBetweenSpawning_hard = 0.7f;

    [Header("Extreme")]
    public int amountOfFriendsPercentage_extreme = 90;
    public float speedOfFallingItems_extreme = 0.13f;
    public int sizeOfBlackOverlayEffect_extreme = 10;
    public float durationOfBlackOverlayEffect_extreme = 5f;
    public float secondsBetweenSpawning_extreme = 0.4f;

    [Header("Increase difficulty level")]
    /* /100 */
    public int increaseParametersPercentage = 10;

    [Header("Current Settings")]
    public int currentAmountOfFriendsPercentage = 90;
    public float currentSpeedOfFallingItems = 0.13f;
    public int currentSizeOfBlackOverlayEffect = 10;
    public float currentDurationOfBlackOverlayEffect = 5f;
    public float currentSecondsBetweenSpawning = 1.1f;

    void Awake()
    {
        instance = this;
    }
    
    public void SetupDifficultyManager(TaltanoScript.DifficultyLevel difficulty)
    {
        switch(difficulty)
        {
            case TaltanoScript.DifficultyLevel.Easy:
                currentAmountOfFriendsPercentage = amountOfFriendsPercentage_easy;
                currentSpeedOfFallingItems = speedOfFallingItems_easy;
                currentSizeOfBlackOverlayEffect = sizeOfBlackOverlayEffect_easy;
                currentDurationOfBlackOverlayEffect = durationOfBlackOverlayEffect_easy;
                currentSecondsBetweenSpawning = secondsBetweenSpawning_easy;
                break;
            case TaltanoScript.DifficultyLevel.Medium:
                currentAmountOfFriendsPercentage = amountOfFriendsPercentage_medium;
                currentSpeedOfFallingItems = speedOfFallingItems_medium;
                currentSizeOfBlackOverlayEffect = sizeOfBlackOverlayEffect_medium;
                currentDurationOfBlackOverlayEffect = durationOfBlackOverlayEffect_medium;
                currentSecondsBetweenSpawning = secondsBetweenSpawning_medium;
                break;
            case TaltanoScript.DifficultyLevel.Hard:
                currentAmountOfFriendsPercentage = amountOfFriendsPercentage_hard;
                currentSpeedOfFallingItems = speedOfFallingItems_hard;
                currentSizeOfBlackOverlayEffect = sizeOfBlackOverlayEffect_hard;
                currentDurationOfBlackOverlayEffect = durationOfBlackOverlayEffect_hard;
                currentSecondsBetweenSpawning = secondsBetweenSpawning_hard;
                break;
            case TaltanoScript.DifficultyLevel.Extreme:
                currentAmountOfFriendsPercentage = amountOfFriendsPercentage_extreme;
                currentSpeedOfFallingItems = speedOfFallingItems_extreme;
                currentSizeOfBlackOverlayEffect = sizeOfBlackOverlayEffect_extreme;
                currentDurationOfBlackOverlayEffect = durationOfBlackOverlayEffect_extreme;
                currentSecondsBetweenSpawning = secondsBetweenSpawning_extreme;
                break;
        }
    }

    public void IncreaseCurrentDifficulty()
    {
        // With 10, biggerThanOnePercentage is 0.9 and smallerThanOnePercentage 1.1, so the spawn
        // interval shrinks and fall speed and overlay duration grow by 10 percent. Steps compound:
        // the easy interval 1.1 becomes 0.99, then 0.891, and speed 0.05 becomes 0.055, then
        // 0.0605. Friend percentage and overlay size stay unchanged. A value of 100 or more takes
        // the interval to zero or below.
        float biggerThanOnePercentage = 1.0f - (float)(increaseParametersPercentage / 100.0f);
        float smallerThanOnePercentage = 1.0f + (float)(increaseParametersPercentage / 100.0f);
        currentSecondsBetweenSpawning *= biggerThanOnePercentage;
        currentSpeedOfFallingItems *= smallerThanOnePercentage;
        currentDurationOfBlackOverlayEffect *= smallerThanOnePercentage;
    }
}
