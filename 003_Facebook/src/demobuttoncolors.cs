/*
 * Applies the theme to a two-part button: secondary on its own image, tertiary on the "button2"
 * child, and primary on the optional "Text" and "icon" children, which are skipped when absent.
 */
using UnityEngine;
using UnityEngine.UI;

public class demobuttoncolors : MonoBehaviour {
	void Awake() {
		Image img = this.gameObject.GetComponent<Image>();
		img.color = BrandData.GetThemeColor("secondary");
		img = Helper.FindInChildren (this.gameObject, "button2").GetComponent<Image>();
		img.color = BrandData.GetThemeColor("tertiary");

		GameObject text = Helper.FindInChildren (this.gameObject, "Text");
		if (text != null) {
			Text itext = text.GetComponent<Text>();
			itext.color = BrandData.GetThemeColor("primary");
		}

		GameObject icon = Helper.FindInChildren (this.gameObject, "icon");
		if (icon != null) {
			img = icon.GetComponent<Image>();
			img.color = BrandData.GetThemeColor("primary");
		}
	}
}
