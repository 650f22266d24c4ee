// Stands in for the AWS SDK's JSON-protocol pipeline (marshalling, Signature Version 4 signing,
// unmarshalling) in the stand-ins of AWSSDK.CloudWatch, AWSSDK.WorkSpaces and
// AWSSDK.DirectoryService, which link this file: one operation is a POST of the request as JSON
// to the client's ServiceURL with an X-Amz-Target header, and the JSON answer is read into the
// response type; an error answer becomes the service's exception.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Amazon.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Amazon.Runtime.Internal.StandIn
{
    internal static class JsonProtocol
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            Converters = { new ConstantClassConverter() }
        };

        public static Task<TResponse> InvokeAsync<TResponse>(ClientConfig config, AWSCredentials credentials, string targetPrefix, string operation, object request, Func<string, string, HttpStatusCode, Exception> error)
            where TResponse : AmazonWebServiceResponse
        {
            return Task.Run(() => Invoke<TResponse>(config, credentials, targetPrefix, operation, request, error));
        }

        public static TResponse Invoke<TResponse>(ClientConfig config, AWSCredentials credentials, string targetPrefix, string operation, object request, Func<string, string, HttpStatusCode, Exception> error)
            where TResponse : AmazonWebServiceResponse
        {
            var uri = new Uri(config.ServiceURL);
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(request, Settings));
            var web = (HttpWebRequest)WebRequest.Create(uri);
            web.Method = "POST";
            web.ContentType = "application/x-amz-json-1.1";
            web.Proxy = config.GetWebProxy();
            string target = targetPrefix + "." + operation;
            web.Headers["X-Amz-Target"] = target;
            Sign(web, uri, body, target, config.AuthenticationServiceName ?? config.RegionEndpointServiceName, config.AuthenticationRegion ?? Amazon.Util.AWSSDKUtils.DetermineRegion(config.ServiceURL), credentials.GetCredentials());
            using (var stream = web.GetRequestStream())
                stream.Write(body, 0, body.Length);
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)web.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse failed)
            {
                string text = Read(failed);
                JObject fault = null;
                try { fault = JObject.Parse(text); } catch (JsonException) { }
                string code = ((string)fault?["__type"] ?? failed.StatusCode.ToString()).Split('#').Last();
                throw error((string)fault?["message"] ?? (string)fault?["Message"] ?? text, code, failed.StatusCode);
            }
            using (response)
            {
                var result = JsonConvert.DeserializeObject<TResponse>(Read(response), Settings);
                result.HttpStatusCode = response.StatusCode;
                return result;
            }
        }

        private static string Read(HttpWebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>Signature Version 4 over host, x-amz-date and x-amz-target.</summary>
        private static void Sign(HttpWebRequest web, Uri uri, byte[] body, string target, string service, string region, ImmutableCredentials credentials)
        {
            string amzDate = DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'", System.Globalization.CultureInfo.InvariantCulture);
            string date = amzDate.Substring(0, 8);
            web.Headers["X-Amz-Date"] = amzDate;
            string host = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
            const string signedHeaders = "host;x-amz-date;x-amz-target";
            string canonical = "POST\n" + uri.AbsolutePath + "\n\nhost:" + host + "\nx-amz-date:" + amzDate + "\nx-amz-target:" + target + "\n\n" + signedHeaders + "\n" + Hex(Sha256(body));
            string scope = date + "/" + region + "/" + service + "/aws4_request";
            string toSign = "AWS4-HMAC-SHA256\n" + amzDate + "\n" + scope + "\n" + Hex(Sha256(Encoding.UTF8.GetBytes(canonical)));
            byte[] key = Encoding.UTF8.GetBytes("AWS4" + credentials.SecretKey);
            foreach (string part in new[] { date, region, service, "aws4_request" })
                key = Hmac(key, part);
            web.Headers["Authorization"] = "AWS4-HMAC-SHA256 Credential=" + credentials.AccessKey + "/" + scope + ", SignedHeaders=" + signedHeaders + ", Signature=" + Hex(Hmac(key, toSign));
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
    }

    /// <summary>A constant (unit, state, ...) travels as its string value.</summary>
    internal class ConstantClassConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(ConstantClass).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((ConstantClass)value).Value);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var fromString = objectType.GetMethod("op_Implicit", new[] { typeof(string) });
            return fromString.Invoke(null, new object[] { reader.Value.ToString() });
        }
    }

    /// <summary>Client configuration of a stand-in client: the endpoint is the ServiceURL.</summary>
    internal static class StandInConfig
    {
        public static Internal.IDefaultConfigurationProvider Defaults()
        {
            return new Internal.DefaultConfigurationProvider(new[] { new DefaultConfiguration { Name = DefaultConfigurationMode.Standard, RetryMode = RequestRetryMode.Standard } });
        }
    }
}
