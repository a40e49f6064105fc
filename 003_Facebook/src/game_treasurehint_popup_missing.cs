/*
 * Popup for missing-treasure and locked-challenge hints, reached through the static inst set in
 * Awake. It starts hidden; Show loads the themed graphics, picks the texts and blocks button swap
 * updates until Close or OnDestroy clears the flag again.
 */
using UnityEngine;
using UnityEngine.UI;

public class game_treasurehint_popup_missing : MonoBehaviour {
	public Image Background;
	public Image TopAvatar;
	public Image Avatar;
	public Image Button;

	public Text title;
	public Text content;

	GameObject[] buttons;
	public string TextMessage;
	bool needToLoadGfx = true;
	RectTransform trans;

	void Awake() {
		inst = this;
		trans = GetComponent<RectTransform>();
		SetMeVisible(false);
	}

	void Update() {
	}

	void LoadGfx() {
		if (needToLoadGfx) {
			SetMeVisible(true);

			// Falls back to a second spelling of the background image name when the first does not
			// load.
			if (!StaticHelper.LoadThemeImageInObject("PopupBackGroundSmall", Background)) {
				StaticHelper.LoadThemeImageInObject("PopupBackgroundSmall", Background);
			}
			StaticHelper.LoadThemeImageInObject("TextBalloon", TopAvatar);
			StaticHelper.LoadThemeImageInObject("CloseButton", Button);
			StaticHelper.LoadGameImageInObject("Avatar", Avatar);
			title.color = overallinterface.PopupExtraTextColor;
			content.color = overallinterface.PopupTextColor;

		}
	}

	void SetMeVisible(bool value) {

		// Hiding both deactivates the object and moves it 4000 units to the right; showing puts it
		// back at x 0.
		this.gameObject.SetActive(value);
		if (trans == null) {
			Debug.Log("trans is null");
		}
		Vector2 offsetPos = trans.anchoredPosition;
		offsetPos.x = (!value ? 4000 : 0);
		trans.anchoredPosition = offsetPos;

	}


	public void Show(bool forceme = false) {
		StaticHelper.DisableButtonswapUpdate = true;
		LoadGfx();
		if (TextMessage == "treasure") {
			content.text = StaticHelper.popuptexttreasurehintmissing;
			title.text = StaticHelper.popuptexttreasurehintmissingtitle;
		}

		if (TextMessage == "lockedchallenge") {
			content.text = StaticHelper.popuptextchallengemissing;
			title.text = StaticHelper.popuptextchallengemissingtitle;
		}


		// forceme overrides whatever text TextMessage chose.
		if (forceme) {
			content.text = localization.GetTextWithKey("GOFINDTHETREASURETEXT",true);
			title.text = localization.GetTextWithKey("DefaultAvatarTextOnSuccess",true);
		}

	}


	public void Show(string titleStr, string contentStr) {
		StaticHelper.DisableButtonswapUpdate = true;
		LoadGfx();
		title.text = titleStr;
		content.text = contentStr;
	}

	public void Close() {
		// Pushes game_button_selectchallenge.buttonpresswaittime half a second past the moment of
		// closing.
		game_button_selectchallenge.buttonpresswaittime = Time.time + 0.5f;
		StaticHelper.DisableButtonswapUpdate = false;
		SetMeVisible(false);
	}

	void OnDestroy() {
		// Clearing the flag here too means destroying the popup while it is open does not leave
		// button swap updates disabled.
		StaticHelper.DisableButtonswapUpdate = false;
	}

	public static game_treasurehint_popup_missing inst { get; private set; }
}
