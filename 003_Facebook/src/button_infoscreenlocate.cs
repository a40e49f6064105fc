/*
 * Marks that a locate was requested and swaps the info screen's arrival text for its locating
 * view.
 */
using UnityEngine;

public class button_infoscreenlocate : MonoBehaviour
{
	private void Awake()
	{
		// The flag is cleared each time this component wakes, so it is only set after a press in
		// the current scene.
		bufferme.DeleteKey("button_infoscreenlocate");
	}

	public void ButtonPressed()
	{
		bufferme.SetInt("button_infoscreenlocate", 1);
		Helper.FindInChildren(GameObject.Find("RootCanvas"), "whilelocating").SetActive(true);
		Helper.FindInChildren(GameObject.Find("RootCanvas"), "arrivaltext").SetActive(false);
	}
}
