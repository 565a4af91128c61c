// Stand-in for the UnityHTTP library's Request/Response: real HTTP through HttpClient, sent without
// blocking the frame; the callback runs on the game thread during a frame (StandIn.Post).
// The setting GAME_SERVER_URL (environment variable, e.g. http://127.0.0.1:8090) sends every
// request's path and query to that base instead of the host the code names.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace UnityHTTP
{
    public class Request
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        // Bumped by StandIn.Reset: replies to requests sent before a reset are dropped.
        private static int generation;
        // Requests sent and not yet answered, and until when (a second after the newest was sent)
        // WaitForReplies holds for them.
        private static int inFlight;
        private static long holdUntilTicks;

        static Request()
        {
            StandIn.OnReset += () => Interlocked.Increment(ref generation);
        }

        public Response response;

        private readonly string method;
        private readonly string uri;
        private readonly byte[] body;

        public Request(string method, string uri)
        {
            this.method = method;
            this.uri = uri;
        }

        public Request(string method, string uri, WWWForm form) : this(method, uri)
        {
            body = form != null ? form.data : null;
        }

        /// <summary>A failed request (no connection, timeout 10 s) calls back with response.Text == "".</summary>
        public void Send(Action<Request> callback)
        {
            int sentIn = Volatile.Read(ref generation);
            Interlocked.Increment(ref inFlight);
            Interlocked.Exchange(ref holdUntilTicks, DateTime.UtcNow.AddSeconds(1).Ticks);
            Task.Run(async () =>
            {
                string text = string.Empty;
                try
                {
                    using (var message = new HttpRequestMessage(new HttpMethod(method.ToUpperInvariant()), TargetUri(uri)))
                    using (var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                    {
                        if (body != null)
                        {
                            message.Content = new ByteArrayContent(body);
                            message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        }
                        using (HttpResponseMessage reply = await client.SendAsync(message, timeout.Token))
                        {
                            text = await reply.Content.ReadAsStringAsync();
                        }
                    }
                }
                catch (Exception)
                {
                    text = string.Empty;
                }
                StandIn.Post(() =>
                {
                    if (sentIn != Volatile.Read(ref generation))
                    {
                        return;
                    }
                    response = new Response(text);
                    if (callback != null)
                    {
                        callback(this);
                    }
                });
                Interlocked.Decrement(ref inFlight);
            });
        }

        /// <summary>
        /// Not UnityHTTP's API: blocks until every request in flight has its reply posted for the
        /// next frame, or until a second after the newest was sent.
        /// </summary>
        public static void WaitForReplies()
        {
            while (Volatile.Read(ref inFlight) > 0 && DateTime.UtcNow.Ticks < Interlocked.Read(ref holdUntilTicks))
            {
                Thread.Sleep(1);
            }
        }

        private static Uri TargetUri(string address)
        {
            var original = new Uri(address);
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server))
            {
                return original;
            }
            var serverUri = new Uri(server);
            return new Uri(serverUri.GetLeftPart(UriPartial.Authority) + serverUri.AbsolutePath.TrimEnd('/') + original.PathAndQuery);
        }
    }

    public class Response
    {
        private readonly string text;

        internal Response(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
        }
    }
}
