// Stand-in for the game's server: HTTP listener on 127.0.0.1, request parsing, signature check and routing.
// The endpoint handlers are in Endpoints.cs, the per-user state in Users.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>One request as the server saw it.</summary>
    public class Received
    {
        public string Method;
        /// <summary>URL path as sent, e.g. "/account/get_skin".</summary>
        public string Path;
        public Dictionary<string, string> Query;
        /// <summary>POST form fields, URL-decoded (signature included); empty for GET.</summary>
        public Dictionary<string, string> Form;
        /// <summary>The reply code (the JSON "code", or the HTTP status for an empty reply).</summary>
        public int Code;
    }

    public partial class Server : IDisposable
    {
        /// <summary>Same values as NetworkConfig.SIGN_KEY and NetworkConfig.ROAS_SIGN_KEY in the client.</summary>
        private const string SignKey = "YOUR_SIGN_KEY";
        private const string RoasSignKey = "YOUR_ROAS_SIGN_KEY";

        /// <summary>get_ad_config is_real_name_on; default from GAME_SERVER_REAL_NAME=1.</summary>
        public bool RealNameOn { get; set; } = Environment.GetEnvironmentVariable("GAME_SERVER_REAL_NAME") == "1";

        /// <summary>get_ad_config second_per_minute; default from GAME_SERVER_SECOND_PER_MINUTE, else 60.</summary>
        public int SecondPerMinute { get; set; } = EnvInt("GAME_SERVER_SECOND_PER_MINUTE", 60);

        /// <summary>get_config game.star_min_value; default from GAME_SERVER_STAR_MIN_VALUE, else 25.</summary>
        public int StarMinValue { get; set; } = EnvInt("GAME_SERVER_STAR_MIN_VALUE", 25);

        /// <summary>Folder holding Challenge/challenge.txt and Challenge/challengeSettings.txt.</summary>
        public string TablesPath { get; set; } = FindTables();

        /// <summary>Local time used for "today" (daily reward, online time, age).</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.Now;

        public int Port { get; }
        public Users Users { get; } = new Users();

        /// <summary>Every request in arrival order; lock the list while reading it during a run.</summary>
        public List<Received> Received { get; } = new List<Received>();

        private readonly object _gate = new object();
        private HttpListener _listener;

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public Server(int port)
        {
            Port = port;
        }

        public void Start()
        {
            if (_listener != null)
            {
                return;
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            var listener = _listener;
            _listener = null;
            if (listener != null)
            {
                try
                {
                    listener.Stop();
                    listener.Close();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        public UserRecord FindUser(int uid)
        {
            lock (_gate)
            {
                return Users.FindUser(uid);
            }
        }

        /// <summary>The SMS code last sent to this phone and not yet used, or null.</summary>
        public string LastSmsCode(string phone)
        {
            lock (_gate)
            {
                return Users.SmsCode(phone);
            }
        }

        private async Task AcceptLoop()
        {
            var listener = _listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                var request = context.Request;
                string body = string.Empty;
                if (request.HasEntityBody)
                {
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                }

                string rawQuery = request.Url.Query.StartsWith("?") ? request.Url.Query.Substring(1) : request.Url.Query;
                var received = new Received
                {
                    Method = request.HttpMethod.ToUpperInvariant(),
                    Path = request.Url.AbsolutePath,
                    Query = ParsePairs(rawQuery),
                    Form = request.HttpMethod.ToUpperInvariant() == "POST" ? ParsePairs(body) : new Dictionary<string, string>()
                };

                Reply reply;
                lock (_gate)
                {
                    reply = Route(received, body);
                }
                received.Code = reply.Code;
                lock (Received)
                {
                    Received.Add(received);
                }
                Console.WriteLine("[GameServer] " + received.Method + " " + received.Path + " -> " + received.Code + " " +
                                  string.Join(" ", received.Query.Concat(received.Form).Select(f => f.Key + "=" + f.Value)));

                byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
                var response = context.Response;
                response.StatusCode = reply.HttpStatus;
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.OutputStream.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServer] " + e.Message);
                try
                {
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        private struct Reply
        {
            public int HttpStatus;
            public int Code;
            public string Body;
        }

        private static Reply Json(int code, string message, JsonObject data = null)
        {
            var root = new JsonObject
            {
                ["code"] = code,
                ["message"] = message,
                ["data"] = data ?? new JsonObject()
            };
            // App-level codes travel inside the JSON with HTTP 200 (a 302/303 status would be followed
            // as a redirect); only a bad signature and an unknown path also set the HTTP status.
            return new Reply
            {
                HttpStatus = code == 403 || code == 404 ? code : 200,
                Code = code,
                Body = root.ToJsonString(JsonOptions)
            };
        }

        private static Reply Empty()
        {
            return new Reply { HttpStatus = 200, Code = 200, Body = string.Empty };
        }

        private Reply Route(Received r, string body)
        {
            string[] seg = r.Path.Trim('/').Split('/');
            int n = seg.Length;

            // Log GETs: .../logstores/<store>/track?APIVersion=...
            if (r.Method == "GET" && n >= 3 && seg[n - 3] == "logstores" && seg[n - 1] == "track")
            {
                return Empty();
            }

            // Config GETs: config/get_config/<market>/<version>, config/get_ad_config/<market>/<version>,
            // config/get_achievement_config.
            if (r.Method == "GET")
            {
                if (n >= 4 && seg[n - 4] == "config" && seg[n - 3] == "get_config")
                {
                    return CommonConfig();
                }
                if (n >= 4 && seg[n - 4] == "config" && seg[n - 3] == "get_ad_config")
                {
                    return AdConfig();
                }
                if (n >= 2 && seg[n - 2] == "config" && seg[n - 1] == "get_achievement_config")
                {
                    return AchievementConfig();
                }
                return Json(404, "Not found: " + r.Path);
            }

            if (r.Method != "POST" || n < 2)
            {
                return Json(404, "Not found: " + r.Path);
            }

            // Signed POSTs: the client signs the endpoint name without base or leading slash.
            string endpoint = seg[n - 2] + "/" + seg[n - 1];
            bool report = seg[n - 2] == "upload_api";
            Func<Dictionary<string, string>, Reply> handler = null;
            if (!report && !Handlers.TryGetValue(endpoint, out handler))
            {
                return Json(404, "Not found: " + r.Path);
            }

            if (!SignatureValid(endpoint, body, report ? RoasSignKey : SignKey))
            {
                return Json(403, "Invalid signature");
            }

            return report ? Empty() : handler(r.Form);
        }

        /// <summary>
        /// signature = Base64(HMAC-SHA1(key, "POST&" + endpoint + "&" + UnEscapeURL(body without the signature field))).
        /// </summary>
        private static bool SignatureValid(string endpoint, string body, string key)
        {
            string sent = null;
            var kept = new List<string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.StartsWith("signature=", StringComparison.Ordinal))
                {
                    sent = pair.Substring("signature=".Length);
                }
                else
                {
                    kept.Add(pair);
                }
            }
            if (string.IsNullOrEmpty(sent))
            {
                return false;
            }

            string text = "POST&" + endpoint + "&" + WebUtility.UrlDecode(string.Join("&", kept));
            string expected;
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key)))
            {
                expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
            // Base64 holds '+', which a form encoder escapes as %2B; accept it unescaped as well.
            return expected == WebUtility.UrlDecode(sent) || expected == Uri.UnescapeDataString(sent);
        }

        private static Dictionary<string, string> ParsePairs(string text)
        {
            var result = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(text))
            {
                return result;
            }
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
                result[key] = value;
            }
            return result;
        }

        private static int EnvInt(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : fallback;
        }

        /// <summary>GAME_SERVER_TABLES, else the first StreamingAssets/Tables above the working or program folder.</summary>
        private static string FindTables()
        {
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_TABLES");
            if (!string.IsNullOrEmpty(env))
            {
                return env;
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "StreamingAssets", "Tables");
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }
    }
}
