// Stand-in for the Azure endpoints the Azure accessor (021_AzureCloud) calls: the managed identity
// token endpoint (as App Service serves it, reached through IDENTITY_ENDPOINT and IDENTITY_HEADER)
// and the management REST API. An HTTP server bound to 127.0.0.1 that issues tokens to the one
// identity it is given, lists the inventory's resources by path in pages with next links, and
// carries out the virtual machine power actions and session host changes on the inventory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AzureStandIn
{
    public class AzureServer : IDisposable
    {
        private static readonly Dictionary<string, string> PowerActions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["start"] = "PowerState/running",
            ["restart"] = "PowerState/running",
            ["powerOff"] = "PowerState/stopped",
            ["deallocate"] = "PowerState/deallocated",
            ["reapply"] = null,
        };

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> issuedTokens = new ConcurrentDictionary<string, string>();

        public AzureServer(int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        }

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port;

        /// <summary>The token endpoint, for IDENTITY_ENDPOINT.</summary>
        public string IdentityEndpoint => BaseUrl + "/msi/token";

        /// <summary>The secret callers of the token endpoint must send (X-IDENTITY-HEADER).</summary>
        public string IdentityHeader { get; set; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// The user-assigned identities (client ids) that get tokens; a request without a client
        /// id is the machine's system-assigned identity, which always gets one.
        /// </summary>
        public HashSet<string> UserAssignedClientIds { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The inventory: a list's path in lower case (as "/subscriptions/s1/resourcegroups") to
        /// its resources, each a JSON object whose "id" is the resource's path.
        /// </summary>
        public ConcurrentDictionary<string, List<JObject>> Lists { get; } = new ConcurrentDictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Paths answered with the body given as it is (status 200), whatever it holds.</summary>
        public ConcurrentDictionary<string, string> RawAnswers { get; } = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Resources in a page; more give a nextLink.</summary>
        public int PageSize { get; set; } = 100;

        /// <summary>Every request received, as "METHOD path?query".</summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        public static AzureServer FromFile(string inventoryFile, int port = 0)
        {
            var server = new AzureServer(port);
            var inventory = JObject.Parse(File.ReadAllText(inventoryFile));
            foreach (var list in inventory.Properties())
            {
                server.Lists[list.Name] = list.Value.Children<JObject>().ToList();
            }

            return server;
        }

        public AzureServer Start()
        {
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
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

        /// <summary>The resource of this id (any list), or null.</summary>
        public JObject Find(string id) =>
            Lists.Values.SelectMany(l => l).FirstOrDefault(r => string.Equals((string)r["id"], id, StringComparison.OrdinalIgnoreCase));

        private void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            int status;
            string body;
            var headers = new Dictionary<string, string>();
            try
            {
                var request = context.Request;
                string requestBody;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    requestBody = reader.ReadToEnd();
                }

                Requests.Enqueue(request.HttpMethod + " " + request.Url.PathAndQuery);
                (status, body) = Answer(request.HttpMethod, request.Url, request.Headers, requestBody, headers);
            }
            catch (Exception ex)
            {
                (status, body) = Error(500, "InternalServerError", ex.Message);
            }

            try
            {
                var response = context.Response;
                response.StatusCode = status;
                response.ContentType = "application/json; charset=utf-8";
                foreach (var header in headers)
                {
                    response.Headers[header.Key] = header.Value;
                }

                var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
                // the caller went away
            }
        }

        private (int, string) Answer(string method, Uri url, System.Collections.Specialized.NameValueCollection requestHeaders, string requestBody, Dictionary<string, string> headers)
        {
            var path = url.AbsolutePath.TrimEnd('/');
            var query = HttpUtility.ParseQueryString(url.Query);

            if (path.Equals("/msi/token", StringComparison.OrdinalIgnoreCase))
            {
                return IssueToken(requestHeaders["X-IDENTITY-HEADER"], query);
            }

            var authorization = requestHeaders["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !issuedTokens.ContainsKey(authorization.Substring(7).Trim()))
            {
                return Error(401, "InvalidAuthenticationToken", "The access token is invalid.");
            }

            if (string.IsNullOrEmpty(query["api-version"]))
            {
                return Error(400, "MissingApiVersionParameter", "The api-version query parameter (?api-version=) is required for all requests.");
            }

            if (RawAnswers.TryGetValue(path, out var raw))
            {
                return (200, raw);
            }

            if (method == "GET" && Lists.TryGetValue(path, out var list))
            {
                return Page(path, list, query);
            }

            var slash = path.LastIndexOf('/');
            if (method == "POST" && slash > 0 && PowerActions.TryGetValue(path.Substring(slash + 1), out var powerState))
            {
                var machine = Find(path.Substring(0, slash));
                if (machine == null)
                {
                    return Error(404, "ResourceNotFound", $"The Resource '{path.Substring(0, slash)}' was not found.");
                }

                if (powerState != null)
                {
                    lock (machine)
                    {
                        machine["properties"] = machine["properties"] ?? new JObject();
                        machine["properties"]["status"] = new JObject { ["powerState"] = powerState };
                    }
                }

                return (202, string.Empty);
            }

            if (method == "PATCH")
            {
                var resource = Find(path);
                if (resource == null)
                {
                    return Error(404, "ResourceNotFound", $"The Resource '{path}' was not found.");
                }

                var patch = JObject.Parse(requestBody);
                lock (resource)
                {
                    resource.Merge(patch, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
                    return (200, resource.ToString(Formatting.None));
                }
            }

            return Error(404, "NotFound", $"No resource at '{path}'.");
        }

        private (int, string) IssueToken(string identityHeader, System.Collections.Specialized.NameValueCollection query)
        {
            if (identityHeader != IdentityHeader)
            {
                return (401, JsonConvert.SerializeObject(new { error = "unauthorized_client", error_description = "The identity header is missing or wrong." }));
            }

            var clientId = query["client_id"];
            if (clientId != null && !UserAssignedClientIds.Contains(clientId))
            {
                return (400, JsonConvert.SerializeObject(new { error = "invalid_request", error_description = $"No managed identity with client id '{clientId}'." }));
            }

            var token = Guid.NewGuid().ToString("N");
            issuedTokens[token] = clientId ?? string.Empty;
            var expiresOn = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds();
            return (200, JsonConvert.SerializeObject(new
            {
                access_token = token,
                expires_on = expiresOn.ToString(),
                resource = query["resource"],
                token_type = "Bearer",
                client_id = clientId ?? string.Empty,
            }));
        }

        private (int, string) Page(string path, List<JObject> list, System.Collections.Specialized.NameValueCollection query)
        {
            int.TryParse(query["$skiptoken"], out var skip);
            List<JObject> items;
            lock (list)
            {
                items = list.Skip(skip).Take(PageSize).Select(i => (JObject)i.DeepClone()).ToList();
            }

            var page = new JObject { ["value"] = new JArray(items) };
            if (skip + PageSize < list.Count)
            {
                page["nextLink"] = BaseUrl + path + "?api-version=" + Uri.EscapeDataString(query["api-version"]) + "&$skiptoken=" + (skip + PageSize);
            }

            return (200, page.ToString(Formatting.None));
        }

        private static (int, string) Error(int status, string code, string message) =>
            (status, JsonConvert.SerializeObject(new { error = new { code, message } }));

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
