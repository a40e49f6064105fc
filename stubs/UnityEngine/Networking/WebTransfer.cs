// Stand-in for the engine's web transfer behind WWW and UnityWebRequest (Unity engine is not available here): real HTTP to this machine (and to the outside hosts Host.OutsideHosts maps to it), files from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One request: runs on a background task, completes into its fields, and is marked done on the main loop.
	internal sealed class WebTransfer
	{
		static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler
		{
			AllowAutoRedirect = false,
			UseProxy = false,
			AutomaticDecompression = DecompressionMethods.All,
			SslOptions = { RemoteCertificateValidationCallback = delegate { return true; } }
		}) { Timeout = Timeout.InfiniteTimeSpan };

		public readonly string Url;
		public readonly string Method;
		readonly byte[] m_Body;
		readonly Dictionary<string, string> m_Headers;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		Task m_Task;
		bool m_Local;
		bool m_Working;

		public int TimeoutSeconds;
		public Action Completed;

		// Written by the background task; IsDone only on the main loop.
		public volatile bool Finished;
		public bool IsDone;
		public byte[] Data = new byte[0];
		public string Error;
		public long ResponseCode;
		public Dictionary<string, string> ResponseHeaders = new Dictionary<string, string>();
		public long BytesDownloaded;
		public long ContentLength = -1;
		public float UploadProgress;

		public WebTransfer(string url, string method, byte[] body, Dictionary<string, string> headers)
		{
			Url = url ?? string.Empty;
			Method = method ?? "GET";
			m_Body = body;
			m_Headers = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
		}

		public float DownloadProgress
		{
			get
			{
				if (IsDone) return 1f;
				if (ContentLength <= 0) return 0f;
				return Mathf.Clamp((float)BytesDownloaded / ContentLength, 0f, 0.99f);
			}
		}

		public void Start()
		{
			Host.LogNetRequest(Url, Method, m_Body, m_Headers);
			string path = LocalFilePath(Url);
			if (path != null)
			{
				m_Local = true;
				m_Working = true;
				Host.BeginWork();
				m_Task = Task.Run(() => ReadFile(path));
				return;
			}
			Uri uri = Host.ToLocal(ParseUrl(Url));
			if (uri == null)
				Finish(null, "<url> malformed", 0);
			else if (!Host.IsLocalHost(uri.Host))
				Finish(null, "Cannot resolve destination host", 0);
			else
			{
				m_Working = true;
				Host.BeginWork();
				m_Task = Task.Run(() => SendAsync(uri));
			}
		}

		// Unity waits for file transfers when their data is read before they are done.
		public void WaitIfLocal()
		{
			if (!IsDone && m_Local && m_Task != null) m_Task.Wait();
		}

		public void Abort()
		{
			if (!Finished) { Error = "Request aborted"; m_Cancel.Cancel(); }
		}

		static Uri ParseUrl(string url)
		{
			if (string.IsNullOrEmpty(url)) return null;
			if (url.IndexOf("://", StringComparison.Ordinal) < 0) url = "http://" + url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return null;
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return null;
			return uri;
		}

		// file:// URLs read the file; the Android form jar:file://<apk>!/assets/<rel> reads the streaming assets folder.
		static string LocalFilePath(string url)
		{
			const string assets = "!/assets/";
			if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
			{
				int i = url.IndexOf(assets, StringComparison.Ordinal);
				string rel = i >= 0 ? url.Substring(i + assets.Length) : string.Empty;
				return Path.Combine(Application.streamingAssetsPath, Uri.UnescapeDataString(rel));
			}
			if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return null;
			string path = Uri.UnescapeDataString(url.Substring("file://".Length));
			if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
			return path;
		}

		void ReadFile(string path)
		{
			try
			{
				byte[] data = File.ReadAllBytes(path);
				ContentLength = data.Length;
				BytesDownloaded = data.Length;
				Finish(data, null, 0);
			}
			catch (Exception)
			{
				Finish(null, "Couldn't open file " + path, 0);
			}
		}

		async Task SendAsync(Uri uri)
		{
			string method = Method;
			byte[] body = m_Body;
			try
			{
				if (TimeoutSeconds > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(TimeoutSeconds));
				for (int hop = 0; ; hop++)
				{
					using (HttpRequestMessage request = BuildRequest(uri, method, body))
					using (HttpResponseMessage response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
					{
						int code = (int)response.StatusCode;
						Uri location = response.Headers.Location;
						// Redirects stop after 8 hops here and the last 3xx response is returned
						// as is, whereas UnityWebRequest's redirectLimit defaults to 32.
						if (code >= 300 && code < 400 && location != null && hop < 8)
						{
							uri = Host.ToLocal(location.IsAbsoluteUri ? location : new Uri(uri, location));
							if (!Host.IsLocalHost(uri.Host)) { Finish(null, "Cannot resolve destination host", 0); return; }
							if (code == 303 || ((code == 301 || code == 302) && method == "POST")) { method = "GET"; body = null; }
							continue;
						}
						await ReadResponse(response);
						return;
					}
				}
			}
			catch (OperationCanceledException)
			{
				Finish(null, Error ?? "Request timeout", 0);
			}
			catch (Exception e)
			{
				Finish(null, NetworkError(e), 0);
			}
		}

		HttpRequestMessage BuildRequest(Uri uri, string method, byte[] body)
		{
			HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri);
			if (body != null)
			{
				request.Content = new ByteArrayContent(body);
				// The upload progress is set to 1 as soon as the request is built, before any of
				// the body is sent, whereas Unity's uploadProgress rises as the body is sent.
				UploadProgress = 1f;
			}
			bool hasType = false;
			foreach (KeyValuePair<string, string> h in m_Headers)
			{
				if (string.Equals(h.Key, "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					if (request.Content != null) { request.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value); hasType = true; }
					continue;
				}
				if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
					request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			if (request.Content != null && !hasType)
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			return request;
		}

		async Task ReadResponse(HttpResponseMessage response)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
			foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
			foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
			ResponseHeaders = headers;
			ContentLength = response.Content.Headers.ContentLength ?? -1;

			MemoryStream data = new MemoryStream();
			using (Stream s = await response.Content.ReadAsStreamAsync(m_Cancel.Token))
			{
				byte[] buffer = new byte[16384];
				int n;
				while ((n = await s.ReadAsync(buffer, 0, buffer.Length, m_Cancel.Token)) > 0)
				{
					data.Write(buffer, 0, n);
					BytesDownloaded += n;
				}
			}
			int code = (int)response.StatusCode;
			string error = code >= 400 ? code + " " + (response.ReasonPhrase ?? response.StatusCode.ToString()) : null;
			Finish(data.ToArray(), error, code);
		}

		static string NetworkError(Exception e)
		{
			for (Exception x = e; x != null; x = x.InnerException)
			{
				SocketException se = x as SocketException;
				if (se == null) continue;
				if (se.SocketErrorCode == SocketError.HostNotFound || se.SocketErrorCode == SocketError.NoData) return "Cannot resolve destination host";
				if (se.SocketErrorCode == SocketError.TimedOut) return "Request timeout";
				return "Cannot connect to destination host";
			}
			return e.GetBaseException().Message;
		}

		void Finish(byte[] data, string error, long code)
		{
			if (data != null) Data = data;
			Error = error;
			ResponseCode = code;
			Finished = true;
			if (m_Working) Host.EndWork();
			Host.RunOnMainThread(() =>
			{
				IsDone = true;
				if (Completed != null) Completed();
			});
		}

		public static string DecodeText(byte[] data, Dictionary<string, string> headers)
		{
			if (data == null || data.Length == 0) return string.Empty;
			Encoding enc = Encoding.UTF8;
			string type;
			if (headers != null && headers.TryGetValue("Content-Type", out type))
			{
				int i = type.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
				if (i >= 0)
				{
					try { enc = Encoding.GetEncoding(type.Substring(i + 8).Trim(' ', '"', ';')); }
					catch (ArgumentException) { }
				}
			}
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return enc.GetString(data, skip, data.Length - skip);
		}
	}
}
