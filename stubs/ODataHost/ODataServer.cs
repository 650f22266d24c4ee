// Stand-in for the hosts the delivery site and cloud accessors reach over HTTP: the site's Monitor
// OData service and the cloud's sign-in, management and monitor APIs. An HTTP server bound to
// 127.0.0.1 that serves each entity set it is given as OData JSON pages ($top, $skip and
// @odata.count; filters and expansions are not applied, so a test gives the entities the query
// would select, already expanded), signs callers in with one user's password (Basic) or with a
// bearer token it issued for one client's secret, and answers any other request through the
// function a test gives it (an answer starting with '<' goes out as Atom, as a v2/v3 site writes it).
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

namespace ODataHost
{
    public class ODataServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> issuedTokens = new ConcurrentDictionary<string, string>();

        public ODataServer()
        {
            Port = FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        }

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port;

        /// <summary>
        /// Entity set name (the last segment of the path) to its entities, each a JSON object.
        /// </summary>
        public ConcurrentDictionary<string, List<string>> EntitySets { get; } = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// When set, requests must carry this user and password (Basic).
        /// </summary>
        public NetworkCredential User { get; set; }

        /// <summary>
        /// When set, a POST to a path ending in /tokens/clients with this client's id and secret
        /// gets a token, and other requests must carry one (Authorization: ...Bearer=token or
        /// Bearer token).
        /// </summary>
        public NetworkCredential Client { get; set; }

        /// <summary>
        /// Answers the requests that are not entity set reads; null or no function gives 404.
        /// </summary>
        public Func<ODataRequest, ODataReply> Answer { get; set; }

        /// <summary>
        /// Every request received, in order.
        /// </summary>
        public ConcurrentQueue<ODataRequest> Requests { get; } = new ConcurrentQueue<ODataRequest>();

        public ODataServer Start()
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
            ODataReply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                var request = new ODataRequest(context.Request.HttpMethod, context.Request.Url, context.Request.Headers["Authorization"], body);
                Requests.Enqueue(request);
                reply = Reply(request);
            }
            catch (Exception ex)
            {
                reply = ODataReply.Error(500, ex.Message);
            }

            try
            {
                var response = context.Response;
                response.StatusCode = reply.Status;
                if (reply.Status == 401 && User != null)
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"stand-in\"");
                var bytes = Encoding.UTF8.GetBytes(reply.Body ?? string.Empty);
                response.ContentType = (reply.Body ?? string.Empty).StartsWith("<") ? "application/atom+xml; charset=utf-8" : "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        private ODataReply Reply(ODataRequest request)
        {
            if (Client != null && request.Method == "POST" && request.Path.EndsWith("/tokens/clients", StringComparison.OrdinalIgnoreCase))
                return IssueToken(request);

            if (!SignedIn(request))
                return ODataReply.Error(401, "Unauthorized");

            string set = request.Path.TrimEnd('/').Split('/').Last();
            if (request.Method == "GET" && EntitySets.TryGetValue(set, out var entities))
                return Page(entities, request.Query);

            return Answer?.Invoke(request) ?? ODataReply.Error(404, "No such resource: " + request.Path);
        }

        private bool SignedIn(ODataRequest request)
        {
            string authorization = request.Authorization ?? string.Empty;
            if (User != null)
            {
                string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(User.UserName + ":" + User.Password));
                if (authorization != expected)
                    return false;
            }

            if (Client != null)
            {
                int at = authorization.IndexOf("Bearer", StringComparison.OrdinalIgnoreCase);
                string token = at < 0 ? string.Empty : authorization.Substring(at + 6).TrimStart('=', ' ').Trim();
                if (!issuedTokens.ContainsKey(token))
                    return false;
            }

            return true;
        }

        private ODataReply IssueToken(ODataRequest request)
        {
            var form = HttpUtility.ParseQueryString(request.Body);
            if (form["client_id"] != Client.UserName || form["client_secret"] != Client.Password)
                return ODataReply.Error(401, "Invalid client credentials");

            string token = Guid.NewGuid().ToString("N");
            issuedTokens[token] = form["client_id"];
            return new ODataReply(200, "{\"token_type\":\"bearer\",\"access_token\":\"" + token + "\",\"expires_in\":\"3600\"}");
        }

        /// <summary>
        /// One page of the set: $skip entities passed over, at most $top given, and the count of the
        /// whole set.
        /// </summary>
        private static ODataReply Page(List<string> entities, System.Collections.Specialized.NameValueCollection query)
        {
            List<string> all;
            lock (entities)
                all = entities.ToList();

            int skip = int.TryParse(query["$skip"], out var s) ? s : 0;
            int top = int.TryParse(query["$top"], out var t) ? t : all.Count;
            var page = all.Skip(skip).Take(top);
            return new ODataReply(200, "{\"@odata.count\":" + all.Count + ",\"value\":[" + string.Join(",", page) + "]}");
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
