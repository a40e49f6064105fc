/*
 * Keeps the API base address and the play progress of the current trip, and manages the trips
 * stored on the device. Challenges get global numbers by walking overallinterface.challengeroutes
 * route by route, and each route's "Challenges" children in order, so every index helper here
 * shares that order. FillFixedOrRandomOrder must run before the state, answer and flag methods: it
 * sizes three parallel string arrays and fills them from game.sav under the current game code, or
 * builds a fresh unlock layout. The save methods then change those arrays and rewrite game.sav
 * through CheckCreateNewSaveFile. The remaining methods keep locallist.txt, a JSON list of
 * downloaded trips, in step with trip folders under persistentDataPath and refresh the game-list
 * web view.
 */
using UnityEngine;

public static class trip_portal
{

	/// <summary>
	/// The current_url setter replaces this value each time an index is chosen; the initial value
	/// is the same as the first entry of urls.
	/// </summary>
	public static string BASEURL = "http://api.tripportal.example/api/";

	/// <summary>
	/// These are the API roots that current_url selects by index. Their order matters, because the
	/// index saved under "current_url" points into this array.
	/// </summary>
	private static readonly string[] urls = 
	{ 
		"http://api.tripportal.example/api/",
		"http://testapi.tripportal.example/api/",
		"http://localhost:2573/api/"
	};
	/// <summary>
	/// The game list is re-requested and the stored game code is cleared on every call. Only a
	/// change of index deletes every downloaded game and the cached game-list HTML, and then shows
	/// the empty page, so nothing fetched from the previous server stays visible.
	/// </summary>
	public static void SetUrl(int value)
	{
		gamelists.ReRequestFullGameList();
		
		//delete all your downloaded trips.
		//load the empty html page.
		//remove all gamelist caching.

		if(current_url != value)
		{
			// DeleteAllGames reads locallist.txt, so that file must already exist.
			DeleteAllGames();
			if(System.IO.File.Exists(gamelistwebview.GetHTMLFileNameOld()))
			{
				System.IO.File.Delete(gamelistwebview.GetHTMLFileNameOld());
			}
			if(System.IO.File.Exists(gamelistwebview.GetHTMLFileName()))
			{
				System.IO.File.Delete(gamelistwebview.GetHTMLFileName());
			}
			if(System.IO.File.Exists(Application.persistentDataPath + "/cacheWelberexLarge/index.html"))
			{
				System.IO.File.Delete(Application.persistentDataPath + "/cacheWelberexLarge/index.html");
			}
			// The web view is pointed at the empty page so that it does not keep showing the
			// index.html that was just deleted.
			gamelistwebview.webView.url = UniWebViewHelper.persistantPathURLForPath("cacheWelberexLarge/emptyhtml.html");
			gamelistwebview.webView.Load();
		}
		// The setter wraps the value, stores it and updates BASEURL, so all three stay in step.
		current_url = value;
		bufferme.DeleteKey("current_gamecode");
		gamelistwebview.mergegameid = null;
	}

	/// <summary>
	/// This backing field is written only through the current_url setter, which keeps it within the
	/// bounds of urls.
	/// </summary>
	private static int current_url_impl = 0;
	/// <summary>
	/// Wrap the current urls into a redundant setting.
	/// </summary>
	/// <value>The current URL.</value>
	public static int current_url 
	{
		get {return current_url_impl;}
		private set
		{
			// For a non-negative value the modulo keeps the index inside urls. For example, 3 with
			// three entries becomes 0 and 4 becomes 1.
			current_url_impl = value % urls.Length;
			bufferme.SetInt("current_url",current_url_impl);
			// The getter returns the wrapped value, so this always picks a valid entry.
			BASEURL = urls[current_url];
		}
	}
	/// <summary>
	/// Scrolls between API URLS
	/// </summary>
	public static void ScrollBetweeenApiUrls()
	{
		// Each call steps the index 0 to 1 to 2 and back to 0, which also saves it and updates
		// BASEURL.
		current_url = (current_url+1)% urls.Length;
	}
	/// <summary>
	/// Use this call on all requests for API urls, it allows past values to be kept and stored.
	/// </summary>
	public static void AssureServer()
	{
		// The saved index is restored when one exists; otherwise index 0 is used. Either way
		// BASEURL is reassigned.
		if(bufferme.HasKey("current_url"))
		{
			current_url = bufferme.GetInt("current_url",0);
		}
		else
		{
			current_url = 0;
		}
	}
	
