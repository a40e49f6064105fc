// Stand-in for the BestHTTP plug-in's HTTPRequest (1.x API): real HTTP through HttpClient, callbacks on the engine's main loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch, Merge, Options }

    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    public sealed class HTTPRequest : IDisposable
    {
        // Requests of an earlier world (before Host.Reset) never call back into a later one.
        static int s_Generation;
        static CookieContainer s_Cookies = new CookieContainer();
        static readonly List<HTTPRequest> s_Running = new List<HTTPRequest>();

        static HTTPRequest()
        {
            Host.ResetHooks += () =>
            {
                lock (s_Running)
                {
                    s_Generation++;
                    foreach (HTTPRequest r in s_Running) r.m_Abort.Cancel();
                    s_Running.Clear();
                }
                s_Cookies = new CookieContainer();
            };
        }

        readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        readonly List<FormField> m_Fields = new List<FormField>();
        CancellationTokenSource m_Abort = new CancellationTokenSource();
        HTTPResponse m_Pending;
        bool m_DispatchQueued;
        int m_Downloaded, m_Length = -1;

        class FormField { public string Name, FileName, MimeType; public byte[] Data; public bool Binary; }

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            CurrentUri = uri;
            MethodType = methodType;
            Callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
            StreamFragmentSize = 4 * 1024;
        }

        public Uri Uri { get; private set; }
        public Uri CurrentUri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        /// <summary>
        /// Called only when streamed fragments are handed to the callback and once when the request
        /// finishes, unlike BestHTTP, which also reports progress while a response that is not
        /// streamed is still downloading.
        /// </summary>
        public OnDownloadProgressDelegate OnProgress { get; set; }
        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public object Tag { get; set; }
        public TimeSpan Timeout { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        /// <summary>
        /// Never read in this stub, which keeps no cache at all, unlike BestHTTP, whose cache can
        /// store responses and serve them again unless this is set.
        /// </summary>
        public bool DisableCache { get; set; }
        public bool DisableRetry { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; }
        public byte[] RawData { get; set; }

        // Retry counter the app's copy of the plug-in carried on each request.
        public int launchcounter;

        public void SetHeader(string name, string value)
        {
            m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void AddHeader(string name, string value)
        {
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Fields.Add(new FormField { Name = fieldName, Data = e.GetBytes(value ?? string.Empty), MimeType = "text/plain; charset=" + e.WebName });
        }

        public void AddBinaryData(string fieldName, byte[] content)
        {
            AddBinaryData(fieldName, content, null, null);
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName)
        {
            AddBinaryData(fieldName, content, fileName, null);
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType)
        {
            m_Fields.Add(new FormField
            {
                Name = fieldName, Data = content ?? new byte[0], Binary = true,
                FileName = fileName ?? fieldName + ".dat", MimeType = mimeType ?? "application/octet-stream"
            });
        }

        public HTTPRequest Send()
        {
            Exception = null;
            Response = null;
            State = HTTPRequestStates.Queued;
            int generation;
            lock (s_Running)
            {
                generation = s_Generation;
                if (m_Abort.IsCancellationRequested) m_Abort = new CancellationTokenSource();
                s_Running.Add(this);
            }
            // Only this machine is reachable (and the outside hosts Host.OutsideHosts maps to it): other hosts fail at once, as when offline.
            if (!CurrentUri.IsAbsoluteUri || !Host.ToLocal(CurrentUri).IsLoopback)
            {
                Finish(generation, HTTPRequestStates.Error, null, new SocketException((int)SocketError.HostNotFound));
                return this;
            }
            State = HTTPRequestStates.Processing;
            Host.BeginWork();
            Task.Run(() => Run(generation));
            return this;
        }

        public void Abort()
        {
            if (State == HTTPRequestStates.Processing || State == HTTPRequestStates.Queued) m_Abort.Cancel();
        }

        public void Dispose()
        {
            m_Pending = null;
        }

        async Task Run(int generation)
        {
            try { await Attempt(generation); }
            finally { if (generation == s_Generation) Host.EndWork(); }
        }

        async Task Attempt(int generation)
        {
            int attempts = DisableRetry || UseStreaming || (MethodType != HTTPMethods.Get && MethodType != HTTPMethods.Head) ? 1 : 2;
            for (int attempt = 1; ; attempt++)
            {
                using (var timeout = new CancellationTokenSource(Timeout))
                using (var both = CancellationTokenSource.CreateLinkedTokenSource(timeout.Token, m_Abort.Token))
                {
                    try
                    {
                        HTTPResponse response = await Execute(generation, both.Token);
                        Finish(generation, HTTPRequestStates.Finished, response, null);
                        return;
                    }
                    catch (Exception e)
                    {
                        if (m_Abort.IsCancellationRequested) { Finish(generation, HTTPRequestStates.Aborted, null, null); return; }
                        if (timeout.IsCancellationRequested) { Finish(generation, HTTPRequestStates.TimedOut, null, null); return; }
                        if (IsConnectTimeout(e)) { Finish(generation, HTTPRequestStates.ConnectionTimedOut, null, null); return; }
                        if (attempt >= attempts) { Finish(generation, HTTPRequestStates.Error, null, e); return; }
                    }
                }
            }
        }

        static bool IsConnectTimeout(Exception e)
        {
            for (; e != null; e = e.InnerException) if (e is TimeoutException) return true;
            return false;
        }

        async Task<HTTPResponse> Execute(int generation, CancellationToken token)
        {
            var handler = new SocketsHttpHandler
            {
                ConnectTimeout = ConnectTimeout,
                AllowAutoRedirect = true,
                CookieContainer = s_Cookies,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            // The plug-in accepted any server certificate.
            handler.SslOptions.RemoteCertificateValidationCallback = delegate { return true; };
            using (var client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan })
            using (var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Host.ToLocal(CurrentUri)))
            {
                string formType;
                byte[] body = GetEntityBody(out formType);
                if (body == null && (MethodType == HTTPMethods.Post || MethodType == HTTPMethods.Put)) body = new byte[0];
                if (body != null) message.Content = new ByteArrayContent(body);
                foreach (KeyValuePair<string, string> h in m_Headers)
                {
                    bool contentHeader = h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase);
                    if (contentHeader && message.Content != null)
                    {
                        if (formType == null || !h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                            message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else if (!contentHeader) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                if (formType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", formType);

                using (HttpResponseMessage resp = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    CurrentUri = resp.RequestMessage.RequestUri;
                    var headers = new Dictionary<string, List<string>>();
                    foreach (var h in resp.Headers) AddHeaders(headers, h.Key, h.Value);
                    foreach (var h in resp.Content.Headers) AddHeaders(headers, h.Key, h.Value);
                    var response = new HTTPResponse(this, (int)resp.StatusCode, resp.ReasonPhrase ?? string.Empty, headers);
                    m_Length = (int)(resp.Content.Headers.ContentLength ?? -1);
                    m_Downloaded = 0;
                    Stream stream = await resp.Content.ReadAsStreamAsync(token);
                    if (UseStreaming && response.IsSuccess)
                    {
                        m_Pending = response;
                        response.IsStreamed = true;
                        int size = StreamFragmentSize > 0 ? StreamFragmentSize : 4 * 1024;
                        byte[] fragment = new byte[size];
                        int fill = 0, n;
                        while ((n = await stream.ReadAsync(fragment, fill, size - fill, token)) > 0)
                        {
                            fill += n;
                            m_Downloaded += n;
                            if (fill < size) continue;
                            response.AddFragment(fragment);
                            fragment = new byte[size];
                            fill = 0;
                            QueueFragmentDispatch(generation);
                        }
                        if (fill > 0)
                        {
                            byte[] last = new byte[fill];
                            Buffer.BlockCopy(fragment, 0, last, 0, fill);
                            response.AddFragment(last);
                        }
                    }
                    else
                    {
                        var data = new MemoryStream();
                        await stream.CopyToAsync(data, token);
                        response.Data = data.ToArray();
                        m_Downloaded = response.Data.Length;
                    }
                    return response;
                }
            }
        }

        static void AddHeaders(Dictionary<string, List<string>> headers, string name, IEnumerable<string> values)
        {
            List<string> list;
            if (!headers.TryGetValue(name.ToLowerInvariant(), out list)) headers[name.ToLowerInvariant()] = list = new List<string>();
            list.AddRange(values);
        }

        // Fields alone go url-encoded; any binary data makes a multipart/form-data body.
        byte[] GetEntityBody(out string contentType)
        {
            contentType = null;
            if (RawData != null) return RawData;
            if (m_Fields.Count == 0) return null;
            if (!m_Fields.Exists(f => f.Binary))
            {
                var sb = new StringBuilder();
                foreach (FormField f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Data)));
                }
                contentType = "application/x-www-form-urlencoded";
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
            string boundary = "BestHTTP_HTTPMultiPartForm_" + Guid.NewGuid().ToString("N");
            var ms = new MemoryStream();
            foreach (FormField f in m_Fields)
            {
                var head = new StringBuilder();
                head.Append("--").Append(boundary).Append("\r\n");
                head.Append("Content-Disposition: form-data; name=\"").Append(f.Name).Append('"');
                if (f.FileName != null) head.Append("; filename=\"").Append(f.FileName).Append('"');
                head.Append("\r\nContent-Type: ").Append(f.MimeType);
                head.Append("\r\nContent-Length: ").Append(f.Data.Length).Append("\r\n\r\n");
                byte[] h = Encoding.UTF8.GetBytes(head.ToString());
                ms.Write(h, 0, h.Length);
                ms.Write(f.Data, 0, f.Data.Length);
                ms.Write(new byte[] { 13, 10 }, 0, 2);
            }
            byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
            ms.Write(end, 0, end.Length);
            contentType = "multipart/form-data; boundary=" + boundary;
            return ms.ToArray();
        }

        void QueueFragmentDispatch(int generation)
        {
            lock (this)
            {
                if (m_DispatchQueued) return;
                m_DispatchQueued = true;
            }
            Post(generation, () =>
            {
                lock (this) m_DispatchQueued = false;
                HTTPResponse response = m_Pending;
                if (response == null || !response.HasFragments) return;
                ReportProgress();
                Call(response);
            });
        }

        void Finish(int generation, HTTPRequestStates state, HTTPResponse response, Exception e)
        {
            Post(generation, () =>
            {
                lock (s_Running) s_Running.Remove(this);
                State = state;
                Response = response;
                Exception = e;
                if (response != null)
                {
                    response.IsStreamingFinished = response.IsStreamed;
                    ReportProgress();
                }
                Call(response);
            });
        }

        void ReportProgress()
        {
            if (OnProgress == null) return;
            try { OnProgress(this, m_Downloaded, m_Length >= 0 ? m_Length : m_Downloaded); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        // The plug-in catches what a callback throws and logs it.
        void Call(HTTPResponse response)
        {
            if (Callback == null) return;
            try { Callback(this, response); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        static void Post(int generation, Action action)
        {
            Host.RunOnMainThread(() => { if (generation == s_Generation) action(); });
        }
    }
}
