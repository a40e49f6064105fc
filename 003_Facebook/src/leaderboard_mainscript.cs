/*
 * Builds a leaderboard screen from the JSON text in the static leaderjson and switches between
 * three panels: a global ranking, a list of games, and a ranking for one game. Awake decodes the
 * JSON into brand-wide lists and a flat name/id array, finds the scene objects, shows the global
 * board, and then clones a row template once per game plus one blank trailing row. When a game row
 * is picked, the active lists point at that game's entries, and UpdateLeaderBoard runs again to
 * fill the podium slots and clone one row per user entry. Avatars are cached as JPEG files: a
 * coroutine polls for the file while an HTTP download writes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using MiniJSON;
using System.IO;

using BestHTTP;

public class leaderboard_mainscript : MonoBehaviour {

	public static IPostScores postScores = null;
	public static Scores leaderboardscores;

	/// <summary>
	/// Root dictionary of the deserialized leaderboard JSON.
	/// </summary>
	private IDictionary lbjson;
    public static string leaderjson;

	/// <summary>
	/// Flat pairs: even slots hold game names and odd slots hold game ids. With two games it is
	/// [name0, id0, name1, id1].
	/// </summary>
	private string[] gameids;

	private Color grey = new Color (0.470588235f, 0.470588235f, 0.470588235f, 1);
	
	GameObject CloneMe;
	GameObject CloneMeGame;
	GameObject CloneGame;
	GameObject FirstPos;
	GameObject SecondPos;
	GameObject ThirdPos;
	
	GameObject fillgamename;
	GameObject sadgamelist;
	GameObject innerContainer;

	GameObject Facebook;
	
	GameObject leaderboardroot;
	GameObject gamelistroot;
	GameObject leaderboardgamescore;

	GameObject SecondBar;
	GameObject SecondBarRight;

	Scores usethisscores;

    /// <summary>
    /// Values shown for the current user. UpdateLeaderBoard sets them when it finds that user's
    /// row.
    /// </summary>
    public static string myname;
    public static string myscore;
    public static string myrank;
    public static string mygamename;

	/// <summary>
	/// The Brand lists come from the JSON root and GameLeaderBoards holds one dictionary per game.
	/// TopLeaderBoard and UserLeaderBoard are the active pair that UpdateLeaderBoard reads, pointed
	/// at either the brand or a game's lists.
	/// </summary>
	private List<object> BrandTopLeaderBoard;
    private List<object> BrandUserLeaderBoard;
    private List<object> GameLeaderBoards;
    private List<object> GameTopLeaderBoard;
    private List<object> GameUserLeaderBoard;
    private List<object> TopLeaderBoard;
    private List<object> UserLeaderBoard;

	/// <summary>
	/// Linear search by GameId. If nothing matches, the previously active lists stay in place.
	/// </summary>
	void DecodeJsonGame(string gameid){

		for (int i=0;i<GameLeaderBoards.Count;i++) {
			var _playerdictionary = (IDictionary)GameLeaderBoards [i];	
			if(gameid == (string)_playerdictionary["GameId"]){
				TopLeaderBoard = (List<object>)_playerdictionary["TopLeaderBoard"];
				UserLeaderBoard = (List<object>)_playerdictionary["UserLeaderBoard"];
				break;
			}
		}

	}
	
	void DecodeJsonFirst(){
		// MiniJSON returns dictionaries and List<object> arrays. The casts below expect all three
		// keys to be present as arrays.
		lbjson = (IDictionary)Json.Deserialize(leaderjson);
		
		BrandTopLeaderBoard = (List<object>)lbjson["BrandTopLeaderBoard"];
		BrandUserLeaderBoard = (List<object>)lbjson["BrandUserLeaderBoard"];;
		GameLeaderBoards = (List<object>)lbjson["GameLeaderBoards"];;


		// Two slots per game, filled as name then id.
		gameids = new string[GameLeaderBoards.Count * 2];
		for (int i=0;i<GameLeaderBoards.Count;i++) {
			var _playerdictionary = (IDictionary)GameLeaderBoards [i];
				
			gameids[i*2] = (string)_playerdictionary["GameName"];
			gameids[i*2 +1] = ((string)_playerdictionary["GameId"]);		
		}
		
		
	}	

	public void SelectGame(){
		// The picked object is a game row named "cloned_<i>". For example, "cloned_3" gives 3, and
		// the code reads gameids[6] for the name and gameids[7] for the id. If parsing fails,
		// gameid stays 0.
		string gameidindex = (EventSystem.current.currentSelectedGameObject).name;
		gameidindex = gameidindex.Replace ("cloned_", string.Empty);
		
		int gameid = 0;
		int.TryParse (gameidindex, out gameid);
		// The trailing blank row carries the next index. With two games it is "cloned_2", 2*2+1 =
		// 5 is not less than 4, so clicking it does nothing.
		if (gameid * 2 + 1 >= gameids.Length)
			return;
		
		var gamename = fillgamename.GetComponent<Text> ();
		gamename.text = gameids[ gameid * 2];
		DecodeJsonGame (gameids[ gameid * 2 + 1]);
		
		usethisscores = leaderboardscores;
		UpdateLeaderBoard (leaderboardgamescore, CloneMeGame);
		// Set after UpdateLeaderBoard, which clears mygamename when it finds the current user's
		// row.
		mygamename = gameids[ gameid * 2];

		Helper.FindInChildren (SecondBar, "whitebar").SetActive (false);
		Helper.FindInChildren (SecondBarRight, "whitebar").SetActive (true);
		

		// Puts both scroll panels back at local y -946 and keeps their x and z.
		var scrollpanel = Helper.FindInChildren (leaderboardroot, "ScrollPanel");
		scrollpanel.transform.localPosition = new Vector3( scrollpanel.transform.localPosition.x, -946, scrollpanel.transform.localPosition.z);
		scrollpanel = Helper.FindInChildren (leaderboardgamescore, "ScrollPanel");
		scrollpanel.transform.localPosition = new Vector3( scrollpanel.transform.localPosition.x, -946, scrollpanel.transform.localPosition.z);

		leaderboardroot.SetActive (false);
		gamelistroot.SetActive (false);
		leaderboardgamescore.SetActive (true);
	}
	
	/// <summary>
	/// Points the active lists at the brand-wide boards, rebuilds the rows in leaderboardroot,
	/// highlights the left tab and shows only that panel.
	/// </summary>
	public void SetWorldLeaderBoard(){
		TopLeaderBoard = BrandTopLeaderBoard;
		UserLeaderBoard = BrandUserLeaderBoard;
		
		usethisscores = leaderboardscores;
		UpdateLeaderBoard (leaderboardroot, CloneMe);
		
		var icon = Helper.FindInChildren (SecondBar, "Icon").GetComponent<Image> ();
		icon.color = BrandData.normalbuttontextcolor;
		
		icon = Helper.FindInChildren (SecondBarRight, "Icon").GetComponent<Image> ();
		icon.color = BrandData.unselectedbuttontextcolor;
		
		// Assigned after UpdateLeaderBoard for the same reason as in SelectGame.
		mygamename = localization.GetTextWithKey("LEADERBOARD_BOTTOM_GLOBAL", true)	;	

		Helper.FindInChildren (SecondBar, "whitebar").SetActive (true);
		Helper.FindInChildren (SecondBarRight, "whitebar").SetActive (false);
		
		leaderboardroot.SetActive (true);
		gamelistroot.SetActive (false);
		leaderboardgamescore.SetActive (false);
	}
	
	public void BackToProfile(){
		// From the per-game board, this goes back to the game list inside this screen. Otherwise
		// it leaves for the GameList level.
		if (leaderboardgamescore.active) {
			SetGameList();
		} else {
			overallinterface.LoadLevel ("GameList");
		}

	}

	public void BackToGameList(){

		overallinterface _over = overallinterface.GetOver().GetComponent<overallinterface>();

		// Flags the game list to reload and cleans its stack entry before loading it again.
		gamelistwebview.forcedreload = true;		
		_over.DestackClean("GameList");

		overallinterface.LoadLevel ("GameList");
    }

    /// <summary>
    /// Swaps the tab highlight to the right tab and shows only the game list panel.
    /// </summary>
    public void SetGameList(){
		var icon = Helper.FindInChildren (SecondBarRight, "Icon").GetComponent<Image> ();
		icon.color = BrandData.normalbuttontextcolor;
		
		icon = Helper.FindInChildren (SecondBar, "Icon").GetComponent<Image> ();
		icon.color = BrandData.unselectedbuttontextcolor;
		

		Helper.FindInChildren (SecondBar, "whitebar").SetActive (false);
		Helper.FindInChildren (SecondBarRight, "whitebar").SetActive (true);
		
		leaderboardroot.SetActive (false);
		gamelistroot.SetActive (true);
		leaderboardgamescore.SetActive (false);
	}

	void UpdateLeaderBoard(GameObject meroot, GameObject cloneme){
		
		FirstPos = Helper.FindInChildren (meroot, "FirstPos");
		SecondPos = Helper.FindInChildren (meroot, "SecondPos");
		ThirdPos = Helper.FindInChildren (meroot, "ThirdPos");
		
		Text pname = null;
		Text prank = null;
		Text pscore = null;
		
		// Clears the rows from the previous build. Template objects get their template names back
		// so they can be reused, and every other row is destroyed. Renaming each one is what ends
		// the loop, because Destroy only takes effect at the end of the frame and the same object
		// would otherwise be found again.
		GameObject asd = Helper.FindInChildren (meroot, "cloned");
		while(asd!=null){
			if(asd==cloneme){
				asd.name = "CloneMe";
			}
			else if(asd==CloneGame){
				asd.name = "CloneGame";
			}
			else{
				asd.name = "destroyed";
				Destroy(asd);
			}
			
			
			asd = Helper.FindInChildren (meroot, "cloned");
		}
		
		
		// A previous build may have hidden these slots, so they are shown again before refilling.
		SecondPos.SetActive (true);
		ThirdPos.SetActive (true);
		
		for (int i=0;i<TopLeaderBoard.Count;i++) {
			var _playerdictionary = (IDictionary)TopLeaderBoard [i];

			GameObject newme = null;

			// MiniJSON parses integers as long. In the top list, ranks other than 1 to 3 have no
			// slot and are skipped.
			switch((long)_playerdictionary["Rank"])
			{
			case 1:
				newme = FirstPos;
				break;
			case 2:
				newme = SecondPos;
				break;
			case 3:
				newme = ThirdPos;
				break;
			}
			
			if(newme!=null){
				
				pname = Helper.FindInChildren (newme, "name").GetComponent<Text> ();
				prank = Helper.FindInChildren (newme, "ranking").GetComponent<Text> ();
				pscore = Helper.FindInChildren (newme, "score").GetComponent<Text> ();
				
				LoadUserImage( Helper.FindInChildren (newme, "Avatar"), (string)_playerdictionary["UserId"]);				
				
				prank.text = ((long)_playerdictionary["Rank"]).ToString();
				pname.text = (string)_playerdictionary["FirstName"]+" "+ (string)_playerdictionary["LastName"];
				// "n" adds group separators and two decimals, and then the decimals are stripped
				// and commas become dots. Under a culture that groups with commas, 1234567 becomes
				// "1,234,567.00", then "1,234,567", then "1.234.567".
				pscore.text = ((long)_playerdictionary["Score"]).ToString("n").Replace(".00",string.Empty).Replace(",", ".");
				var image = newme.GetComponent<Image> ();				
				// The current user is recognised by matching "FirstName LastName" against the
				// stored user details.
				if(pname.text == StaticHelper.CurrentUserDetails.FirstName + " " + StaticHelper.CurrentUserDetails.LastName){
					image.color = BrandData.greencolor;
					prank.color = BrandData.normalbuttontextcolor;
					pname.color = BrandData.normalbuttontextcolor;
					pscore.color = BrandData.normalbuttontextcolor;
				}
				else{
					image.color = Color.white;
					prank.color = grey;
					pname.color = grey;
					pscore.color = grey;
				}
			}
			
		}
		
		// One entry hides slots two and three, and two entries hide slot three. With zero entries
		// all three stay shown.
		if(TopLeaderBoard.Count==1){
			SecondPos.SetActive (false);
			ThirdPos.SetActive (false);
		}		
		if(TopLeaderBoard.Count==2){
			ThirdPos.SetActive (false);
		}
		
		for (int i=0;i<UserLeaderBoard.Count;i++) {
			var _playerdictionary = (IDictionary)UserLeaderBoard [i];
			GameObject newme = cloneme;
			
			// The first row reuses the template itself while it is still named "CloneMe". It is
			// then renamed "cloned", so later rows are copies of it.
			if(cloneme.name!="CloneMe")
				newme = Instantiate (cloneme);
			
			newme.transform.SetParent (cloneme.transform.parent);
			newme.name = "cloned";
			// The scale is reset after reparenting so that each row keeps its authored size.
			newme.transform.localScale = Vector3.one;
			
			pname = Helper.FindInChildren (newme, "name").GetComponent<Text> ();
			prank = Helper.FindInChildren (newme, "ranking").GetComponent<Text> ();
			pscore = Helper.FindInChildren (newme, "score").GetComponent<Text> ();
			
			LoadUserImage( Helper.FindInChildren (newme, "Avatar"), (string)_playerdictionary["UserId"]);
			prank.text = ((long)_playerdictionary["Rank"]).ToString();
			pname.text = (string)_playerdictionary["FirstName"]+" "+ (string)_playerdictionary["LastName"];
			pscore.text = ((long)_playerdictionary["Score"]).ToString("n").Replace(".00",string.Empty).Replace(",", ".");
			var image = newme.GetComponent<Image> ();
			if(pname.text == StaticHelper.CurrentUserDetails.FirstName + " " + StaticHelper.CurrentUserDetails.LastName){
				
				// mygamename is cleared here. Callers that need a label set it after this method
				// returns.
				myname = pname.text;
				myscore = ((long)_playerdictionary["Score"]).ToString("n").Replace(".00",string.Empty).Replace(",", ".");
				myrank = ((long)_playerdictionary["Rank"]).ToString();
				mygamename = string.Empty;
				
				image.color = BrandData.greencolor;
				prank.color = BrandData.normalbuttontextcolor;
				pname.color = BrandData.normalbuttontextcolor;
				pscore.color = BrandData.normalbuttontextcolor;
			}
			else{
				image.color = Color.white;
				prank.color = grey;
				pname.color = grey;
				pscore.color = grey;
			}
		}
	}
	
	void Awake () {
		
		// Must run first, because SetWorldLeaderBoard and the game list below read the decoded
		// lists.
		DecodeJsonFirst ();
		
		// GameObject.Find only returns active objects, so these must be active when the scene
		// loads.
		leaderboardroot = GameObject.Find ("leaderboardroot");
		gamelistroot = GameObject.Find ("gamelistroot");
		leaderboardgamescore = GameObject.Find ("leaderboardgamescore");
		Facebook = GameObject.Find ("Facebook");
		
		SecondBar = GameObject.Find("SecondBar");
		SecondBarRight = GameObject.Find("SecondBarRight");
		
		CloneGame = GameObject.Find("CloneGame");
		CloneMe = Helper.FindInChildren (leaderboardroot, "CloneMe");
		CloneMeGame  = Helper.FindInChildren (leaderboardgamescore, "CloneMe");
		
		fillgamename = Helper.FindInChildren (leaderboardgamescore, "fillgamename");
		
		SetWorldLeaderBoard ();
		
		sadgamelist  = Helper.FindInChildren (gamelistroot, "sadgamelist");
		innerContainer  = Helper.FindInChildren (gamelistroot, "Container");
		
		// With no games, the template, container and Facebook object are hidden and sadgamelist
		// stays visible.
		if (this.gameids.Length == 0) {
			CloneGame.SetActive(false);
			innerContainer.SetActive(false);
			Facebook.SetActive(false);
		} else {
			sadgamelist.SetActive (false);
			
			int gameuidsnum = 0;
			
			// The index in each row's name is what SelectGame parses back. Each label shows the
			// game name from the even slot.
			for(int i=0;i<this.gameids.Length/2;i++){
				string id = this.gameids[i*2];

				GameObject newme = CloneGame;
				
				// The template itself becomes the first game row. Later rows are instantiated from
				// it.
				if(CloneGame.name!="CloneGame")
					newme = Instantiate (CloneGame);
				
				newme.transform.SetParent (CloneGame.transform.parent);
				newme.name = "cloned_"+i;
				newme.transform.localScale = Vector3.one;
				
				Text pname = null;
				
				pname = Helper.FindInChildren (newme, "name").GetComponent<Text> ();
				
				pname.text = id;
				
				gameuidsnum = gameuidsnum+1;
			}
			
			// Runs once and appends a transparent row with its label and icons hidden. Its index
			// is one past the last game, so SelectGame ignores it.
			for(int i=0;i<1;i++){
				GameObject newme = CloneGame;
				if(CloneGame.name!="CloneGame")
					newme = Instantiate (CloneGame);
				
				newme.transform.SetParent (CloneGame.transform.parent);
				newme.name = "cloned_"+gameuidsnum;
				newme.transform.localScale = Vector3.one;
				
				Helper.FindInChildren (newme, "name").SetActive(false);
				Helper.FindInChildren (newme, "ArrowIcon").SetActive(false);
				Helper.FindInChildren (newme, "CupIcon").SetActive(false);
				
				var image = newme.GetComponent<Image> ();

				image.color = new Color(0f,0f,0f,0f);
				
				gameuidsnum = gameuidsnum+1;
				
			}
		}
		

	}
	
	/// <summary>
	/// Hides the avatar until its image loads. The coroutine starts right away, and when the cached
	/// file exists it loads before the first yield. Otherwise a download is requested, and its
	/// callback writes the file that the coroutine is waiting for.
	/// </summary>
	void LoadUserImage(GameObject target, string userid){
		target.SetActive (false);

		if (!Directory.Exists (Application.persistentDataPath + "/cachePlayerPortraits")) {
			Directory.CreateDirectory (Application.persistentDataPath + "/cachePlayerPortraits");
		}

		StartCoroutine (LoadUsrImage (target, Application.persistentDataPath + "/cachePlayerPortraits/thumb_" + userid + ".jpg"));

		if(!File.Exists(Application.persistentDataPath + "/cachePlayerPortraits/thumb_" + userid + ".jpg")){
			var url = trip_portal.BASEURL + "AccountImage?userId=" + userid;
			HTTPRequest request = checkinternet.get(Helper.HTTP_Logger(url),ImageDownloaded);
			
			checkinternet.BestHTTPHeader(request);
			request.Send();
		}		
	}

	void ImageDownloaded(HTTPRequest request, HTTPResponse response)
	{
		switch (overallinterface.TestInternetFailed(response,request, "[LB_IMG]")) {
		case 0: //SUCCESS
			// The user id is recovered from the request URI: the text after "userId=" (7
			// characters). "AccountImage?userId=42" gives "42", which matches the file name
			// LoadUserImage polls for.
			string fname =request.Uri.ToString();

			int idx = fname.IndexOf("userId=")+7;
			string uid  = fname.Substring(idx);

			File.WriteAllBytes(Application.persistentDataPath + "/cachePlayerPortraits/thumb_"+uid+".jpg",response.Data);
			break;
		// On codes 1 and 2 nothing is written, and the polling coroutine keeps waiting.
		case 1: //FAIL TRY AGAIN
			break;
		case 2: //Cancel Process
			return;
		}
	}
	

	IEnumerator LoadUsrImage (GameObject target,string fname) {
		// Checks every 0.03 seconds for as long as the cached file is missing.
		while(!File.Exists (fname)){
			yield return new WaitForSeconds (0.03f);
		}
		
		Texture2D text = texturestack.LoadTextureStackFile (fname, true);		

		StaticHelper.SetTextureOnGameObject (target, text);
		target.SetActive(true);
	}
	
	void Update () {
	}
	
}