		/// <summary>
		/// Counts challenges in global order and returns the number of the route that holds
		/// challengenr. With routes of 3 and 2 challenges, challenge 4 gives route 1. A negative
		/// index, or one past the total, gives -1.
		/// </summary>
		public static int GetRouteNr(int challengenr)
	{
		int counter = 0;
		int routecounter = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				if(counter == challengenr)
				{
					return routecounter;
				}
				counter++;
			}
			routecounter++;
		}
		return -1;
	}
	
	/// <summary>
	/// Adds up the challenge counts of the routes before routenr, which gives the global index of
	/// that route's first challenge. With routes of 3 and 2 challenges, route 1 gives 3. A route
	/// number that does not exist gives 0.
	/// </summary>
	public static int GetChallengeStart(int routenr)
	{
		int counter = 0;
		int routecounter = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			if(routecounter == routenr)
			{
			return counter;
			}
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				counter++;
			}
			routecounter++;
		}
		return 0;
	}
	
	/// <summary>
	/// Returns how many challenges route routenr holds, for example 3 for route 0 in the example
	/// above, or -1 when there is no such route.
	/// </summary>
	public static int GetChallengesInRoute(int routenr)
	{
		int counter = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			if(counter == routenr)
			{
				int localcounter = 0;
				foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
				{
					localcounter++;
				}	
				return localcounter;
			}
			counter++;
		}	
		return -1;
	}
	
	/// <summary>
	/// Compares challengenr with the running start index before each route. With routes of 3 and 2
	/// challenges, only 0 and 3 are route starts.
	/// </summary>
	public static bool IsStartOfRoute(int challengenr)
	{
		int counter = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			if(counter == challengenr)
			{
				return true;
			}
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				counter++;
			}
		}	
		return false;
	}

	/// <summary>
	/// Gives the first available challenge.
	/// </summary>
	/// <returns>The a challenge to start the game with.</returns>
	public static int GiveFirstAvailableChallenge()
	{
		// A forced challenge set on the map overrides the search.
		if (game_scrollchallengemap.ForcedFirstAvailableChallenge != -1)
		{
			return game_scrollchallengemap.ForcedFirstAvailableChallenge;
		}
		 
		int counter = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				// State 0 is closed and 1 is open, so the first challenge that is not yet played
				// or finished is returned. When every challenge is played or finished, the loop
				// ends and the total count is returned, which is one past the last index.
				if(ChallengeState(counter) < 2) // open route that you have not played yet.
				{
					return counter;
				}
				counter++;
			}
		}	
		return counter;
	}


	
	/// <summary>
	/// Points overallinterface.challenge at the node whose global index equals
	/// "current_challengenr". If no index matches, the previous node is left in place.
	/// </summary>
	public static void FillGlobalChallengeXML()
	{
		int searchchal = bufferme.GetInt("current_challengenr",0);
		int counter = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				if(counter == searchchal)
				{
					overallinterface.challenge = node2;
				}
				
				counter++;
			}
		}
	}

	/// <summary>
	/// Returns the global index of the next challenge to offer after the current one, or -1 for
	/// none. First it takes AutoAdvanceToNextChallenge from the current challenge's route: the
	/// value is false unless the attribute is present and not "false".
	/// </summary>
	public static int GiveMeTheNextChallenge()
	{
		int searchchal = bufferme.GetInt("current_challengenr",0);
		int counter = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				if(counter == searchchal)
				{
					overallinterface.AutoAdvanceToNextChallenge = false;
					
					if(node1.Attributes.GetNamedItem("AutoAdvanceToNextChallenge") != null)
					{
						if(node1.Attributes.GetNamedItem("AutoAdvanceToNextChallenge").Value == "false")
						{
							overallinterface.AutoAdvanceToNextChallenge = false;
						}
						else
						{
							overallinterface.AutoAdvanceToNextChallenge = true;
						}
					}
				}
				counter++;
			}
		}

		{
			// These are the bounds of the current route, and routestop is one past its last
			// challenge. With routes of 3 and 2 challenges and current challenge 1, the route is
			// 0, the start is 0 and the stop is 3.
			int routenr = GetRouteNr(searchchal);
			int routestart = GetChallengeStart(routenr);
			int routestop = routestart + GetChallengesInRoute(routenr);
			// When there is no auto-advance inside the route, the only case that goes on is
			// AutoAdvanceToNextRoute on the route's last challenge. With stop 3, current challenge
			// 2 continues and current challenge 1 returns -1.
			if(!overallinterface.AutoAdvanceToNextChallenge)
			{
				if(!overallinterface.AutoAdvanceToNextRoute)
				{
					return -1;
				}
				else if(searchchal + 1 != routestop)
				{	
					return -1;
				}
			}
			
			// Without route advance, the search stays inside the current route, wraps back to
			// routestart, and gives up at the second wrap. For start 0, stop 3 and current 1, it
			// tries 2, wraps to 0, then tries 1 and 2.
			if(!overallinterface.AutoAdvanceToNextRoute)
			{
				//next challenge in route.
				int nextchal = searchchal + 1;
				int innertries = 0;
				while(true)
				{
					//go round the route.
					if(routestop-routestart < 2)
					{
					return -1; // no point in continuing if only 1 challenge in the route
					}
					// innertries counts the wraps; the first wrap is allowed and the second ends
					// the search.
					if(nextchal >= routestop)
					{
						nextchal = routestart;
						innertries++;
						if(innertries > 1)
						{
							return -1; // went through whole circle twice.
						}
					}
					else if(ChallengeState(nextchal) < 2) //open and unplayed
						{
						return nextchal;
					}
					else
					{
						nextchal++;
					}
				}
			}
			else
			{
				//next challenge overall.						
				int nextchal = searchchal + 1;
				// With route advance, the search runs over the whole game up to the stored
				// challenge count and wraps to 0 once. outertries drops from 1 to 0 at the first
				// wrap. For 5 challenges, current 3 and only challenge 1 unplayed, it tries 4,
				// wraps, then tries 0 and returns 1.
				int outertries = 1;
				while(true)
				{
					if(bufferme.GetInt("current_numberofchallenges",0) <= nextchal)
					{
						if(outertries == 0)
						{
						return -1; // no point in continuing.
						}
						outertries = 0;
						nextchal = 0;
					}
					// ChallengeState gives 0 for closed entries too, so both closed and open
					// challenges count as candidates here.
					if(ChallengeState(nextchal) < 2)
					{
						return nextchal;
					}
					else
					{
						nextchal++;
					}
				}
			}
		}
	}



	/// <summary>
	/// Openses a whole route.
	/// </summary>
	/// <param name="challengenr">Challengenr.</param>
	private static void OpenRouteOrder(int challengenr)
	{
		// Changes only the entry at challengenr, and only while it is "closed". It opens the entry
		// when the route's FixedChallengeOrder is "true". When the route has no such attribute,
		// the root node's attribute decides and also sets overallinterface.FixedChallengeOrder.
		// When neither has it, the existing flag decides.
		int counter = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				if(counter == challengenr)
				{
					if(GameSaveStates[counter] == "closed")
					{
						
						if(node1.Attributes.GetNamedItem("FixedChallengeOrder") != null)
						{
							if(node1.Attributes.GetNamedItem("FixedChallengeOrder").Value == "true")
							{
								GameSaveStates[counter] = "open";
							}								
						}
						else
						if(overallinterface.rootnode.Attributes.GetNamedItem("FixedChallengeOrder") != null)
						{
							if(overallinterface.rootnode.Attributes.GetNamedItem("FixedChallengeOrder").Value == "true")
							{
								overallinterface.FixedChallengeOrder = true;
								GameSaveStates[counter] = "open";
							}
							else
							{
								overallinterface.FixedChallengeOrder = false;
								GameSaveStates[counter] = "closed";								
							}
						}
						else if(overallinterface.FixedChallengeOrder)
						{
						GameSaveStates[counter] = "open";
						}
					}
				}
				counter++;
			}
		}
	}

	/// <summary>
	/// Count the challenges.
	/// </summary>
	/// <returns>The challenges.</returns>
	public static int CountChallenges()
	{
		// Counts every challenge across all routes. challengeroutes must not be null, because a
		// foreach over null throws.
		int totalno = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				totalno++;
			}
		}	
		return totalno;
	}


	/// <summary>
	/// Find a new order.
	/// </summary>
	public static void FillFixedOrRandomOrder()
	{
	
		// With no routes loaded, the method returns early and leaves the arrays as they are.
		if(overallinterface.challengeroutes == null)
		{
		return; // not game started, so do not fill this array either.
		}
		// Reloads the stored server index before building the progress.
		AssureServer(); //I hate this, but this works best for all situations, allows scrolling between dev environments
		
		GameSaveStates = null;
		GameSaveAnswer = null;
		GameSaveFlags = null;
				
		int totalno = 	CountChallenges();
		
		// RoutesFinnished is created only when it is missing or empty, so the per-route flags of
		// an existing save survive a reload.
		if(GameSaver.data != null)
		{
		if(GameSaver.data.RoutesFinnished==null || GameSaver.data.RoutesFinnished.Length == 0)
			{
			GameSaver.data.RoutesFinnished = new bool[CountRoutes()];
			}
		}
		
		// The three arrays share one length and one index, the global challenge number. The
		// defaults are "closed", answer "-1" for no answer, and flags "0".
		GameSaveStates = new string[totalno];
		GameSaveAnswer = new string[totalno];
		GameSaveFlags = new string[totalno];
		int counter = 0;
		for(counter=0;counter<totalno;counter++)
		{
			GameSaveStates[counter] = "closed";
			GameSaveAnswer[counter] = "-1";
			GameSaveFlags[counter] = "0";
		}
		
		// Index 0 is written with no check, so at least one challenge is needed here.
		GameSaveStates[0] = "open";
		
			GameSaveRetry = 0; //always 0
			GameSave2X = 0; //always 0
			// This stored count is the bound that every later loop over challenges uses.
			bufferme.SetInt("current_numberofchallenges",totalno);
		// AND LOAD THE STATES FROM SAVE.
		bool freshgame = true;
		// The save lives at persistentDataPath/<current_gamecode>/game.sav.
		if(System.IO.File.Exists(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/game.sav"))
		{
			string savegamedata = System.IO.File.ReadAllText(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/game.sav");
			var dict =  MiniJSON.Json.Deserialize(savegamedata) as System.Collections.IDictionary;
			// Any JSON object counts as a save, even one without challenge keys. Keys that are
			// absent leave the defaults set above.
			if(dict != null)
			{
				freshgame = false;
				for(int a=0;a<bufferme.GetInt("current_numberofchallenges",0);a++)
				{
					// On the non-generic IDictionary indexer, a missing key gives null, so only
					// the challenges that were saved get overwritten.
					if(dict["challengestate" + a] != null)
					{
						GameSaveStates[a] = (string)dict["challengestate" + a];
						GameSaveAnswer[a] = (string)dict["challengeanswer" + a];
						GameSaveFlags[a] = (string)dict["challengeflags" + a];
					}
				}
				// Counters are stored as quoted strings. A value that cannot be parsed becomes 0.
				if(dict["GameSaveRetry"] != null)
				{
					string mydataretry = (string)dict["GameSaveRetry"];
					int oldretry=0;
					int.TryParse(mydataretry,out oldretry);
					GameSaveRetry = oldretry;
				}
				if(dict["GameSave2X"] != null)
				{
					string mydata2x = (string)dict["GameSave2X"];
					int old2x=0;
					int.TryParse(mydata2x,out old2x);
					GameSave2X = old2x;
				}
			}
		}
		// The fresh layout handles each non-empty route's first challenge at startcounting. The
		// first such route is opened and stored as "nextchal_<gamecode>". When FixedRouteOrder is
		// off, every route start is opened.
		if(freshgame)
		{
		int startcounting = 0;
		bool lookforfirstroute = true;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			int localcount = 0;
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
			localcount++;
			}
			// Empty routes are skipped without moving startcounting, so the indices still match
			// CountChallenges.
			if(localcount == 0)
			{
			continue; //nothing found, no route to check.
			}
			
			// find first route
			bool firstroute = false;
			
			GameSaveStates[startcounting] = "closed";
			
			if(lookforfirstroute)
			{
				lookforfirstroute = false;
				GameSaveStates[startcounting] = "open";

				bufferme.SetInt("nextchal_" + bufferme.GetString("current_gamecode"),startcounting);
			}
			if(!overallinterface.FixedRouteOrder)
			{
				GameSaveStates[startcounting] = "open";
			}
			
			if(GameSaveStates[startcounting] != "closed")
			{
				firstroute = true;
			}

			// A later challenge in a route stays closed unless its route start is open. In that
			// case "true" from GetMyValueFromRootNode keeps it closed, an empty value falls back
			// to overallinterface.FixedChallengeOrder, and any other value opens it. For an open
			// route of three with "false", all three end up open.
			bool firstchallengeinroute = true;
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				GameSaveAnswer[startcounting] = "-1";
				GameSaveFlags[startcounting] = "0";
				if(firstchallengeinroute)
				{
					firstchallengeinroute = false;
				}
				else
				{
				GameSaveStates[startcounting] = "closed";
				if(firstroute)
				{
				
					string somestring = overallinterface.GetMyValueFromRootNode("FixedChallengeOrder",node1);
					if(somestring == "true")
					{
					GameSaveStates[startcounting] = "closed";
					}
					else if(somestring == string.Empty)
					{
						if(overallinterface.FixedChallengeOrder)
						{
							GameSaveStates[startcounting] = "closed";
						}
						else
						{
							GameSaveStates[startcounting] = "open";
						}
					}
					else
					{
						GameSaveStates[startcounting] = "open";
					}
				}
				}
				startcounting++;
			}
		}
		// The fresh layout is written at once, so the next load takes the saved branch.
		CheckCreateNewSaveFile(); //in case we made a new save file...
		}
		
	}
	
	/// <summary>
	/// Builds the save JSON by hand. It holds the retry and 2X values, then three string entries
	/// per challenge under the same keys FillFixedOrRandomOrder reads back. It loops to the stored
	/// challenge count, so the arrays must be at least that long, and the game's folder must exist.
	/// </summary>
	private static void CheckCreateNewSaveFile()
	{
		string printoutstring = "{";
		printoutstring = printoutstring + "\"GameSaveRetry\" : \"" + GameSaveRetry + "\", ";
		printoutstring = printoutstring + "\"GameSave2X\" : \"" + GameSave2X + "\", ";
		
		for(int a=0;a<bufferme.GetInt("current_numberofchallenges",0);a++)
		{
			if(a != 0)
			{
				// Each challenge's last entry has no trailing comma, so one is added before every
				// challenge after the first. The first challenge follows the "GameSave2X" entry,
				// which already ends in a comma.
				printoutstring = printoutstring + ",";
			}
			printoutstring = printoutstring + "\"challengestate" + a + "\" : \"" + GameSaveStates[a] + "\", ";
			printoutstring = printoutstring + "\"challengeanswer" + a + "\" : \"" + GameSaveAnswer[a] + "\", ";
			printoutstring = printoutstring + "\"challengeflags" + a + "\" : \"" + GameSaveFlags[a] + "\"\n";
		}
			printoutstring = printoutstring + "}";
		
		System.IO.File.WriteAllText(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/game.sav", printoutstring );
	}
	

	/// <summary>
	/// Challenges the state true if finished.
	/// </summary>
	/// <returns><c>true</c>, if finished <c>false</c> otherwise.</returns>
	public static bool ChallengeFinished()
	{
		// True only when every challenge is played or finished, and also true when the stored
		// count is 0.
		for(int a=0;a<bufferme.GetInt("current_numberofchallenges",0);a++)
		{
			if(ChallengeState(a) < 2)
				{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Challenges the state.
	/// </summary>
	/// <returns>The state.</returns>
	/// <param name="challengeid">0=closed,1=open,2=played,3=finished.</param>
	public static int ChallengeState(int challengeid)
	{
	// Negative indexes, indexes past the stored count, arrays that are not loaded and unknown
	// strings all map to 0, closed.
	if(challengeid < 0)
	{
	return 0;
	}
	if(challengeid >= bufferme.GetInt("current_numberofchallenges",0))
	{
	return 0;
	}
		if(GameSaveStates != null)
		{
			if(challengeid >= GameSaveStates.Length)
			{
				// This log marks state arrays that are shorter than the stored challenge count.
				Debug.Log("ISSUE ChallengeID:" + challengeid + "   GameSaveStates.Length:" + GameSaveStates.Length);
			}
			if(GameSaveStates[challengeid] == "closed")
			{
			return 0;
			}
			if(GameSaveStates[challengeid] == "open")
			{
			return 1;
			}
			if(GameSaveStates[challengeid] == "played")
			{
			return 2;
			}
			if(GameSaveStates[challengeid] == "finished")
			{
			return 3;
			}
		}
		return 0;
	}

	/// <summary>
	/// Challenges the count visited.
	/// </summary>
	/// <returns>The count visited.</returns>
	public static int ChallengeCountVisited()
	{
		// Counts the challenges in state 2 (played) or 3 (finished).
		int counter = 0;
		for(int a=0;a<bufferme.GetInt("current_numberofchallenges",0);a++)
		{
			int state = ChallengeState(a);
		if(state == 2)
			{
			counter++;
			}
		if(state == 3)
			{
			counter++;
			}
		}
		return counter;
	}

	/// <summary>
	/// Overwrites every entry and saves, so the arrays must already be filled.
	/// </summary>
	public static void SetAllStates(string state)
	{
	for(int a=0;a<GameSaveStates.Length;a++)
		{
		GameSaveStates[a] = state;
		}
		CheckCreateNewSaveFile();
	}
	
	/// <summary>
	/// These are parallel arrays indexed by global challenge number, filled by
	/// FillFixedOrRandomOrder and saved by CheckCreateNewSaveFile.
	/// </summary>
	private static string[] GameSaveStates = null;
	private static string[] GameSaveAnswer = null;
	private static string[] GameSaveFlags = null;
	
	public static int GameSaveRetry = 0; //0 and 1 = can be retried, 2 to 98 = cannot be retried, 99 and up = can be retried.
	public static int GameSave2X = 0; //0 = you can use 2x.
	
	/// <summary>
	/// Count the number of routes.
	/// </summary>
	public static int CountRoutes()
	{
		// Counts the routes, giving 0 when none are loaded.
		int routesno = 0;
		if(overallinterface.challengeroutes != null)
		{
			foreach(object node in overallinterface.challengeroutes)
			{
			routesno++;
			}
		}
		return routesno;
	}

	/// <summary>
	/// These are fixed sample states, read only by DroogZwemmen.
	/// </summary>
	private static int[] mystates = new int[] {2,2,2,2,2,2,2,0,0,0,2,2,2};
	/// <summary>
	/// Finds the route that holds "current_challengenr" and marks its RoutesFinnished flag once all
	/// its challenges are played or finished. With routes of 3 and 2 challenges and current
	/// challenge 4, routecounter ends at 1 and startrouteplace at 3. A flag that is already set is
	/// never cleared here.
	/// </summary>
	private static void CheckEndRouteScore()
	{
		//find this route.
		int globalcounter = -1;
		int routecounter = -1;
		int startrouteplace = 0;
		System.Xml.XmlNode route = null;
		
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			routecounter++;
			bool found = false;
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
			globalcounter++;
				if(globalcounter == bufferme.GetInt("current_challengenr",0))
				{
				route = node1;
				found = true;
				}
			}
			if(found)
			{
				break;
			}
			// This moves past each route that was skipped, so after the break it holds the first
			// global index of the route that was found.
			startrouteplace = globalcounter+1;
		}
		// found it.

		// see number of routes...
		if(routecounter < GameSaver.data.RoutesFinnished.Length)
		{
			//and not yet counted
			if(!GameSaver.data.RoutesFinnished[routecounter])
			{
				int localcounter = -1;
				// check all challenges are finished
				bool allfinished = true;
				// Walks the found route's challenges from startrouteplace, and stops at the first
				// one that is neither played nor finished.
				foreach(System.Xml.XmlNode node2 in route.SelectSingleNode("Challenges"))
				{
					localcounter++;
					string thisstate = GameSaveStates[startrouteplace + localcounter];

					if(thisstate == "finished" || thisstate == "played")
					{
						//NO CHANGE
					}
					else
					{
					allfinished = false;
					break;
					}
				}
				if(allfinished)
				{
				GameSaver.data.RoutesFinnished[routecounter] = true; 
				}
			}
		}
	}

	/// <summary>
	/// Saves the state of this challenge.
	/// </summary>
	/// <param name="challengeid">This challenge id.</param>
	public static void ChallengeSaveState(int challengeid)
	{
		// Records "finished", then checks whether the route is now complete.
		ChallengeSaveStateGeneralSave(challengeid,"finished");
		CheckEndRouteScore();
	}
	
	public static void ChallengeSaveStateNotFinished(int challengeid)
	{
		// Records "played". The shared save never turns a finished challenge back into played.
		ChallengeSaveStateGeneralSave(challengeid,"played");
		CheckEndRouteScore();
	}
	
	public static void ChallengeSaveAnswer(int challengeid, int answer)
	{
		// Stores only the answer. An empty outcome leaves the state alone and opennext false
		// unlocks nothing, but the file is still saved.
		ChallengeSaveStateGeneralSave(challengeid,string.Empty,answer,false);
	}

	/// <summary>
	/// Returns the flags as a number: 0 when the arrays are not loaded or the text cannot be
	/// parsed.
	/// </summary>
	public static int ChallengeLoadFlags(int challengeid)
	{
		if(GameSaveFlags == null)
		{
			return 0;
		}
		int result = 0;
		int.TryParse(GameSaveFlags[challengeid],out result);
		return result;
	}
	

	
	/// <summary>
	/// With no saved answer and no "RetryPressed" key, a retry is allowed without counting.
	/// Otherwise it is blocked while the counter is 2 to 98, and if not blocked the counter goes
	/// up, is saved, and the key is cleared. From 0 with an answer: 1 allowed, 2 allowed, then
	/// blocked.
	/// </summary>
	public static bool RetryAllowed()
	{
		int savedanswer = -1;
		string currentanswer = ChallengeLoadAnswer(bufferme.GetInt("current_challengenr",0));
		// When the arrays are not loaded, ChallengeLoadAnswer gives "0", which is not -1 and so
		// counts as answered.
		int.TryParse(currentanswer,out savedanswer);
				
		if(savedanswer==-1 && !bufferme.HasKey("RetryPressed"))
		{
		//not yet played, retry
		return true;
		}
		
		
		if(GameSaveRetry > 1 && GameSaveRetry < 99)
		{
		return false;
		}
		
		if(savedanswer!=-1 || bufferme.HasKey("RetryPressed"))
		{
		GameSaveRetry++;
		CheckCreateNewSaveFile();
		}
		
		bufferme.DeleteKey("RetryPressed");
		return true;
	}
	
	/// <summary>
	/// Applies the same range test as RetryAllowed, but without changing the counter or any key.
	/// </summary>
	public static bool RetryAllowedTest()
	{
		if(GameSaveRetry > 1 && GameSaveRetry < 99)
		{
		return false;
		}
		return true;
	}
	
	/// <summary>
	/// Double is allowed only while the stored value is 0.
	/// </summary>
	public static bool Allowed2X()
	{
	if(GameSave2X != 0)
		{
		return false;
		}
	return true;
	}
	
	/// <summary>
	/// The value is capped at 100 and saved at once.
	/// </summary>
	public static void Save2X(int new2X)
	{
	if(new2X > 100)
		{
		new2X = 100;
		}

	GameSave2X = new2X;
	CheckCreateNewSaveFile();
	}
	
	/// <summary>
	/// The value is capped at 100 and saved. Values of 99 and above allow retries again.
	/// </summary>
	public static void SaveRetry(int newretry)
	{
	if(newretry > 100)
		{
		newretry = 100;
		}
	GameSaveRetry = newretry;
	CheckCreateNewSaveFile();
	}
	
	/// <summary>
	/// Adds to the stored number rather than setting bits. For example, "2" plus 4 gives "6", and
	/// text that cannot be parsed counts as 0.
	/// </summary>
	public static void ChallengeSetFlags(int challengeid, int newflag)
	{
		int newflagcounted;
		int.TryParse(GameSaveFlags[challengeid],out newflagcounted);
		newflagcounted = newflagcounted + newflag;
		GameSaveFlags[challengeid] = newflagcounted.ToString();
		
		CheckCreateNewSaveFile();
	}
	
	
	/// <summary>
	/// Gives "0" rather than "-1" when the arrays are not loaded.
	/// </summary>
	public static string ChallengeLoadAnswer(int challengeid)
	{
		if(GameSaveAnswer == null)
		{
			return "0";
		}
		return GameSaveAnswer[challengeid];
	}
	
	public static void ChallengeSetAnswer(int challengeid, string answer)
	{
		GameSaveAnswer[challengeid] = answer;
		CheckCreateNewSaveFile();
	}
	
	/// <summary>
	/// An answer of -1 leaves the stored answer alone. A state never goes down: "finished" always
	/// wins, and a challenge that is already finished stays finished when "played" is asked for. An
	/// "open" challenge becomes "played".
	/// </summary>
	private static void ChallengeSaveStateGeneralSave(int challengeid,string outcome, int answer = -1, bool opennext=true)
	{
		if(answer!=-1)
			{
			GameSaveAnswer[challengeid] = answer.ToString();
			}
			
		if(outcome != string.Empty)
			{
				if(outcome != "finished")
				{
					if(GameSaveStates[challengeid] == "finished")
					{
						outcome = "finished";
					}
					if(GameSaveStates[challengeid] == "played")
					{
					outcome = "played";
					}
				}
			GameSaveStates[challengeid] = outcome;
			}
			

		
		// Clears the stored next challenge, opens the following challenge if it is closed, records
		// it as next, and passes route starts to OpenRouteOrder.
		if(opennext)
		{
		bufferme.DeleteKey("nextchal_" + bufferme.GetString("current_gamecode"));
		
		if(bufferme.GetInt("current_numberofchallenges",0) > challengeid+1)
		{
			if(GameSaveStates[challengeid+1] == "closed") // to open was played, and we go back...
			{
			GameSaveStates[challengeid+1] = "open";
			}
			
			bufferme.SetInt("nextchal_" + bufferme.GetString("current_gamecode"),challengeid+1);
			
			if(IsStartOfRoute(challengeid+1))
			{
			OpenRouteOrder(challengeid+1);
			}
		}
		}
		// Writes game.sav, then GameSaver.Save stores the shared save data, including
		// RoutesFinnished.
		CheckCreateNewSaveFile();
		GameSaver.Save();
	}

	
	/// <summary>
	/// Counts the "Hints" children of the treasure node, or gives 0 when there is none.
	/// </summary>
	public static int Hints_HowMany()
	{
	if(overallinterface.treasurenode == null)
		{
		return 0;
		}
	
	System.Xml.XmlNodeList l = overallinterface.treasurenode.SelectNodes("Hints"); 
	return l.Count;
	}

	/// <summary>
	/// Runs the hint-spreading loop of Hints_HowManyFound on the first seven entries of mystates
	/// with four hints, and logs each step. With a step of 1.75 and all seven states at 2, hints
	/// land at 0, 2, 4 and 6, so the result is 4.
	/// </summary>
	public static void DroogZwemmen()
	{
	int counter = 0;
	int min = 1;
	int max = 7;
	int chunks = 4;
	
	int realmaxends = max;
	
	float steps = ((float)max/chunks);
	Debug.Log("STEP:" + steps);
	float ratecountdown = steps;

	max = 0;
	for(max = 0; max < realmaxends; max++)
		{
		int state = mystates[max];
		if(state > min)
			{
			ratecountdown = ratecountdown - 1;
			if(ratecountdown < 1f)
				{
				ratecountdown = ratecountdown + steps;
					Debug.Log("VALIDATED:" + max); 
					counter++;
					
							if(counter == chunks
							&& max < realmaxends-1)
							{
							counter = counter - 1;
							ratecountdown = 1f;
							}
				
				}
			}
		}
		Debug.Log("RESULT:" + counter);
	}
	
	/// <summary>
	/// Counts earned hints. min 1 counts played or finished challenges; "HintsOnlyOnSuccess" raises
	/// it to 2, so only finished ones count. "HintsOnlyAtEndOfRoute" gives one hint per route whose
	/// last challenge counts.
	/// </summary>
	public static int Hints_HowManyFound()
	{
		if(overallinterface.treasurenode == null)
		{
			return 0;
		}
		int counter = 0;
		int min = 1;
		string onlyonfinished = overallinterface.GetMyValueFromRootNode("HintsOnlyOnSuccess",overallinterface.treasurenode);
		string onlyfinishedroutes = overallinterface.GetMyValueFromRootNode("HintsOnlyAtEndOfRoute",overallinterface.treasurenode);
		if(onlyonfinished == "true")
		{
			min = 2;
		}
		
		if(onlyfinishedroutes == "true")
		{
		//hints for x completed routes...
		int counterchallenges = 0;
		foreach(System.Xml.XmlNode node1 in overallinterface.challengeroutes)
		{
			foreach(System.Xml.XmlNode node2 in node1.SelectSingleNode("Challenges"))
			{
				counterchallenges++;
			}
			// counterchallenges is cumulative, so minus one is the current route's last global
			// index. An empty route reads the previous route's last challenge.
			int playstate = ChallengeState(counterchallenges-1);
			if(playstate > min)
			{
			counter++;
			}
		}
		}
		else
		{
		int counterhints = CountChallenges(); // how many challenges
		int numberofhints = Hints_HowMany(); // how many hints
		int totalno = counterhints;

		// Hints are spread evenly over the challenges, one about every steps challenges. With 8
		// challenges and 4 hints, steps is 2 and hints land at 1, 3, 5 and 7. With zero hints,
		// float division gives infinity and no hint is ever counted.
		float steps = ((float)counterhints/numberofhints);
		float ratecountdown = steps;
		for(counterhints=0;counterhints<totalno;counterhints++)
		{
			int state = ChallengeState(counterhints);
			if(state > min)
			{
				ratecountdown = ratecountdown - 1;
				if(ratecountdown < 1f)
				{
					ratecountdown = ratecountdown + steps;
					counter++;
					// Reaching the full count before the last challenge is pulled back by one, and
					// the countdown is set to 1 so the next qualifying challenge earns it again.
					// The last hint stands only on the final challenge.
					if(counter == numberofhints
					&& counterhints < totalno-1)
					{
					counter = counter - 1;
					ratecountdown = 1f;
					}
				}
			}
		}
		}
		return counter;
	}
	
	
	/// <summary>
	/// Gives the index of the latest earned hint, found minus one, floored at 0.
	/// </summary>
	public static int Hints_FoundNewHintNr()
	{
		if(overallinterface.treasurenode == null)
		{
			return 0;
		}
		
		int hintsfound = Hints_HowManyFound() - 1;
		if(hintsfound < 0)
		{
			hintsfound = 0;
		}
		return hintsfound;
	}
	
	/// <summary>
	/// Loads the text of the latest earned hint and its image, preferring png and falling back to
	/// jpg. The image goes on the "treasureimage" child and the text is wrapped into
	/// "treasuretitletext". treasurenode must not be null here. Returns null when no image exists.
	/// </summary>
	public static Texture2D PrepareTreasureHint(GameObject _treasurepopup)
	{
		Texture2D imagehinttex = null;
		int counter = Hints_FoundNewHintNr();
			System.Xml.XmlNodeList l = overallinterface.treasurenode.SelectNodes("Hints"); 
			System.Xml.XmlNode img = l[counter];
			
			string trytextext = img.SelectSingleNode("HintText").InnerText;
			
			// Hint folders are numbered from 1, while the node list starts at 0.
			counter++;
			string imagehintlocation = Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir + "/Treasure/TreasureHints/TreasureHint" + counter;
			string imagelocation = imagehintlocation + "/TreasureHintImage.png";
			if(!System.IO.File.Exists(imagelocation))
			{
				imagelocation = imagelocation.Replace(".png",".jpg");
			}
			if(System.IO.File.Exists(imagelocation))
			{
				if(imagelocation.Contains(".png"))
				{
				// The texture format follows the file type. LoadImage resizes the 0x0 texture to
				// fit the image.
				imagehinttex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
				}
				else
				{
					imagehinttex = new Texture2D(0, 0, TextureFormat.RGB24, false);
				}
				
				byte [] localbytes = System.IO.File.ReadAllBytes(imagelocation);
				imagehinttex.LoadImage(localbytes);
				Helper.FindInChildren(_treasurepopup,"treasureimage").GetComponent<Renderer>().material.SetTexture("_MainTex",imagehinttex);
				localbytes = null;
			}
			
			
			
			TextMesh newtextmesh = Helper.FindInChildren(_treasurepopup,"treasuretitletext").GetComponent<TextMesh>(); //treasurestatustext
			wraptextmesh.TryWrap(newtextmesh.gameObject,trytextext,false);
			return imagehinttex;
	}

	
	/// <summary>
	/// Removes the first locallist.txt entry whose Id is uid. Its files are then deleted using
	/// "current_gamecode", not uid, so callers set that key first, as DeleteAllGames does. The list
	/// and the web view are refreshed afterwards.
	/// </summary>
	public static void DeleteDownloadGameToLocals(string uid)
	{
		GameSaveRetry = 0;
		string mylocallist = System.IO.File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
		var dict2 =  MiniJSON.Json.Deserialize(mylocallist) as System.Collections.Generic.List<System.Object>;
				for(int a=0;a<dict2.Count;a++)
				{
					System.Collections.IDictionary thisdict = dict2[a] as System.Collections.IDictionary;
					string idtoremove = (string)thisdict["Id"];
					if(idtoremove == uid)
					{
						dict2.RemoveAt(a);
						break;
					}
				}
				mylocallist = MiniJSON.Json.Serialize(dict2);
			System.IO.File.WriteAllText(Application.persistentDataPath + "/locallist.txt", mylocallist );

			// Files are kept while any DownloadAndDecompress object is still working on this game
			// code.
			bool safetodelete = true;
			foreach(DownloadAndDecompress mydecompress in GameObject.FindObjectsOfType<DownloadAndDecompress>())
			{
				if(mydecompress.immovablegameId == bufferme.GetString("current_gamecode"))
				{
				logger.LogText("Delete :" + bufferme.GetString("current_gamecode") + " while this game is downloading.",0);
				safetodelete = false;
				break;
				}
					
			}
			
			if(safetodelete)
			{
				
				if(System.IO.Directory.Exists(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + bufferme.GetString("current_gamecode")))
				{
				System.IO.Directory.Delete(Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + bufferme.GetString("current_gamecode"), true);
				}
				playerstats.DeleteUID();

				// Deletes every file of the trip except gamedetails.txt and the one map image
				// named below.
				string[] gamefiles = System.IO.Directory.GetFiles(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode"), "*.*", System.IO.SearchOption.AllDirectories);
				foreach(string gamefile in gamefiles)
				{
					if(gamefile == Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/gamedetails.txt")
					{
					continue;
					}
					if(gamefile == Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode") + "/map32.01699,34.74365.jpg")
					{
					continue;
					}
					if(System.IO.File.Exists(gamefile))
					{
						System.IO.File.Delete(gamefile);
					}
				}
				string[] gamedirs = System.IO.Directory.GetDirectories(Application.persistentDataPath + "/" + bufferme.GetString("current_gamecode"), "*.*", System.IO.SearchOption.AllDirectories);
				// Folders are removed in reverse of the listing order with a non-recursive delete,
				// after their files have been deleted.
				for(int a=gamedirs.Length-1;a>=0;a--)
				{
					string gamedir = gamedirs[a];
					if(System.IO.Directory.Exists(gamedir))
					{
						System.IO.Directory.Delete(gamedir);
					}
				}

				
			}
			gamelistwebview.MergeLocalDLHTML("any");

			if(gamelistwebview.webView != null)
			{
			
			gamelistwebview.webView.Reload();
			}
			overallinterface.LoadLocalGameList();//a file that never gets cleared and always returns to the top for you...
	
	}


	/// <summary>
	/// Creates an empty list file if needed, then puts the parsed trip first. Duplicates are not
	/// checked. Any exception is swallowed, leaving the file as it was.
	/// </summary>
	public static void AddNewJsonToLocals(string json)
	{
		
	if(!System.IO.File.Exists(Application.persistentDataPath + "/locallist.txt"))
	{
		string newmergeme = "[]";
		System.IO.File.WriteAllText(Application.persistentDataPath + "/locallist.txt", newmergeme );
	}
		try
		{

			string mylocallist = System.IO.File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
			var dict2 =  MiniJSON.Json.Deserialize(mylocallist) as System.Collections.Generic.List<System.Object>;
			System.Collections.IDictionary newjson = MiniJSON.Json.Deserialize(json) as System.Collections.IDictionary; 
			dict2.Insert(0,newjson);

			mylocallist = MiniJSON.Json.Serialize(dict2);
			System.IO.File.WriteAllText(Application.persistentDataPath + "/locallist.txt", mylocallist );
			
		}
		catch (System.Exception)
		{

		}
	}
	
	
	/// <summary>
	/// Looks uid up in overallinterface.basicjson and puts the matching entry first in
	/// locallist.txt. If there is no match, the file is rewritten unchanged. Any exception,
	/// including a missing list file, skips the web view refresh.
	/// </summary>
	public static void AddNewDownloadGameToLocals(string uid)
	{
		try
		{

				string mylocallist = System.IO.File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
				var dict2 =  MiniJSON.Json.Deserialize(mylocallist) as System.Collections.Generic.List<System.Object>;

				bool eatbug = false;
				for(int thisdownload = 0; thisdownload < overallinterface.basicjson.Count; thisdownload++)
					{
					System.Collections.IDictionary oldjson = (System.Collections.IDictionary)(overallinterface.basicjson[thisdownload]); //overwrite, add new to locallist.
					
					string myoldjson = (string)oldjson["Id"];
					if(myoldjson == uid)
					{
						dict2.Insert(0,oldjson);
						eatbug = true;
						break;
					}
				}
				
				mylocallist = MiniJSON.Json.Serialize(dict2);

			System.IO.File.WriteAllText(Application.persistentDataPath + "/locallist.txt", mylocallist );
		
			gamelistwebview.MergeLocalDLHTML("any");
			gamelistwebview.webView.Reload();
			overallinterface.LoadLocalGameList();//a file that never gets cleared and always returns to the top for you...
		}
		catch (System.Exception)
		{

		}
	}
	
	/// <summary>
	/// Count all local trips that are present on the drive.
	/// </summary>
	public static int CountLocalTrips()
	{
		// Counts top-level folders of persistentDataPath, leaving out the named cache and system
		// folders and the current game folder, and counts only names longer than 30 characters.
		int result = 0;
		string[] gamedirs = System.IO.Directory.GetDirectories(Application.persistentDataPath,"*", System.IO.SearchOption.TopDirectoryOnly);
		for(int i=0;i<gamedirs.Length;i++)
		{
			string dirname = System.IO.Path.GetFileName(gamedirs[i]);
			if(dirname != "cache" 
			&& dirname != "Cookies" 
			&& dirname != "brandfiles" 
			&& dirname != "cacheWelberexLarge" 
			&& dirname != "cacheWelberexPortraits" 
			&& dirname != "rewards" 
			&& dirname != "Unity" 
			&& dirname != overallinterface._CURRENTGAME 
			&& dirname != "HTTPCache"
			&& dirname.Length > 30)
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Gets the title of the game.
	/// </summary>
	/// <returns>The game title.</returns>
	/// <param name="tripid">Tripid.</param>
	public static string GetGameTitle(string tripid)
	{
		// Returns the placeholder "Game Title" when the list is empty or has no entry with this
		// Id. gameslist is a JSON array of objects with Id and Name.
		string lazytitle = "Game Title";
		if(overallinterface.gameslist == string.Empty)
		{
		return lazytitle;
		}
		var dict2 =  MiniJSON.Json.Deserialize(overallinterface.gameslist) as System.Collections.Generic.List<System.Object>;
		foreach(object o in dict2)
		{
			var dict3 = o as System.Collections.IDictionary;
			if((string)dict3["Id"] == tripid)
			{
				lazytitle = (string)dict3["Name"];
				break;
			}
		}
		return lazytitle;
	}

	/// <summary>
	/// Is the trip present locally? (and is it synced?)
	/// </summary>
	/// <returns><c>true</c>, if trip present locally was ised, <c>false</c> otherwise.</returns>
	/// <param name="tripid">Tripid.</param>

	public static bool IsTripPresentLocally(string tripid)
	{
		// A trip is local when the nested <id>/<id> folder exists. If locallist.txt lacks it, the
		// entry is added from basicjson.
		if(System.IO.Directory.Exists(Application.persistentDataPath + "/" + tripid + "/" + tripid))
		{
			//ALSO SYNC this.
			if(!IsTripInJson(tripid))
			{
			AddNewDownloadGameToLocals(tripid);
			}
		return true;
		}
		return false;
	}

	/// <summary>
	/// Is the savegame present?
	/// </summary>
	/// <returns><c>true</c>, if game is played, <c>false</c> otherwise.</returns>
	/// <param name="tripid">Tripid.</param>
	public static bool IsTripSavePresent(string tripid)
	{
	// A game.sav in the trip's folder means the trip has saved progress.
	if(System.IO.File.Exists(Application.persistentDataPath + "/" + tripid + "/game.sav"))
	{
	return true;
	}
	return false;
	}
	
	/// <summary>
	/// This trip already have a new row in the locals table??
	/// </summary>
	/// <returns><c>true</c>, if present <c>false</c> otherwise.</returns>
	/// <param name="tripId">Trip id.</param>
	public static bool IsTripInJson(string tripId)
	{
				// locallist.txt must exist, since ReadAllText throws for a missing file. Returns
				// whether any entry has this Id.
				string mylocallist = System.IO.File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
		var dict2 =  MiniJSON.Json.Deserialize(mylocallist) as System.Collections.Generic.List<System.Object>;
			bool foundit = false;
			for(int thisdownload = 0; thisdownload < dict2.Count; thisdownload++)
			{
			System.Collections.IDictionary oldjson = (System.Collections.IDictionary)(dict2[thisdownload]);
					
				string myoldjson = (string)oldjson["Id"];
				if(myoldjson == tripId)
				{
				foundit = true;
				break;
				}
			}
					
			return foundit;
	}

	/// <summary>
	/// Deletes all games.
	/// </summary>
	public static void DeleteAllGames()
	{
	string removedatalist = System.IO.File.ReadAllText(Application.persistentDataPath + "/locallist.txt");
	var removedictlist =  MiniJSON.Json.Deserialize(removedatalist) as System.Collections.Generic.List<System.Object>;
	bool foundlist = false;
	// The list is read once, so each original entry is visited even though each delete rewrites
	// the file. current_gamecode is set first, because the delete works from that key.
	for(int mygames = 0; mygames < removedictlist.Count; mygames++)
		{
			System.Collections.IDictionary mydict = (System.Collections.IDictionary)(removedictlist[mygames]);
			string foundid = (string)mydict["Id"];
			bufferme.SetString("current_gamecode",foundid);
			DeleteDownloadGameToLocals(foundid);
		}
	}
}
