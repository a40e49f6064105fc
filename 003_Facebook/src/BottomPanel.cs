/*
 * Forwards five bottom-bar button handlers to the scene's GameListState, each passing a fixed
 * index from 0 to 4 that picks which bar icon is highlighted and remembered as selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomPanel : MonoBehaviour
{
    private GameListState gls;

    void Awake()
    {
        gls = FindObjectOfType<GameListState>();
    }

    void Update()
    {
        
    }

    public void Home()
    {
        gls.SetSelectedBottomButton(0);
    }

    public void Categories()
    {
        gls.SetSelectedBottomButton(1);
    }

    public void Search()
    {
        gls.SetSelectedBottomButton(2);
    }

    public void MyDownloads()
    {
        gls.SetSelectedBottomButton(3);
    }

    public void Profile()
    {
        gls.SetSelectedBottomButton(4);
    }

}
