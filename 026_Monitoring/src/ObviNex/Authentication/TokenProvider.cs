/*
 * Obtains a bearer token by posting the client ID and secret as JSON to a token endpoint built
 * from the customer ID, and caches it. GetToken returns the cached token while it is younger than
 * its lifetime minus 60 seconds, timed by a stopwatch restarted at each refresh. Otherwise it
 * calls Generate outside the lock and stores the result with a rising collection number.
 * InvalidedToken uses that number so a caller reporting a failed token does not discard one
 * another caller already replaced. The class also relays API log entries to subscribers and builds
 * HTTP handlers with the configured proxy.
 */
using ObviNex.API;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace ObviNex.Authentication
{
    public class TokenProvider : ITokenProvider
    {
        private string _customerID;
        private string _clientId;
        private string _clientSecret;
        
        private Token _token = null;
        private Stopwatch _tokenAgeTimer;
        private object _tokenLockObj;
        private static Int32 _collectionId = 0;

        public TokenProvider(string customerID, string clientId, string clientSecret)
        {
            // TLS 1.1 and 1.2 are OR-ed into the process-wide ServicePointManager setting, keeping
            // any protocols already enabled; this affects every connection in the process, not
            // only this provider's.
            System.Net.SecurityProtocolType prev = System.Net.ServicePointManager.SecurityProtocol;
            System.Net.SecurityProtocolType wantEnabled = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            if ((prev & wantEnabled) != wantEnabled)
            {
                System.Net.ServicePointManager.SecurityProtocol = prev | wantEnabled;
            }

            CustomerID = customerID;
            ClientId = clientId;
            ClientSecret = clientSecret;
            _tokenLockObj = new object();
            _tokenAgeTimer = new Stopwatch();
            
        }

        public string CustomerID { get => _customerID; private set => _customerID = value; }
        public string ClientId { get => _clientId; private set => _clientId = value; }
        public string ClientSecret { get => _clientSecret; private set => _clientSecret = value; }

        public async Task<Token> GetToken()
        {
            lock (_tokenLockObj)
            {
                if (_token != null)
                {
                    TimeSpan span = _tokenAgeTimer.Elapsed;
                    // With expiresIn 3600 the token is reused until the stopwatch passes 3540
                    // seconds; if expiresIn is 60 or less, every call generates a new token.
                    if (span.TotalSeconds < (_token.expiresIn - 60))
                    {
                        return _token;
                    }
                }
            }

            // Generation runs outside the lock because await cannot appear inside a lock block;
            // concurrent callers that all find the token stale may each generate one, and the last
            // to store it wins.
            Token tok = await Generate();

            lock (_tokenLockObj)
            {
                _token = tok;
                _tokenAgeTimer.Restart();

                // _collectionId is static, so the numbering rises across all instances and each
                // stored token gets a higher number than the one before.
                _token.collectionId = ++_collectionId;

                return _token;
            }
        }

        /// <summary>
        /// The caller passes the token that failed. If the cached token has a higher collectionId,
        /// it is returned with no new request; otherwise the cache is cleared and GetToken
        /// generates a new token. A null argument always forces a refresh.
        /// </summary>
        public async Task<Token> InvalidedToken(Token tok)
        {
            lock (_tokenLockObj)
            {
                // If a newer token has been generated since the given one, return it
                if (_token != null && tok != null && _token.collectionId > tok.collectionId)
                {
                    return _token;
                }
                else
                {
                    _token = null;
                }
            }

            return await GetToken();
        }

        public async Task<Token> Generate()
        {
            try
            {
                // A new HttpClient and handler are created for each generation and disposed when
                // it ends.
                using (HttpClient httpClient = new HttpClient(CreateWebRequestHandler()))
                {
                    httpClient.DefaultRequestHeaders.Accept.ParseAdd("application/json");

                    string postRequestBody = JToken.FromObject(
                        new
                        {
                            clientId = ClientId,
                            clientSecret = ClientSecret
                        }).ToString(Formatting.None);

                    String tokenRequestUrl = "https://trust.citrixworkspacesapi.net/" + CustomerID + "/tokens/clients";

                    StringContent httpContent = new StringContent(postRequestBody, System.Text.Encoding.UTF8, "application/json");
                    HttpResponseMessage tokenResponse = await httpClient.PostAsync(tokenRequestUrl, httpContent).ConfigureAwait(false);

                    // if the response is unsuccessful, throw an exception
                    // subsequent code assumes that an access token was retrieved successfully
                    HttpResponseMessage _ = tokenResponse.EnsureSuccessStatusCode();

                    // read response as string 
                    string responseBodyAsText = await tokenResponse.Content.ReadAsStringAsync();

                    // The JSON body is mapped onto Token, whose expiresIn GetToken compares
                    // against elapsed seconds.
                    return JToken.Parse(responseBodyAsText).ToObject<Token>();
                }
            }
            catch (Exception e)
            {
                // Any failure, including a non-success status or a parse error, reaches the caller
                // as AuthenticationException with the cause as its inner exception.
                throw new AuthenticationException("Token creation failed", e);
            }
        }

        // API logging
        public event Action<APILogEntry> OnInvokeEnd;

        public void AppendAPIInvokationResult(APILogEntry e)
        {
            // Does nothing when there are no subscribers, which ExpectingLogging reports.
            OnInvokeEnd?.Invoke(e);
        }

        public bool ExpectingLogging
        {
            get { return (OnInvokeEnd != null); }
        }

        // Web requests
        public WebRequestHandler CreateWebRequestHandler()
        {
            WebRequestHandler handler = new WebRequestHandler
            {
                Proxy = this.WebProxy
            };

            // UseProxy is switched on when a proxy is set and is never switched off here.
            handler.UseProxy |= (this.WebProxy != null);

            // Check if we need to ignore SSL errors
            handler.ServerCertificateValidationCallback =
                (object sender,
                    System.Security.Cryptography.X509Certificates.X509Certificate cert,
                    System.Security.Cryptography.X509Certificates.X509Chain chain,
                    System.Net.Security.SslPolicyErrors error) =>
                    ((this.IgnoreSSLErrors != false) || (error == System.Net.Security.SslPolicyErrors.None));

            return handler;
        }

        // Connectivity related operations
        IWebProxy _webProxy = null;

        public IWebProxy WebProxy
        {
            get { return _webProxy; }
            set { _webProxy = value; }
        }

        bool _ignoreSSLErrors = false;

        public bool IgnoreSSLErrors
        {
            get { return _ignoreSSLErrors; }
            set { _ignoreSSLErrors = value; }
        }
    }
}
