/*
 * Shows a platform-specific no-camera warning while camera permission is missing, checking about
 * every 1.2 seconds. Start finds the shared warning under "imagecanvastop" and its iOS and Android
 * children by name, hides them, and starts the polling loop. ShowWarning sets the visibility of
 * the shared panel and of the child that matches the platform. It also sets
 * DisableButtonswapUpdate for as long as the warning shows.
 */
using UnityEngine;
using System.Collections;

public class Taltano_CamWarning : MonoBehaviour
{
    private GameObject NoCameraShared;
    private GameObject NoCameraIos;
    private GameObject NoCameraAndroid;

    void Start()
    {
        var topCanvas = GameObject.Find("imagecanvastop");
        NoCameraShared = Helper.FindInChildren(topCanvas, "CanvasNoCameraWarning");
        NoCameraIos = Helper.FindInChildren(NoCameraShared, "NoCameraIos");
        NoCameraAndroid = Helper.FindInChildren(NoCameraShared, "NoCameraAndroid");

        ShowWarning(false);
        StartCoroutine(VerifyAuthorisation());
    }

    void ShowWarning(bool value)
    {
        StaticHelper.SetUiVisible(NoCameraShared.GetComponent<RectTransform>(), value);
        bool isIos = Application.platform == RuntimePlatform.IPhonePlayer;
        StaticHelper.SetUiVisible(NoCameraIos.GetComponent<RectTransform>(), value && isIos);
        StaticHelper.SetUiVisible(NoCameraAndroid.GetComponent<RectTransform>(), value && !isIos);

        StaticHelper.DisableButtonswapUpdate = value;
        NoCameraShared.SetActive(value);
    }

    IEnumerator VerifyAuthorisation()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            if (StaticHelper.HasCameraPermissions())
                ShowWarning(false);
            else
                ShowWarning(true);

            yield return new WaitForSeconds(1f);
        }
    }
}
