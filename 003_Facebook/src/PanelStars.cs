/*
 * Shows a five-image star rating by swapping each image's sprite between StarActive and the
 * inactive sprite taken from the first star at Awake. Stars 0 through the given index light up
 * inclusive, so 2 lights three stars and -1 lights none. StarClicked stores the rating and sets
 * the game_challenge_Rating flag, while DisplayStars only repaints.
 */
using UnityEngine;

public class PanelStars : MonoBehaviour {

    private int rating_impl;

    public UnityEngine.UI.Image[] stars = new UnityEngine.UI.Image[5];

    public int rating
    {
        get { return rating_impl; }
        private set {

            rating_impl = value;

            for (int a=0;a<5;a++)
            {
                if (a <= value)
                {
                    stars[a].sprite = StarActive;

                }
                else
                    stars[a].sprite = StarInactive;

            }
        }
    }

    public Sprite StarActive;
    private Sprite StarInactive;

    void Awake()
    {
        // This has to be read before the rating setter runs, because the setter overwrites
        // stars[0].
        StarInactive = stars[0].sprite;
        rating = -1;
    }

    public void DisplayStars(int starNr)
    {
        Debug.Log("Show me stars :" + starNr);
        for (int a = 0; a < 5; a++)
        {
            if (a <= starNr)
            {
                stars[a].sprite = StarActive;
            }
            else
                stars[a].sprite = StarInactive;
        }
    }

    public void StarClicked(int starNr)
    {
        game_challenge_Rating.somethinghappened = true;
        rating = starNr;
    }
}
