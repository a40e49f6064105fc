/*
 * Holds the point values for catching a friend and hitting an enemy at each difficulty, and
 * applies the chosen pair to the shared score. Awake publishes the component through the static
 * instance. Start finds the TaltanoLinkScript on the object named "TaltanoLink". SetupScoreManager
 * copies one difficulty's pair into the current fields, and the two scoring methods add those
 * values to taltanoLink.Score. Scoring needs Start to have run first.
 */
using UnityEngine;

public class collect_ScoreManager : MonoBehaviour
{
    
    private TaltanoLinkScript taltanoLink;

    public static collect_ScoreManager instance;

    [Header("Easy")]
    public int pointsForCatchingFriend_easy = 3;
    public int pointsForHittingEnemy_easy = -3;

    [Header("Medium")]
    public int pointsForCatchingFriend_medium = 5;
    public int pointsForHittingEnemy_medium = -10;

    [Header("Hard")]
    public int pointsForCatchingFriend_hard = 7;
    public int pointsForHittingEnemy_hard = -15;

    [Header("Extreme")]
    public int pointsForCatchingFriend_extreme = 10;
    public int pointsForHittingEnemy_extreme = -25;

    [Header("Current settings")]
    public int currentPointsForCatchingFriend = 10;
    public int currentPointsForHittingEnemy = -25;


    void Awake()
    {
        // Each Awake overwrites instance, so if several of these exist, the most recently awakened
        // one is used.
        instance = this;

    }

    void Start()
    {
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
    }

    public void SetupScoreManager(TaltanoScript.DifficultyLevel difficulty)
    {
        // A difficulty with no matching case leaves the current values as they were. Those start
        // at 10 and -25, the Extreme pair.
        switch (difficulty)
        {
            case TaltanoScript.DifficultyLevel.Easy:
                currentPointsForCatchingFriend = pointsForCatchingFriend_easy;
                currentPointsForHittingEnemy = pointsForHittingEnemy_easy;
                break;

            case TaltanoScript.DifficultyLevel.Medium:
                currentPointsForCatchingFriend = pointsForCatchingFriend_medium;
                currentPointsForHittingEnemy = pointsForHittingEnemy_medium;
                break;

            case TaltanoScript.DifficultyLevel.Hard:
                currentPointsForCatchingFriend = pointsForCatchingFriend_hard;
                currentPointsForHittingEnemy = pointsForHittingEnemy_hard;
                break;

            case TaltanoScript.DifficultyLevel.Extreme:
                currentPointsForCatchingFriend = pointsForCatchingFriend_extreme;
                currentPointsForHittingEnemy = pointsForHittingEnemy_extreme;
                break;


        }
    }

    public void DecreasePointsPlayerHit()
    {
        Debug.Log("Decreasing the points by " + currentPointsForHittingEnemy.ToString());
        // The penalty is stored as a negative number, so it is added here. With Medium, -10 lowers
        // the score by 10.
        taltanoLink.Score += currentPointsForHittingEnemy;
    }

    public void IncreasePointsCatchFriend()
    {
        taltanoLink.Score += currentPointsForCatchingFriend;
    }

}
