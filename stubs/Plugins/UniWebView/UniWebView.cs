// Stand-in for the UniWebView plug-in (a native browser view): loads report back, nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public enum UniWebViewOrientation { Portrait, LandScape }

public enum UniWebViewTransitionEdge { None = 0, Top, Left, Bottom, Right }

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }

    public override string ToString()
    {
        return "[EdgeInsets] top: " + top + ", left: " + left + ", bottom: " + bottom + ", right: " + right;
    }
}

// A message a page sends by navigating to scheme://path?key=value&...
public class UniWebViewMessage
{
    public UniWebViewMessage(string rawMessage)
    {
        this.rawMessage = rawMessage;
        args = new Dictionary<string, string>();
        string rest = rawMessage;
        int schemeEnd = rest.IndexOf("://", StringComparison.Ordinal);
        if (schemeEnd >= 0)
        {
            scheme = rest.Substring(0, schemeEnd);
            rest = rest.Substring(schemeEnd + 3);
        }
        int query = rest.IndexOf('?');
        path = Uri.UnescapeDataString(query >= 0 ? rest.Substring(0, query) : rest);
        if (query < 0) return;
        foreach (string pair in rest.Substring(query + 1).Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
            args[key] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
        }
    }

    public string rawMessage { get; private set; }
    public string scheme { get; private set; }
    public string path { get; private set; }
    public Dictionary<string, string> args { get; private set; }
}

public static class UniWebViewHelper
{
    public static string persistantPathURLForPath(string path)
    {
        return "file://" + Application.persistentDataPath + "/" + path;
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

    [SerializeField] string _url;
    [SerializeField] UniWebViewEdgeInsets _insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public bool toolBarShow;

    // Extra state the app's copy of the plug-in kept: a page has loaded, the view is hidden, a free flag.
    public bool _IamLoaded;
    public bool _IamHidden = true;
    public bool _tag;

    // Loads of an earlier world (before Host.Reset) are not counted as the host's pending work.
    static int s_Generation;

    static UniWebView()
    {
        Host.ResetHooks += () => s_Generation++;
    }

    readonly List<string> m_History = new List<string>();
    readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
    readonly List<string> m_TrustSites = new List<string>();
    bool m_ShowSpinner = true;
    int m_LoadId;

    public string url
    {
        get { return _url; }
        set { _url = value; }
    }

    public UniWebViewEdgeInsets insets
    {
        get { return _insets; }
        set { _insets = value ?? new UniWebViewEdgeInsets(0, 0, 0, 0); }
    }

    public void Load()
    {
        Load(_url);
    }

    public void Load(string aUrl)
    {
        _url = aUrl;
        if (string.IsNullOrEmpty(aUrl)) return;
        if (m_History.Count == 0 || m_History[m_History.Count - 1] != aUrl) m_History.Add(aUrl);
        StartLoad(aUrl);
    }

    public void Reload()
    {
        if (!string.IsNullOrEmpty(_url)) StartLoad(_url);
    }

    /// <summary>
    /// In this stub, a running HTTP request is not cancelled; only its OnLoadComplete is dropped,
    /// because Complete ignores any id except the newest.
    /// </summary>
    public void Stop()
    {
        m_LoadId++;
    }

    public void GoBack()
    {
        if (m_History.Count < 2) return;
        m_History.RemoveAt(m_History.Count - 1);
        _url = m_History[m_History.Count - 1];
        StartLoad(_url);
    }

    /// <summary>
    /// In this stub, fade, direction and duration are ignored, and finishAction runs on a later
    /// main-thread pass; the plug-in animates the view and calls finishAction when the transition
    /// ends.
    /// </summary>
    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        if (InsetsForScreenOreitation != null)
        {
            UniWebViewOrientation orientation = Screen.height >= Screen.width ? UniWebViewOrientation.Portrait : UniWebViewOrientation.LandScape;
            insets = InsetsForScreenOreitation(this, orientation);
        }
        _IamHidden = false;
        if (finishAction != null) Host.RunOnMainThread(finishAction);
    }

    /// <summary>
    /// As in Show, no transition plays here; only the hidden flag changes.
    /// </summary>
    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        _IamHidden = true;
        if (finishAction != null) Host.RunOnMainThread(finishAction);
    }

    // There is no script engine: the script is kept for the host to read and the result is empty.
    public void EvaluatingJavaScript(string javaScript)
    {
        PluginHost.WebViewScripts.Add(javaScript);
        Host.RunOnMainThread(() =>
        {
            if (this != null && OnEvalJavaScriptFinished != null) OnEvalJavaScriptFinished(this, string.Empty);
        });
    }

    /// <summary>
    /// In this stub, the flag is only stored and no spinner ever appears; the plug-in shows a
    /// loading spinner while it is set.
    /// </summary>
    public void SetShowSpinnerWhenLoading(bool show)
    {
        m_ShowSpinner = show;
    }

    /// <summary>
    /// In this stub, the list is only collected; nothing reads it, because no page makes permission
    /// requests here.
    /// </summary>
    public void AddPermissionRequestTrustSite(string site)
    {
        if (!string.IsNullOrEmpty(site)) m_TrustSites.Add(site);
    }

    public void SetHeaderField(string key, string value)
    {
        if (value == null) m_Headers.Remove(key);
        else m_Headers[key] = value;
    }

    // A page's uniwebview:// navigation, delivered by the host.
    internal void ReceiveMessage(string rawMessage)
    {
        if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
    }

    // file:// pages load when the file exists; http(s) pages only from this machine, as the rest is offline.
    void StartLoad(string aUrl)
    {
        int id = ++m_LoadId;
        Uri uri;
        if (!Uri.TryCreate(aUrl, UriKind.Absolute, out uri))
        {
            Complete(id, false, "The URL is not valid: " + aUrl);
            return;
        }
        if (uri.IsFile)
        {
            bool found = File.Exists(uri.LocalPath);
            Complete(id, found, found ? null : "The file could not be found: " + uri.LocalPath);
            return;
        }
        if (!uri.IsLoopback || (uri.Scheme != "http" && uri.Scheme != "https"))
        {
            Complete(id, false, "The Internet connection appears to be offline.");
            return;
        }
        var headers = new Dictionary<string, string>(m_Headers);
        int generation = s_Generation;
        Host.BeginWork();
        Task.Run(async () =>
        {
            string error = null;
            try
            {
                var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = delegate { return true; } };
                using (var client = new HttpClient(handler))
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
                {
                    foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    // In this stub, only the status code decides success; the response body is
                    // never read.
                    using (HttpResponseMessage response = await client.SendAsync(request))
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (generation == s_Generation) Host.EndWork();
            Complete(id, error == null, error);
        });
    }

    void Complete(int id, bool success, string error)
    {
        Host.RunOnMainThread(() =>
        {
            if (this == null || id != m_LoadId) return;
            if (success) _IamLoaded = true;
            if (OnLoadComplete != null) OnLoadComplete(this, success, error);
        });
    }
}
