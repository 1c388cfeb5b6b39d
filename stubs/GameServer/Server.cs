// Stand-in for the game's own REST server: an in-process HttpListener on 127.0.0.1 serving the endpoints the client calls, form fields in, JSON out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GameServer
{
    public static class Server
    {
        private static HttpListener listener;
        private static Handlers handlers;

        /// <summary>
        /// Listens on http://127.0.0.1:port/ with fresh, empty state.
        /// </summary>
        public static void Start(int port)
        {
            Stop();
            handlers = new Handlers();
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            HttpListener current = listener;
            Handlers state = handlers;
            Task.Run(() => Listen(current, state));
        }

        public static void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        private static async Task Listen(HttpListener current, Handlers state)
        {
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await current.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(context, state);
                }
                catch (Exception)
                {
                    // The client went away before the reply was written.
                }
            }
        }

        /// <summary>
        /// The client puts a GET's fields and the access token into the query, and a POST's fields into
        /// an url-encoded body; all of them are read.
        /// </summary>
        private static void Serve(HttpListenerContext context, Handlers state)
        {
            string raw = context.Request.RawUrl.TrimStart('/');
            string query = string.Empty;
            int q = raw.IndexOf('?');
            if (q >= 0)
            {
                query = raw.Substring(q + 1);
                raw = raw.Substring(0, q);
            }
            string endpoint = raw;

            Dictionary<string, string> fields = new Dictionary<string, string>();
            AddPairs(fields, query);
            if (context.Request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    AddPairs(fields, reader.ReadToEnd());
                }
            }

            object reply = state.Handle(WebUtility.UrlDecode(endpoint).TrimEnd('/'), fields);
            context.Response.StatusCode = reply == null ? 404 : 200;
            if (reply == null)
            {
                reply = Handlers.Error("not_found", "No such endpoint");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static void AddPairs(Dictionary<string, string> fields, string pairs)
        {
            foreach (string pair in pairs.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                fields[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }
        }
    }
}
