/*
 * Back button that returns to the previous scene. It pins its vertical position, hides itself on
 * the start scene, and handles the Android back key. After one press it stops updating, which
 * blocks a second return.
 */
using System;
using UnityEngine;

public class button_overallinterface_back : buttonswap
{
	private float starty;

	/// <summary>
	/// Set on the first press; from then on Update exits at once and further presses stop after the
	/// base call.
	/// </summary>
	private bool backbuttonactivated;

	public bool removemewhenpressed;

	private void Awake()
	{
		this._Awake();
		this.starty = base.gameObject.transform.localPosition.y;
		this.overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}

	private void Update()
	{
		if (this.backbuttonactivated)
		{
			return;
		}
		this._Update();
		Vector3 localPosition = base.gameObject.transform.localPosition;
		// The view camera is looked up only while none has been found yet.
		if (this.m_ViewCamera == null)
		{
			this.ButtonCamera();
		}
		localPosition.y = this.starty;
		base.gameObject.transform.localPosition = localPosition;
		// The Android back key takes the same path as a press but does not set
		// backbuttonactivated, so it can fire again on later frames.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			if (Input.location.status == LocationServiceStatus.Initializing || Input.location.status == LocationServiceStatus.Running)
			{
				Input.location.Stop();
			}
			GameObject gameObject = GameObject.Find("permanent_editor_bottombar");
			if (gameObject != null)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
			this.overall.OpenLastScene();
		}
		if (base.gameObject.name == "back_button")
		{
			if (overallinterface.loadedLevelname() == "startscene")
			{
				// A zero scale hides the button on the start scene without deactivating it, so
				// Update keeps running.
				base.gameObject.transform.localScale = Vector3.zero;
			}
			else
			{
				base.gameObject.transform.localScale = Vector3.one;
			}
		}
	}

	public override void ButtonPressed()
	{
		// Leaving game_loader through the back button drops the flag that marks coming from game
		// details.
		if (overallinterface.loadedLevelname() == "game_loader" && base.gameObject.name == "back_button")
		{
			bufferme.DeleteKey("comingfromgamedetails");
		}
		logger.LogTextWithTime("Game Loader button pressed", 0);
		if (overallinterface.loadedLevelname() == "game_loader")
		{
			GlobalAnalytics.LogEvent("GameDetails_Exit", string.Empty, null);
		}
		// The base press runs before the guard, so its effects still happen on repeat presses.
		base.ButtonPressed();
		if (this.backbuttonactivated)
		{
			return;
		}
		if (Input.location.status == LocationServiceStatus.Initializing || Input.location.status == LocationServiceStatus.Running)
		{
			Input.location.Stop();
		}
		GameObject gameObject = GameObject.Find("permanent_editor_bottombar");
		if (gameObject != null)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		// The flag is set before OpenLastScene so a second press in the same scene does not return
		// twice.
		this.backbuttonactivated = true;
		this.overall.OpenLastScene();
		if (this.removemewhenpressed)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
