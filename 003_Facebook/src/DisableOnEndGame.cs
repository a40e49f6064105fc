/*
 * Each frame, makes this button non-interactive while the linked script's end-game options flag is
 * set, and hides its images and first text; they come back once the flag clears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class DisableOnEndGame : MonoBehaviour {

	private TaltanoLinkScript script;

	private GameObject disabledPanel;

	Image[] images;
	Text text;

	// Use this for initialization
	void Start () {

		script = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>();

		images = transform.GetComponentsInChildren<Image>();
		text = transform.GetComponentsInChildren<Text>().First();

	}

	// Update is called once per frame
	void Update () {

		if (script.EndGameOptionsShown)
		{
			gameObject.GetComponent<Button>().interactable = false;
			// GetComponentsInChildren also returns this object's own Image, so its enabled state
			// shows whether the loop already ran, limiting it to one pass per change.
			if (GetComponent<Image>().enabled)
			{
				foreach (Image image in images)
				{
					image.enabled = false;
				}
				text.enabled = false;
			}
		}
		else
		{
			gameObject.GetComponent<Button>().interactable = true;
			if (!GetComponent<Image>().enabled)
			{
				foreach (Image image in images)
					image.enabled = true;
				text.enabled = true;
			}

		}


	}
}
