/*
 * Runs a hold-to-record screen that switches among three child panels, each named after a
 * PanelState value. Pressing record starts a stopwatch, and Update fills the progress slider
 * toward a 15 second cap. Releasing the pointer or passing the cap ends the take. A take shorter
 * than 5 seconds plays a short animation that resets everything to the start panel; a longer one
 * moves to playback. The final check button then reports a result and dispatches the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.UI;

public class game_videoRecord : MonoBehaviour {

	void Awake () {
		// The canvas has to be found first, because the panelState setter searches it for the
		// panel objects.
		canvas = FindObjectOfType<Canvas>().gameObject;

		panelState = PanelState.InitPanel;
	}


	public Slider progressSlider;

	const float minTime = 5f;
	const float maxTime = 15f;

	GameObject canvas;

	PanelState panelState_impl;
	PanelState panelState
	{
		get
		{
			return panelState_impl;
		}
		set
		{
			// On the first set from Awake the backing field still holds InitPanel, so InitPanel is
			// turned off and then straight back on.
			Helper.FindInChildren(canvas, panelState_impl.ToString()).SetActive(false);
			Helper.FindInChildren(canvas, value.ToString()).SetActive(true);
			panelState_impl = value;
			if (value == PanelState.RecordingPanel)
			{

				stopWatch.Start();
			}
		}
	}

	enum PanelState
	{
		InitPanel,
		PlayBackPanel,
		RecordingPanel
	}

	Stopwatch stopWatch = new Stopwatch();

	void Update () {

		if (blockingAnimation)
		{
			return;
		}

		if (panelState == PanelState.RecordingPanel)
		{
			// Ticks wrap every 60 seconds and are converted to seconds; for example, 75,000,000
			// ticks gives 7.5 s, which sets the slider to 0.5.
			float time = stopWatch.Elapsed.Ticks % 600000000 / 10000000F;
			progressSlider.value = time / maxTime;
			if (time > maxTime)
			{
				OnThumbReleasedInRecordMode();
			}

			if (!Input.GetMouseButton(0))
			{
				OnThumbReleasedInRecordMode();
			}
		}
	}

	public void OnRecordButtonPressed()
	{
		panelState = PanelState.RecordingPanel;
	}

	bool blockingAnimation;
	public GameObject minMessage;

	void OnThumbReleasedInRecordMode()
	{

		// Seconds is the whole-second part of the elapsed time, so 4.9 s counts as 4 and is too
		// short.
		if(stopWatch.Elapsed.Seconds < minTime){
		StartCoroutine(ReleasedTooEarlyRoutine());
		return;
		}

		panelState = PanelState.PlayBackPanel;
	}

	public void OnFinalCheckButtonPressed()
	{
		rewardScriptData dataToDisplay = new rewardScriptData(true, false);
		rewardScript.dataToDisplay=dataToDisplay;
		rewardScript.SceneDispatcher(false);
	}

	IEnumerator ReleasedTooEarlyRoutine()
	{
		blockingAnimation = true;

		stopWatch.Stop();
		stopWatch.Reset();

		yield return new WaitForSeconds(0.2f);

		minMessage.SetActive(true);

		yield return new WaitForSeconds(0.2f);
		// The slider steps down by 0.01 each frame until it drops below -0.1, so a value of 0.3
		// takes about 40 frames.
		for (float timeUI = progressSlider.value ; timeUI > -0.1f; timeUI -= 0.01f)
		{
			progressSlider.value = timeUI;
			yield return new WaitForEndOfFrame();
		}

		minMessage.SetActive(false);
		panelState = PanelState.InitPanel;

		blockingAnimation = false;
	}

}
