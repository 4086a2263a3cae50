// Stand-in for Unity's WWW: performs the HTTP request for real on a background task; the game sees
// the result once isDone. Engine.HostMap points a host name (the web service's, over http or https)
// at the stand-in on this machine, e.g. "http://127.0.0.1:5000".
// Simulated frames run faster than real time, so asking isDone waits for the answer (the service
// on this machine answers within a frame): a request is done on the frame after it was made.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        byte[] body = new byte[0];
        string failure;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            Uri uri = new Uri(url);
            string mapped;
            if (Engine.HostMap.TryGetValue(uri.Host, out mapped))
            {
                uri = new Uri(mapped + uri.PathAndQuery);
            }
            task = Fetch(uri, postData);
        }

        async Task Fetch(Uri uri, byte[] postData)
        {
            try
            {
                HttpResponseMessage response = postData == null
                    ? await client.GetAsync(uri)
                    : await client.PostAsync(uri, new ByteArrayContent(postData));
                body = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        /// <summary>
        /// This blocks until the request ends and then always returns true, unlike Unity's WWW,
        /// which returns false while still loading.
        /// </summary>
        public bool isDone { get { task.Wait(); return true; } }

        public string error { get { return isDone ? failure : null; } }

        public byte[] bytes { get { return isDone ? body : new byte[0]; } }

        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }
}
