// Stand-in for UnityEngine.Networking's UnityWebRequest (Unity engine is not available here): real HTTP through WebTransfer.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public abstract class DownloadHandler : IDisposable
	{
		internal byte[] m_Data;
		public bool isDone { get; internal set; }
		public byte[] data { get { return m_Data; } }
		/// <summary>
		/// The text is decoded with no response headers, so a charset named in the response's
		/// Content-Type is not used here, as it is in Unity.
		/// </summary>
		public virtual string text { get { return m_Data == null ? null : WebTransfer.DecodeText(m_Data, null); } }
		public virtual void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
		public static string GetContent(UnityWebRequest www) { return www.downloadHandler.text; }
	}

	public abstract class UploadHandler : IDisposable
	{
		internal byte[] m_Data;
		public byte[] data { get { return m_Data; } }
		public string contentType { get; set; }
		public virtual void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) { m_Data = data; }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";

		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		WebTransfer m_Transfer;

		public string url { get; set; }
		public string method { get; set; }
		public int timeout { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }

		public UnityWebRequest() : this(null, kHttpVerbGET) { }
		public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
		public UnityWebRequest(string url, string method) : this(url, method, null, null) { }

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
		// The whole string body is url-escaped (also '=' and '&', as Unity does) and sent as application/x-www-form-urlencoded.
		public static UnityWebRequest Post(string uri, string postData)
		{
			byte[] body = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(EscapeURL(postData));
			return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), body == null ? null : new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" });
		}

		public static string EscapeURL(string s) { return WWW.EscapeURL(s); }
		public static string UnEscapeURL(string s) { return WWW.UnEscapeURL(s); }

		public void SetRequestHeader(string name, string value) { m_Headers[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
			if (m_Transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
			Dictionary<string, string> headers = new Dictionary<string, string>(m_Headers);
			byte[] body = uploadHandler != null ? uploadHandler.data : null;
			if (body != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type"))
				headers["Content-Type"] = uploadHandler.contentType;
			m_Transfer = new WebTransfer(url, method, body, headers) { TimeoutSeconds = timeout };
			m_Transfer.Completed = () =>
			{
				if (downloadHandler != null)
				{
					downloadHandler.m_Data = m_Transfer.Data;
					downloadHandler.isDone = true;
				}
				op.SetDone();
			};
			m_Transfer.Start();
			return op;
		}

		public bool isDone { get { return m_Transfer != null && m_Transfer.IsDone; } }
		public long responseCode { get { return isDone ? m_Transfer.ResponseCode : 0; } }
		public bool isNetworkError { get { return isDone && m_Transfer.ResponseCode == 0 && m_Transfer.Error != null; } }
		public bool isHttpError { get { return isDone && m_Transfer.ResponseCode >= 400; } }
		public string error
		{
			get
			{
				if (!isDone || m_Transfer.Error == null) return null;
				return isHttpError ? "HTTP/1.1 " + m_Transfer.Error : m_Transfer.Error;
			}
		}
		public float downloadProgress { get { return m_Transfer == null ? -1f : m_Transfer.DownloadProgress; } }
		public float uploadProgress { get { return m_Transfer == null ? -1f : m_Transfer.IsDone ? 1f : m_Transfer.UploadProgress; } }
		public ulong downloadedBytes { get { return m_Transfer == null ? 0 : (ulong)m_Transfer.BytesDownloaded; } }

		public string GetResponseHeader(string name)
		{
			string v;
			return isDone && m_Transfer.ResponseHeaders.TryGetValue(name, out v) ? v : null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			if (!isDone) return null;
			Dictionary<string, string> h = new Dictionary<string, string>(m_Transfer.ResponseHeaders);
			h.Remove("STATUS");
			return h;
		}

		public void Abort() { if (m_Transfer != null) m_Transfer.Abort(); }

		public void Dispose()
		{
			Abort();
			if (downloadHandler != null) downloadHandler.Dispose();
			if (uploadHandler != null) uploadHandler.Dispose();
		}
	}
}
