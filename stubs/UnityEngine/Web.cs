// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm over HttpClient (blocking at construction, URL map from UNITY_URL_MAP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }
    }

    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string url { get; }
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        /// <summary>
        /// Always true, unlike Unity, where WWW loads asynchronously and isDone turns true only
        /// when the request ends; here the constructor blocks until then.
        /// </summary>
        public bool isDone { get { return true; } }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            // Unlike Unity, the request goes to the URL as rewritten by UNITY_URL_MAP, while url
            // keeps the one given.
            string target = Map(url);
            try
            {
                if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    bytes = File.ReadAllBytes(new Uri(target).LocalPath);
                }
                else
                {
                    HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
                    if (form != null) request.Content = new FormUrlEncodedContent(form.m_Fields);
                    using HttpResponseMessage response = s_Client.Send(request);
                    bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                text = Encoding.UTF8.GetString(bytes);
            }
            catch (Exception e)
            {
                error = e is OperationCanceledException ? "Request timeout" : e.Message;
            }
        }

        // UNITY_URL_MAP="prefix=replacement;...": the first prefix the URL starts with is replaced.
        private static string Map(string url)
        {
            string map = Environment.GetEnvironmentVariable("UNITY_URL_MAP");
            if (string.IsNullOrEmpty(map)) return url;
            foreach (string entry in map.Split(';'))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0 && url.StartsWith(entry.Substring(0, eq), StringComparison.Ordinal)) return entry.Substring(eq + 1) + url.Substring(eq);
            }
            return url;
        }

        public void Dispose()
        {
        }
    }
}
