using UnityEngine;

public class Whackem_DisableWhenStartScreenIsActive : MonoBehaviour {

    public GameObject startScreen;
    public GameObject whackemPanel;

	// Update is called once per frame
	void Update () {

        TaltanoLinkScript taltanoLink = FindObjectOfType<TaltanoLinkScript>();

        if (PlayerPrefs.HasKey("tutorial" + taltanoLink.type))
        {
            if (!whackemPanel.activeInHierarchy)
            {
                whackemPanel.SetActive(true);
            }
            return; // exit the update method when user has already seen the tutorial.
        }

        if (startScreen.activeInHierarchy)
        {
            whackemPanel.SetActive(false);
        }
        else {
            whackemPanel.SetActive(true);
        }
	}
}
