// Stand-in for the AWS endpoints that the AWS collectors call, all at one address on 127.0.0.1:
// EC2 and STS over their query protocol (form POST, XML answers) and CloudWatch, WorkSpaces and
// Directory Service over AWS JSON (X-Amz-Target). It answers from the inventory it is given:
// "account", "ec2" (EC2's own sets: reservationSet, volumeSet, addressesSet, instanceStatusSet,
// reservedInstancesSet, imagesSet, snapshotSet, subnetSet, and screenshots by instance id),
// "metrics" (dimension value -> metric name -> average), "alarms", "workspaces", "bundles",
// "connectionStatuses", "workspaceDirectories", "connectionAliases", "tags" (by resource id) and
// "directories". It checks each request's Signature Version 4 against the one key pair it knows,
// starts, stops and reboots instances of the inventory, and answers an operation named in
// RawAnswers with that text as it is.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AwsStandIn
{
    public class AwsServer
    {
        private static readonly XNamespace Ec2 = "http://ec2.amazonaws.com/doc/2016-11-15/";
        private static readonly XNamespace Sts = "https://sts.amazonaws.com/doc/2011-06-15/";
        private readonly JObject _inventory;
        private readonly string _accessKey;
        private readonly string _secretKey;
        private readonly object _sync = new object();
        private HttpListener _listener;

        public AwsServer(JObject inventory, string accessKey, string secretKey)
        {
            _inventory = inventory;
            _accessKey = accessKey;
            _secretKey = secretKey;
        }

        /// <summary>http://127.0.0.1:port, the service URL to give the collectors.</summary>
        public string BaseAddress { get; private set; }

        public JObject Inventory => _inventory;

        /// <summary>Operation name (such as DescribeInstances) -> text answered as it is.</summary>
        public ConcurrentDictionary<string, string> RawAnswers { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>Operations answered, refused ones included, in order.</summary>
        public ConcurrentQueue<string> Calls { get; } = new ConcurrentQueue<string>();

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseAddress = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            // Any host name: a request through a proxy names the regional endpoint it is meant for.
            _listener.Prefixes.Add("http://*:" + port + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop() => _listener.Close();

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            byte[] body;
            using (var memory = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            string target = context.Request.Headers["X-Amz-Target"];
            bool json = target != null;
            NameValueCollection form = json ? new NameValueCollection() : HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body));
            string operation = json ? target.Substring(target.IndexOf('.') + 1) : form["Action"];
            Calls.Enqueue(operation);
            int status = 200;
            string text;
            try
            {
                if (!Authorized(context.Request, body))
                    throw new AwsError(operation == "GetCallerIdentity" ? 403 : json ? 400 : 401,
                        json ? "UnrecognizedClientException" : operation == "GetCallerIdentity" ? "InvalidClientTokenId" : "AuthFailure",
                        "The security token included in the request is invalid.");
                if (RawAnswers.TryGetValue(operation, out text))
                { }
                else if (json)
                    text = AnswerJson(operation, JObject.Parse(Encoding.UTF8.GetString(body))).ToString(Formatting.None);
                else
                    text = AnswerQuery(operation, form).ToString(SaveOptions.DisableFormatting);
            }
            catch (AwsError e)
            {
                status = e.Status;
                text = json ? new JObject { ["__type"] = e.Code, ["message"] = e.Message }.ToString(Formatting.None)
                    : operation == "GetCallerIdentity"
                        ? new XElement(Sts + "ErrorResponse", new XElement(Sts + "Error", new XElement(Sts + "Type", "Sender"), new XElement(Sts + "Code", e.Code), new XElement(Sts + "Message", e.Message)), new XElement(Sts + "RequestId", Guid.NewGuid())).ToString()
                        : new XElement("Response", new XElement("Errors", new XElement("Error", new XElement("Code", e.Code), new XElement("Message", e.Message))), new XElement("RequestID", Guid.NewGuid())).ToString();
            }
            byte[] answer = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = json ? "application/x-amz-json-1.1" : "text/xml";
            context.Response.Headers["x-amzn-RequestId"] = Guid.NewGuid().ToString();
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        /// <summary>Checks the Signature Version 4 of the request against the known key pair.</summary>
        private bool Authorized(HttpListenerRequest request, byte[] body)
        {
            var match = Regex.Match(request.Headers["Authorization"] ?? "", @"Credential=([^/]+)/([^,]+), *SignedHeaders=([^,]+), *Signature=([0-9a-f]+)");
            if (!match.Success || match.Groups[1].Value != _accessKey)
                return false;
            string scope = match.Groups[2].Value, signedHeaders = match.Groups[3].Value;
            // A regional endpoint (service.REGION.amazonaws.com) refuses a credential scoped to another region.
            var region = Regex.Match(request.Headers["Host"] ?? "", @"([^.:]+)\.amazonaws\.com");
            if (region.Success && scope.Split('/')[1] != region.Groups[1].Value)
                return false;
            string headers = string.Concat(signedHeaders.Split(';').Select(h => h + ":" + Regex.Replace((request.Headers[h] ?? "").Trim(), " +", " ") + "\n"));
            string query = string.Join("&", (request.Url.Query.TrimStart('?')).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).OrderBy(p => p, StringComparer.Ordinal));
            string payload = request.Headers["x-amz-content-sha256"] ?? Hex(Sha256(body));
            string canonical = request.HttpMethod + "\n" + request.Url.AbsolutePath + "\n" + query + "\n" + headers + "\n" + signedHeaders + "\n" + payload;
            string amzDate = request.Headers["X-Amz-Date"];
            string toSign = "AWS4-HMAC-SHA256\n" + amzDate + "\n" + scope + "\n" + Hex(Sha256(Encoding.UTF8.GetBytes(canonical)));
            byte[] key = Encoding.UTF8.GetBytes("AWS4" + _secretKey);
            foreach (string part in scope.Split('/'))
                key = Hmac(key, part);
            return Hex(Hmac(key, toSign)) == match.Groups[4].Value;
        }

        private XElement AnswerQuery(string action, NameValueCollection form)
        {
            if (action == "GetCallerIdentity")
                return new XElement(Sts + "GetCallerIdentityResponse",
                    new XElement(Sts + "GetCallerIdentityResult",
                        new XElement(Sts + "Arn", "arn:aws:iam::" + _inventory["account"] + ":user/collector"),
                        new XElement(Sts + "UserId", _accessKey),
                        new XElement(Sts + "Account", (string)_inventory["account"])),
                    new XElement(Sts + "ResponseMetadata", new XElement(Sts + "RequestId", Guid.NewGuid())));
            var ec2 = (JObject)_inventory["ec2"] ?? new JObject();
            var answer = new XElement(Ec2 + (action + "Response"), new XElement(Ec2 + "requestId", Guid.NewGuid()));
            lock (_sync)
            {
                switch (action)
                {
                    case "DescribeInstances":
                        var ids = Listed(form, "InstanceId");
                        answer.Add(Element("reservationSet", new JArray(Set(ec2, "reservationSet").Where(r => ids.Count == 0 || r["instancesSet"].Any(i => ids.Contains((string)i["instanceId"]))))));
                        break;
                    case "DescribeImages":
                        answer.Add(Element("imagesSet", Filter(Set(ec2, "imagesSet"), "imageId", Listed(form, "ImageId"))));
                        break;
                    case "DescribeSubnets":
                        answer.Add(Element("subnetSet", Filter(Set(ec2, "subnetSet"), "subnetId", Listed(form, "SubnetId"))));
                        break;
                    case "DescribeInstanceStatus":
                        // Without IncludeAllInstances, EC2 answers the statuses of running instances only.
                        bool allInstances = form["IncludeAllInstances"] == "true";
                        answer.Add(Element("instanceStatusSet", new JArray(Set(ec2, "instanceStatusSet").Where(s => allInstances
                            || Set(ec2, "reservationSet").SelectMany(r => r["instancesSet"]).Any(i => (string)i["instanceId"] == (string)s["instanceId"] && (string)i["instanceState"]?["name"] == "running")))));
                        break;
                    case "DescribeVolumes":
                    case "DescribeAddresses":
                    case "DescribeReservedInstances":
                    case "DescribeSnapshots":
                        string set = new Dictionary<string, string> { ["DescribeVolumes"] = "volumeSet", ["DescribeAddresses"] = "addressesSet", ["DescribeReservedInstances"] = "reservedInstancesSet", ["DescribeSnapshots"] = "snapshotSet" }[action];
                        answer.Add(Element(set, Set(ec2, set)));
                        break;
                    case "StartInstances":
                    case "StopInstances":
                        var changes = new JArray();
                        foreach (string id in Listed(form, "InstanceId"))
                        {
                            var state = (JObject)Instance(ec2, id)["instanceState"];
                            var previous = (JObject)state.DeepClone();
                            bool start = action == "StartInstances";
                            if ((string)state["name"] == "terminated")
                                throw new AwsError(400, "IncorrectInstanceState", "The instance '" + id + "' is not in a state from which it can be " + (start ? "started." : "stopped."));
                            state["code"] = start ? 16 : 80;
                            state["name"] = start ? "running" : "stopped";
                            if (start)
                                Instance(ec2, id)["launchTime"] = DateTime.UtcNow; // EC2 stamps the launch time again at each start
                            changes.Add(new JObject { ["instanceId"] = id, ["currentState"] = state.DeepClone(), ["previousState"] = previous });
                        }
                        answer.Add(Element("instancesSet", changes));
                        break;
                    case "RebootInstances":
                        foreach (string id in Listed(form, "InstanceId"))
                            Instance(ec2, id);
                        answer.Add(new XElement(Ec2 + "return", "true"));
                        break;
                    case "GetConsoleScreenshot":
                        string instance = form["InstanceId"];
                        Instance(ec2, instance);
                        answer.Add(new XElement(Ec2 + "instanceId", instance), new XElement(Ec2 + "imageData", (string)ec2["screenshots"]?[instance] ?? ""));
                        break;
                    default:
                        throw new AwsError(400, "InvalidAction", "The action " + action + " is not valid for this web service.");
                }
            }
            return answer;
        }

        private JObject AnswerJson(string operation, JObject request)
        {
            switch (operation)
            {
                case "GetMetricStatistics":
                    var metric = request["Dimensions"]?.Select(d => _inventory["metrics"]?[(string)d["Value"]]?[(string)request["MetricName"]]).FirstOrDefault(v => v != null);
                    return new JObject
                    {
                        ["Label"] = request["MetricName"],
                        ["Datapoints"] = metric == null ? new JArray() : new JArray(new JObject { ["Timestamp"] = DateTime.UtcNow, ["Average"] = metric, ["Unit"] = request["Unit"] })
                    };
                case "DescribeAlarms":
                    return new JObject { ["MetricAlarms"] = List("alarms") };
                case "DescribeWorkspaces":
                    int limit = (int?)request["Limit"] ?? int.MaxValue;
                    return new JObject { ["Workspaces"] = new JArray(List("workspaces").Take(limit)) };
                case "DescribeWorkspaceBundles":
                    return new JObject { ["Bundles"] = Filter(List("bundles"), "BundleId", Ids(request["BundleIds"])) };
                case "DescribeWorkspacesConnectionStatus":
                    return new JObject { ["WorkspacesConnectionStatus"] = Filter(List("connectionStatuses"), "WorkspaceId", Ids(request["WorkspaceIds"])) };
                case "DescribeWorkspaceDirectories":
                    return new JObject { ["Directories"] = Filter(List("workspaceDirectories"), "DirectoryId", Ids(request["DirectoryIds"])) };
                case "DescribeDirectories":
                    return new JObject { ["DirectoryDescriptions"] = Filter(List("directories"), "DirectoryId", Ids(request["DirectoryIds"])) };
                case "DescribeConnectionAliases":
                    string resource = (string)request["ResourceId"];
                    return new JObject { ["ConnectionAliases"] = new JArray(List("connectionAliases").Where(a => a["Associations"]?.Any(s => (string)s["ResourceId"] == resource) ?? false)) };
                case "DescribeTags":
                    return new JObject { ["TagList"] = _inventory["tags"]?[(string)request["ResourceId"]] ?? new JArray() };
                default:
                    throw new AwsError(400, "UnknownOperationException", operation);
            }
        }

        private JArray List(string name) => (JArray)_inventory[name] ?? new JArray();

        private static JArray Set(JObject ec2, string name) => (JArray)ec2[name] ?? new JArray();

        private static List<string> Ids(JToken list) => list?.Select(t => (string)t).ToList() ?? new List<string>();

        private static JArray Filter(JArray items, string key, List<string> ids) => new JArray(items.Where(i => ids.Count == 0 || ids.Contains((string)i[key])));

        /// <summary>The values of Name.1, Name.2, ... in a query request.</summary>
        private static List<string> Listed(NameValueCollection form, string name) =>
            form.AllKeys.Where(k => k != null && Regex.IsMatch(k, "^" + name + @"\.\d+$")).Select(k => form[k]).ToList();

        private static JObject Instance(JObject ec2, string id)
        {
            var instance = Set(ec2, "reservationSet").SelectMany(r => r["instancesSet"]).FirstOrDefault(i => (string)i["instanceId"] == id);
            if (instance == null)
                throw new AwsError(400, "InvalidInstanceID.NotFound", "The instance ID '" + id + "' does not exist");
            return (JObject)instance;
        }

        /// <summary>A JSON value in EC2's XML: objects are elements, arrays hold one item each.</summary>
        private static XElement Element(string name, JToken value)
        {
            var element = new XElement(Ec2 + name);
            if (value is JObject obj)
                element.Add(obj.Properties().Select(p => Element(p.Name, p.Value)));
            else if (value is JArray array)
                element.Add(array.Select(i => Element("item", i)));
            else if (value.Type == JTokenType.Date)
                element.Value = ((DateTime)value).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", System.Globalization.CultureInfo.InvariantCulture);
            else if (value.Type == JTokenType.Boolean)
                element.Value = (bool)value ? "true" : "false";
            else
                element.Value = (string)value ?? "";
            return element;
        }

        private static byte[] Sha256(byte[] data)
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(data);
        }

        private static byte[] Hmac(byte[] key, string data)
        {
            using (var hmac = new HMACSHA256(key))
                return hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
        }

        private static string Hex(byte[] data) => string.Concat(data.Select(b => b.ToString("x2")));

        private class AwsError : Exception
        {
            public AwsError(int status, string code, string message) : base(message)
            {
                Status = status;
                Code = code;
            }

            public int Status { get; }
            public string Code { get; }
        }
    }
}
