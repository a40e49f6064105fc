// The host's part for the plug-in stand-ins (answers of native dialogs and pickers, device state, camera frame, video, AR targets, beacons).
// Only tests and the start program use it; Host.Reset puts everything back to these defaults.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Vuforia;

public static class PluginHost
{
    static PluginHost()
    {
        Host.ResetHooks += Reset;
    }

    // NativeToolkit dialogs: every shown dialog as "title: message"; DialogAnswer(title, message, buttons)
    // gives the index of the button pressed (null: the first). ShowConfirm's callback gets true for button 0.
    public static readonly List<string> Dialogs = new List<string>();
    public static Func<string, string, string[], int> DialogAnswer;

    // Where NativeToolkit saves images (null: <persistentDataPath>/Gallery).
    static string s_GalleryFolder;
    public static string GalleryFolder
    {
        get { return s_GalleryFolder ?? Path.Combine(Application.persistentDataPath, "Gallery"); }
        set { s_GalleryFolder = value; }
    }

    // NativeToolkit's Facebook sign-in: whether the user cancels (the sign-in or a post), the name it reports, the posts made.
    public static bool FacebookUserCancels;
    public static string FacebookUserName = "Test User";
    public static readonly List<string> FacebookPosts = new List<string>();

    // UniWebView: every script a page was asked to run.
    public static readonly List<string> WebViewScripts = new List<string>();

    // A page in the view navigates to a uniwebview://path?key=value address: OnReceivedMessage is raised.
    public static void SendWebViewMessage(UniWebView view, string rawMessage)
    {
        view.ReceiveMessage(rawMessage);
    }

    // NatCam: the camera's current frame; call CameraFrameChanged after changing its pixels in place.
    static Texture2D s_CameraFrame;
    public static Texture2D CameraFrame
    {
        get { return s_CameraFrame; }
        set { s_CameraFrame = value; CameraFrameVersion++; }
    }
    internal static int CameraFrameVersion;
    public static void CameraFrameChanged() { CameraFrameVersion++; }

    // MediaPlayerCtrl: what a loaded video reports.
    public static int VideoDurationMs = 10000;
    public static int VideoWidth = 640;
    public static int VideoHeight = 360;

    // Vuforia: name a target, and report it found (DETECTED/TRACKED) or lost.
    public static void SetTrackableName(TrackableBehaviour target, string name)
    {
        target.TrackableName = name;
    }

    public static void SetTrackableStatus(TrackableBehaviour target, TrackableBehaviour.Status status)
    {
        target.OnTrackerUpdate(status);
    }

    public static void SetTrackableStatus(string trackableName, TrackableBehaviour.Status status)
    {
        foreach (TrackableBehaviour target in UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>())
            if (target.TrackableName == trackableName) target.OnTrackerUpdate(status);
    }

    // NativePicker: the user picks a date or cancels the picker that is showing; false when none is.
    public static bool PickDate(DateTime date)
    {
        return AnswerPicker(date);
    }

    public static bool CancelPicker()
    {
        return AnswerPicker(null);
    }

    static bool AnswerPicker(DateTime? date)
    {
        NativePicker picker = UnityEngine.Object.FindObjectOfType<NativePicker>();
        if (picker == null || !picker.IsShowing) return false;
        picker.Answer(date);
        return true;
    }

    // iBeaconReceiver: Bluetooth state, location availability (null: from Input.location) and the beacons in range.
    public static bool BluetoothEnabled = true;
    public static bool BluetoothSupported = true;
    public static int? GpsAvailability;

    public static void SetBeacons(params Beacon[] beacons)
    {
        iBeaconReceiver.RaiseRangeChanged(new List<Beacon>(beacons));
    }

    static void Reset()
    {
        Dialogs.Clear();
        DialogAnswer = null;
        s_GalleryFolder = null;
        FacebookUserCancels = false;
        FacebookUserName = "Test User";
        FacebookPosts.Clear();
        WebViewScripts.Clear();
        s_CameraFrame = null;
        CameraFrameVersion++;
        VideoDurationMs = 10000;
        VideoWidth = 640;
        VideoHeight = 360;
        BluetoothEnabled = true;
        BluetoothSupported = true;
        GpsAvailability = null;
    }
}
