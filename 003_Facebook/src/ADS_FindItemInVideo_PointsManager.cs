/*
 * Keeps the score behind a shared instance. Each Add method adds its configured amount, then
 * UpdatePoints clamps the total at zero and writes it to the text and to the TaltanoLinkScript's
 * Score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ADS_FindItemInVideo_PointsManager : MonoBehaviour {
    
    public static ADS_FindItemInVideo_PointsManager sharedInstance;

    public int pointsForFindingImage = 250;
    public int pointsForTappingWrong = 75;
    /// <summary>
    /// Zero unless set in the Inspector.
    /// </summary>
    public int pointsForNotFindingImage;

    [Space]
    public Text pointsText;

    int points;
    TaltanoLinkScript taltanoLink;

    private void Awake()
    {
        sharedInstance = this;
    }

    private void Start()
    {
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();
    }

    public void AddPointsForUserFoundImage()
    {
        points += pointsForFindingImage;
        UpdatePoints();
    }

    public void AddPointsForUserTappingWrong()
    {
        points += pointsForTappingWrong;
        UpdatePoints();
    }

    public void AddPointsForNotFindingImage()
    {
        points += pointsForNotFindingImage;
        UpdatePoints();
    }

    public void UpdatePoints()
    {
        // Example: 50 plus an amount of -75 gives -25, which is stored as 0.
        if(points < 0)
        {
            points = 0;
        }
        pointsText.text = points.ToString();
        taltanoLink.Score = points;
    }
}
