/*
 * Highlights one bottom-bar icon, keeping the choice in a static field so a newly loaded
 * GameListState restores it in Awake; each selection dims every icon, then whitens the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameListState : MonoBehaviour {
    public static int selectedbottombutton = 0;

    public Image[] icons = new Image[5];

    void Awake()
    {
        SetItem(selectedbottombutton);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private void SetItem(int index)
    {
        for (int i = 0; i < icons.Length; i++)
        {
            // Color times a float scales alpha too.
            icons[i].color = BrandData.bgcolor * 0.8f;
        }
            
        icons[index].color = Color.white;
    }

    public void SetSelectedBottomButton(int newbut)
    {
        selectedbottombutton = newbut;
        SetItem(selectedbottombutton);
    }

}
