/*
 * Builds the route editor's list of challenge rows from values kept in bufferme. Awake locates the
 * template row and starting-point widgets, then runs OnEnable itself, and Unity calls OnEnable
 * again afterwards. Rows appear only once a starting point is stored: the template becomes row 0
 * and clones fill the rows up to current_challenge_amount, each showing either its saved challenge
 * info or a start button.
 */
using UnityEngine;

public class editor_route : MonoBehaviour {

	GameObject toclone;
	GameObject startingpoint;
	GameObject startinginfo;
	GameObject emptystarting;
	GameObject change;

	/// <summary>
	/// Holds up to 256 rows, indexed like the challenge keys.
	/// </summary>
	GameObject[] challenges = new GameObject[256]; 

	void Awake()
	{
		toclone = Helper.FindInChildren (this.gameObject, "toclone");
		startingpoint = Helper.FindInChildren (this.gameObject, "startingpoint");
		startinginfo = Helper.FindInChildren (this.gameObject, "startinginfo");
		emptystarting = Helper.FindInChildren (this.gameObject, "emptystarting");
		change = Helper.FindInChildren (this.gameObject, "change");

		// If the slot at index current_challenge_amount already has a latitude, the count grows by
		// one so a free slot follows the last filled one; amount 2 with latitude2 set becomes 3.
		if(bufferme.GetString("current_challenge_latitude" + bufferme.GetInt("current_challenge_amount", 0)) != string.Empty) {
			bufferme.SetInt ("current_challenge_amount", bufferme.GetInt("current_challenge_amount", 0)+1);
		}

		OnEnable ();
	}

	void OnEnable()
	{
		if(toclone != null) {
			toclone.SetActive (false); // make sure the toclone doesn't show

			if (bufferme.GetString ("current_startingpoint") != string.Empty) { // current_startingpoint has already been set
				startinginfo.SetActive (true);
				emptystarting.SetActive (false);
				change.SetActive (true);
			} else { // current_startingpoint hasn't been set, show default starting point
				startinginfo.SetActive (false);
				emptystarting.SetActive (true);
				change.SetActive (false);
			}

			if (bufferme.GetString ("current_startingpoint") != string.Empty) { // current_startingpoint has already been set
				// Runs amount+1 times, so amount 3 gives rows 0 to 3.
				for (int i = 0; i < bufferme.GetInt ("current_challenge_amount", 0) + 1; i++) {
					// Rows already named challengeN are kept, so the second OnEnable call does not
					// clone again.
					if(Helper.FindInChildren(this.gameObject, "challenge" + i) == null) {
						if(i == 0) {
							this.challenges[i] = toclone;
						} else {
							this.challenges[i] = Instantiate (toclone);
						}
						this.challenges[i].transform.SetParent (toclone.transform.parent);
						this.challenges[i].name = "challenge" + i;
						this.challenges[i].transform.localScale = Vector3.one;
						this.challenges[i].transform.localEulerAngles = Vector3.zero;
						
						// Stacks rows 0.25 units apart downward: row 2 sits at y 0.731.
						this.challenges[i].transform.localPosition = new Vector3 (0f, (1.231f - (0.25f * i)),0f);
						
						this.challenges[i].SetActive (true);
						
						if(bufferme.GetString("current_challenge_latitude" + i) != string.Empty) {
							GameObject test = Helper.FindInChildren(challenges[i], "startchallenge");
							test.SetActive(false);
							test = Helper.FindInChildren(challenges[i], "challengeinfo");
							test.SetActive(true);
							
							test = Helper.FindInChildren(challenges[i], "change");
							test.SetActive (true);
						} else {
							GameObject test = Helper.FindInChildren(challenges[i], "challengeinfo");
							test.SetActive(false);
							
							test = Helper.FindInChildren(challenges[i], "change");
							test.SetActive (false);
							
							test = Helper.FindInChildren(challenges[i], "startchallenge");
							test.SetActive(true);
						}
						
					}
					
					// Reactivates every row, including row 0, the template hidden at the top of
					// this method.
					this.challenges[i].SetActive(true);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
				
	}
}
