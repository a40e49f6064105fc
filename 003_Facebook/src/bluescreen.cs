/*
 * Applies brand offsets once on Awake. On a loading screen the logo moves by
 * LoadingLogoYShift×multiplier and scales uniformly by LoadingLogoScale, while the sibling barmask
 * moves by LoadingLoaderbarYShift×multiplier and scales only in y; otherwise the logo just scales
 * by LoginLogoScale.
 */
using UnityEngine;

public class bluescreen : MonoBehaviour {
	public float multiplier=1f;
	public bool loadingscreen=true;
	void Awake () {
	if(loadingscreen){
		RectTransform gotag=gameObject.GetComponent<RectTransform>();
		Vector2 position=gotag.anchoredPosition;
		position.y+=BrandData.LoadingLogoYShift*multiplier;
		gotag.anchoredPosition=position;
	
		Vector3 newscale =gotag.localScale;
		newscale*=BrandData.LoadingLogoScale;
		gotag.localScale=newscale;
	
		//loaderbar
	
		gotag=Helper.FindInChildren(gameObject.transform.parent.gameObject,"barmask").GetComponent<RectTransform>();
		position=gotag.anchoredPosition;
		position.y+=BrandData.LoadingLoaderbarYShift*multiplier;
		gotag.anchoredPosition=position;
	
		newscale =gotag.localScale;
		newscale.y*=BrandData.LoadingLogoScale;
		gotag.localScale=newscale;
	}else{
		RectTransform gotag=gameObject.GetComponent<RectTransform>();
		Vector3 newscale =gotag.localScale;
		newscale*=BrandData.LoginLogoScale;
		gotag.localScale=newscale;


		}
		}

}
