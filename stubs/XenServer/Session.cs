// Stands in for XenAPI.Session of the XenServer SDK: a JSON-RPC connection to a pool master.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace XenAPI
{
    public enum API_Version
    {
        API_1_1 = 1,
        API_1_2,
        API_1_3,
    }

    public class Session
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            // XenAPI sends a datetime as a UTC string in ISO 8601's basic date form, 20240101T00:00:00Z.
            Converters = { new XenEnumConverter(), new XenRefConverter(),
                new IsoDateTimeConverter { DateTimeFormat = "yyyyMMdd'T'HH:mm:ss'Z'", Culture = CultureInfo.InvariantCulture, DateTimeStyles = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal } },
        });

        private readonly Uri _url;

        /// <summary>Port 443 is reached over https, any other port over plain http.</summary>
        public Session(string host, int port)
        {
            _url = new Uri((port == 443 ? "https://" : "http://") + host + ":" + port + "/jsonrpc");
        }

        /// <summary>The session reference that every later call carries.</summary>
        public string opaque_ref { get; private set; }

        public void login_with_password(string username, string password, API_Version version)
        {
            opaque_ref = Call("session.login_with_password", username, password, version.ToString()).ToObject<string>();
        }

        public void logout()
        {
            Call("session.logout", opaque_ref);
            opaque_ref = null;
        }

        /// <summary>
        /// Posts {method, params} and returns the result; an error reply throws Failure with the
        /// server's error description.
        /// </summary>
        internal JToken Call(string method, params object[] args)
        {
            var request = new JObject
            {
                ["jsonrpc"] = "2.0",
                ["method"] = method,
                ["params"] = JArray.FromObject(args, Serializer),
                ["id"] = 1,
            };
            string reply;
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                reply = client.UploadString(_url, request.ToString(Formatting.None));
            }
            var response = JObject.Parse(reply);
            if (response["error"] != null && response["error"].Type != JTokenType.Null)
                throw new Failure(response["error"]["data"].ToObject<List<string>>());
            return response["result"];
        }

        internal Dictionary<XenRef<T>, T> GetAllRecords<T>(string className) where T : XenObject<T>
        {
            var result = new Dictionary<XenRef<T>, T>();
            foreach (JProperty record in ((JObject)Call(className + ".get_all_records", opaque_ref)).Properties())
            {
                T item = record.Value.ToObject<T>(Serializer);
                item.opaque_ref = record.Name;
                // A reference field the server left out reads as the null reference, as in XenAPI.
                foreach (var field in typeof(T).GetFields())
                    if (field.GetValue(item) == null && new XenRefConverter().CanConvert(field.FieldType))
                        field.SetValue(item, Activator.CreateInstance(field.FieldType, "OpaqueRef:NULL"));
                result.Add(new XenRef<T>(record.Name), item);
            }
            return result;
        }
    }

    /// <summary>An enum value by its name; a name the enum lacks reads as its unknown member, as XenAPI reads it.</summary>
    internal class XenEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException)
            {
                return Enum.Parse(objectType, "unknown");
            }
        }
    }
}
