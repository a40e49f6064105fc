// Stand-in for the NativeToolkit plug-in (native dialogs, gallery, Facebook bridge): the host answers dialogs, sign-in is made up locally.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using NativeToolKitPackage;

namespace NativeToolKitPackage
{
    public enum ImageType { JPG, PNG }
}

public class NativeToolkit : MonoBehaviour
{
    public static event Action<string> OnImageSaved;

    static string s_UserId, s_AccessToken;

    static NativeToolkit()
    {
        Host.ResetHooks += () =>
        {
            OnImageSaved = null;
            s_UserId = s_AccessToken = null;
        };
    }

    public static void ShowAlert(string title, string message, Action<bool> callback = null, string btnText = "OK")
    {
        Dialog(title, message, new[] { btnText }, callback);
    }

    public static void ShowConfirm(string title, string message, Action<bool> callback = null, string btnOkText = "Yes", string btnCancelText = "No")
    {
        Dialog(title, message, new[] { btnOkText, btnCancelText }, callback);
    }

    // The dialog is logged; the host picks the button (the first unless it says otherwise), answered in a later frame.
    static void Dialog(string title, string message, string[] buttons, Action<bool> callback)
    {
        Debug.Log("[NativeToolkit] " + title + ": " + message + " [" + string.Join("|", buttons) + "]");
        PluginHost.Dialogs.Add(title + ": " + message);
        int button = PluginHost.DialogAnswer != null ? PluginHost.DialogAnswer(title, message, buttons) : 0;
        if (callback != null) Host.RunOnMainThread(() => callback(button == 0));
    }

    // Writes the image into the gallery folder (a name is made up when none is given).
    public static void SaveImageData(byte[] bytes, string name)
    {
        ImageType type = bytes != null && bytes.Length > 3 && bytes[0] == 0x89 && bytes[1] == 'P' ? ImageType.PNG : ImageType.JPG;
        if (string.IsNullOrEmpty(name)) name = "Image_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
        string path = Path.Combine(PluginHost.GalleryFolder, name + (type == ImageType.PNG ? ".png" : ".jpg"));
        Directory.CreateDirectory(PluginHost.GalleryFolder);
        File.WriteAllBytes(path, bytes ?? new byte[0]);
        Host.RunOnMainThread(() => { if (OnImageSaved != null) OnImageSaved(path); });
    }

    /// <summary>
    /// In this stub, FacebookInit always succeeds without reaching Facebook; the plug-in first
    /// initialises the Facebook SDK.
    /// </summary>
    public static void FacebookInit(Action callback)
    {
        Facebook.Unity.FB.SetInitialized(true);
        if (callback != null) Host.RunOnMainThread(callback);
    }

    // The device's Facebook user (PluginHost.FacebookUserName) keeps one made-up id, taken from the name; each login hands out a new token, which the server stand-in accepts.
    public static void FacebookLogin(Action<Dictionary<string, object>> callback)
    {
        var result = new Dictionary<string, object>();
        if (PluginHost.FacebookUserCancels)
        {
            result["cancelled"] = "true";
        }
        else
        {
            byte[] hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(PluginHost.FacebookUserName));
            s_UserId = (100000000000000UL + BitConverter.ToUInt64(hash, 0) % 900000000000000UL).ToString();
            s_AccessToken = "EAA" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            Facebook.Unity.FB.SetLoggedIn(true);
            result["access_token"] = s_AccessToken;
            result["user_id"] = s_UserId;
            result["is_logged_in"] = true;
            result["opened"] = true;
        }
        if (callback != null) Host.RunOnMainThread(() => callback(result));
    }

    public static void FacebookLogout()
    {
        s_UserId = s_AccessToken = null;
        Facebook.Unity.FB.SetLoggedIn(false);
    }

    public static void FacebookPostToWall(string caption, string description, string message, string pictureUrl, string link, Action<Dictionary<string, object>> callback)
    {
        var result = new Dictionary<string, object>();
        if (s_UserId == null) result["error"] = "Not logged in";
        else if (PluginHost.FacebookUserCancels) result["cancelled"] = "true";
        else
        {
            PluginHost.FacebookPosts.Add(caption + " | " + description + " | " + message + " | " + pictureUrl + " | " + link);
            result["post_id"] = s_UserId + "_" + PluginHost.FacebookPosts.Count;
        }
        if (callback != null) Host.RunOnMainThread(() => callback(result));
    }

    /// <summary>
    /// In this stub, no share dialog opens and every argument except the callback is ignored; a
    /// logged-in user always gets a fresh request id.
    /// </summary>
    public static void FacebookShareWithFriends(string title, string message, bool frictionless, string data, Action<Dictionary<string, object>> callback)
    {
        var result = new Dictionary<string, object>();
        if (s_UserId == null) result["error"] = "Not logged in";
        else result["request"] = Guid.NewGuid().ToString("N");
        if (callback != null) Host.RunOnMainThread(() => callback(result));
    }

    public static void FacebookGetUserDetails(Action<Dictionary<string, object>> callback)
    {
        var result = new Dictionary<string, object>();
        if (s_UserId == null) result["error"] = "Not logged in";
        else
        {
            result["id"] = s_UserId;
            result["name"] = PluginHost.FacebookUserName;
        }
        if (callback != null) Host.RunOnMainThread(() => callback(result));
    }
}
