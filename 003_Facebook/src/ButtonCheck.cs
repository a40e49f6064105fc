/*
 * Drives the check button's look from the shared challenge state. Each frame it polls
 * IsChallengeFilledIn on the first ChallengeStatus in the scene; only when that flag flips does it
 * start or stop a pulsing scale and swap the button sprite. While this component is enabled the
 * sibling ButtonQuit is hidden, and it is shown again when the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Security.Cryptography;

public class ButtonCheck : MonoBehaviour
{
	ChallengeStatus challengeStatus;
	public Image checkButton;
	public Texture2D checkButtonEnabled;
	public Texture2D checkButtonDisabled;

	bool prevFilledInState;

	GameObject ButtonQuit;

	bool isWobbeling;

	void Awake ()
	{
		ButtonQuit = Helper.FindInChildren (gameObject.transform.parent.gameObject, "ButtonQuit");

		challengeStatus = GameObject.FindObjectOfType<ChallengeStatus> ();
		if (challengeStatus == null) {
			this.enabled = false;
			return;
		}
	}

	void Start ()
	{
	}

	void OnEnable() {
		ButtonQuit.SetActive (false);
	}

	void OnDisable() {
		ButtonQuit.SetActive (true);
	}

	/// <summary>
	/// prevFilledInState starts false, so a status that is already filled in counts as a change on
	/// the first frame.
	/// </summary>
	void Update ()
	{
		if (challengeStatus.IsChallengeFilledIn () != prevFilledInState) {
			SetWobbeling (challengeStatus.IsChallengeFilledIn ());

			if (challengeStatus.IsChallengeFilledIn ()) {
				if (checkButtonEnabled != null) {
					checkButton.sprite = StaticHelper.SpriteFromTexture (checkButtonEnabled);
				}
			} else {
				if (checkButtonDisabled != null) {
					checkButton.sprite = StaticHelper.SpriteFromTexture (checkButtonDisabled);
				}
			}
		}
		prevFilledInState = challengeStatus.IsChallengeFilledIn ();
	}

	public void SetWobbeling (bool value)
	{
		if (isWobbeling != value) {
			if (value) {
				StartCoroutine ("Wobble");
			} else {
				StopCoroutine ("Wobble");
			}

			isWobbeling = value;
		}
	}

	IEnumerator Wobble ()
	{
		RectTransform rectTrans = this.GetComponent<RectTransform> ();
		while (true) {
			Vector3 scale = rectTrans.localScale;
			float frequence = 5;
			// The cosine swings the bracket between 0.5 and 1.5, giving a scale of 1.175 to 1.525
			// with a period of about 1.26 seconds.
			scale.x = 1 + (1 + Mathf.Cos (Time.time * frequence) * 0.5f) * 0.35f;
			scale.y = scale.x;
			rectTrans.localScale = scale;
			yield return new WaitForEndOfFrame ();
		}
	}
}
