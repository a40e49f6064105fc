using UnityEngine;
using UnityEngine.UI;

public class Boxing_TapsPerSecondCounter : MonoBehaviour 
{
	private float startTime;
	private float endTime;
	private int taps;
	private float tapFrequency;
	
	public Text TPSText;
	
	void Start ()
	{
		startTime = Time.time;
		InvokeRepeating("CalculateTapFrequency", 0.5f, 0.5f);
	}
	
	void Update ()
	{
		TPSText.text = tapFrequency + "";
	}
	
	/**
	 * This method adds one tap to the current amount of taps
	 */
	public void AddOneTap() {
		taps++;
	}
	
	/**
	 * This method is called every 0.5 sec
	 * The taps frequency is calculated and the start time is orverwritten with the current time and the taps are set on 0
	 */
	private void CalculateTapFrequency ()
	{
		endTime = Time.time;
		tapFrequency = taps / (endTime - startTime);
		startTime = endTime;
		taps = 0;
	}
	
	/**
	 * @return The amount of taps/second
	 */
	public float GetTapFrequency() {
		return tapFrequency;
	}
}
