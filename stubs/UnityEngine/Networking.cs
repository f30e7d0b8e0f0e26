// Stands in for Unity's UnityWebRequest: a real HTTP GET with a short timeout, run in the
// background; its operation is done when the answer (or the failure) is in.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        /// <summary>
        /// Every request gives up after three seconds, unlike UnityWebRequest, whose default
        /// timeout of zero sets no limit.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        private readonly string url;

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        downloadHandler.text = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            result = Result.Success;
                        }
                        else
                        {
                            error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                            result = Result.ProtocolError;
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                    result = Result.ConnectionError;
                }
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>Form-style escaping: spaces become '+'.</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public void Dispose()
        {
        }
    }
}
