// Stands in for the NITRO SDK: the session with an appliance (nitro_service), its errors and the
// base of its resources. Calls go to the appliance's REST API (/nitro/v1/config and /nitro/v1/stat)
// as JSON; the session is the NITRO_AUTH_TOKEN cookie that login gives.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace com.citrix.netscaler.nitro.exception
{
    /// <summary>
    /// An error the appliance answered with, by its NITRO error code.
    /// </summary>
    public class nitro_exception : Exception
    {
        private readonly int _errorCode;

        public nitro_exception(string message, int errorCode) : base(message)
        {
            _errorCode = errorCode;
        }

        public int getErrorCode()
        {
            return _errorCode;
        }
    }
}

namespace com.citrix.netscaler.nitro.service
{
    using com.citrix.netscaler.nitro.exception;
    using com.citrix.netscaler.nitro.resource.Base;

    public class nitro_service
    {
        private readonly string _baseUrl;
        private string _sessionId;

        public nitro_service(string ipaddress, string protocol)
        {
            _baseUrl = protocol + "://" + ipaddress + "/nitro/v1/";
        }

        /// <summary>
        /// Seconds of inactivity after which the appliance ends the session, sent with login.
        /// </summary>
        public long timeout { get; set; } = 1800;

        public base_response login(string username, string password)
        {
            var reply = send("POST", "config/login", new JObject
            {
                ["login"] = new JObject { ["username"] = username, ["password"] = password, ["timeout"] = timeout },
            });
            _sessionId = (string)reply["sessionid"];
            return reply.ToObject<base_response>();
        }

        public base_response logout()
        {
            var reply = send("POST", "config/logout", new JObject { ["logout"] = new JObject() });
            _sessionId = null;
            return reply.ToObject<base_response>();
        }

        /// <summary>
        /// Sends one request and gives the answer's JSON; an answer with a non-zero error code is
        /// thrown as a nitro_exception.
        /// </summary>
        internal JObject send(string method, string path, JObject body)
        {
            var request = (HttpWebRequest)WebRequest.Create(_baseUrl + path);
            request.Method = method;
            request.Accept = "application/json";
            if (_sessionId != null)
                request.Headers.Add(HttpRequestHeader.Cookie, "NITRO_AUTH_TOKEN=" + _sessionId);
            if (body != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
                request.ContentType = "application/json";
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            string text;
            try
            {
                using (var response = request.GetResponse())
                    text = new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
            catch (WebException e) when (e.Response != null)
            {
                using (var response = e.Response)
                    text = new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
            var reply = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            int errorCode = (int?)reply["errorcode"] ?? 0;
            if (errorCode != 0)
                throw new nitro_exception((string)reply["message"], errorCode);
            return reply;
        }
    }
}

namespace com.citrix.netscaler.nitro.resource.Base
{
    using com.citrix.netscaler.nitro.service;

    public class base_response
    {
        public int errorcode;

        public string message;
    }

    /// <summary>
    /// What every resource shares: reading it from /config or /stat, by name or by filter
    /// arguments, and the actions named on it.
    /// </summary>
    public abstract class base_resource
    {
        protected static T[] get_resources<T>(nitro_service service, string kind, string resource, string name = null, string args = null)
        {
            string path = kind + "/" + resource + (name == null ? "" : "/" + Uri.EscapeDataString(name)) + (args == null ? "" : "?args=" + args);
            JToken found = service.send("GET", path, null)[resource];
            if (found == null)
                return new T[0];
            return (found is JArray ? found.Children().ToArray() : new[] { found }).Select(r => r.ToObject<T>()).ToArray();
        }

        protected static T get_resource<T>(nitro_service service, string kind, string resource, string name = null, string args = null)
        {
            return get_resources<T>(service, kind, resource, name, args).FirstOrDefault();
        }

        /// <summary>
        /// Filter arguments as NITRO writes them: "key:value,key:value", each value escaped.
        /// </summary>
        protected static string arguments(params object[] pairs)
        {
            return string.Join(",", Enumerable.Range(0, pairs.Length / 2).Where(i => pairs[2 * i + 1] != null)
                .Select(i => pairs[2 * i] + ":" + Uri.EscapeDataString(Convert.ToString(pairs[2 * i + 1], System.Globalization.CultureInfo.InvariantCulture))));
        }

        protected static base_response perform(nitro_service service, string resource, string action, JObject resourceBody)
        {
            return service.send("POST", "config/" + resource + "?action=" + action, new JObject { [resource] = resourceBody }).ToObject<base_response>();
        }
    }
}
