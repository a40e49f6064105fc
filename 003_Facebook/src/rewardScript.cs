/*
 * Decides whether a reward popup is shown after a challenge or at the end of a game, and where the
 * player goes next. Callers set the static dataToDisplay and call SceneDispatcher, which either
 * leaves through ShallLeaveRewardNow, opens the email scene, or continues with
 * JumpToNextChallenge. When the component itself loads, Awake runs the same image and coupon
 * checks and may still leave. Otherwise Start fills in the texts, images, barcodes and design.
 * Coupon type, value and id come from the current challenge XML node, or from game-wide values in
 * overallinterface for game rewards. TryEOGEmail and Awake share the static nextrewardskip flag,
 * so the popup is skipped once after the email scene is opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine.UI;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using CielaSpike;
using CielaSpike.Unity;
using CielaSpike.Unity.Barcode;
using ZXing;

using QuaneraMemoryManager;

public class rewardScript:MonoBehaviour
{
	public GameObject ExitButton;
	/// <summary>
	/// This is the shared input for the static dispatcher and for the popup instance. When it is
	/// null, Awake and SceneDispatcher leave without a popup, and FillInTextData replaces it with a
	/// default object.
	/// </summary>
	public static rewardScriptData dataToDisplay=null;
	
	/// <summary>
	/// Static so the static helpers can use it; each static method that needs it fetches it again
	/// first.
	/// </summary>
	static overallinterface overall=null;
	public Text Title;
	public Text Content;
	public Text Points;
	
	bool ImageLoaded=false;
	public Image gameImage = null;
	public Image bgImage = null;
	public GameObject InfoButton;
	public GameObject Circle;
	public bool RewardPopup = false;
	public GameObject RedeemScreen;
	public GameObject RedeemButton;
	/// <summary>
	/// Stays -1 when no type is read. An XML value of 1000 or more is reduced by 1000 and also
	/// turns on scratch mode.
	/// </summary>
	public int CouponType=-1;
	public static bool CameFromIntro = false;
	public static bool CameFromMap = false;
	public static bool CameFromHTML = false;
	/// <summary>
	/// Awake copies this from overallinterface and then may override it from the challenge's coupon
	/// type. While it is set, ShowGameRedeemScreen refuses to open until
	/// scratchpad.GetScratchCompleted() reaches 30.
	/// </summary>
	public static bool GameCouponTypeScratch = false;
	public DownloadToFile downloadToFile;

	public string CouponValue=string.Empty;
	public string challengeId=string.Empty;

	/// <summary>
	/// True only when every challenge has been visited. For GameType 1 that is not enough: the
	/// treasure_hunt key must also hold 1. Example: 5 of 5 visited, GameType 1 and no treasure_hunt
	/// key gives false.
	/// </summary>
	public static bool IsThisGameEnded()
	{
		bool lastchallenge=false;
		
		if(trip_portal.ChallengeCountVisited()==trip_portal.CountChallenges())
		{
			lastchallenge=true;
			
			if(overallinterface.GameType==1)
			{
				lastchallenge=false;
				
				// special:
				if(bufferme.HasKey("treasure_hunt"))
				{
					if(bufferme.GetInt("treasure_hunt")==1)
					{
						lastchallenge=true;
					}
				}
				
			}
			
		}
		
		return lastchallenge;
	}
	
	
	
	
	/// <summary>
	/// Leaves the reward scene without showing it and sets the fader to cut to black first. A game
	/// reward goes to rewardspopup.JumpToNextScene. The last challenge tries the email scene.
	/// Everything else, including a failed email attempt, moves to the next challenge.
	/// </summary>
	static void ShallLeaveRewardNow()
	{
		globalescenefader.dontfadein=true;
		globalescenefader.resetandfadeout=true;
		
		globalescenefader.ForceBlack=true;
		
		if(dataToDisplay!=null)
		{
			if(dataToDisplay.isGameReward)
			{
				rewardspopup.JumpToNextScene();
				return;
			}
		}

			// TryEOGEmail checks again through IsThisGameEnded, which adds the GameType rule, so
			// this count only avoids the call on earlier challenges.
			if(trip_portal.ChallengeCountVisited()==trip_portal.CountChallenges()) // last challenge of the game
			{
				if(TryEOGEmail())
				{
					return;
				}
			}
				JumpToNextChallenge();
	}



	/// <summary>
	/// TryEOGEmail sets this when it opens the email scene. The next Awake clears it and leaves at
	/// once without showing the popup.
	/// </summary>
	static bool nextrewardskip = false;

	void Awake()
	{
		StaticHelper.CurrentChallengeNumber = string.Empty;

		overall=overallinterface.GetOver().GetComponent<overallinterface>();

		GameCouponTypeScratch=overallinterface.GameCouponTypeScratch;

		// A pending request is consumed once and replaces dataToDisplay, whatever the caller had
		// set.
		if(StaticHelper.RequestRedeemEOGScreen)
		{
			StaticHelper.RequestRedeemEOGScreen=false;
			dataToDisplay=new rewardScriptData(true,true);
		}


		string basepath=StaticHelper.GetCurrentChallengeDirFromStoryBoardImage(-1)+"ChallengeCompletedPopup/";

		// A loss leaves before the skip flag is checked, so nextrewardskip stays set when a lost
		// challenge exits here.
		if(dataToDisplay!=null)
		if(!dataToDisplay.waswin) { ShallLeaveRewardNow(); return; }

		// A game reward with a treasure node passes without touching nextrewardskip. In every
		// other case a set flag is cleared and the popup is skipped once.
		if(dataToDisplay!=null && dataToDisplay.isGameReward && overallinterface.treasurenode!=null)
		{
		}
		else
		if(nextrewardskip)
		{
			nextrewardskip=false;
			ShallLeaveRewardNow();
			return;
		}
		
		// After this guard dataToDisplay is never null, because a null value meets both conditions
		// and leaves. Only challenge rewards require an image name.
		if(dataToDisplay==null || !dataToDisplay.isGameReward)
		if(basepath==null || dataToDisplay==null || dataToDisplay.image==null)
		{
			ShallLeaveRewardNow();
			return;
		}

	// EOGME
	
		if(dataToDisplay.isGameReward)
		{
			// Game rewards look for their image under EndGameImage of the challenge directory
			// instead of ChallengeCompletedPopup.
			basepath=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/EndGameImage/";
		}

		string foundfile=string.Empty;

		string pathlocation=string.Empty;

		string pathlocation2=string.Empty;
		
		foundfile=overallinterface.GetRightImageFile(basepath,dataToDisplay.image);
		pathlocation=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/"+dataToDisplay.image;
		pathlocation2=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamerootdir+"/"+dataToDisplay.image;
		
		// .png and .jpg are removed from the expected challenge path and from the found file, so
		// the match ignores which of the two formats was found. Example: ".../dir/win.jpg" and
		// ".../dir/win.png" both become ".../dir/win".
		pathlocation=pathlocation.Replace(".png",string.Empty);
		pathlocation=pathlocation.Replace(".jpg",string.Empty);
		
		string foundfilereplaced=foundfile.Replace(".png",string.Empty);
		foundfilereplaced=foundfilereplaced.Replace(".jpg",string.Empty);

		if(!dataToDisplay.isGameReward)
		{
			// The node is loaded only when missing and can still be null afterwards, hence the
			// second test.
			if(overallinterface.challenge==null)
			{
				overallinterface.FillInChallengeNodeFromChallengeNr(-1);
			}
		

			if(overallinterface.challenge!=null)
			{
				// Challenge rewards start with scratch off and turn it on only for a coupon type
				// of 1000 or more.
				GameCouponTypeScratch=false;

				string tCouponType = overallinterface.GetMyValueFromRootNode("CouponType",overallinterface.challenge);

				// A missing value becomes -1, and a non-numeric one makes TryParse yield 0.
				// Example: "1003" turns on scratch and leaves type 3, which FillInTextData draws
				// as an EAN-13 barcode.
				if(tCouponType==string.Empty) tCouponType="-1";

				int.TryParse(tCouponType,out CouponType);
			
				if(CouponType>=1000)
				{
					GameCouponTypeScratch=true;

					CouponType-=1000;
				}

				// Missing attributes give empty strings. An empty challengeId later hides the
				// redeem button and circle in FindDesign and stops ShowGameRedeemScreen.
				CouponValue=	overallinterface.challenge.Attributes.GetNamedItem("CouponValue")==null?string.Empty:overallinterface.challenge.Attributes.GetNamedItem("CouponValue").Value;
				challengeId=	overallinterface.challenge.Attributes.GetNamedItem("Id")==null?string.Empty:overallinterface.challenge.Attributes.GetNamedItem("Id").Value;
				
			}
		}
		else
		{

			// The end screen is marked as shown and saved before the coupon check, so the flag is
			// stored even when an empty CouponName leaves below.
			GameSaver.data.GameEndShowed=true;
			GameSaver.Save();

			if(dataToDisplay!=null && dataToDisplay.isGameReward)
			{
				downloadToFile.enabled=true;
				
				rewardspopup.RewardStatCall();


				// With no game-level CouponName the popup is skipped.
				string gamecoupon = overallinterface.GetMyValueFromRootNode("CouponName",null);
				// problem
				if(gamecoupon==string.Empty) // just continue to the next scene
				{
					ShallLeaveRewardNow();
					return;
				
				}
				
			}			
		}


		if(GameCouponTypeScratch)
		if(!dataToDisplay.waswin)
		{
			GameCouponTypeScratch=false;
		}



		// The condition holds when the found image sits at an expected path: the challenge or root
		// directory for challenge rewards, and only the root directory for game rewards. Coupon
		// types above 2 then try the email scene for challenge rewards. Otherwise
		// justGoBackOneScreen returns to the previous scene, and an empty CouponName skips the
		// popup.
		if(((!dataToDisplay.isGameReward && (foundfilereplaced==pathlocation || foundfilereplaced==pathlocation2)) || (dataToDisplay.isGameReward && foundfilereplaced==pathlocation2)) )
		{
			if(overallinterface.GameCouponType>2 || CouponType>2)
			{
			if(!dataToDisplay.isGameReward)
			if(TryEOGEmail())
			{
				return;
			}
			}else
			if(dataToDisplay.justGoBackOneScreen)
			{
				// The fader flags are set before OpenLastScene, and dataToDisplay is cleared so a
				// later visit does not reuse it.
				globalescenefader.resetandfadeout=true;
				globalescenefader.ForceBlack=true;
				overall.OpenLastScene();
				
				dataToDisplay=null;
				return;
			}
			else
			{
				string couponstuff=overallinterface.GetMyValueFromRootNode("CouponName",overallinterface.challenge);
				// problem
				if(couponstuff==string.Empty)
				{
					ShallLeaveRewardNow();
					return;
				
				}
			}

		 }

		 // Because the whole condition also requires isGameReward, the global timer stops only for
		 // a game reward whose image matched the root directory path.
		 if(((!dataToDisplay.isGameReward && (foundfilereplaced==pathlocation || foundfilereplaced==pathlocation2))|| (dataToDisplay.isGameReward && foundfilereplaced==pathlocation2)) && dataToDisplay.isGameReward)
		{
			timer_timer.StopGlobaleTimer();
		}

		overallinterface.LoadRealGameDetails();

		// Without reward info the info button is removed and rewardinfo is set; OnDestroy deletes
		// that key again.
		if(!dataToDisplay.isGameReward)
		if(!overallinterface.ChallengeRewardDataPresent(RewardPopup))
		{
			Destroy(InfoButton);
			
			
			bufferme.SetInt("rewardinfo",1);
		}

		Helper.DebugAwake(this.GetType().ToString());

		
	}
	


	/// <summary>
	/// Copies the reward data into the popup's texts, sets up the coupon circle and the Facebook
	/// post text, and chooses between a generated barcode and a loaded reward image. With no data
	/// it only stores a default object and returns, leaving the interface untouched.
	/// </summary>
	void FillInTextData()
	{
		if(dataToDisplay==null)
		{
			dataToDisplay=new rewardScriptData(true,false);
			return;
		}


		// The circle is hidden when there is no coupon value. Otherwise its Text child shows the
		// game-wide or challenge value, but only if the circle is active in the hierarchy.
		if(dataToDisplay.isGameReward)
		{
			if(overallinterface.GameCouponValue==string.Empty)
			{
				Circle.SetActive(false);
			}
			else 
			if(Circle.activeInHierarchy)
			{
				Helper.FindInChildren(Circle,"Text").GetComponent<Text>().text=overallinterface.GameCouponValue;
			}
		}
		else
		if(CouponValue==string.Empty)
		{
			Circle.SetActive(false);
		}
		else
		if(Circle.activeInHierarchy)
		{
			Helper.FindInChildren(Circle,"Text").GetComponent<Text>().text=CouponValue;
		}

		Title.text=dataToDisplay.title;
		Content.text=dataToDisplay.body;
		
		// Exactly 1 uses the singular text key; 0 and every other number use the plural.
		if(dataToDisplay.points==1)
		{
			Points.text=dataToDisplay.points.ToString()+" "+localization.GetTextWithKey("POINT_TEXT");
		}
		else
		{
			Points.text=dataToDisplay.points.ToString()+" "+localization.GetTextWithKey("POINTS_TEXT");
		}
		
		// If loading under the given name fails, the same image is tried under a spelling with a
		// capital G.
		if(dataToDisplay.imageBg=="PopupBackgroundExtra")
		if(!StaticHelper.LoadGameImageInObject(dataToDisplay.imageBg,bgImage))
		{
			StaticHelper.LoadGameImageInObject("PopupBackGroundExtra",bgImage);
		}
	
		if(dataToDisplay.imageBg=="BackgroundImage")
		if(!StaticHelper.LoadGameImageInObject(dataToDisplay.imageBg,bgImage))
		{
			StaticHelper.LoadGameImageInObject("BackGroundImage",bgImage);
		}


		// GameObject.Find returns only active objects, so both named objects must be active at
		// this point. The panel and exit button show only for a win, the close button only for a
		// loss.
		GameObject.Find("facebookPanel").SetActive(dataToDisplay.waswin);
		ExitButton.SetActive(dataToDisplay.waswin);
		GameObject.Find("closeButton").SetActive(!dataToDisplay.waswin);

		FacebookScript.data.titleText=dataToDisplay.title;
		
		// Up to three sources set the post text in turn, each overriding the one before: the game
		// text, the challenge-won text, then the treasure node text for game rewards. Each time,
		// the _FaceBookPredefined = false parameter blanks it instead.
		if(!string.IsNullOrEmpty(overallinterface.FacebookPostText))
		{
			if(overallinterface.CheckExternalParameters("_FaceBookPredefined = false"))
			{
				FacebookScript.data.textToPost = "";
			}
			else
			{
				FacebookScript.data.textToPost = overallinterface.FacebookPostText;
			}
		}
		
		if(!string.IsNullOrEmpty(game_endofgame.FacebookPostOnChallengeWon))
		{
			if(overallinterface.CheckExternalParameters("_FaceBookPredefined = false"))
			{
				FacebookScript.data.textToPost = "";
			}
			else
			{
				FacebookScript.data.textToPost = game_endofgame.FacebookPostOnChallengeWon;
			}
		}

		// Cleared when a barcode has replaced the image, so the coroutine that loads the reward
		// image is not started.
		bool loadfacebookimage=true;
		// Game rewards with a treasure node load the image named by
		// TreasureChallenge/ImageOnSuccess. Without a treasure node, coupon types 3 and 4 draw the
		// game coupon value as EAN-13 or QR code. Either way the method returns before the
		// challenge coupon code below.
		if(dataToDisplay.isGameReward)
		{
			GameSaver.data.GameEndShowed=true;
			GameSaver.Save();

			if(overallinterface.treasurenode!=null)
			{
				string lastpic=null;

				XmlNode currentnode=null;
				// SelectSingleNode can throw on a bad XPath expression; each such call in this
				// class treats any exception as a missing node.
				try
				{
					currentnode = overallinterface.treasurenode.SelectSingleNode("TreasureChallenge");
				}catch(Exception e)
				{
					currentnode=null;
				}

				if(currentnode!=null)
				{
					XmlNode textrootnode=null;
					try
					{
						textrootnode = currentnode.SelectSingleNode("FacebookPostOnChallengeWon");
					}catch(Exception e)
					{
						textrootnode=null;
					}

					if(textrootnode!=null)
					{
						if(overallinterface.CheckExternalParameters("_FaceBookPredefined = false"))
						{
							FacebookScript.data.textToPost = "";
						}
						else
						{
							FacebookScript.data.textToPost = textrootnode.InnerText;
						}
					
					}

					textrootnode=null;
					try
					{
						textrootnode = currentnode.SelectSingleNode("ImageOnSuccess");
					}catch(Exception e)
					{
						textrootnode=null;
					}

					if(textrootnode!=null)
					{
						lastpic=textrootnode.InnerText;
					}
				}
				
				if(lastpic!=null)
				{
					// Backslashes from the XML become forward slashes before the path is joined
					// under Resources.
					lastpic=lastpic.Replace("\\","/");
					
					lastpic=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/Resources/"+lastpic;
					
					loadcorrespondingimage.LoadAndSetTexture(GameObject.Find("RewardImage"),lastpic,true);
				}
				else
				{
					Debug.Log("WARNING: Strange thinge happned with TreasureChallenge/ImageOnSuccess (in xml)");
				}
			}
			else
			{
				if(overallinterface.GameCouponType==3)
				{
					IBarcodeEncoder encoder = Barcode.GetEncoder(BarcodeType.EAN_13);
					// EAN-13 encodes only digits of a fixed length. On failure the error is just
					// logged and loadfacebookimage stays true, so the normal image is loaded
					// instead.
					EncodeResult result = encoder.Encode(overallinterface.GameCouponValue, 1200, 1200);
					
					if (result.Success)
					{
						loadfacebookimage=false;
						
						StopCoroutine("LoadRewardImageAndMakeFacebookImage");
						
						Texture2D newtexture=result.GetTexture();
						
						// The sprite spans the whole generated texture with its pivot at (0,0),
						// the bottom-left corner.
						Sprite sprite = Sprite.Create(newtexture, new Rect(0,0,newtexture.width,newtexture.height), new Vector2(0,0));
						
						gameImage.sprite=sprite;
						
					}else
					{
						Debug.Log(result.ErrorMessage);
					}
				}
				
				if(overallinterface.GameCouponType==4)
				{
					IBarcodeEncoder encoder = Barcode.GetEncoder(BarcodeType.QR_CODE);
					EncodeResult result = encoder.Encode(overallinterface.GameCouponValue, 1200, 1200);
					
					if (result.Success)
					{
						loadfacebookimage=false;

						Texture2D newtexture=result.GetTexture();
						
						Sprite sprite = Sprite.Create(newtexture, new Rect(0,0,newtexture.width,newtexture.height), new Vector2(0,0));
						
						gameImage.sprite=sprite;

					}else
					{
						Debug.Log(result.ErrorMessage);
					}
				}
			}

			if(loadfacebookimage)
			{
				StartCoroutine(LoadRewardImageAndMakeFacebookImage(dataToDisplay.image));
			}
			return;
		}




		// Challenge rewards follow the same barcode rules using the challenge's CouponValue, after
		// Awake has removed any scratch offset of 1000.
		if(CouponType==3)
		{
			IBarcodeEncoder encoder = Barcode.GetEncoder(BarcodeType.EAN_13);
			EncodeResult result = encoder.Encode(CouponValue, 1200, 1200);
			
			if (result.Success)
			{
				loadfacebookimage=false;

				StopCoroutine("LoadRewardImageAndMakeFacebookImage");
				
				Texture2D newtexture=result.GetTexture();
				
				Sprite sprite = Sprite.Create(newtexture, new Rect(0,0,newtexture.width,newtexture.height), new Vector2(0,0));
				
				gameImage.sprite=sprite;
			
			}else
			{
				Debug.Log(result.ErrorMessage);
			}
		}
		
		if(CouponType==4)
		{
			IBarcodeEncoder encoder = Barcode.GetEncoder(BarcodeType.QR_CODE);
			EncodeResult result = encoder.Encode(CouponValue, 1200, 1200);
			
			if (result.Success)
			{
				loadfacebookimage=false;

				Texture2D newtexture=result.GetTexture();

				Sprite sprite = Sprite.Create(newtexture, new Rect(0,0,newtexture.width,newtexture.height), new Vector2(0,0));
				
				gameImage.sprite=sprite;
	
			}else
			{
				Debug.Log(result.ErrorMessage);
			}
		}

		if(loadfacebookimage)
		{
			StartCoroutine(LoadRewardImageAndMakeFacebookImage(dataToDisplay.image));
		}
	}



	/// <summary>
	/// Opens the redeem screen for the game or the current challenge unless that coupon's _redeemed
	/// key exists. Admins can open it again. A scratch coupon must first reach 30 on the scratch
	/// pad, otherwise the method returns without effect.
	/// </summary>
	public void ShowGameRedeemScreen()
	{
		if(GameCouponTypeScratch)
		if(scratchpad.GetScratchCompleted()<30)
		{
			return;
		}

		if(dataToDisplay.isGameReward)
		{
			if(bufferme.HasKey(bufferme.GetString("current_gamecode")+"_redeemed"))
			{
				// Missing user details count as non-admin.
				if(!(StaticHelper.CurrentUserDetails!=null ? StaticHelper.CurrentUserDetails.IsAdmin.Value:false))
				{
					return;
				}
			}
			RedeemScreen.SetActive(true);
			
			RedeemScreen.GetComponent<RedeemScript>().couponType=overallinterface.GameCouponType;
			RedeemScreen.GetComponent<RedeemScript>().isGameReward=true;
			
			// couponType and isGameReward are set before onStart so the screen starts with them.
			RedeemScreen.GetComponent<RedeemScript>().onStart();
		}
		else
		if(challengeId!=string.Empty)
		{
			if(!bufferme.HasKey(challengeId+"_redeemed") || (StaticHelper.CurrentUserDetails!=null ? StaticHelper.CurrentUserDetails.IsAdmin.Value:false))
			{
				RedeemScreen.SetActive(true);
				
				RedeemScreen.GetComponent<RedeemScript>().couponType=CouponType;
				RedeemScreen.GetComponent<RedeemScript>().isGameReward=false;
				
				RedeemScreen.GetComponent<RedeemScript>().challengeId=challengeId;
				
				RedeemScreen.GetComponent<RedeemScript>().onStart();
			}
		}
		
	}
	
	/// <summary>
	/// Builds the list of element names passed to SyncToOtherDesign.FindAndApplyFittintDesign, then
	/// hides or colours the redeem button and coupon circle. InfoButton is listed only when reward
	/// or badge info exists. Redeem_button is listed for any coupon type above 0, and Circle for
	/// type 2. Example: challenge CouponType 2 adds both Redeem_button and Circle.
	/// </summary>
	void FindDesign()
	{
		List<string> exceptList = new List<string>();
		
		exceptList.Add("TitleText");
		
		if(!dataToDisplay.isGameReward)
		{
			if(overallinterface.ChallengeRewardDataPresent(RewardPopup))
			{
				exceptList.Add("InfoButton");
			}
		}
		else
		{
			// Any one of the three badge fields being non-empty is enough to list the info button.
			string title = overallinterface.GetMyValueFromRootNode("BadgeInfoTitle",null);
			string text = overallinterface.GetMyValueFromRootNode("BadgeInfoText",null);
			string image = overallinterface.GetMyValueFromRootNode("BadgeInfoImage",null);
			
			if(title!=string.Empty || text!=string.Empty || image!=string.Empty)
			{
				exceptList.Add("InfoButton");
			}
		}

		exceptList.Add("ShowImage");
		exceptList.Add("BodyText");


		if(overallinterface.GameCouponType>0 && dataToDisplay.isGameReward)
		{
			exceptList.Add("Redeem_button");
			if(overallinterface.GameCouponType==2)
			{
				exceptList.Add("Circle");
			}
		}
		
		if(CouponType>0 && !dataToDisplay.isGameReward)
		{
			exceptList.Add("Redeem_button");
			if(CouponType==2)
			{
				exceptList.Add("Circle");
			}
		}

		UnityEngine.Object.FindObjectOfType<SyncToOtherDesign>().FindAndApplyFittintDesign(exceptList);


		// Once this game code's coupon is redeemed, non-admins lose the redeem button and circle;
		// otherwise the circle takes the configured colours.
		if(dataToDisplay.isGameReward)
		{
			if(bufferme.HasKey(bufferme.GetString("current_gamecode")+"_redeemed"))
			{
				if(StaticHelper.CurrentUserDetails!=null ? !StaticHelper.CurrentUserDetails.IsAdmin.Value:true)
				{
					RedeemButton.SetActive(false);
					Circle.SetActive(false);
				}
				else
				{
					Circle.GetComponent<Image>().color=overallinterface.CouponCircleColor;
					Helper.FindInChildren(Circle,"Text").GetComponent<Text>().color=overallinterface.CouponCircleTextColor;
				}
			}
			else
			{
				Circle.GetComponent<Image>().color=overallinterface.CouponCircleColor;
				Helper.FindInChildren(Circle,"Text").GetComponent<Text>().color=overallinterface.CouponCircleTextColor;
			}
			
			
			// Game rewards also read the current challenge node here, so
			// overallinterface.challenge must be loaded. Start calls
			// FillInChallengeNodeFromChallengeNr(-1) before this method for that.
			XmlNode Mchallenge = overallinterface.challenge.SelectSingleNode("RewardInfo");
			if(Mchallenge!=null)
			{
				InfoButton.SetActive(true);
			}
			
		}
		else
		{
			// Without a challenge id nothing can be redeemed, so both elements are hidden and the
			// method returns before the info-button check.
			if(challengeId==string.Empty)
			{
				RedeemButton.SetActive(false);
				Circle.SetActive(false);
				return;
			}
				
			// A lost challenge is treated the same as an already redeemed coupon.
			if(bufferme.HasKey(challengeId+"_redeemed") || !dataToDisplay.waswin)
			{
				if(StaticHelper.CurrentUserDetails!=null ? !StaticHelper.CurrentUserDetails.IsAdmin.Value:true)
				{
					RedeemButton.SetActive(false);
					Circle.SetActive(false);
				}
				else
				{
					Circle.GetComponent<Image>().color=overallinterface.CouponCircleColor;
					Helper.FindInChildren(Circle,"Text").GetComponent<Text>().color=overallinterface.CouponCircleTextColor;
				}
			}
			else
			{
				Circle.GetComponent<Image>().color=overallinterface.CouponCircleColor;
				Helper.FindInChildren(Circle,"Text").GetComponent<Text>().color=overallinterface.CouponCircleTextColor;
			}
			
			
			
			XmlNode Mchallenge = overallinterface.challenge.SelectSingleNode("RewardInfo");
			if(Mchallenge!=null)
			{
				InfoButton.SetActive(true);
			}
			
		}
				

	}


	/// <summary>
	/// Resolves the reward image and loads it into gameImage. Challenge rewards use the Resources
	/// file named by ImageOnSuccess, or ImageOnFail for a loss, when that file exists. Otherwise
	/// the image is searched under ChallengeCompletedPopup, or for game rewards under EndGameImage
	/// of the challenge directory and then the root directory. The coroutine ends without loading
	/// when nothing is found.
	/// </summary>
	IEnumerator LoadRewardImageAndMakeFacebookImage(string filename)
	{
		string testpath=overallinterface.GetMyInnerTextFromRootNode("ImageOnSuccess",overallinterface.challenge).Replace("\\","/");
		if(!dataToDisplay.waswin)
		{
			testpath=overallinterface.GetMyInnerTextFromRootNode("ImageOnFail",overallinterface.challenge).Replace("\\","/");
		}

		string path=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/Resources/"+testpath;

		path=overallinterface.MakeSureExistingDirectoryMatchesPath(path);
		

		// A challenge reward whose success or fail file exists keeps that path and skips the
		// directory search.
		if(!dataToDisplay.isGameReward && File.Exists(path))
		{
		}
		else
		{
			string currentpath=StaticHelper.GetCurrentChallengeDirFromStoryBoardImage(-1)+"ChallengeCompletedPopup/";

			if(dataToDisplay.isGameReward)
			{
				currentpath=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/EndGameImage/";
			}

			path=overallinterface.GetRightImageFile(currentpath,filename);
			if(path==string.Empty)
			{
				if(dataToDisplay.isGameReward)
				{
					currentpath=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamerootdir+"/EndGameImage/";
				}
				path=overallinterface.GetRightImageFile(currentpath,filename);
				if(path==string.Empty) yield break;
			}

		}
		
		loadcorrespondingimage.LoadAndSetTexture(gameImage.gameObject,path,false);


		yield return null;

	}



	/// <summary>
	/// Runs after Awake. For game rewards it plays the GameWonAudio file on the Canvas. The info
	/// button is hidden unless the treasure node has RewardInfo, read under TreasureChallenge for
	/// game rewards. FillInTextData must run before FindDesign, which reads dataToDisplay without a
	/// null check and relies on the default object FillInTextData creates.
	/// </summary>
	void Start()
	{
		string path;
		if(dataToDisplay!=null && dataToDisplay.isGameReward)
		{
			path = StaticHelper.GetRightSoundFile(Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir,"GameWonAudio");
			StartCoroutine(LoadSound(path, GameObject.Find("Canvas")));

			if(overallinterface.treasurenode!=null)
			{
				XmlNode currentnode=null;
				try
				{
					currentnode = overallinterface.treasurenode.SelectSingleNode("TreasureChallenge");
				}catch(Exception e)
				{
					currentnode=null;
				}

				if(currentnode==null)
				{
					InfoButton.SetActive(false);
				}
				else
				{
					XmlNode textrootnode=null;
					try
					{
						textrootnode = currentnode.SelectSingleNode("RewardInfo");
					}catch(Exception e)
					{
						textrootnode=null;
					}
					
					if(textrootnode==null)
					{
						InfoButton.SetActive(false);
					}
					
				}
			}
			else
			{
				InfoButton.SetActive(false);
			}
		}
		else
		{
			if(overallinterface.treasurenode!=null)
			{
				XmlNode textrootnode=null;
				try
				{
					textrootnode = overallinterface.treasurenode.SelectSingleNode("RewardInfo");
				}catch(Exception e)
				{
					textrootnode=null;
				}
				
				if(textrootnode==null)
				{
					InfoButton.SetActive(false);
				}
			}
			else
			{
				InfoButton.SetActive(false);
			}
		}

		overallinterface.FillInChallengeNodeFromChallengeNr(-1);



		XmlNode challenge=overallinterface.challenge;

		int curchallengenr = bufferme.GetInt("current_challengenr");
					
		FillInTextData();
		FindDesign();

		Title.color = overallinterface.PopupTextColor;
		Content.color = overallinterface.PopupExtraTextColor;
		Points.color = overallinterface.PopupExtraTextColor;
	}



	/// <summary>
	/// Each quick variant refreshes the static overall reference and opens one fixed scene with
	/// OpenNextSceneQuick.
	/// </summary>
	public static void TryEOGEmail_Quick()
	{
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		
		overall.OpenNextSceneQuick("game_enteremail","");
	}
	
	public static void TryEOGEmail_Quick2()
	{
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		
		overall.OpenNextSceneQuick("game_multiplechoice","");
	}
	public static void TryEOGEmail_Quick3()
	{
		overall=overallinterface.GetOver().GetComponent<overallinterface>();
		
		overall.OpenNextSceneQuick("game_challenge_Rating","");
	}

	/// <summary>
	/// Opens the email scene once per game code when the game has ended and EmailRequestAtEnd is
	/// set, and returns true only then. The entermail_launched key blocks a second launch, and
	/// nextrewardskip makes the next popup visit leave at once.
	/// </summary>
	public static bool TryEOGEmail()
	{
		overall=overallinterface.GetOver().GetComponent<overallinterface>();

		if(IsThisGameEnded())
		{
			if(overallinterface.EmailRequestAtEnd)
			if(!bufferme.HasKey("entermail_launched"+bufferme.GetString("current_gamecode")))
			{
				nextrewardskip=true;
				bufferme.SetInt("game_entermail_special",1);

				bufferme.SetInt("entermail_launched"+bufferme.GetString("current_gamecode"),1);

				overall.OpenNextScene("game_enteremail","");
				
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Button handler for leaving the popup. Challenge rewards try the email scene first. A game
	/// reward goes once to rewardspopup.JumpToNextScene, recorded in ShowedRatingAlready. After
	/// that, justGoBackOneScreen or CameFromIntro returns to the last scene, and anything else
	/// moves to the next challenge.
	/// </summary>
	public void GoBackSomeScenes()
	{
		if(!dataToDisplay.isGameReward)
		{
			if(TryEOGEmail()) return;
		}

		if(!GameSaver.data.ShowedRatingAlready && dataToDisplay.isGameReward)
		{
			GameSaver.data.ShowedRatingAlready=true;

			rewardspopup.JumpToNextScene();

			return;
		}

		if(dataToDisplay.justGoBackOneScreen || CameFromIntro)
		{
			// Cleared here so the flag applies to one return only.
			CameFromIntro=false;
			overall.OpenLastScene();
			
			dataToDisplay=null;
		}
		else
		{
			JumpToNextChallenge();
		}
	}

	/// <summary>
	/// Removes the rewardinfo key that Awake may have set, so it does not carry into later scenes.
	/// </summary>
	void OnDestroy()
	{
		bufferme.DeleteKey("rewardinfo");
	}

	
	/// <summary>
	/// Stores 2 for game rewards and 1 for challenges in gameoverdisplay, then hides the Canvas
	/// instead of changing scene.
	/// </summary>
	public void OnInfoButtonPressed()
	{
		if(dataToDisplay.isGameReward)
		{
			bufferme.SetInt("gameoverdisplay",2);
		}
		else
		{
			bufferme.SetInt("gameoverdisplay",1);

		}
		bufferme.SetInt("showinfo",0);
		
		GameObject Canvaspanel = GameObject.Find("Canvas");
		
		Canvaspanel.GetComponent<Canvas>().enabled=false;
	}
	/// <summary>
	/// Loads a local audio file through WWW, checking once per frame until it is done, and plays it
	/// in 2D with spatialBlend 0. Spaces in the path become %20 for the file URL; a missing file
	/// plays nothing.
	/// </summary>
	IEnumerator LoadSound(string path, GameObject obj)
	{
		if(File.Exists(path))
		{
			WWW localwww = new WWW("file://"+path.Replace(" ","%20"));
			while (!localwww.isDone)
				yield return null;
			obj.GetComponent<AudioSource>().clip = localwww.GetAudioClip(false);
			localwww.Dispose();
			obj.GetComponent<AudioSource>().spatialBlend=0.0f;
			obj.GetComponent<AudioSource>().Play();
		}
	}





	/// <summary>
	/// Static counterpart of Awake's checks, run without a popup instance. It leaves through
	/// ShallLeaveRewardNow, opens the email scene, or continues with JumpToNextChallenge.
	/// </summary>
	public static void SceneDispatcher(bool quick=false)
	{
		overallinterface overall=overallinterface.GetOver().GetComponent<overallinterface>();
		
		string basepath=StaticHelper.GetCurrentChallengeDirFromStoryBoardImage(-1)+"ChallengeCompletedPopup/";
		
		if(dataToDisplay==null || !dataToDisplay.isGameReward)
		if(basepath==null || dataToDisplay==null || dataToDisplay.image==null)
		{
			ShallLeaveRewardNow();
			return;
		}
		
		// EOGME
		
		if(dataToDisplay.isGameReward)
		{
			basepath=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/EndGameImage/";
		}
		
		string foundfile=string.Empty;
		
		string pathlocation=string.Empty;
		
		string pathlocation2=string.Empty;
		
		foundfile=overallinterface.GetRightImageFile(basepath,dataToDisplay.image);
		pathlocation=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamechallengedir+"/"+dataToDisplay.image;
		pathlocation2=Application.persistentDataPath+"/"+overallinterface._CURRENTGAME+"/"+overallinterface.currentgamerootdir+"/"+dataToDisplay.image;
		
		pathlocation=pathlocation.Replace(".png",string.Empty);
		pathlocation=pathlocation.Replace(".jpg",string.Empty);
		
		string foundfilereplaced=foundfile.Replace(".png",string.Empty);
		foundfilereplaced=foundfilereplaced.Replace(".jpg",string.Empty);
		
		
		
		// These checks are skipped once the game has ended, so the last challenge goes straight to
		// JumpToNextChallenge.
		if(!IsThisGameEnded())
		if(((!dataToDisplay.isGameReward && (foundfilereplaced==pathlocation || foundfilereplaced==pathlocation2)) || (dataToDisplay.isGameReward && foundfilereplaced==pathlocation2)) )
		{
			int ttmpCouponType = -1;
			string tCouponType = overallinterface.GetMyValueFromRootNode("CouponType",overallinterface.challenge);
			
			if(tCouponType==string.Empty)
			{
				tCouponType="-1";
			}
			
			int.TryParse(tCouponType,out ttmpCouponType);
			
			// The type is kept in a local, but the scratch flag is still set on the shared static
			// field.
			if(ttmpCouponType>=1000)
			{
				GameCouponTypeScratch=true;
				ttmpCouponType-=1000;
			}
			
			// Types above 2 try the email scene for challenge rewards. With justGoBackOneScreen
			// set, nothing happens here and the method falls through to JumpToNextChallenge.
			if(overallinterface.GameCouponType>2 || ttmpCouponType>2)
			{
				if(!dataToDisplay.isGameReward)
				if(TryEOGEmail())
				{
					return;
				}
			}else
			if(dataToDisplay.justGoBackOneScreen)
			{
			}
			else
			{
				// Game rewards read the game-level CouponName through a null node; challenge
				// rewards read it from the current challenge node.
				string couponstuff=string.Empty;
				if(dataToDisplay.isGameReward)
				{
					couponstuff=overallinterface.GetMyValueFromRootNode("CouponName",null);
				}else
				{
					couponstuff=overallinterface.GetMyValueFromRootNode("CouponName",overallinterface.challenge);
				}
				// problem
				if(couponstuff==string.Empty)
				{
					ShallLeaveRewardNow();
					return;
					
				}
			}
		}
		
		JumpToNextChallenge();
		
	}

	/// <summary>
	/// Opens the storyboard scene with EOChallengeStoryboard set when an end-of-challenge
	/// storyboard exists; otherwise hands over to overallinterface.TreatNextChallenge.
	/// </summary>
	public static void JumpToNextChallenge()
	{
		overallinterface overall=overallinterface.GetOver().GetComponent<overallinterface>();

		if(game_storyboard.DoIhaveAEOChallengeRewardStoryboard())
		{
			game_storyboard.EOChallengeStoryboard=true;
			overall.OpenNextScene("game_storyboard");
		}
		else
		{
			overallinterface.TreatNextChallenge(overall,true);
		}

	}
}
