/*
 * Stand-in for the Unity engine: WWW as a real HTTP GET in the background. Setting: when the
 * environment variable WWW_HOST is set (host:port), every request goes to http://WWW_HOST with the
 * address's own path and query.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW {
        static readonly HttpClient http = new HttpClient();
        readonly Task request;
        byte[] bytes = new byte[0];

        public WWW(string url) {
            string host = Environment.GetEnvironmentVariable("WWW_HOST");
            if (!string.IsNullOrEmpty(host)) url = "http://" + host + new Uri(url).PathAndQuery;
            request = Task.Run(async () => {
                try {
                    using (HttpResponseMessage response = await http.GetAsync(url)) {
                        bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                } catch (Exception e) {
                    error = e.Message;
                }
            });
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture {
            get {
                Texture2D t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }
    }
}
