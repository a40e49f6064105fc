/*
 * On Awake, writes the hours part of the duration saved under TiGT_ as two digits. In
 * timer_fullscreen_challenge it reads the current challenge's key instead. For example, 3725
 * seconds shows "01".
 */
using UnityEngine;
using UnityEngine.UI;

public class timer_hour : MonoBehaviour {
	private Text timerdisplay;
	// Use this for initialization
	void Awake()
	{
		timerdisplay = gameObject.GetComponent<Text>();
		int actualtimer = bufferme.GetInt("TiGT_"+bufferme.GetString("current_gamecode"), 0);
		
		if(overallinterface.loadedLevelname() == "timer_fullscreen_challenge")
		{
		int chalnr = bufferme.GetInt("current_challengenr",0);
		actualtimer = bufferme.GetInt(chalnr+"TiGT_"+bufferme.GetString("current_gamecode"), 0);
		}

		int val = actualtimer;
		int hrs = val/3600;
		val -= (hrs*3600);
		int min = val/60;
		val -= (min*60);
		
		string hours = hrs.ToString("D2");
		
		timerdisplay.text = hours;
	}
}
