/*
 * Shows a one-time explanation panel, fills its three images as their textures become available,
 * and hides itself for good once dismissed. Awake hides the bottom bar while the panel is up. If
 * the stored flag shows the panel was already seen, Awake restores the bottom bar, removes the
 * dark filter and deactivates this object, so Start never runs. QuitButtonPressed stores that
 * flag, which makes the panel skip itself on later loads.
 */
using UnityEngine;
using System.Collections;

public class ExplainCanvasBeacons : MonoBehaviour {

	private GameObject bottom_anchor;
	private GameObject blackfilter;

	private void Awake()
	{
		bottom_anchor=GameObject.Find ("bottom_anchor");
		blackfilter=Helper.FindInChildren(GameObject.Find("top_anchor_image"),"blackfilter");
		bottom_anchor.SetActive(false);
		if(bufferme.HasKey("explain_pages_beacon_displayed"))
		{
			bottom_anchor.SetActive(true);
			blackfilter.SetActive(false);
			gameObject.SetActive(false);
		}
	}

	private IEnumerator Start()
	{
		// Slots are waited on strictly in order, so image1 is not set while slot 0 is still null,
		// even if slot 1 is already loaded.
		while(loadcorrespondingimage_ebeacon.texture[0]==null)
		{
			yield return new WaitForSeconds(0.2f);
		}
		GameObject mypart=Helper.FindInChildren(this.gameObject,"image0");
		StaticHelper.SetTextureOnGameObject(mypart,loadcorrespondingimage_ebeacon.texture[0]);

		while(loadcorrespondingimage_ebeacon.texture[1]==null)
		{
			yield return new WaitForSeconds(0.2f);
		}
		mypart=Helper.FindInChildren(this.gameObject,"image1");
		StaticHelper.SetTextureOnGameObject(mypart,loadcorrespondingimage_ebeacon.texture[1]);
		
		while(loadcorrespondingimage_ebeacon.texture[2]==null)
		{
			yield return new WaitForSeconds(0.2f);
		}
		mypart=Helper.FindInChildren(this.gameObject,"image2");
		StaticHelper.SetTextureOnGameObject(mypart,loadcorrespondingimage_ebeacon.texture[2]);

	}


	// Update is called once per frame
	void Update () {

	}

	public void QuitButtonPressed()
	{
		// Only the key's presence is checked in Awake, so the value 1 is never read.
		bufferme.SetInt("explain_pages_beacon_displayed",1);
		bottom_anchor.SetActive(true);
		blackfilter.SetActive(false);
		gameObject.SetActive(false);
	}
}
