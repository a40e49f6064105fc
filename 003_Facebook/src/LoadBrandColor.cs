/*
 * Colours one screen element with a brand colour once, in Awake. whattype picks a colour from the
 * BrandData statics, colormultiplier scales it and SemiTransValue can replace its alpha. The
 * result goes to the first supported component found on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadBrandColor : MonoBehaviour {

	public BrandColorType whattype;

	private Color mycolor;

	public float SemiTransValue = 1f;

	public float colormultiplier = 1;

	void Awake(){

		Helper.DebugAwake (this.GetType().ToString() + " " + gameObject.name);

		// Types not handled by the switch keep the font colour.
		mycolor = BrandData.fontcolor;

		switch (whattype) {

		case BrandColorType.fontcolor:

			mycolor = BrandData.fontcolor;

			break;


		case BrandColorType.buttongreencolor:

			mycolor = BrandData.greencolor;

			break;


		case BrandColorType.buttonbluecolor:

			mycolor = BrandData.bluecolor;

			break;


		case BrandColorType.brandcolor:

			mycolor = BrandData.bgcolor;

			break;

		case BrandColorType.normalbuttontext:

			mycolor = BrandData.normalbuttontextcolor;

			break;


		case BrandColorType.unselectedbuttontext:

			mycolor = BrandData.unselectedbuttontextcolor;

			break;

		case BrandColorType.gamelistbgcolor:

			mycolor = BrandData.gamelistbgcolor;

			break;

		case BrandColorType.gamelisttextcolor:

			mycolor = BrandData.gamelisttextcolor;

			break;

		case BrandColorType.gamelistgitlebarcolor:

			mycolor = BrandData.GamelistTitlebarcolor;

			break;

		}

		// Only RGB is scaled and alpha is untouched. Example: a multiplier of 0.5 turns (0.8, 0.6,
		// 0.4) into (0.4, 0.3, 0.2), and a multiplier above 1 can push channels past 1.
		mycolor.r = mycolor.r * colormultiplier;

		mycolor.g = mycolor.g * colormultiplier;

		mycolor.b = mycolor.b * colormultiplier;

		// A value of 1 means the brand colour keeps its own alpha.
		if (SemiTransValue != 1f) {

			mycolor.a = SemiTransValue;

		}

		// Components are checked in this order and only the first match is coloured, so an object
		// with both an Image and a Text gets only its Image tinted.
		if (gameObject.GetComponent<Image> ()!=null) {

			gameObject.GetComponent<Image> ().color = mycolor;

		} else if (gameObject.GetComponent<Text> ()!=null) {

			gameObject.GetComponent<Text> ().color = mycolor;

		}else if (gameObject.GetComponent<TextMesh> ()!=null) {

			gameObject.GetComponent<TextMesh> ().color = mycolor;

		}else if (gameObject.GetComponent<tk2dTextMesh> ()!=null) {

			gameObject.GetComponent<tk2dTextMesh> ().color = mycolor;

		}else if (gameObject.GetComponent<tk2dSprite> ()!=null) {

			gameObject.GetComponent<tk2dSprite> ().color = mycolor;

		}else if (gameObject.GetComponent<tk2dSlicedSprite> ()!=null) {

			gameObject.GetComponent<tk2dSlicedSprite> ().color = mycolor;

		}else if (gameObject.GetComponent<tk2dTiledSprite> ()!=null) {

			gameObject.GetComponent<tk2dTiledSprite> ().color = mycolor;

		}else {

			// This last branch needs a Renderer on the object; otherwise GetComponent returns null
			// and the call throws.
			gameObject.GetComponent<Renderer> ().material.SetColor ("_Color", mycolor);
			gameObject.GetComponent<Renderer> ().material.color = mycolor;

		}

		Helper.DebugAwake (this.GetType().ToString());

		
	}

	void Start () {
	


	}
	

}
