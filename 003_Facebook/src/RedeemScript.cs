/*
 * Drives a coupon redeem panel. onStart fills its two texts by couponType, copies the coupon
 * circle and the game image onto its own children, and hides content. OnNextPressed stores the
 * redemption date and swaps the panel for the confirmation, while OnBackPressed restores content
 * without storing anything.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class RedeemScript : MonoBehaviour {

	public GameObject redeemButton;
	public GameObject RedeemConfirm;
	public GameObject Circle;
	public GameObject content;
	public GameObject nextButton;
	public int couponType;
	public Text text1, text2;
	public bool isGameReward = true;
	public string challengeId = string.Empty;

	// Use this for initialization
	void Start () {
	
	}
	public void onStart(){
		// Types 3 and 4 show the same texts, every type uses the COUPON_1_SECONDARY line, and any
		// other value leaves both texts as they were.
		switch(couponType){
			case 1:
				text1.text = localization.GetTextWithKey("COUPON_1_MAIN", "Show your mobile device to a person in charge if you wish to receive your prize.",true);
				text2.text = localization.GetTextWithKey("COUPON_1_SECONDARY", "If you wnt to redeem your prize later, hit the back button.",true);
			break;
			case 2:
			text1.text = localization.GetTextWithKey("COUPON_2_MAIN", "Show your mobile device to a person in charge if you wish to redeem this discount",true);
			text2.text = localization.GetTextWithKey("COUPON_1_SECONDARY", "If you wnt to redeem your prize later, hit the back button.",true);
			break;
			case 3:
			text1.text = localization.GetTextWithKey("COUPON_3_MAIN", "Show your mobile device to a person in charge.",true);
			text2.text = localization.GetTextWithKey("COUPON_1_SECONDARY", "If you wnt to redeem your prize later, hit the back button.",true);
			break;
			case 4:
			text1.text = localization.GetTextWithKey("COUPON_3_MAIN", "Show your mobile device to a person in charge.",true);
			text2.text = localization.GetTextWithKey("COUPON_1_SECONDARY", "If you wnt to redeem your prize later, hit the back button.",true);
			break;
		}
		// The name lookups find a child named Circle under this panel. It takes the coupon colors
		// and the label of the Circle field's Text child, or it is hidden when the Circle field
		// object is not active in the hierarchy.
		if(Circle.activeInHierarchy){
				
			Helper.FindInChildren(gameObject,"Circle").GetComponent<Image>().color = overallinterface.CouponCircleColor;
			Helper.FindInChildren(Helper.FindInChildren(gameObject,"Circle"),"Text").GetComponent<Text>().color = overallinterface.CouponCircleTextColor;
			Helper.FindInChildren(Helper.FindInChildren(gameObject,"Circle"),"Text").GetComponent<Text>().text = Helper.FindInChildren(Circle,"Text").GetComponent<Text>().text;

		}else{
			Helper.FindInChildren(gameObject,"Circle").SetActive(false);
		}
		Helper.FindInChildren(gameObject,"ShowImage").GetComponent<Image>().sprite = GameObject.Find("script_holder").GetComponent<rewardScript>().gameImage.sprite;
		content.SetActive(false);
	}

	public void OnNextPressed(){
		// The date is stored in the current culture's short date format, under the game code or
		// challengeId followed by _redeemed.
		string currentdate = DateTime.Now.ToShortDateString();
		if(isGameReward){
			bufferme.SetString(bufferme.GetString("current_gamecode") + "_redeemed",currentdate);
		}
		else{
			bufferme.SetString(challengeId + "_redeemed",currentdate);
		}
		redeemButton.SetActive(false);
		content.SetActive(true);
		Circle.SetActive(false);
		RedeemConfirm.SetActive(true);
		gameObject.SetActive(false);
	}

	public void OnBackPressed(){
		content.SetActive(true);
		gameObject.SetActive(false);
	}
}
