/*
 * Keeps the score at the player's highest whole height times pointsMultiplier and copies it to the
 * text and to the link script, so the score never drops. For example, y 7.8 gives 7 * 4 = 28, and
 * the score stays 28 until the height reaches 8.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlatformJumper_PointsUpdater : MonoBehaviour {

    TaltanoLinkScript taltanoLink;

    public Transform player;

    public int points;
    public int pointsMultiplier = 4;

    public Text txtPoints;

    void Start()
    {
        taltanoLink = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();

    }

	void Update () {
	
		if (player != null) {
			if (((int) player.position.y) > (points / pointsMultiplier))
            {
				points = ((int)player.position.y) * pointsMultiplier;

				txtPoints.text = points.ToString ();

                taltanoLink.Score = points;
			}
		}
	}
}
