/*
 * Minimal leaderboard scene controller: Awake looks up both canvases, but only QuitScene acts,
 * moving on to the game_rating scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class eog_leaderboard : MonoBehaviour
{
    GameObject CanvasLeaderboard;
    GameObject CanvasSuggestions;

    void Awake()
    {
        CanvasLeaderboard = GameObject.Find("CanvasLeaderboard");
            CanvasSuggestions = GameObject.Find("SuggestionPage");

    }

    void Update()
    {

    }

    public void QuitScene()
    {
        overallinterface overall = overallinterface.Get_overall();
        overall.OpenNextScene("game_rating", "");
    }
}
