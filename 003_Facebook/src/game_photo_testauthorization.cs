/*
 * Only in the scene "augreal_scene1", polls camera permission and switches between a
 * platform-specific no-camera warning and the camera content. VerifyAuthorisation loops forever,
 * calls ShowWarning and toggles mymodel and the shared game_photo.cameraverified flag. One pass
 * takes about 2.2 s when permission is granted and 1.2 s when it is not. The first time the
 * warning is hidden, the "fullinterface" object is hidden once and validatethisobject is
 * activated.
 */
using BestHTTP;
using System.Collections;
using UnityEngine;

public class game_photo_testauthorization : MonoBehaviour
{
	public GameObject validatethisobject;
	public GameObject mymodel;
	public GameObject spinner;

	private GameObject NoCameraShared;
	private GameObject NoCameraIos;
	private GameObject NoCameraAndroid;

	private WebCamDevice[] devices;
	private string[] deviceNames;
	private int currentCamera;

	/// <summary>
	/// The "fullinterface" child of the overall interface; set to null after it is hidden, so it is
	/// hidden only once.
	/// </summary>
	private GameObject check;

	void Awake()
	{
		if (overallinterface.loadedLevelname() != "augreal_scene1")
		{
			return;
		}

		check = overallinterface.GetOver();
		check = Helper.FindInChildren(check, "fullinterface");

		// Starts unverified until the first poll succeeds.
		game_photo.cameraverified = false;
		GameObject CanvasMain = GameObject.Find("Canvas");

		NoCameraShared = Helper.FindInChildren(CanvasMain, "CanvasNoCameraWarning");
		NoCameraIos = Helper.FindInChildren(NoCameraShared, "NoCameraIos");
		NoCameraAndroid = Helper.FindInChildren(NoCameraShared, "NoCameraAndroid");
	}

	void Start()
	{
		if (overallinterface.loadedLevelname() != "augreal_scene1")
		{
			return;
		}

		// disable all warnings
		StaticHelper.SetUiVisible(NoCameraShared.GetComponent<RectTransform>(), false);
		StaticHelper.SetUiVisible(NoCameraIos.GetComponent<RectTransform>(), false);
		StaticHelper.SetUiVisible(NoCameraAndroid.GetComponent<RectTransform>(), false);

		StartCoroutine(VerifyAuthorisation());
	}

	private void ShowWarning(bool value)
	{
		if (overallinterface.loadedLevelname() != "augreal_scene1")
		{
			return;
		}

		spinner.SetActive(false);
		if (value) {
			// Non-iOS platforms get the Android warning text.
			bool isIos = Application.platform == RuntimePlatform.IPhonePlayer;
			StaticHelper.SetUiVisible(NoCameraShared.GetComponent<RectTransform>(), value);
			StaticHelper.SetUiVisible(NoCameraAndroid.GetComponent<RectTransform>(), !isIos);
			StaticHelper.SetUiVisible(NoCameraIos.GetComponent<RectTransform>(), isIos);
		}
		else
		{
			StaticHelper.SetUiVisible(NoCameraShared.GetComponent<RectTransform>(), value);
			StaticHelper.SetUiVisible(NoCameraIos.GetComponent<RectTransform>(), value);
			StaticHelper.SetUiVisible(NoCameraAndroid.GetComponent<RectTransform>(), value);
		}
		// Button swapping stays disabled for as long as the warning is visible.
		StaticHelper.DisableButtonswapUpdate = value;
		if (value)
		{
			NoCameraShared.SetActive(value);
		}
		else
		{
			NoCameraShared.SetActive(value);
			if (check != null)
			{
				check.SetActive(false);
				check = null;
			}
			validatethisobject.SetActive(true);
		}
	}

	IEnumerator VerifyAuthorisation()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
			if (StaticHelper.HasCameraPermissions())
			{
				ShowWarning(false);
				game_photo.cameraverified = true;
				// The model appears a second after permission is confirmed.
				yield return new WaitForSeconds(1.0f);
				mymodel.SetActive(true);
			}
			else
			{
				ShowWarning(true);
				game_photo.cameraverified = false;
				mymodel.SetActive(false);
			}
			yield return new WaitForSeconds(1.0f);
		}
	}
}
