/*
 * Runs the popup shown after a round or game, which shows either a score panel or a reward card
 * with a coupon, its redeem address, its validity date and an image or code. Awake reads arrival
 * flags from rewardScript and takes reward data from one of three sources: the static MyRewardInfo
 * dictionary, the current challenge XML node, or the root node and game fields. It then decides
 * which of the four panels are active, and it may go straight on to Continue_ScoreButton or
 * Redeem_Button. Continue_ScoreButton loads the reward image and swaps from the score panel to the
 * reward panel. Redeem_Button draws a barcode, a QR code or the image together with the address,
 * and DialogFinished stores the redemption in bufferme. The static CouponType and CouponValue are
 * shared with ShowDiscount, AllowRedeem and other classes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class rewardspopup : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake, where values of 1000 or more are lowered by 1000. Any value above 0 shows the
	/// redeem button, and 2 or more passes AllowRedeem. In Redeem_Button, 3 selects EAN-13 encoding
	/// and 4 selects QR encoding, and a downloaded image is placed only when the type is below 3.
	/// </summary>
	public static int CouponType;
	private string CouponQrCode = string.Empty;
	private string CouponBarCode = string.Empty;
	private string RedeemDate = string.Empty;
	private string RedeemAddress = string.Empty;
	private string challengeId = string.Empty;
	private string CouponName = string.Empty;
	/// <summary>
	/// Text given to the barcode encoder in Redeem_Button; DialogFinished checks it again to decide
	/// whether to show the invalid overlay.
	/// </summary>
	private string toencode = string.Empty;
	private string RewardImageId = string.Empty;
	private string RewardImageLink = string.Empty;
	
	/// <summary>
	/// Static; cleared only when ScratchReward reads "false" in any letter case, and forced to
	/// false when MyRewardInfo supplies the reward.
	/// </summary>
	public static bool GameCouponTypeScratch = true;
	public static string CouponValue = string.Empty;
	
	private Texture2D rewardtexture;
	/// <summary>
	/// Redeem image target chosen by Redeem_Button; LoadImageFromWWW waits for it to be set before
	/// applying a downloaded texture.
	/// </summary>
	private GameObject gameImage;
	
	/// <summary>
	/// Laid out as pairs: a child object name followed by the theme color role it receives, applied
	/// by Helper.ColorMyChildren in Awake.
	/// </summary>
	private string[] colorallpanels = {
		"scorepanel", "primary",
		"scorepanelborder","tertiary",
		"scorebackground","secondary",
		"scorebackgroundborder","primary",
		"scoretitle_text","primary",
		"scorecounter_text","primary",
		
		"continuebutton","secondary",
		"continueborder","primary",
		"continue_text","primary",
		
		
		"continuebutton2","secondary",
		"continueborder2","primary",
		"continue_text2","primary",
		
		
		"retrybutton","secondary",
		"retryborder","primary",
		"retryicon","primary",
		
		"midcirclefront","primary",
		
		"prize","secondary",
		"prizecolors","tertiary",
		"prizeborder","primary",
		"prize_text","primary",
		
		"percentage","primary",
		"percentagefront","secondary",
		"percentage_text","primary",
		
		"claim","secondary",
		"claimborder","primary",
		"claim_text","primary",
		
		"claimgrey","secondary",
		"claimbordergrey","primary",
		"claim_textgrey","primary",
		
		"star1","secondary",
		"star2","secondary",
		"star3","secondary",
		
		"redeempanelbackground" ,"primary"  ,
		"redeempanelborder" ,"tertiary"  ,
		"redeempanel_text" ,"tertiary"  ,
		
		"redeemnow","secondary",
		"redeemnowborder","primary",
		"redeemnow_text","primary",
		
		"redeemnowgrey","secondary",
		"redeemnowbordergrey","primary",
		"redeemnow_textgrey","primary",
		
		"redeemnext","secondary",
		"redeemnextborder","primary",
		"redeemnextarrow","primary",
		
		"raybackground" ,"tertiary"  ,
		"urlbutton","primary",
		"urlbuttonborder","secondary",
		"urlbutton_text","secondary"
	};
	
	/// <summary>
	/// Reward fields in MiniJSON dictionary form; whole numbers arrive as long, which is why
	/// CouponType is cast through long. When it is non-null for an end-of-game reward it takes
	/// priority over the XML nodes, and LoadImageNow downloads RewardImageLink instead of reading a
	/// local file.
	/// </summary>
	public static IDictionary MyRewardInfo;	
	
	private GameObject scorepanel;
	private GameObject rewardpanel;
	private GameObject rewardoverpanel;
	private GameObject redeemoverpanel;
	
	/// <summary>
	/// True when the score panel opens first; Awake settles it through several overriding steps.
	/// </summary>
	private bool displayscore = false;
	/// <summary>
	/// Controls whether the claim button appears on the reward overview.
	/// </summary>
	private bool displayredeem = false;
	private bool waswin = false;
	
	/// <summary>
	/// Static and set to true when the reward belongs to the whole game rather than to one
	/// challenge. It selects the root XML node, the title key, the stats call and whether the
	/// redeemed key gets a challenge prefix. Because it is static, its value outlives this popup.
	/// </summary>
	public static bool eogreward = false;
	
	private countscore cntscore;
	/// <summary>
	/// Makes Continue_ScoreButton log the score at most once per popup.
	/// </summary>
	private bool sendonlyonce = true;
	
	/// <summary>
	/// Builds a three-line address: the redeem name, then street and number, then postal code, city
	/// and country. RedeemName comes from the base node and the rest from its RedeemAddress child.
	/// The base is the challenge node, or the root node for an end-of-game reward. When City and
	/// Country both have more than one character, " ," goes before the country, giving "Paris ,FR";
	/// otherwise a plain space does. If the node is missing, or if the lookup throws (for example
	/// because domBase is null), the address stays empty.
	/// </summary>
	private void GetRedeemAddress () 
    {
        XmlNode domBase = null, domRedeemAddress = null;
        domBase = overallinterface.challenge;
        if (IsEOGReward()) {
			domBase = overallinterface.rootnode;
		}

        try
        {
            domRedeemAddress = domBase.SelectSingleNode("RedeemAddress");
        }
        catch {
            domRedeemAddress = null;
        }

        if (domRedeemAddress != null)
        {
			if(overallinterface.GetMyInnerTextFromRootNode ("City", domRedeemAddress).Length>1 && overallinterface.GetMyInnerTextFromRootNode ("Country", domRedeemAddress).Length>1)
            RedeemAddress = overallinterface.GetMyInnerTextFromRootNode ("RedeemName", domBase) + "\n" +
                                overallinterface.GetMyInnerTextFromRootNode ("Street", domRedeemAddress) + " " +
                                overallinterface.GetMyInnerTextFromRootNode ("StreetNumber", domRedeemAddress) + "\n" +
                                overallinterface.GetMyInnerTextFromRootNode ("PostalCode", domRedeemAddress) + " " +
                                overallinterface.GetMyInnerTextFromRootNode ("City", domRedeemAddress) + " ," +
                                overallinterface.GetMyInnerTextFromRootNode ("Country", domRedeemAddress) ;
			else
			RedeemAddress = overallinterface.GetMyInnerTextFromRootNode ("RedeemName", domBase) + "\n" +
							overallinterface.GetMyInnerTextFromRootNode ("Street", domRedeemAddress) + " " +
							overallinterface.GetMyInnerTextFromRootNode ("StreetNumber", domRedeemAddress) + "\n" +
							overallinterface.GetMyInnerTextFromRootNode ("PostalCode", domRedeemAddress) + " " +
							overallinterface.GetMyInnerTextFromRootNode ("City", domRedeemAddress) + " " +
							overallinterface.GetMyInnerTextFromRootNode ("Country", domRedeemAddress) ;
        }
        else
            RedeemAddress = string.Empty;

        
    }
	
	
	// Use this for initialization
	void Awake () 
	{
		if(overallinterface.IamInAGame) {
			//We need to clear this global reward settings as we should always refresh the reward of the game
			MyRewardInfo = null;
			GameObject loadingtext=GameObject.Find ("loadingtext");
			loadingtext.SetActive(false);
		}
		
		// Reactivates the shared event system if it still exists, so the popup buttons receive UI
		// input.
		if(globalescenefader.EventSystem!=null && !Helper.IsDestroyed(globalescenefader.EventSystem)) {
			globalescenefader.EventSystem.SetActive(true);				
		}
		
		//Hiding the continue button since game coupon doesn't have any retry but ok/continue
        TaltanoLinkScript taltanoLink = UnityEngine.Object.FindObjectOfType<TaltanoLinkScript>();
        // True when a TaltanoLinkScript is in the scene or the last level was game_catchthemall.
        // In that case continuebutton is destroyed and continueretrybutton is kept; otherwise the
        // reverse happens. It also forces the score panel to show.
        bool bIsTaltano = false;
        if (taltanoLink != null || overallinterface.lastloadedlevelname == "game_catchthemall")
            bIsTaltano = true;

        if (bIsTaltano)
        {
            GameObject tempButton = Helper.FindInChildren(base.gameObject, "continuebutton");
            Destroy(tempButton);
        }
        else
        {
            GameObject tempButton = Helper.FindInChildren(base.gameObject, "continueretrybutton");
            Destroy(tempButton);
        }


        // Update polls this counter's counted flag to start the continue button blinking.
        cntscore = Helper.FindInChildren(gameObject,"scorecounter_text").GetComponent<countscore>();
		
		if(rewardScript.dataToDisplay!=null && rewardScript.dataToDisplay.waswin) {
			waswin=true;
		}
		
		if(rewardScript.dataToDisplay!=null && rewardScript.dataToDisplay.isGameReward) {
			eogreward=true;
		}
		
		// The score panel shows only if the current score beats the stored old score, compared
		// strictly: 120 against 100 shows it, and 100 against 100 does not.
		if(bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"),0) 
			> bufferme.GetInt("oldscore_" + bufferme.GetString("current_gamecode"),0)) {
				displayscore = true;
		}
		
        if (bIsTaltano)
        {
            displayscore = true;
        }

		// Arriving from the map or the intro skips the score panel and treats the popup as a
		// redeemable end-of-game reward.
		if(rewardScript.CameFromMap) {
			waswin=true;
			displayscore = false;
			eogreward = true;
			displayredeem = true;
		}
		
		if(rewardScript.CameFromIntro) {
			waswin=true;
			displayscore = false;
			eogreward = true;
			displayredeem = true;
		}
		
		// Started by name, so the string must match the coroutine method name.
		StartCoroutine("ReachTheStars");
		
		
		// Reset before reading, because the static fields still hold the previous popup's values.
		GameCouponTypeScratch = true;
		RedeemDate = string.Empty;
		CouponName = string.Empty;
		CouponType = 0;
		CouponValue = string.Empty;
		CouponQrCode = string.Empty;
		CouponBarCode = string.Empty;
		RewardImageId = string.Empty;
		RewardImageLink = string.Empty;
		
		// An empty CouponType becomes "-1", so TryParse yields -1. Non-numeric text fails TryParse
		// and leaves 0; either value keeps the redeem button hidden.
		if(!IsEOGReward()) {
			button_url_moredetails.myxml = overallinterface.challenge;
			string CouponTypeStr = overallinterface.GetMyValueFromRootNode ("CouponType", overallinterface.challenge);
			if (CouponTypeStr == string.Empty)
				CouponTypeStr = "-1";
			
			int.TryParse(CouponTypeStr, out CouponType);
			CouponValue = overallinterface.GetMyValueFromRootNode ("CouponValue", overallinterface.challenge);
			CouponQrCode = overallinterface.GetMyValueFromRootNode ("CouponQrCode", overallinterface.challenge);
			CouponBarCode = overallinterface.GetMyValueFromRootNode ("CouponBarCode", overallinterface.challenge);
			
			RedeemDate = overallinterface.GetMyInnerTextFromRootNode ("RedeemDate", overallinterface.challenge);
			CouponName = overallinterface.GetMyValueFromRootNode ("CouponName", overallinterface.challenge);
			challengeId = overallinterface.GetMyValueFromRootNode ("Id", overallinterface.challenge);
			
			// Only the text "false" turns off scratch mode; an empty or any other value keeps it
			// on.
			if(overallinterface.GetMyValueFromRootNode ("ScratchReward", overallinterface.challenge).ToLower() == "false")
					GameCouponTypeScratch = false;
				else
					GameCouponTypeScratch = true;
		}
		else {
			button_url_moredetails.myxml = overallinterface.rootnode;
			if(MyRewardInfo!=null) {
				string sJson=MiniJSON.Json.Serialize(MyRewardInfo);
				Debug.Log (sJson);
				
				// Each key is copied only if it is present, so missing keys keep the empty
				// defaults set above.
				if(MyRewardInfo["RedeemDate"]!=null)
					RedeemDate = (string) MyRewardInfo["RedeemDate"];
				if(MyRewardInfo["CouponName"]!=null)
					CouponName = (string) MyRewardInfo["CouponName"];
				if(MyRewardInfo["CouponType"]!=null)
					CouponType = (int) (long) MyRewardInfo["CouponType"];
				if(MyRewardInfo["CouponValue"]!=null)
					CouponValue = (string) MyRewardInfo["CouponValue"];
				if(MyRewardInfo["CouponQrCode"]!=null)
					CouponQrCode = (string) MyRewardInfo["CouponQrCode"];
				if(MyRewardInfo["CouponBarCode"]!=null)
					CouponBarCode = (string) MyRewardInfo["CouponBarCode"];
				
				GameCouponTypeScratch = false;
				
				RewardImageId = string.Empty;
				if(MyRewardInfo["RewardImageId"]!=null)
                    RewardImageId = (string)MyRewardInfo["RewardImageId"];
            
				if(MyRewardInfo["RewardImageLink"]!=null)
                    RewardImageLink = (string)MyRewardInfo["RewardImageLink"];
            
				button_url_moredetails.myxml = null;
				if(MyRewardInfo["CallToAction"]!=null) {
					button_url_moredetails.url = (string) MyRewardInfo["CallToAction"];
				}
				else {
					//Look for a challenge with a call to action that shares the reward image
                    foreach (XmlNode route in overallinterface.challengeroutes)
                    {
						foreach (XmlNode ch in route.SelectSingleNode("Challenges"))
                        {
							string occ = overallinterface.GetMyValueFromRootNode ("CallToAction", ch);
							if(occ!=string.Empty) {
								string rc=overallinterface.GetMyInnerTextFromRootNode ("RewardImageId", ch);
								if(RewardImageId!=string.Empty && RewardImageId==rc) {
									button_url_moredetails.myxml = ch;
								}
							}
						}
					}
					if(button_url_moredetails.myxml==null) {
						string occ = overallinterface.GetMyValueFromRootNode ("CallToAction", overallinterface.rootnode);
							if(occ!=string.Empty) {
								string rc=overallinterface.GetMyInnerTextFromRootNode ("RewardImageId", overallinterface.rootnode);
								if(RewardImageId!=string.Empty && RewardImageId==rc) {
									button_url_moredetails.myxml = overallinterface.rootnode;
								}
							}
					}
				}
			}
			else {
				
				// With no dictionary, the game-level coupon comes from overallinterface fields and
				// from lookups that pass a null node.
				CouponValue = overallinterface.GameCouponValue;
				CouponType = overallinterface.GameCouponType;
				CouponQrCode = overallinterface.GetMyValueFromRootNode ("CouponQrCode", null);
				CouponBarCode = overallinterface.GetMyValueFromRootNode ("CouponBarCode", null);
				
				CouponName = overallinterface.GetMyValueFromRootNode ("CouponName", null);
				RedeemDate = overallinterface.GetMyInnerTextFromRootNode ("RedeemDate", null);
				if(overallinterface.GetMyValueFromRootNode ("ScratchReward", null).ToLower() == "false")
					GameCouponTypeScratch = false;
				else
					GameCouponTypeScratch = true;
			}
			challengeId = bufferme.GetString("current_gamecode");
		}
			
		//parse date, we cannot be sure of the date format the user system is using
		DateTime dtRedeemDate;
			// Dates are shown in the device culture's short format; text that cannot be parsed is
			// shown as it is.
			if (RedeemDate != string.Empty && DateTime.TryParse (RedeemDate, out dtRedeemDate)) {
				RedeemDate = dtRedeemDate.ToShortDateString ();
			}
		
		//Offsetting the value so that client don't break original code handling
		if(CouponType>=1000) {
			CouponType-=1000;
		}
		
		if (CouponType > 0) {
			displayredeem = true;
		}
		
		
		

		Helper.ColorMyChildren(colorallpanels,gameObject);
		
		// The semi-transparent backdrop uses the tertiary theme color at 70% alpha.
		GameObject go_semitrans=Helper.FindInChildren (gameObject, "MysemiTrans");
		Color c_semitrans = BrandData.GetThemeColor ("tertiary");
		c_semitrans.a = 0.7f;
		Image Im_semitrans = go_semitrans.GetComponent<Image> ();
		Im_semitrans.color = c_semitrans;
		
		scorepanel = Helper.FindInChildren(gameObject,"scorepanel");
		rewardpanel = Helper.FindInChildren(gameObject,"rewardpanel");
		rewardoverpanel = Helper.FindInChildren(gameObject,"rewardoverpanel");
		redeemoverpanel = Helper.FindInChildren(gameObject,"redeemoverpanel");

		SetTitleDelayed ();
		
		// Order matters here. An end-of-game reward turns the score panel back on unless it came
		// from the intro. Then scoring types other than score turn it off except for Taltano.
		// Last, arrival from the intro turns it off again.
		if (!rewardScript.CameFromIntro && eogreward) {
			displayscore = true;
		}
		
		if(GameBoardOverlay.GetScoretype() != GameBoardOverlay.Score_type.score) {
			
            if (bIsTaltano)
            {
                displayscore = true;	
			}
			else {
				displayscore = false;
			}
		}
		
		
		if(rewardScript.CameFromIntro) {
			displayscore = false;
		}
		
		// With a score, the score panel and redeemoverpanel are both shown. Without one, a popup
		// that is neither a game reward nor a win is hidden and countscore.done is set. Arrival
		// from the intro goes straight to the redeem view, and anything else goes to the reward
		// overview.
		if(displayscore) {
			
			GetRedeemAddress();
			scorepanel.SetActive(true);
			rewardpanel.SetActive(false);
			rewardoverpanel.SetActive(false);
			redeemoverpanel.SetActive(true);
		}
		else {
		
			if(!eogreward && !waswin) {
				countscore.done = true;
				gameObject.SetActive(false);
				return;
			}
			else {
				
				if(rewardScript.CameFromIntro) {
					eogreward=true;
					
					GetRedeemAddress();
					LoadImageNow();
					scorepanel.SetActive(false);
					rewardpanel.SetActive(true);
					rewardoverpanel.SetActive(false);
					redeemoverpanel.SetActive(true);	
					
					Redeem_Button();
				}
				else {
					GetRedeemAddress();
					scorepanel.SetActive(false);
					rewardpanel.SetActive(true);
					rewardoverpanel.SetActive(true);
					redeemoverpanel.SetActive(false);
					
					Continue_ScoreButton();
				}
			}	
		}
		
	}
	
	/// <summary>
	/// When the score panel was skipped, this sets the same aftercontinue flag that
	/// Continue_ScoreButton sets.
	/// </summary>
	void Start () {
		if(!displayscore)
			button_url_moredetails.aftercontinue=true;
	}

	/// <summary>
	/// The stars appear at 0.4 s, 0.8 s and 1.1 s after the start.
	/// </summary>
	IEnumerator ReachTheStars() {
		GameObject star1 = Helper.FindInChildren(gameObject, "star1");
		GameObject star2 = Helper.FindInChildren(gameObject, "star2");
		GameObject star3 = Helper.FindInChildren(gameObject, "star3");
		
		star1.SetActive(false);
		star2.SetActive(false);
		star3.SetActive(false);
		
		yield return new WaitForSeconds(0.4f);
		star1.SetActive(true);
		
		yield return new WaitForSeconds(0.4f);
		star2.SetActive(true);
		
		yield return new WaitForSeconds(0.3f);
		star3.SetActive(true);
	}

	/// <summary>
	/// Does nothing without a link. On a download error it disposes of the request and leaves
	/// rewardtexture unchanged. A successful texture is registered in texturestack under its link,
	/// and only coupon types below 3 place it. Those types wait frame by frame until Redeem_Button
	/// assigns gameImage.
	/// </summary>
	IEnumerator LoadImageFromWWW() {

		if (string.IsNullOrEmpty(RewardImageLink))
			yield break;

		WWW mywww = new WWW (RewardImageLink);

		yield return mywww;

		if (!string.IsNullOrEmpty(mywww.error)) {
			mywww.Dispose();
			yield break;
		}

		rewardtexture = mywww.textureNonReadable;
		mywww.Dispose();
        texturestack.TextureStackAdd(rewardtexture, RewardImageLink);
        if (CouponType<3)
        {
            while (gameImage == null)
                yield return null;

            GameObject loadingtext = GameObject.Find("loadingtext");
            loadingtext.SetActive(false);

            StaticHelper.SetTextureOnGameObject (gameImage, rewardtexture);
            
        }
    }

    /// <summary>
    /// Picks the image source in this order: download from MyRewardInfo, then the treasure hunt
    /// node, then the end-of-game image file (png before jpg), then the current challenge node. For
    /// a node, an empty ImageOnSuccess with a named coupon falls back to the
    /// ChallengeCompletedPopup folder. For an end-of-game reward it then falls back to the root
    /// EndGameImage folder.
    /// </summary>
    void LoadImageNow()
    {
        XmlNode node = null;
        String path = null;

        string path2=string.Empty;
        if(MyRewardInfo!=null) {
			StartCoroutine("LoadImageFromWWW");
        }
        else {		
			if (overallinterface.treasurenode != null && bufferme.HasKey("treasure_hunt")) {
				node = overallinterface.treasurenode.SelectSingleNode ("TreasureChallenge");
			}
			else
			if (IsEOGReward()) {
			    
				path2= Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir
	                + "/" + "EndGameImage/EndOfGameImage.png";
				if(!File.Exists(path2))
				path2= Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir
	                + "/" + "EndGameImage/EndOfGameImage.jpg";
			}			
			else 
				node = overallinterface.challenge;
			
			if(node!=null) {
				path = overallinterface.GetMyInnerTextFromRootNode ("ImageOnSuccess", node);
				if(path==string.Empty && CouponName!=string.Empty) {
					string bundleDir=StaticHelper.GetCurrentChallengeDirFromStoryBoardImage(-1) +  "ChallengeCompletedPopup/";
					path=overallinterface.GetRightImageFile(bundleDir,"ImageOnSuccess");
					path=overallinterface.MakeSureExistingDirectoryMatchesPath(path);
	 			
					if(path==string.Empty || !File.Exists(path)) {
						if(IsEOGReward()) {
							bundleDir = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" +  overallinterface.currentgamerootdir + "/EndGameImage/";
						}
					
						path=overallinterface.GetRightImageFile(bundleDir,"ImageOnSuccess");
					}
				}
				path=overallinterface.MakeSureExistingDirectoryMatchesPath(path);
				path = Application.persistentDataPath  + "/" + overallinterface._CURRENTGAME + "/Resources/" + path;
				
				if(path2!=string.Empty)
					path = path2;
				
				if(File.Exists(path))
                    rewardtexture=loadcorrespondingimage.LoadAndSetTexture(Helper.FindInChildren(gameObject, "reward_image"), path,true);
				
				// Clearing node here makes the step below blank CouponName, so no reward card is
				// shown.
				if(rewardtexture == null) {
					node = null;
				}
			}
			else
			if (path2 != string.Empty) {
				path = path2;
				path=overallinterface.MakeSureExistingDirectoryMatchesPath(path);
				Debug.Log ("pathTreasure:" + path);
				if (File.Exists (path)) {
					CouponName = "eog";
					rewardtexture=loadcorrespondingimage.LoadAndSetTexture(Helper.FindInChildren(gameObject, "reward_image"), path,true);
				}
			}
			
		}
		

		if (overallinterface.treasurenode != null && bufferme.HasKey ("treasure_hunt") && rewardtexture!=null) {
			CouponName="Treasure";
		} 
		
		// Outside intro and map arrivals, a loss or a null node blanks the name. The node is null
		// for the download and end-of-game file branches, so those keep a name only when arriving
		// from the intro or the map.
		if(!rewardScript.CameFromIntro && !rewardScript.CameFromMap) {
			if(!waswin || node==null)
				CouponName=string.Empty;
		}
			
    }


    
	/// <summary>
	/// After the counter finishes, adds blinking to whichever continue button is visible,
	/// continuebutton first and then continuebutton2. Resetting counted makes this run once per
	/// count, and a button that already has Blinkthis is left alone.
	/// </summary>
	void Update () {
		
		if (cntscore.counted) {
			cntscore.counted = false;
			
			GameObject go_pb = Helper.FindInChildren (gameObject, "continuebutton");
            
            if (go_pb == null || !go_pb.activeInHierarchy) {
                go_pb = Helper.FindInChildren (gameObject, "continuebutton2");
            }
            
            if (go_pb != null && go_pb.activeInHierarchy) {
                
				Blinkthis blinkyComp = go_pb.GetComponent<Blinkthis> ();
				
				if (blinkyComp == null) {
					go_pb.AddComponent<Blinkthis> ();
					Blinkthis blinkyShow = go_pb.GetComponent<Blinkthis> ();
					blinkyShow.StartBlinking (true);
				}
			}
		}
	}
	
	private  bool IsEOGReward()
	{
		return eogreward;
    }
    
    public void CheatQuitButton ()
    {
    }

	/// <summary>
	/// Needs both a value and a type of 2 or more after the offset; type 1 with a value gives
	/// false.
	/// </summary>
	public static bool ShowDiscount()
	{
		if(CouponValue==string.Empty)
			return false;
		
		if(CouponType<2)
			return false;

		return true;
	}

    /// <summary>
    /// For example, 1002 is lowered to 2 in Awake and allowed, while 1 or 0 is refused.
    /// </summary>
    public static bool AllowRedeem()
	{
		if(CouponType<2)
			return false;

		return true;
	}
	
	/// <summary>
	/// Game-level rewards use REDEEMPRICETITLE and challenge rewards use REDEEMEOCTITLE.
	/// </summary>
	private void SetTitleDelayed() {
		Text t = Helper.FindInChildren(gameObject,"prize_text").GetComponent<Text>();
			if(IsEOGReward())
				t.text = localization.GetTextWithKey ("REDEEMPRICETITLE",true);
			else 
				t.text = localization.GetTextWithKey ("REDEEMEOCTITLE",true);
    }

    /// <summary>
    /// Priority order: the end-of-game storyboard, then the email request once per game code (its
    /// launched key stops a repeat), then the leaderboard. When a treasure node exists, stats are
    /// logged before the leaderboard opens.
    /// </summary>
    public static void JumpToNextScene()
    {
        overallinterface over = overallinterface.GetOver().GetComponent<overallinterface>();

        if (game_storyboard.DoIhaveAEOGRewardStoryboard())
        {
            game_storyboard.EOGameStoryboard = true;
            over.OpenNextScene("game_storyboard", string.Empty);
            return;
        }

        if (overallinterface.EmailRequestAtEnd && !bufferme.HasKey("entermail_launched" + bufferme.GetString("current_gamecode")))
        {

            bufferme.SetInt("game_entermail_special", 1);
            bufferme.SetInt("entermail_launched" + bufferme.GetString("current_gamecode"), 1);
			over.OpenNextScene ("game_enteremail", string.Empty);
        }
        else
        {
            if(overallinterface.treasurenode!=null)
                RewardStatCall();
          
            over.OpenNextScene ("eog_leaderboard", string.Empty);

        }
    }

	/// <summary>
	/// Set once the reward is shown; it makes Retry_Button do nothing and stops the reward from
	/// being logged twice.
	/// </summary>
	private bool ignoreretry = false;
	/// <summary>
	/// An empty CouponName means there is no reward: the popup closes, or moves to the next scene
	/// after a map arrival. Otherwise the method logs the reward, shows the discount badge, logs
	/// the score when ScoreSystem contains "score", switches to the reward overview and labels both
	/// claim buttons OK. The claim button shows only if displayredeem is true.
	/// </summary>
	public void Continue_ScoreButton() {

        LoadImageNow();

        GameObject score_counter;

			if(CouponName==string.Empty) {
				score_counter=Helper.FindInChildren(gameObject,"scorecounter_text");
				countscore.done=true;
				if(rewardScript.CameFromMap) {
                    JumpToNextScene();
				}
				else {
					gameObject.SetActive(false);
				}
			}
			else {
                if (!ignoreretry)
                {
                    if (eogreward)
                    {
                        playerstats.LogRewardGame();
                    }
                    else
                    {
                        playerstats.LogRewardChallenge();
                    }
                }
                ignoreretry = true;

				GameObject go_perc = Helper.FindInChildren(gameObject ,"percentage");
				if(!ShowDiscount()) {
					go_perc.SetActive(false);
				}
				else {
					go_perc.SetActive(true);
                    Helper.FindInChildren(go_perc, "percentage_text").GetComponent<Text>().text = CouponValue;
				}
			
				if(sendonlyonce && overallinterface.ScoreSystem.Contains ("score")) {
					playerstats.LogNewScore (bufferme.GetInt ("score_" + bufferme.GetString ("current_gamecode"), 0), bufferme.GetString ("current_gamecode"), bufferme.GetString ("current_languagecode"),false);
					sendonlyonce = false;
				}
				
				button_url_moredetails.aftercontinue=true;
				scorepanel.SetActive(false);
				rewardpanel.SetActive(true);
				rewardoverpanel.SetActive(true);
				redeemoverpanel.SetActive(false);
				
				GameObject go_redeemnow = Helper.FindInChildren(gameObject ,"claim");
				GameObject go_redeemnowgrey = Helper.FindInChildren(gameObject ,"claimgrey");
				
				Text txt = Helper.FindInChildren(go_redeemnow ,"claim_text").GetComponent<Text>();
				txt.text=  localization.GetTextWithKey ("POPUP_OK",true);
				txt = Helper.FindInChildren(go_redeemnowgrey ,"claim_textgrey").GetComponent<Text>();
				txt.text = localization.GetTextWithKey ("POPUP_OK", true);
				
				if(!displayredeem) {
					go_redeemnowgrey.SetActive(false);
					go_redeemnow.SetActive(false);
				}
				else {
					go_redeemnow.SetActive(true);
					go_redeemnowgrey.SetActive(false);	
				}
			}

	}
	
	/// <summary>
	/// Clears the static arrival flags so the next popup starts as a normal game end.
	/// </summary>
	void OnDestroy() {
		rewardScript.CameFromIntro = false;
		rewardScript.CameFromMap = false;
	}
	
	/// <summary>
	/// Unless the popup came from HTML, a type below 2 skips straight to RedeemNext_Button. The
	/// redeemed key is "C_" plus the challenge number plus the game code for challenges, and the
	/// game code alone for game rewards; for example, challenge 2 of game "abc" gives
	/// "C_2abc_redeemed".
	/// </summary>
	public void Redeem_Button() {
		
		if(!rewardScript.CameFromHTML && !AllowRedeem()) {
			RedeemNext_Button();
			return;
		}
		
		GameObject go_redeemnow= Helper.FindInChildren(gameObject ,"redeemnow");
		GameObject go_redeemnowgrey = Helper.FindInChildren(gameObject ,"redeemnowgrey");
		
		string sPrefix = string.Empty;
		if(!eogreward)
			sPrefix = "C_" + bufferme.GetInt("current_challengenr", 0);
		
		bool bOutRedeemed = bufferme.HasKey(sPrefix + bufferme.GetString("current_gamecode") + "_redeemed");
		
		if(bOutRedeemed) {
			go_redeemnow.SetActive(false);
		}
		else {
			go_redeemnow.AddComponent<Blinkthis>();
			go_redeemnowgrey.SetActive(false);
		
		}
		
		GameObject go_redeem_image = Helper.FindInChildren(gameObject ,"redeem_image");
		GameObject go_redeem_imagebig = Helper.FindInChildren(gameObject ,"redeem_imagebig");
		
		// With no date and no address the big image is used, since the text area has nothing to
		// show.
		if (RedeemDate == string.Empty && RedeemAddress == string.Empty)
        {
            go_redeem_image.SetActive(false);
			gameImage=go_redeem_imagebig;
        }
		else {
		    go_redeem_imagebig.SetActive(false);
			gameImage=go_redeem_image;	
		}
		
		// Type 3 encodes the value as EAN-13 and type 4 as a QR code. An explicit QR code
		// overrides both, and an explicit barcode overrides everything. The barcode keeps its
		// first 12 characters, so "1234567890128" becomes "123456789012".
		CielaSpike.Unity.Barcode.IBarcodeEncoder encoder=null;
		switch(CouponType) {
		case 3:
			encoder=CielaSpike.Unity.Barcode.Barcode.GetEncoder(CielaSpike.Unity.Barcode.BarcodeType.EAN_13);
			toencode=CouponValue;
			break;
		case 4:
			encoder=CielaSpike.Unity.Barcode.Barcode.GetEncoder(CielaSpike.Unity.Barcode.BarcodeType.QR_CODE);
			toencode=CouponValue;
			break;
		default:
			break;
		}
		if(CouponQrCode!=string.Empty) {
			encoder=CielaSpike.Unity.Barcode.Barcode.GetEncoder(CielaSpike.Unity.Barcode.BarcodeType.QR_CODE);
			toencode=CouponQrCode;
		}
		
		if(CouponBarCode!=string.Empty) {
			encoder = CielaSpike.Unity.Barcode.Barcode.GetEncoder(CielaSpike.Unity.Barcode.BarcodeType.EAN_13);
			
			if(CouponBarCode.Length>12)
				toencode=CouponBarCode.Substring (0,12);
			else
				toencode=CouponBarCode;
		}
		
		// The invalid overlay is hidden unless the coupon was already redeemed. The code is drawn
		// at 1200 by 1200 and set as the Image sprite; without a code, the reward texture goes
		// onto a Renderer material and/or an Image.
		if(toencode!=string.Empty) {
			GameObject go_invalid = Helper.FindInChildren(gameImage,"redeem_Invalid");
			if(!bOutRedeemed) {
				go_invalid.SetActive(false);
			}
			var result = encoder.Encode(toencode, 1200, 1200);
			if (result.Success) {
			    Texture2D texture2D = result.GetTexture();
			    Sprite newSprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero);
				
				if(gameImage.GetComponent<Image>()) {
					gameImage.GetComponent<Image>().sprite = newSprite;
				}
                
			} else {
			    Debug.Log(result.ErrorMessage);
			}
			
		}
		else {
			//Reward Image Texture
	        if(rewardtexture!=null) {
	        	
	        	if(gameImage.GetComponent<Renderer>()) {
	        		
	        		gameImage.GetComponent<Renderer>().material.SetTexture("_MainTex",rewardtexture);
	        		
	        	}
				if(gameImage.GetComponent<Image>()) {
					gameImage.GetComponent<Image>().sprite = Sprite.Create(rewardtexture, new Rect(0, 0, rewardtexture.width, rewardtexture.height), Vector2.zero);
				}
	        }
		}
			
		//Reward Text
		GameObject go_rewardtext=Helper.FindInChildren(gameObject, "redeempanel_text");
		Text go_rewardtext_text=go_rewardtext.GetComponent<Text>();

		string sAddress = string.Empty;

		// Adds the localized validity label and the date when a date exists; any '#' in the data
		// becomes a line break.
		if (RedeemDate == string.Empty) {
			sAddress = RedeemAddress;
		}
		else {
			sAddress = RedeemAddress + "\n" + localization.GetTextWithKey("REDEEMVALIDATIONDATE",true) + "\n" + RedeemDate;
		}
			
		sAddress = sAddress.Replace ("#", "\n");
			
		go_rewardtext_text.text = sAddress ; 
	
		
  
		
		//Buttons State	
		scorepanel.SetActive(false);
		rewardpanel.SetActive(true);
		rewardoverpanel.SetActive(false);
		redeemoverpanel.SetActive(true);
		
		//Setting Up Our Next Redeemnow Blink
		if(go_redeemnow!=null) {
			Blinkthis blinkyComp = go_redeemnow.GetComponent<Blinkthis>();
			if(blinkyComp!=null)
				blinkyComp.StartBlinking(true);
		}
		
		
	}
	
	/// <summary>
	/// Works once per RetryPressed key: it restores the old score as the current score and reloads
	/// the level. Nothing here clears RetryPressed.
	/// </summary>
	public void Retry_Button() {
		
		if(ignoreretry)
			return;
		
		if(!bufferme.HasKey("RetryPressed")) {
			int lastscore = bufferme.GetInt("oldscore_" + bufferme.GetString("current_gamecode"),0);
			bufferme.SetInt("score_" + bufferme.GetString("current_gamecode"),lastscore);
			bufferme.SetInt("RetryPressed",1);
	
			overallinterface.LoadLevel(overallinterface.loadedLevelname());
		}
		
	}
	
	/// <summary>
	/// Asks for confirmation; DialogFinished receives the answer.
	/// </summary>
	public void RedeemNow_Button() {
		NativeToolkit.ShowConfirm(localization.GetTextWithKey ("REDEEMNOW", true),localization.GetTextWithKey ("REDEEM_BODY",true),DialogFinished,localization.GetTextWithKey ("REDEEMNOW", true),localization.GetTextWithKey ("REDEEM_BACK",true));
	}
	
	private void DialogFinished(bool result) { // true/false for OK/cancel, respectively
		// On OK, logs the redemption, stores the redeemed flag under the same key Redeem_Button
		// checks, and hides both redeem buttons. If a code is shown, the invalid overlay is turned
		// on for the active image, and the big image wins when both are active.
		if (result) {
			string sPrefix = string.Empty;
			if(!eogreward) {
				sPrefix = "C_" + bufferme.GetInt("current_challengenr", 0);
				playerstats.LogRedeemChallenge();
			}
			else {
				playerstats.LogRedeemGame();
			}
			
			
			bool bOutRedeemed = bufferme.HasKey(sPrefix + bufferme.GetString("current_gamecode") + "_redeemed") || StaticHelper. CurrentUserDetails != null && StaticHelper. CurrentUserDetails.IsAdmin == true;
			GameObject go_redeemnow= Helper.FindInChildren(gameObject ,"redeemnow");
			GameObject go_redeemnowgrey = Helper.FindInChildren(gameObject ,"redeemnowgrey");
			
			bOutRedeemed = true;
			bufferme.SetInt(sPrefix + bufferme.GetString("current_gamecode") + "_redeemed",1);
			if(bOutRedeemed) {
				go_redeemnow.SetActive(false);
				go_redeemnowgrey.SetActive(false);
			}
			else {
				go_redeemnow.SetActive(true);
				go_redeemnowgrey.SetActive(false);	
			}
			
			if(toencode!=string.Empty) {
				GameObject go_redeem_image = Helper.FindInChildren(gameObject ,"redeem_image");
				GameObject go_redeem_imagebig = Helper.FindInChildren(gameObject ,"redeem_imagebig");
				GameObject go_invalid=null;
				if(go_redeem_image.activeInHierarchy) 
					go_invalid = Helper.FindInChildren(go_redeem_image,"redeem_Invalid");
				
				if(go_redeem_imagebig.activeInHierarchy) 
					go_invalid = Helper.FindInChildren(go_redeem_imagebig,"redeem_Invalid");
				
				if(bOutRedeemed) {
					go_invalid.SetActive(true);
				}
				else {
					go_invalid.SetActive(false);
				}
			}
			
		} 
	}	
	
	/// <summary>
	/// A map arrival moves to the next scene. An intro arrival from HTML clears the HTML flag and
	/// opens the last scene, while any other intro arrival destroys the popup, which lets OnDestroy
	/// clear the flags. Everything else sets countscore.done.
	/// </summary>
	public void RedeemNext_Button() {
		
		if(rewardScript.CameFromIntro || rewardScript.CameFromMap) {

			if(rewardScript.CameFromMap) {
               JumpToNextScene();
				
			}
			else
            if(rewardScript.CameFromHTML) {
					rewardScript.CameFromHTML = false;
					overallinterface.GetOver().GetComponent<overallinterface>().OpenLastScene();
			}
			else {
				UnityEngine.Object.Destroy(base.gameObject);
			}

		}
		else {
			countscore.done=true;
		}	

	}

   
    /// <summary>
    /// Logs the current score with true as the last argument, where Continue_ScoreButton passes
    /// false, then dispatches the game end time.
    /// </summary>
    public static void RewardStatCall()
    {
        playerstats.LogNewScore(bufferme.GetInt("score_" + bufferme.GetString("current_gamecode"), 0), bufferme.GetString("current_gamecode"), bufferme.GetString("current_languagecode"), true);
        playerstats.LogGameEndTime_Dispatch(false);
    }
}
