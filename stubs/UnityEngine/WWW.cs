// Stand-in for Unity's WWW, WWWForm and Ping: real HTTP through HttpClient, except to Facebook's graph, which the
// Facebook stand-in serves (a user's picture is art: blank, with no request); Ping checks the host in GAME_PING_HOST,
// never the address in the code.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Starts the request at construction. Frames run on simulated time, so asking isDone waits
    /// for the reply (or the failure): it is in by the next frame in every run.
    /// </summary>
    public class WWW
    {
        // Each request closes its connection, so none outlives the server stand-in of the start that sent it.
        private static readonly HttpClient client = new HttpClient { DefaultRequestHeaders = { ConnectionClose = true } };

        private Task request;
        private string body = string.Empty;
        private string failure;

        public WWW(string url)
        {
            if (new Uri(url).Host == "graph.facebook.com")
            {
                request = Task.CompletedTask;
                return;
            }
            Send(() => new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Send(() =>
            {
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url);
                message.Content = new ByteArrayContent(postData);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> pair in headers)
                    {
                        if (string.Equals(pair.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            message.Content.Headers.Remove("Content-Type");
                            message.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                        }
                        else
                        {
                            message.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                        }
                    }
                }
                return message;
            });
        }

        public WWW(string url, WWWForm form)
            : this(url, form.data, null)
        {
        }

        public bool isDone
        {
            get
            {
                request.Wait();
                return true;
            }
        }

        /// <summary>
        /// Null on success; "404 Not Found" for an HTTP error status, the failure's message otherwise.
        /// </summary>
        public string error
        {
            get { return request.IsCompleted ? failure : null; }
        }

        public string text
        {
            get { return request.IsCompleted ? body : string.Empty; }
        }

        /// <summary>
        /// Images are art, so a download gives a blank texture.
        /// </summary>
        public Texture2D texture
        {
            get { return new Texture2D(2, 2); }
        }

        /// <summary>
        /// The reply is read whole and its connection closed when it arrives, so nothing is left to release.
        /// </summary>
        public void Dispose()
        {
        }

        private void Send(Func<HttpRequestMessage> makeRequest)
        {
            request = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(makeRequest()))
                    {
                        body = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    failure = e.GetBaseException().Message;
                }
            });
        }
    }

    /// <summary>
    /// Fields sent as application/x-www-form-urlencoded.
    /// </summary>
    public class WWWForm
    {
        private readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
            {
                fields.Append('&');
            }
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? string.Empty));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(fields.ToString()); }
        }
    }

    /// <summary>
    /// Pings the host named by GAME_PING_HOST (default 127.0.0.1) whatever address is given.
    /// Asking isDone waits for the ping to end, as WWW does; it is true only when the host answered.
    /// </summary>
    public class Ping
    {
        private Task<bool> ping;

        public Ping(string address)
        {
            string host = Environment.GetEnvironmentVariable("GAME_PING_HOST");
            if (string.IsNullOrEmpty(host))
            {
                host = "127.0.0.1";
            }
            time = -1;
            ping = Task.Run(async () =>
            {
                try
                {
                    using (System.Net.NetworkInformation.Ping sender = new System.Net.NetworkInformation.Ping())
                    {
                        PingReply reply = await sender.SendPingAsync(host, 1000);
                        if (reply.Status == IPStatus.Success)
                        {
                            time = (int)reply.RoundtripTime;
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
                return false;
            });
        }

        public bool isDone
        {
            get { return ping.Result; }
        }

        /// <summary>
        /// Round trip in milliseconds; -1 until an answer comes.
        /// </summary>
        public int time { get; private set; }
    }
}
