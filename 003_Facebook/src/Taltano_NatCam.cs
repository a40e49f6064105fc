/*
 * Starts a camera preview on top of NatCamBehaviour. With two or more devices it faces front for
 * the "profilepicture" level and rear otherwise, and with fewer than two it hides the switch
 * button's parent. It then runs the base start, optionally enables barcode detection, and fades
 * the preview in. StartCall runs from Awake when callstart is true and from the Start override
 * when it is false. OnDestroy pauses the camera, and OnDisable switches to camera 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NatCamU.Core;
using NatCamU.Extended;
using UnityEngine.UI;

public class Taltano_NatCam : NatCamBehaviour
{

    public static string BarCodeValue = string.Empty;

    [Header("Linked objects")]
    public Button switchCamButton;
    public Button flashButton;
    public Button barcodeButton;
    public Image checkIco;
    public Image flashIco;
    public bool RecalcRatio = false;

    [Header("Scanner")]
    public bool barcode_test = false;
    public static bool StartBarCodeScan = false;

    public bool callstart = true;

    void Update()
    {
    }

    IEnumerator FadeInPreview()
    {
        // Alpha rises by 3 times deltaTime per frame, so from 0 it reaches 1 after about a third
        // of a second at any frame rate. The colour is forced to white.
        var al = preview.color.a;
        while (al < 1)
        {
            yield return null;
            al += 0.1f*Time.deltaTime*30;
            preview.color = new Color(1, 1, 1, al);
        }
    }

    void Awake()
    {
        // If a game_photo exists with SkipAwake false, Awake returns here. With callstart true the
        // Start override then does nothing, so this object does not start the camera.
        var pictest = FindObjectOfType<game_photo>();

        if (pictest != null)
        {
            if (!pictest.SkipAwake)
                return;
        }

        StartBarCodeScan = false;
        if(callstart)
            StartCall();
    }

    void StartCall()
    {
        // Determine device orientation for starting camera
        WebCamDevice[] devices =  WebCamTexture.devices;

        if (devices.Length >= 2)
        {
            switch (overallinterface.lastloadedlevelname)
            {
                case "profilepicture":
                    facing = Facing.Front;
                    break;
                default:
                    facing = Facing.Rear;
                    break;
            }

        }

        if (devices.Length < 2 && switchCamButton != null)
        {
            switchCamButton.gameObject.transform.parent.gameObject.SetActive(false);
        }

        // Called explicitly because the Start override does not call the base.
        base.Start();

        BarCodeValue = string.Empty;

        if (barcode_test) 
        {
            // Registers OnDetectBarcode for every barcode format.
            NatCam.DetectBarcode(OnDetectBarcode, BarcodeFormat.ALL, false);
        }

        StartCoroutine("FadeInPreview");
    }

    public override void Start()
    {
        if(!callstart)
            StartCall();
    }

    public static void StartBarCodeCapture()
    {
        StartBarCodeScan = true;
    }

    public void CapturePhoto()
    {
    }

    void OnCapturedPhoto(Texture2D photo)
    {
    }

    public void OnDetectBarcode(Barcode code)
    {
    }
    
    void OnDestroy()
    {
        NatCam.Pause();
    }

    void OnDisable()
    {
        SwitchCamera(0);
    }

    public bool CanISwap()
    {
        WebCamDevice[] devices = WebCamTexture.devices;

        if (devices.Length > 1)
            return true;
        return false;
    }

    public void SwitchCamera()
    {
        // When the native Unity camera is in use, the swap goes through game_photo instead of the
        // base class.
        if (game_photo.nativeunitycamera)
        {
            var photoobj = FindObjectOfType<game_photo>();
            photoobj.SwapCamera();
        }
        else
            SwitchCamera(-1);
    }

    public void ToggleFlashMode()
    {
    }

    // Captured image cleared, back to the camera preview
    void OnCheckedPhoto()
    {
        checkIco.gameObject.SetActive(false);
        preview.texture = NatCam.Preview;
        switchCamButton.gameObject.SetActive(true);
        flashButton.gameObject.SetActive(true);
    }

    void SetFlashIcon()
    {
    }

    void DisableBarcodeButton()
    {
        barcodeButton.interactable = false;
        barcodeButton.onClick.RemoveAllListeners();
    }
}
