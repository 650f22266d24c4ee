// Stand-in for a Horizon connection server's REST API (/rest/...), served over HTTPS on 127.0.0.1
// with a self-signed certificate made at start. It answers from the inventory it is given: a JSON
// object whose keys are resource paths without their version segment ("/rest/inventory/machines")
// and whose values are the lists the server holds there. It signs users in with the user, password
// and domain it is given and hands out expiring tokens, pages lists by size and page, filters them
// by the query's fields, returns and updates single objects by id, and carries out the actions of
// /.../action/{type} on the objects named in the body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace HorizonRestStandIn
{
    public class HorizonRestServer
    {
        private readonly JObject _inventory;
        private readonly string _user;
        private readonly string _password;
        private readonly string _domain;
        private readonly byte[] _secret = Guid.NewGuid().ToByteArray();
        private readonly object _sync = new object();
        private X509Certificate2 _certificate;
        private TcpListener _listener;

        public HorizonRestServer(JObject inventory, string user, string password, string domain)
        {
            _inventory = inventory;
            _user = user;
            _password = password;
            _domain = domain;
        }

        /// <summary>127.0.0.1:port, the server name to give the accessor.</summary>
        public string Address { get; private set; }

        /// <summary>How long an access token stays valid.</summary>
        public TimeSpan TokenLifetime { get; set; } = TimeSpan.FromMinutes(30);

        /// <summary>While set, every connection is closed as soon as it is accepted.</summary>
        public bool DropConnections { get; set; }

        /// <summary>Number of requests answered, refused ones included.</summary>
        public int RequestCount;

        public JObject Inventory => _inventory;

        public void Start(int port = 0)
        {
            _certificate = SelfSignedCertificate.Create("127.0.0.1");
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Address = "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Listen()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                if (DropConnections)
                {
                    return;
                }
                try
                {
                    using (var ssl = new SslStream(client.GetStream()))
                    {
                        ssl.AuthenticateAsServer(_certificate, false, SslProtocols.Tls12, false);
                        var request = HttpRequest.Read(ssl);
                        if (request == null)
                        {
                            return;
                        }
                        Interlocked.Increment(ref RequestCount);
                        var response = Answer(request);
                        response.Write(ssl);
                    }
                }
                catch (IOException)
                {
                }
                catch (AuthenticationException)
                {
                }
            }
        }

        private HttpResponse Answer(HttpRequest request)
        {
            try
            {
                if (request.Method == "POST" && request.Path == "/rest/login")
                    return Login(request);
                if (request.Method == "POST" && request.Path == "/rest/refresh")
                    return Refresh(request);
                if (!IsValidToken(request.Bearer, "access"))
                    return HttpResponse.Json(401, new JObject { ["error_message"] = "Authentication required" });
                lock (_sync)
                    return Route(request);
            }
            catch (Exception ex)
            {
                return HttpResponse.Json(500, new JObject { ["error_message"] = ex.Message });
            }
        }

        private HttpResponse Login(HttpRequest request)
        {
            var body = JObject.Parse(request.Body);
            string Field(string name) => (string)body.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;
            if (!string.Equals(Field("username"), _user, StringComparison.OrdinalIgnoreCase)
                || Field("password") != _password
                || !string.Equals(Field("domain"), _domain, StringComparison.OrdinalIgnoreCase))
            {
                return HttpResponse.Json(401, new JObject { ["error_message"] = "Invalid user credentials" });
            }
            return HttpResponse.Json(200, NewTokens());
        }

        private HttpResponse Refresh(HttpRequest request)
        {
            var body = JObject.Parse(request.Body);
            if (!IsValidToken((string)body["refresh_token"], "refresh"))
                return HttpResponse.Json(401, new JObject { ["error_message"] = "Invalid refresh token" });
            return HttpResponse.Json(200, NewTokens());
        }

        private JObject NewTokens()
        {
            return new JObject
            {
                ["access_token"] = Token("access", TokenLifetime),
                ["refresh_token"] = Token("refresh", TimeSpan.FromHours(8)),
            };
        }

        /// <summary>A JWT: header, payload with the kind and expiry, and its HMAC signature.</summary>
        private string Token(string kind, TimeSpan lifetime)
        {
            var header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            var payload = Base64Url(Encoding.UTF8.GetBytes(new JObject
            {
                ["kind"] = kind,
                ["exp"] = DateTimeOffset.UtcNow.Add(lifetime).ToUnixTimeSeconds(),
                ["jti"] = Guid.NewGuid().ToString(),
            }.ToString(Newtonsoft.Json.Formatting.None)));
            return header + "." + payload + "." + Sign(header + "." + payload);
        }

        private bool IsValidToken(string token, string kind)
        {
            var parts = token?.Split('.');
            if (parts == null || parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2])
                return false;
            var payload = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(parts[1])));
            return (string)payload["kind"] == kind && (long)payload["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private string Sign(string text)
        {
            using (var hmac = new HMACSHA256(_secret))
                return Base64Url(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        private static string Base64Url(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static byte[] FromBase64Url(string text)
        {
            var base64 = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(base64 + new string('=', (4 - base64.Length % 4) % 4));
        }

        /// <summary>The path without its version segments: /rest/inventory/v6/machines gives /rest/inventory/machines.</summary>
        private static string Resource(string path)
        {
            return "/" + string.Join("/", path.Trim('/').Split('/').Where(s => !Regex.IsMatch(s, "^v[0-9]+$")));
        }

        private HttpResponse Route(HttpRequest request)
        {
            var resource = Resource(request.Path);
            var segments = resource.Trim('/').Split('/');

            // .../action/{type}: the body lists the ids of the objects to act on.
            if (request.Method == "POST" && segments.Length >= 2 && segments[segments.Length - 2] == "action")
            {
                var collection = "/" + string.Join("/", segments.Take(segments.Length - 2));
                return Act(collection, segments[segments.Length - 1], JArray.Parse(request.Body));
            }

            if (_inventory[resource] is JObject single && request.Method == "GET")
                return HttpResponse.Json(200, single);
            if (_inventory[resource] is JArray list)
            {
                if (request.Method != "GET")
                    return HttpResponse.Json(405, new JObject { ["error_message"] = "Method not allowed" });
                return Page(Filter(list.Children<JObject>(), request.Query), request.Query);
            }

            // {collection}/{id}: one object of a list.
            var parent = "/" + string.Join("/", segments.Take(segments.Length - 1));
            var id = segments.Last();
            var item = (_inventory[parent] as JArray)?.Children<JObject>().FirstOrDefault(o => (string)o["id"] == id);
            if (item == null)
                return HttpResponse.Json(404, new JObject { ["error_message"] = "Requested entity does not exist" });
            if (request.Method == "GET")
                return HttpResponse.Json(200, item);
            if (request.Method == "PUT")
            {
                foreach (var property in JObject.Parse(request.Body).Properties())
                    if (property.Name != "id")
                        item[property.Name] = property.Value;
                return HttpResponse.Json(200, new JArray(new JObject { ["id"] = id, ["status_code"] = 200 }));
            }
            return HttpResponse.Json(405, new JObject { ["error_message"] = "Method not allowed" });
        }

        /// <summary>Keeps the items whose field of each query name holds the query's value; size and page only page.</summary>
        private static IEnumerable<JObject> Filter(IEnumerable<JObject> items, Dictionary<string, string> query)
        {
            foreach (var pair in query.Where(q => q.Key != "size" && q.Key != "page"))
                items = items.Where(i => i[pair.Key] != null && string.Equals(i[pair.Key].ToString(), pair.Value, StringComparison.OrdinalIgnoreCase));
            return items;
        }

        private static HttpResponse Page(IEnumerable<JObject> items, Dictionary<string, string> query)
        {
            var all = items.ToList();
            if (!query.TryGetValue("size", out var sizeText))
                return HttpResponse.Json(200, new JArray(all));
            int size = int.Parse(sizeText);
            int page = query.TryGetValue("page", out var pageText) ? int.Parse(pageText) : 0;
            var response = HttpResponse.Json(200, new JArray(all.Skip(page * size).Take(size)));
            if ((page + 1) * size < all.Count)
                response.Headers["HAS_MORE_RECORDS"] = "true";
            return response;
        }

        private HttpResponse Act(string collection, string action, JArray ids)
        {
            if (!(_inventory[collection] is JArray list))
                return HttpResponse.Json(404, new JObject { ["error_message"] = "Requested entity does not exist" });
            var results = new JArray();
            foreach (var id in ids.Values<string>())
            {
                var item = list.Children<JObject>().FirstOrDefault(o => (string)o["id"] == id);
                int status = item == null ? 404 : Apply(list, item, action);
                results.Add(new JObject { ["id"] = id, ["status_code"] = status });
            }
            return HttpResponse.Json(200, results);
        }

        /// <summary>Carries out one action on one object: 200 when done, 400 for an action the object has not.</summary>
        private static int Apply(JArray list, JObject item, string action)
        {
            switch (action)
            {
                case "enable": item["enabled"] = true; return 200;
                case "disable": item["enabled"] = false; return 200;
                case "enable-provisioning": item["enable_provisioning"] = true; return 200;
                case "disable-provisioning": item["enable_provisioning"] = false; return 200;
                case "enter-maintenance": item["state"] = "MAINTENANCE"; return 200;
                case "exit-maintenance":
                case "restart":
                case "recover": item["state"] = "AVAILABLE"; return 200;
                case "disconnect": item["session_state"] = "DISCONNECTED"; return 200;
                case "logoff":
                case "logoffforcibly": list.Remove(item); return 200;
                default: return 400;
            }
        }
    }
}
