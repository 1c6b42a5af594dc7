// Stand-in for the Unity engine: WWW and WWWForm. Real HTTP with HttpClient, run as a task (isDone when it
// completes); WWW.HostMap sends the fixed web hosts the code names to a local server, as a hosts file does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> m_Files = new List<Tuple<string, byte[], string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        readonly string m_Boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");

        // The encoded body and its Content-Type header (used to send the form by other means).
        public byte[] data { get { return ToContent().ReadAsByteArrayAsync().Result; } }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = ToContent().Headers.ContentType.ToString();
                return h;
            }
        }

        // As in Unity: url-encoded fields, or multipart when binary data was added.
        internal HttpContent ToContent()
        {
            if (m_Files.Count == 0) return new FormUrlEncodedContent(m_Fields);
            MultipartFormDataContent mp = new MultipartFormDataContent(m_Boundary);
            foreach (KeyValuePair<string, string> f in m_Fields) mp.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (Tuple<string, byte[], string, string> f in m_Files)
            {
                ByteArrayContent bc = new ByteArrayContent(f.Item2);
                bc.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                mp.Add(bc, f.Item1, f.Item3);
            }
            return mp;
        }
    }

    public class WWW
    {
        // host -> base URL ("graph.facebook.com" -> "http://127.0.0.1:1099"): requests to a mapped host go there.
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<Task> s_InFlight = new List<Task>();

        readonly string m_Url;
        readonly Task m_Task;
        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes = new byte[0];
        AssetBundle m_Bundle;

        public WWW(string url) : this(url, (HttpContent)null) { }

        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.ToContent()) { }

        WWW(string url, HttpContent post)
        {
            m_Url = url;
            m_Task = Task.Run(() => Run(post));
            Track(m_Task);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        // The URL after the host map (also used by the game's HTTP.Request).
        public static string Map(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u) || u.Scheme != "http" && u.Scheme != "https") return url;
            if (!HostMap.TryGetValue(u.Host, out string target)) return url;
            return target.TrimEnd('/') + u.PathAndQuery;
        }

        async Task Run(HttpContent post)
        {
            try
            {
                if (m_Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(m_Url.Substring(7)).TrimStart('/');
                    if (Path.DirectorySeparatorChar == '/') path = "/" + path;
                    m_Bytes = File.ReadAllBytes(path);
                    return;
                }
                using (HttpRequestMessage req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, Map(m_Url)))
                {
                    req.Content = post;
                    using (HttpResponseMessage resp = await s_Client.SendAsync(req).ConfigureAwait(false))
                    {
                        m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                m_Error = inner.Message;
                if (string.IsNullOrEmpty(m_Error)) m_Error = "Could not resolve host";
            }
            finally
            {
                m_Done = true;
            }
        }

        // Counts a request task (WWW's own, or another HTTP path of the game) as in flight until it ends:
        // Engine.WaitForRequests waits for it too.
        public static void Track(Task task)
        {
            lock (s_InFlight) s_InFlight.Add(task);
            task.ContinueWith(t => { lock (s_InFlight) s_InFlight.Remove(t); }, TaskContinuationOptions.ExecuteSynchronously);
        }

        // Waits until the requests now in flight are done (Engine.WaitForRequests).
        internal static void WaitAll(double timeoutSeconds)
        {
            Task[] tasks;
            lock (s_InFlight) { tasks = s_InFlight.ToArray(); }
            if (tasks.Length > 0)
            {
                try { Task.WaitAll(tasks, TimeSpan.FromSeconds(timeoutSeconds)); }
                catch (AggregateException) { }
            }
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }

        public string text { get { return m_Done ? TextAsset.Utf8Text(m_Bytes) : string.Empty; } }

        // The downloaded image; a texture that is not an image reads as Unity's error texture (8x8).
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (!m_Done || !t.LoadImage(m_Bytes)) t = new Texture2D(8, 8);
                return t;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done || m_Error != null) return null;
                if (m_Bundle == null)
                {
                    try { m_Bundle = AssetBundle.FromBytes(m_Bytes); }
                    catch (Exception e) { Debug.LogError("The asset bundle '" + m_Url + "' can't be loaded: " + e.Message); }
                }
                return m_Bundle;
            }
        }

        public static string EscapeURL(string s)
        {
            // Unity escapes like the form encoding: spaces as '+', others %xx (lower case hex).
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(((int)b).ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
