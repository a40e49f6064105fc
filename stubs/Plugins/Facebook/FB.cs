// Stand-in for the Facebook SDK for Unity (Facebook.Unity): no Facebook service is reached; calls answer as on a device without one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
        string TargetUrl { get; }
        string Ref { get; }
        IDictionary<string, object> Extras { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }

    internal sealed class Result : IAppLinkResult, IAccessTokenRefreshResult, IPayResult
    {
        public Result(string error, long errorCode = 0)
        {
            Error = error;
            ErrorCode = errorCode;
            var dict = new Dictionary<string, object>();
            if (error != null) dict["error"] = error;
            ResultDictionary = dict;
            RawResult = MiniJSON.Json.Serialize(dict);
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        /// <summary>
        /// Cancelled is always false here, whereas the SDK's results report a dialog the user
        /// cancelled.
        /// </summary>
        public bool Cancelled { get { return false; } }
        public long ErrorCode { get; private set; }
        public string Url { get { return null; } }
        public string TargetUrl { get { return null; } }
        public string Ref { get { return null; } }
        public IDictionary<string, object> Extras { get { return null; } }
    }

    public static class Constants
    {
        // The app's target is a phone.
        public static bool IsMobile { get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; } }
    }

    public static class FB
    {
        static FB()
        {
            Host.ResetHooks += () => { IsInitialized = false; IsLoggedIn = false; };
        }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        internal static void SetInitialized(bool value) { IsInitialized = value; }
        internal static void SetLoggedIn(bool value) { IsLoggedIn = value; }

        // An app opened without a link has no app link data.
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            Answer(callback, new Result(null));
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            // Unlike the SDK, whose calls throw while FB.Init has not run, no call here checks
            // IsInitialized, and each one still answers.
            if (callback != null) Host.RunOnMainThread(() => callback(result));
        }

        public static class Mobile
        {
            /// <summary>
            /// The SDK throws when a Mobile call is made on a platform that is not a phone, but
            /// these calls answer on any platform.
            /// </summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                Answer(callback, new Result(null));
            }

            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                Answer(callback, new Result(IsLoggedIn ? null : "No current access token"));
            }
        }

        public static class Canvas
        {
            // Payments are not available here: the purchase stays unpaid.
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                // The SDK throws when a Canvas call is made outside a Canvas game, but this stub
                // answers on every platform with this error result.
                Answer(callback, new Result("Payments are not available", 1383001));
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    // The SDK's example menus: a GUI built in OnGUI, results shown as the last response.
    public abstract class MenuBase : MonoBehaviour
    {
        float m_NextY;

        protected string LastResponse { get; set; }
        protected string Status { get; set; }

        protected abstract void GetGui();

        protected void OnGUI()
        {
            m_NextY = 0;
            GetGui();
        }

        protected bool Button(string label)
        {
            Rect r = new Rect(0, m_NextY, Screen.width, 60);
            m_NextY += 60;
            return GUI.Button(r, label);
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            // The text is only drawn as a label and is never edited, so the ref argument is always
            // left as it came in, unlike the SDK's example, whose text field lets the user change
            // it.
            GUI.Label(new Rect(0, m_NextY, Screen.width, 30), label + text, GUI.skin.label);
            m_NextY += 30;
        }

        protected void HandleResult(IResult result)
        {
            if (result == null) LastResponse = "Null Response";
            else if (!string.IsNullOrEmpty(result.Error)) { Status = "Error - Check log for details"; LastResponse = "Error Response:\n" + result.Error; }
            else if (result.Cancelled) { Status = "Cancelled - Check log for details"; LastResponse = "Cancelled Response:\n" + result.RawResult; }
            else { Status = "Success - Check log for details"; LastResponse = "Success Response:\n" + result.RawResult; }
            Debug.Log(LastResponse);
        }
    }
}
