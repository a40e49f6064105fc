/*
 * Start finds the TaltanoLink object's TaltanoLinkScript and keeps it; the start button forwards
 * to its StartGame. Without that object, script stays unset.
 */
using UnityEngine;

public class StartScreenScript : MonoBehaviour
{
	private TaltanoLinkScript script;

    void Start()
    {
		GameObject go = GameObject.Find("TaltanoLink");

		if (go == null)
		{
			return;
		}

		TaltanoLinkScript link = go.GetComponent<TaltanoLinkScript>();

		if (link == null)
		{
			return;
		}

		script = link;
	}

    public void StartButtonPressed()
    {
		script.StartGame();
	}
}
