// Stand-in for the game's web server (JuneAPI.API_URL.BASE_URL): a small HTTP server on 127.0.0.1 that answers every
// path JuneAPI calls with the keys the client reads, keeps what clients post (profiles, level times, gifts sent and
// requested) in memory and answers reads from it. No game rules live here: plain storage and look-up.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class Server
    {
        private static readonly object s_Lock = new object();
        private static Thread s_Thread;
        private static string s_BaseUrl;
        private static Records s_Records;

        /// <summary>
        /// Starts the server on a free port (once; later calls return the same address) and returns its base URL,
        /// e.g. "http://127.0.0.1:40123", without a trailing '/'.
        /// </summary>
        public static string Start()
        {
            lock (s_Lock)
            {
                if (s_BaseUrl != null)
                {
                    return s_BaseUrl;
                }
                HttpListenerException lastError = null;
                for (int attempt = 0; attempt < 10; attempt++)
                {
                    int port = FreePort();
                    HttpListener listener = new HttpListener();
                    listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
                    try
                    {
                        listener.Start();
                    }
                    catch (HttpListenerException e)
                    {
                        // The port was taken between the probe and the start: try another.
                        lastError = e;
                        listener.Close();
                        continue;
                    }
                    s_Records = new Records();
                    s_BaseUrl = string.Format("http://127.0.0.1:{0}", port);
                    s_Thread = new Thread(() => Serve(listener));
                    s_Thread.IsBackground = true;
                    s_Thread.Name = "GameServer";
                    s_Thread.Start();
                    Console.WriteLine("[GameServer] Listening on " + s_BaseUrl);
                    return s_BaseUrl;
                }
                throw new InvalidOperationException("The game server stand-in could not start", lastError);
            }
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[GameServer] " + e.Message);
                    try
                    {
                        context.Response.Abort();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = NormalisePath(request.Url.AbsolutePath);
            int status = 200;
            JsonObject answer;
            JsonObject fields = ReadFields(request);
            if (fields == null)
            {
                status = 400;
                answer = Records.Fail("Unreadable request");
            }
            else
            {
                lock (s_Lock)
                {
                    answer = s_Records.Answer(path, fields);
                }
                if (answer == null)
                {
                    status = 404;
                    answer = Records.Fail("Unknown path " + path);
                }
            }
            byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.OutputStream.Close();
        }

        /// <summary>
        /// "//Player/Sync/" and "/player/sync" both give "Player/Sync" as the client names it.
        /// </summary>
        private static string NormalisePath(string path)
        {
            string[] parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return string.Join("/", parts);
        }

        /// <summary>
        /// The request's fields: the query string's, plus those of the body. A body is the client's envelope
        /// { "key":..., "payload":"<escaped JSON>" } or a plain JSON object. Null when the body cannot be read.
        /// </summary>
        private static JsonObject ReadFields(HttpListenerRequest request)
        {
            JsonObject fields = new JsonObject();
            foreach (string key in request.QueryString.AllKeys)
            {
                if (key != null)
                {
                    fields[key] = request.QueryString[key];
                }
            }
            if (!request.HasEntityBody)
            {
                return fields;
            }
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            JsonObject posted = ParseBody(body);
            if (posted == null)
            {
                return null;
            }
            foreach (var pair in posted)
            {
                fields[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
            }
            return fields;
        }

        private static JsonObject ParseBody(string body)
        {
            body = body.Trim();
            if (body.Length == 0)
            {
                return new JsonObject();
            }
            JsonObject envelope = ParseObject(body);
            if (envelope == null)
            {
                return null;
            }
            string payload = Records.Text(envelope["payload"]);
            if (payload != null)
            {
                return ParseObject(Unescape(payload));
            }
            return envelope;
        }

        private static JsonObject ParseObject(string text)
        {
            try
            {
                return JsonNode.Parse(text) as JsonObject;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
