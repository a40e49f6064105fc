/*
 * Every frame, turns the tap rate from Boxing_TapsPerSecondCounter into a combo level from 1 to 5
 * and shows it in boostText. The old level is saved before the new one is computed, so the combo
 * animation object restarts only when the level rises. Other code reads the level through
 * GetCurrentComboMultiplier.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boxing_ComboMeterController : MonoBehaviour {
	
	public Boxing_TapsPerSecondCounter TPS;
	
	public GameObject comboAnimation;
	public Text boostText;
	
	private int previousComboLevel = 0;
	public int currentComboLevel = 1;
	
	// Update is called once per frame
	void Update () {
		float userTapsPerSecond = TPS.GetTapFrequency();
		
		// Must be copied before CalculateCombo overwrites currentComboLevel, or
		// ComboLevelIsIncreasing could never see a change.
		previousComboLevel = currentComboLevel;
		currentComboLevel = CalculateCombo(userTapsPerSecond);
		
		SetCombo(currentComboLevel);
	}
	
	public void SetCombo(int comboLevel)  {
		DisableAllSprites ();
		ShowComboAnimationIfNeeded ();
		
		boostText.text = comboLevel.ToString();
	}	
	
	private void ShowComboAnimationIfNeeded(){
		
		if (ComboLevelIsIncreasing ()) {
			ToggleComboMultiplierParticleSystem();
		}
	}
	
	private bool ComboLevelIsIncreasing(){
		return previousComboLevel < currentComboLevel;
		
	}
	
	/// <summary>
	/// Thresholds are inclusive lower bounds in taps per second: 12 gives 3, 4.9 gives 1, and
	/// anything from 20 up gives 5.
	/// </summary>
	private int CalculateCombo (float tapFrequency)
	{
		if (tapFrequency >= 20) {
			return 5;
		}
		else if (tapFrequency >= 15) {
			return 4;
		}
		else if (tapFrequency >= 10) {
			return 3;
		}
		else if (tapFrequency >= 5) {
			return 2;
		}
		else {
			return 1;
		}
	}
	
	
	private void DisableAllSprites()
	{
	}
	
	public int GetCurrentComboMultiplier()
	{
		return currentComboLevel;
	}
	
	/// <summary>
	/// Turning the object off and straight back on runs its disable and enable handling again,
	/// restarting the effect even if it was still active.
	/// </summary>
	private void ToggleComboMultiplierParticleSystem()
	{
		comboAnimation.SetActive (false);
		comboAnimation.SetActive (true);
	}
}
