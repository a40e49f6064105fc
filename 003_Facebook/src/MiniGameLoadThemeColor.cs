/*
 * At Start, fetches the theme color for the tag field and applies it to any Image, Renderer or
 * Text on the object; a null color changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGameLoadThemeColor : MonoBehaviour {

	public string tag;
	public bool ForceAlpha;
	public float AlphaForced = 1f;

		// Use this for initialization
		void Start () {
			Color? stringresult = TaltanoScript.GetThemeColor(tag,ForceAlpha, AlphaForced);
			if (stringresult == null) {
			return;
			}
			Color resultcolor = (Color)stringresult;
			Image myimage = this.GetComponent<Image>();
			if(myimage){
				myimage.color = resultcolor; 
			}
			Renderer myrenderer = this.GetComponent<Renderer>();
			if(myrenderer){
				// Reading material gives this renderer its own copy, so shared materials stay
				// untinted.
				myrenderer.material.color = resultcolor;
			}
			Text mytext= this.GetComponent<Text>();
			if(mytext){
				mytext.color = resultcolor;
			}
		}
	
		// Update is called once per frame
		void Update () {
	
		}
}
