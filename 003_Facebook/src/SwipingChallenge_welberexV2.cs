using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;


public class SwipingChallenge_welberexV2 : MonoBehaviour {
	
	public Image background;
	public GameObject stackablePanelHorizontal;
	public GameObject stackablePanelVertical;
	public Transform GamePanelHorizontal;
	public Transform GamePanelVertical;

	public GameObject VerticalGame;
	public GameObject HorizontalGame;
	
	Texture2D[] textures;
	int ValidImage;
	GameObject[] stackelement;
	public GameObject Hint;
	Camera defaultcamera;

	public GameObject greenborder, redborder;
	overallinterface overall;
	public GameObject VerticalHelper, HorizontalHelper;

	public bool Vertical;
	int cuts = 3;
	bool touched = false;
	bool started = false;
	bool wellMixed;
	
	void Start () {
		StartCoroutine (CheckTouch ());
		HorizontalHelper.SetActive (false);
		VerticalHelper.SetActive (false);
		LoadDesign ();
	}

	void Update () {
		if (CheckWin () && wellMixed) {
			Debug.Log ("WON");
			started = false;
			OnWin ();
		}
	}

	IEnumerator CheckTouch()
	{
		while(!touched)
		{
			yield return new WaitForSeconds(0.5f);
			foreach(GameObject element in stackelement)
			{
				if(element.GetComponent<scrollcontrollerV2>().touched)
				{
					touched = true;
					VerticalHelper.SetActive (false);
					HorizontalHelper.SetActive (false);
				}
			}
		}
	}
	
	bool CheckWin () {
		if (started) {
			bool win = true;
			GameObject[] swipingelements = GameObject.FindGameObjectsWithTag("SwipingElement");
			foreach (GameObject element in swipingelements) {
				if (Convert.ToInt32 (element.GetComponent<scrollcontrollerV2> ().currentImage.name) != ValidImage) {
					win = false;
				}
			}
			return win;
		}
		return false;
	}
	
	void OnDestroy()
	{
		defaultcamera.enabled = true;
	}
	
	void LoadDesign () {
		LoadXmlValues ();

		var scrollheight = 0;
		var scrollwidth = 0;
		if(!Vertical)
		{

			VerticalGame.SetActive(false);
			scrollheight = (int)GameObject.Find ("GamePanelHorizontal").GetComponent<RectTransform>().rect.height / cuts;

		}
		else{
			HorizontalGame.SetActive(false);
			scrollwidth = (int)GameObject.Find ("GamePanelVertical").GetComponent<RectTransform>().rect.width / cuts;
		}

		StaticHelper.LoadThemeImageInObject("ChallengeBackground", background);

		stackelement = new GameObject[cuts];
		for(int i=0; i<cuts; i++)
		{
			GameObject stackthing = null;
			if (!Vertical) {
				stackthing = Instantiate (stackablePanelHorizontal);
				stackthing.transform.SetParent (GamePanelHorizontal);
			} else {
				stackthing = Instantiate (stackablePanelVertical);
				stackthing.transform.SetParent (GamePanelVertical);
			}
			stackthing.transform.localScale = Vector3.one;
			stackthing.GetComponent<scrollcontrollerV2>().CalculateImageDistance();

            int howMany = 5 - textures.Length;
            for(int o = 0; o < howMany; o++)
            {
                stackthing.GetComponent<scrollcontrollerV2>().images[(4-o)].SetActive(false);
            }
            if(textures.Length != 5)
            {
                stackthing.GetComponent<scrollcontrollerV2>().images = stackthing.GetComponent<scrollcontrollerV2>().images.Take(textures.Length).ToArray();
            }

            stackthing.transform.localPosition = new Vector3(stackthing.transform.localPosition.x, stackthing.transform.localPosition.y, 0f);
			stackelement[i]= stackthing;

			int index =0;
			foreach (Image img in stackthing.transform.GetComponentsInChildren<Image>()) {
				
				if(img.gameObject.name.Contains ("Image") && !img.gameObject.name.Contains("ImagePanel")){
					try
					{
					img.sprite = Sprite.Create(textures[ index], new Rect (0f, 0f, (float) textures[ index].width, (float) textures[ index].height), Vector2.zero);
					if (index == ValidImage && i == 0) {
						Helper.FindInChildren(Hint, "Hint").GetComponent<Image>().sprite = Sprite.Create(textures[ index], new Rect (0f, 0f, (float) textures[ index].width, (float) textures[ index].height), Vector2.zero);;
						Hint.GetComponent<showAndHide>().timer = 0;
						Hint.SetActive(true);
						StartCoroutine(showHelper());
					}
					if (!Vertical) {
						img.transform.localPosition += new Vector3 (0, scrollheight*i);
					} else {
						img.transform.localPosition -= new Vector3 (scrollwidth*i, 0);
					}
					img.transform.parent.gameObject.name = index.ToString ();
					index++;
						}
							catch(Exception e)
							{
								Debug.Log(img.name + "   " + index + "    " + e.Message);
							}
				}
			}

		}
			

		var challengeResult = trip_portal.ChallengeLoadAnswer (bufferme.GetInt ("current_challengenr", 0));
		if (!string.IsNullOrEmpty (challengeResult) && challengeResult != "-1") {
			bool correct = challengeResult == "swiping_correct";
			StaticHelper.ChallengeEnd_Reward_TripSave_Score (correct, true);
			StartCoroutine (FinnishRoutine (correct));
		}
		else {
				while (!wellMixed) {
					foreach (GameObject stackelem in stackelement) {
						for (int i = 0; i < textures.Length * 2; ++i) {
							var rand1 = UnityEngine.Random.Range (0, textures.Length);
							var rand2 = UnityEngine.Random.Range (0, textures.Length);
							Vector2 x = stackelem.GetComponent<scrollcontrollerV2> ().images [rand1].GetComponent<RectTransform> ().anchoredPosition;
							stackelem.GetComponent<scrollcontrollerV2> ().images [rand1].GetComponent<RectTransform> ().anchoredPosition = stackelem.GetComponent<scrollcontrollerV2> ().images [rand2].GetComponent<RectTransform> ().anchoredPosition;
							stackelem.GetComponent<scrollcontrollerV2> ().images [rand2].GetComponent<RectTransform> ().anchoredPosition = x;
						}
					}

					if (!CheckWin ()) {
						wellMixed = true;
					}
				}
		}
		started = true;
	}

