/*
 * Shows a game type's tutorial start screen only until it has been skipped once, with a stored key
 * named "Tutorial" plus Type recording the skip. If the key exists, Awake starts the timer and
 * removes the "StartScreen" child. Otherwise it sets MiniGameHelp, fills the images and localized
 * texts, and moves the images vertically to suit the aspect ratio. SkipPressed starts the timer
 * and writes the key.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonMiniGameStartScreen : MonoBehaviour {
	public setloctext TitleText;
	public setloctext DescText;
	public Image Image0;
	public Image Image1;
	public Image Image2;
	public Image Image3;
	
	public Sprite Sprite0;
	public Sprite Sprite1;
	public Sprite Sprite2;
	public Sprite Sprite3;
	
	public string TitleLoc;
	public string DescLoc;
	public string Type;

	public static bool MiniGameHelp;

	void Awake () {
		if (bufferme.HasKey("Tutorial"+Type)) {
			timer_timer.TryForceStartTimer();
			Destroy(transform.Find("StartScreen").gameObject);
		} else {
			MiniGameHelp = true;
			// An image slot with no matching sprite is hidden rather than left showing its
			// default.
			if (Image0 != null) {
				if (Sprite0 != null) {
					Image0.sprite = Sprite0;
				} else {
					Image0.enabled = false;
				}
			}
			if (Image1 != null) {
				if (Sprite1 != null) {
					Image1.sprite = Sprite1;
				} else {
					Image1.enabled = false;
				}
			}
			if (Image2 != null) {
				if (Sprite2 != null) {
					Image2.sprite = Sprite2;
				} else {
					Image2.enabled = false;
				}
			}
			if (Image3 != null) {
				if (Sprite3 != null) {
					Image3.sprite = Sprite3;
				} else {
					Image3.enabled = false;
				}
			}
			TitleText.m_key = TitleLoc;
			DescText.m_key = DescLoc;

			// For width/height 0.5 the offset is (0.5 - 0.56) * -200 = 12, moving images up; at
			// 0.75 it is -38, moving them down.
			float screenRatio = (float)Screen.width / (float)Screen.height;

			screenRatio -= 0.56f;
			screenRatio *= -200f;
			RectTransform rect;
			Vector2 p;
			if (Image0 != null) {
				rect = Image0.gameObject.GetComponent<RectTransform>();
				p = rect.anchoredPosition;
				p.y += screenRatio;
				rect.anchoredPosition = p;
			}
			if (Image1 != null) {
				rect = Image1.gameObject.GetComponent<RectTransform>();
				p = rect.anchoredPosition;
				p.y += screenRatio;
				rect.anchoredPosition = p;
			}
			if (Image2 != null) {
				rect = Image2.gameObject.GetComponent<RectTransform>();
				p = rect.anchoredPosition;
				p.y += screenRatio;
				rect.anchoredPosition = p;
			}
			if (Image3 != null) {
				rect = Image3.gameObject.GetComponent<RectTransform>();
				p = rect.anchoredPosition;
				p.y += screenRatio;
				rect.anchoredPosition = p;
			}
		}
	}

	public void SkipPressed () {
		timer_timer.TryForceStartTimer();
		Destroy(gameObject);
		// Destroy takes effect at the end of the frame, so this line still runs and records the
		// skip.
		bufferme.SetString("Tutorial"+Type, "value");
	}
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.R)) {
			// Pressing R clears the stored skip, so the tutorial shows again the next time Awake
			// runs.
			bufferme.DeleteKey("Tutorial"+Type);
		}
	}
}
