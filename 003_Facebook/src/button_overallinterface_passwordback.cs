/*
 * Back button for the password screens. Before returning to the previous scene it removes the
 * password edit fields, stops location tracking and destroys the editor bottom bar. A tap, the
 * Android back key and ForcedPressTest all lead to Pressed_result.
 */
using System;
using UnityEngine;

public class button_overallinterface_passwordback : buttonswap
{
	/// <summary>
	/// The starting local y, pinned every frame so the button keeps its vertical place.
	/// </summary>
	private float starty;

	private void Awake()
	{
		this._Awake();
		this.starty = base.gameObject.transform.localPosition.y;
		this.overall = overallinterface.GetOver().GetComponent<overallinterface>();
	}

	private void Update()
	{
		this._Update();
		Vector3 localPosition = base.gameObject.transform.localPosition;
		localPosition.y = this.starty;
		base.gameObject.transform.localPosition = localPosition;
		// The Android back key runs the full exit on each frame it is released, since no flag
		// stops a repeat.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			this.Pressed_result();
		}
		if (base.gameObject.name == "back_button")
		{
			if (overallinterface.loadedLevelname() == "startscene")
			{
				base.gameObject.transform.localScale = Vector3.zero;
			}
			else
			{
				base.gameObject.transform.localScale = Vector3.one;
			}
		}
	}

	public void ForcedPressTest()
	{
		this.Pressed_result();
	}

	/// <summary>
	/// The editfield children under game_password4 and game_password6 are destroyed if present, so
	/// they do not linger after leaving the scene.
	/// </summary>
	private void Pressed_result()
	{
		GameObject gameObject = GameObject.Find("game_password4");
		if (gameObject)
		{
			gameObject = Helper.FindInChildren(gameObject, "editfield");
			if (gameObject)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		gameObject = GameObject.Find("game_password6");
		if (gameObject)
		{
			gameObject = Helper.FindInChildren(gameObject, "editfield");
			if (gameObject)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
		}
		if (Input.location.status == LocationServiceStatus.Initializing || Input.location.status == LocationServiceStatus.Running)
		{
			Input.location.Stop();
		}
		GameObject gameObject2 = GameObject.Find("permanent_editor_bottombar");
		if (gameObject2 != null)
		{
			UnityEngine.Object.Destroy(gameObject2);
		}
		this.overall.OpenLastScene();
	}

	public override void ButtonPressed()
	{
		base.ButtonPressed();
		this.Pressed_result();
	}
}
