// Stand-in for the BestHTTP plug-in's HTTPResponse (1.x API).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        readonly List<byte[]> m_Fragments = new List<byte[]>();
        string m_Text;
        Texture2D m_Texture;

        internal HTTPResponse(HTTPRequest request, int statusCode, string message, Dictionary<string, List<string>> headers)
        {
            baseRequest = request;
            StatusCode = statusCode;
            Message = message;
            Headers = headers;
        }

        internal HTTPRequest baseRequest;

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public Dictionary<string, List<string>> Headers { get; private set; }
        public byte[] Data { get; internal set; }
        public bool IsStreamed { get; internal set; }
        public bool IsStreamingFinished { get; internal set; }
        /// <summary>
        /// Always false in this stub, which has no cache, unlike BestHTTP, where it is true when
        /// the response was served from its local cache.
        /// </summary>
        public bool IsFromCache { get { return false; } }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public string DataAsText
        {
            get
            {
                if (Data == null) return null;
                return m_Text ?? (m_Text = Encoding.UTF8.GetString(Data, 0, Data.Length));
            }
        }

        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null) return null;
                if (m_Texture != null) return m_Texture;
                m_Texture = new Texture2D(0, 0);
                m_Texture.LoadImage(Data);
                return m_Texture;
            }
        }

        public List<string> GetHeaderValues(string name)
        {
            List<string> values;
            return Headers.TryGetValue(name.ToLowerInvariant(), out values) && values.Count > 0 ? values : null;
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> values = GetHeaderValues(name);
            return values == null ? null : values[0];
        }

        internal bool HasFragments
        {
            get { lock (m_Fragments) return m_Fragments.Count > 0; }
        }

        internal void AddFragment(byte[] fragment)
        {
            lock (m_Fragments) m_Fragments.Add(fragment);
        }

        // The fragments downloaded since the last call, or null when there are none.
        public List<byte[]> GetStreamedFragments()
        {
            lock (m_Fragments)
            {
                if (m_Fragments.Count == 0) return null;
                var list = new List<byte[]>(m_Fragments);
                m_Fragments.Clear();
                return list;
            }
        }
    }
}
