/*
 * Fills the reward detail screen from rewards_mainscript.CurrentReward on Awake: the reward image,
 * an optional value circle, the redeem name and address with expiry text, and whether the redeem
 * panel shows. RedeemNow stores the current short date under the reward's "_redeemed" key, which
 * hides the redeem panel on later visits. It then shows the finished panel for 3.5 s and returns
 * to the previous scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class reward_display : MonoBehaviour {

	GameObject RedeemFinished;
	GameObject redeembutton;
	GameObject RedeemScreen;
	GameObject address;
	GameObject addressfooter;

	// Use this for initialization
	void Awake () {
		GameObject canvas = GameObject.Find ("Canvas");
		RedeemFinished = Helper.FindInChildren (canvas, "RedeemFinished");
		redeembutton = Helper.FindInChildren (canvas, "redeembutton");
		RedeemScreen = Helper.FindInChildren (canvas, "RedeemScreen");
		address = Helper.FindInChildren (canvas, "address");
		addressfooter = Helper.FindInChildren (canvas, "addressfooter");
		GameObject showImage = GameObject.Find ("ShowImage");
		Image image = showImage.GetComponent<Image> ();
		string rewardimageid = (string)rewards_mainscript.CurrentReward ["RewardImageId"];
		string couponname = (string)rewards_mainscript.CurrentReward ["CouponName"];
		long couponType = (long)rewards_mainscript.CurrentReward ["CouponType"];
		// Coupon type codes of 1000 and above are folded back, so 1002 is handled like 2.
		if (couponType >= 1000) {
			couponType = couponType - 1000;
		}
		string couponvalue = string.Empty;
		// CouponValue is optional; when it is null, couponvalue stays empty for LoadNeededTexture.
		if (rewards_mainscript.CurrentReward ["CouponValue"] != null) {
			couponvalue = (string)rewards_mainscript.CurrentReward ["CouponValue"];
		}
		Texture2D tex = rewards_mainscript.LoadNeededTexture (couponType, rewardimageid, couponvalue);
		// The sprite covers the whole texture, with its pivot at the bottom-left because new
		// Vector2() is zero.
		image.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 ());

		GameObject circle = Helper.FindInChildren (GameObject.Find ("Canvas"), "Circle");



		// Coupon type 0 never shows the redeem panel.
		if (couponType == 0) {
			RedeemScreen.SetActive (false);
		}

		Text adressText = address.GetComponent<Text> ();
		adressText.text = string.Empty;
		Text footerText = addressfooter.GetComponent<Text> ();
		footerText.text = string.Empty;
		string adrresstextstr = string.Empty;
		// The name line comes first when present, then the address lines from GetAddressString,
		// then a trailing newline if anything was written. The expiry footer is filled only when
		// an address exists.
		if (rewards_mainscript.CurrentReward ["RedeemAddress"] != null) {
			if (rewards_mainscript.CurrentReward ["RedeemName"] != null) {
				adrresstextstr = adrresstextstr + (string)rewards_mainscript.CurrentReward ["RedeemName"] + "\n";
			}
			adrresstextstr = adrresstextstr + rewards_mainscript.GetAddressString (rewards_mainscript.CurrentReward, "\n");

			if(adrresstextstr!=string.Empty){
				adrresstextstr+="\n";
			}
			adressText.text = adrresstextstr;
			footerText.text=rewards_mainscript.GetExpireData(rewards_mainscript.CurrentReward);
		}


		// Only type 2 shows the circle, labeled with the raw CouponValue string.
		if (couponType != 2) {
			circle.SetActive (false);
		} else {
			image = circle.GetComponent<Image> ();
			Text text = Helper.FindInChildren (circle, "Text").GetComponent<Text> ();

			text.text = (string)rewards_mainscript.CurrentReward ["CouponValue"];
		}
		// An existing redeemed key for redeemid hides the panel for any coupon type.
		if (bufferme.HasKey(rewards_mainscript.redeemid+"_redeemed")) {
			RedeemScreen.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void BackButton(){
		overallinterface over = overallinterface.GetOver ().GetComponent<overallinterface> ();
		over.OpenLastScene();
	}
	IEnumerator RedeemAndQuit () {
		RedeemFinished.SetActive(true);
		// The button is hidden so it cannot be pressed again during the 3.5 s wait.
		redeembutton.SetActive(false);
		yield return new WaitForSeconds(3.5f);
		overallinterface over = overallinterface.GetOver ().GetComponent<overallinterface>();
		over.OpenLastScene();

	}
	public void RedeemNow(){
		string dt = System.DateTime.Now.ToShortDateString ();
		bufferme.SetString (rewards_mainscript.redeemid + "_redeemed", dt);
		StartCoroutine("RedeemAndQuit");
	}
}