	IEnumerator FinnishRoutine (bool won) {
		Hint.GetComponent<showAndHide>().timer = 0;
		Hint.SetActive(true);
		if (won) {
			greenborder.SetActive (true);
		} else {
			redborder.SetActive (true);
		}
		yield return new WaitForSeconds(2f);
		rewardScript.SceneDispatcher(false);
	}

	void LoadXmlValues () {
		overall = overallinterface.GetOver().GetComponent<overallinterface>();

		defaultcamera = Helper.FindInChildren(overallinterface.GetOver(),"Main Camera").GetComponent<Camera>();
		defaultcamera.enabled = false;

		System.Xml.XmlNodeList images = null;
		if (overallinterface.challenge == null) {
			overallinterface.FillInChallengeNodeFromChallengeNr (-1);
		}
		try {
			images = overallinterface.challenge.SelectNodes("SwipingChallengeItems/swipingImage");
		} catch {
		}
		textures = new Texture2D[images.Count];
		int i = 0;
		foreach(System.Xml.XmlNode xx in images) {
			string str = (Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/Resources/" + xx.InnerXml);
			#if UNITY_ANDROID && !UNITY_EDITOR
			str = overallinterface.MakeSureExistingDirectoryMatchesPath(str);
			#endif
			Texture2D tx = StaticHelper.LoadTexture(str);
			textures[i] = tx;
			i++;
		}
		ValidImage = UnityEngine.Random.Range(0, images.Count);

		var level = overallinterface.challenge.Attributes.GetNamedItem_Value("Difficulty", "Easy");
		var vertical = overallinterface.challenge.SelectSingleNode_InnterText ("Vertical", "false");
		Vertical = vertical == "false";
		switch (level) {
		case "Kids":
			cuts = 2;
			break;
		case "Easy":
			cuts = 3;
			break;
		case "Medium":
			cuts = 4;
			break;
		case "Hard":
			cuts = 5;
			break;
		case "Extreme":
			cuts = 6;
			break;
		default:
			cuts = 3;
			break;
		}

	}
	
	public void OnWin()
	{
		StaticHelper.ChallengeEnd_Reward_TripSave_Score(true, true);
		trip_portal.ChallengeSetAnswer (bufferme.GetInt ("current_challengenr", 0), ("swiping_correct"));
		playerstats.Game_EndOfChallengeStat (true, string.Empty, false, 0);
		StartCoroutine (FinnishRoutine (true));
	}
	
	public void OnCancelButtonPressed()
	{
		playerstats.Game_EndOfChallengeStat (false, string.Empty, false, 0);
		StaticHelper.ChallengeEnd_Reward_TripSave_Score (false, true);

		trip_portal.ChallengeSetAnswer (bufferme.GetInt ("current_challengenr", 0), ("swiping_fail"));
		rewardScript.SceneDispatcher(false);
	}
	
	public void OnHintbuttonPressed()
	{
		Hint.GetComponent<showAndHide>().timer = 0;
		Hint.SetActive(true);
	}
	
	public void OnBack()
	{
		if (overallinterface.NoChallengeMap)
		{
			overallinterface.continue_skip_intro = false;
			overall.OpenLastScenesUntil("game_intro", "", "", "", "", "");
		}
		else
		{
			overall.OpenLastScenesUntil("game_challengemap", "game_gps_globalmap", "game_intro", "", "", "");
		}
	}
	
	public void HideHint()
	{
		Hint.SetActive(false);
	}
	
	IEnumerator showHelper()
	{
		while(Hint.activeInHierarchy)
		{
			yield return new WaitForSeconds (0.1f);
		}
		if(!Vertical)
		{HorizontalHelper.SetActive(true);
		}else
		{VerticalHelper.SetActive(true);
		}
	}


}
