using UnityEngine;

public class rewardredeem : MonoBehaviour {
	
	// Use this for initialization
	void Awake () {
		rewardScript.CameFromHTML = true;
		rewardScript.CameFromIntro = true;
		StaticHelper.RequestRedeemEOGScreen = true;
		countscore.CreateScoreCounter ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void BackButton(){
		overallinterface over = overallinterface.GetOver ().GetComponent<overallinterface> ();
		over.OpenLastScene();
	}
}
