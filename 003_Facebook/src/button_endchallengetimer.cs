/*
 * Button that, on its first press, gives rewardScript a new rewardScriptData(false, false) and
 * calls SceneDispatcher(false). The backbuttonactivated latch then stops further updates and
 * ignores repeat presses.
 */
using UnityEngine;

public class button_endchallengetimer : buttonswap
{

	bool backbuttonactivated = false;

	// Use this for initialization
	void Awake()
	{
		 _Awake();
		overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (backbuttonactivated) return;

		if (m_ViewCamera == null)
		{
			ButtonCamera();
		}

		_Update();
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		if (backbuttonactivated) return;
		backbuttonactivated = true;
		
		rewardScriptData begineddata = new rewardScriptData(false, false);
		rewardScript.dataToDisplay = begineddata;
		rewardScript.SceneDispatcher(false);
	}
}
