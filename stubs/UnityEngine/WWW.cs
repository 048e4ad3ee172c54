// Stand-in for UnityEngine.WWW and WWWForm: real HTTP, to this machine only. A host the code names is sent to the
// loopback address WWW.hostMap gives it (filled from the text asset Settings/Hosts, "host = 127.0.0.1:port" lines);
// any other address that is not loopback fails as it would offline, and so does every request while
// Application.internetReachability is NotReachable. The request completes in the constructor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static Dictionary<string, string> s_hostMap;

        /// <summary>Host name -> "127.0.0.1:port"; tests may add entries.</summary>
        public static Dictionary<string, string> hostMap
        {
            get
            {
                if (s_hostMap != null) return s_hostMap;
                s_hostMap = new Dictionary<string, string>();
                foreach (string line in ((TextAsset)Resources.Load("Settings/Hosts", typeof(TextAsset))).text.Split('\n'))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) s_hostMap[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
                return s_hostMap;
            }
        }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            try
            {
                var uri = new Uri(url);
                if (Application.internetReachability == NetworkReachability.NotReachable) { error = "Couldn't resolve host name"; return; }
                if (hostMap.TryGetValue(uri.Host, out string target)) uri = new Uri(uri.Scheme + "://" + target + uri.PathAndQuery);
                else if (!uri.IsLoopback) { error = "Couldn't resolve host name"; return; }
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = form?.m_content };
                using (HttpResponseMessage response = s_client.Send(request))
                {
                    var body = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(body);
                    bytes = body.ToArray();
                    foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
            finally { isDone = true; }
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        public Texture2D texture { get { var tex = new Texture2D(2, 2); tex.LoadImage(bytes); return tex; } }
        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
        /// <summary>
        /// Dispose does nothing in this stub. In Unity, Dispose on a WWW aborts a request that is
        /// still running and frees its resources.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>
    /// This stub only has AddBinaryData. Unity's WWWForm also has AddField.
    /// </summary>
    public class WWWForm
    {
        internal readonly MultipartFormDataContent m_content = new MultipartFormDataContent();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            var part = new ByteArrayContent(contents);
            part.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
            m_content.Add(part, fieldName, fileName);
        }
    }
}
