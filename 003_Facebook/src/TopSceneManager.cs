/*
 * Counts down once a second from ten, shows the remaining seconds, and activates the web view at
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneManager : MonoBehaviour {
	public GameObject webview;
	public Text countDownText;
	private int countDown = 10;

	private void Start() {
		InvokeRepeating ("Show", 1.0F, 1.0F);
		
	}

	private void Show() {
		countDown--;
		countDownText.text = "Show web view in " + countDown + "s";
		if (countDown == 0)
		{
			webview.SetActive(true);
			CancelInvoke();
		}
	}
}
