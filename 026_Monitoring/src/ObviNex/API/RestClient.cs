/*
 * Wraps an HttpClient whose requests all pass through a token-handling message handler, and turns
 * GET responses into typed objects. A GET is handed as a delegate to a decorator together with the
 * entity type and URI. A non-success status becomes a RESTException. Otherwise the body text is
 * parsed as JSON and converted to the requested type. Derived classes build on the protected
 * InvokeAPI helpers, and every call shares one client until Dispose releases it.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using ObviNex.API;
using ObviNex.API.HttpCallDecorators;

namespace ObviNex.API
{
    public class RestClient : IDisposable
    {
        protected TokenMessageHandler _tokenHandler;
        protected HttpClient _client;

        private static readonly ILog logger = LogManager.GetLogger("RestClient");

        const string CU = "ZalriVio";

        #region Public
        /// <summary>
        /// The handler is created first and passed to HttpClient, so every request sent through
        /// _client goes via the handler; siteId is given only to the handler.
        /// </summary>
        public RestClient(ITokenProvider tokenProvider, string version = null, string siteId = null)
        {
            _tokenHandler = new TokenMessageHandler(tokenProvider, siteId);
            _client = new HttpClient(_tokenHandler);
            SetUserAgent(version);
        }

        /// <summary>
        /// Reads and writes pass straight to the handler, so a change applies to later requests on
        /// this client.
        /// </summary>
        public bool IsCwsAuthSchema 
        { 
            get 
            { 
                return _tokenHandler.IsCwsAuthSchema; 
            } 
            set 
            { 
                _tokenHandler.IsCwsAuthSchema = value; 
            } 
        }
        public String CustomerID
        {
            get
            {
                return _tokenHandler.CustomerID;
            }
        }

        public void Dispose()
        {
            _client?.Dispose();
            // Setting the field to null makes a second Dispose call do nothing.
            _client = null;
        }
        #endregion
        #region Private
        private void SetUserAgent(string version)
        {
            // With a null or empty version, neither the user agent nor the Accept-Encoding header
            // is added.
            if (!string.IsNullOrEmpty(version))
            {
                string userAgent = "ZalriVio " + version;
                _client.DefaultRequestHeaders.UserAgent.ParseAdd(userAgent);
                _client.DefaultRequestHeaders.AcceptEncoding.ParseAdd("gzip, deflate");
            }
        }
        #endregion
        #region Protected
        protected static IEnumerable<T> EmptyArray<T>()
        {
            return new T[] { };
        }

        protected async Task<T> InvokeAPI<T>(IHttpCallDecorator decorator, MonitorData.EntityType entityType, String uri)
        {
            // The cast matches because the Type-based overload converts the JSON to typeof(T).
            T res = (T)(await InvokeAPI(decorator, entityType, uri, typeof(T)));
            return res;
        }

        protected async Task<object> InvokeAPI(IHttpCallDecorator decorator, MonitorData.EntityType entityType, String uri, Type type)
        {
            String response = await Get(decorator, entityType, uri);
            logger.Debug("Response from " + uri + ": " + response);

            // To support a simple return type like bool
            JToken token = JToken.Parse(response);
            // Parsing into a JToken instead of deserializing straight to an object also accepts a
            // bare value such as true or 42, which ToObject then converts.
            Object retObject = token.ToObject(type);
            return retObject;
        }

        public async Task<String> Get(IHttpCallDecorator decorator, MonitorData.EntityType entityType, String uri)
        {
            // The decorator receives the GET as a delegate, so it controls when and whether it
            // runs; whatever response it returns is the one status-checked.
            HttpResponseMessage response = await decorator.Decorate(
                () => _client.GetAsync(uri), entityType, uri);

            if (!response.IsSuccessStatusCode)
            {
                throw new RESTException(response);
            }
            // Only a success status reaches this point, and the body is returned as raw text.
            var res = await response.Content.ReadAsStringAsync();
            return res;
        }
        #endregion

        #region Static
        /// <summary>
        /// Re-indents any JSON text; text that is not valid JSON makes JToken.Parse throw.
        /// </summary>
        public static string PrettyJSON(string json)
        {
            JToken parsedJson = JToken.Parse(json);
            return parsedJson.ToString(Formatting.Indented);
        }
        #endregion
    }
}
