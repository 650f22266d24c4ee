/*
 * Obtains OAuth client-credentials tokens for a customer and caches one token per client until
 * shortly before it expires. GetToken serves the cache or calls Generate, which posts the
 * credentials and parses the JSON reply into a Token. InvalidedToken lets a caller report a
 * rejected token so that only the first report forces a new request. Each stored token is numbered
 * from a counter shared by all instances, and the WebProxy and IgnoreSSLErrors settings shape the
 * handler built for each request.
 */
namespace Monitoring
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Http;
    using System.Net.Security;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using ObviNex.API;
    using ObviNex.Authentication;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    class AuthenticationClient : ITokenProvider
    {
        private readonly IMonitorReporter dataCollectorEventsLogger;
        private string customerid;
        private string clientId;
        private string clientSecret;
        /// <summary>
        /// The cached token and the stopwatch restarted whenever it is replaced are read and
        /// written only inside the lock on _cachedTokenLockObject.
        /// </summary>
        private Token _cachedToken;
        private Stopwatch _cachedTokenAge;
        private object _cachedTokenLockObject;
        /// <summary>
        /// Static, so the numbers keep rising across every client instance; InvalidedToken compares
        /// them to tell older tokens from newer ones.
        /// </summary>
        private static int _totalAuthentcations = 0;

        public AuthenticationClient(IMonitorReporter aDataCollectorEventsLogger, string customerId, string client, string secret)
        {
            dataCollectorEventsLogger = aDataCollectorEventsLogger ?? throw new ArgumentNullException(nameof(dataCollectorEventsLogger));

            // Adds TLS 1.1 and 1.2 to the process-wide protocol set when either is missing,
            // keeping any flags already enabled.
            if ((ServicePointManager.SecurityProtocol & (SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12)) != (SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12))
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            CustomerID = customerId;
            ClientId = client;
            ClientSecret = secret;
            _cachedTokenLockObject = new object();
            _cachedTokenAge = new Stopwatch();
        }

        public string CustomerID
        {
            get => customerid;
            private set => customerid = value;
        }

        public string ClientId
        {
            get => clientId;
            private set => clientId = value;
        }

        public string ClientSecret
        {
            get => clientSecret;
            private set => clientSecret = value;
        }

        /// <inheritdoc/>
        public async Task<Token> GetToken()
        {
            Token tok;
            lock (_cachedTokenLockObject)
            {
                if (_cachedToken != null)
                {
                    // Reuse stops 60 seconds before the reported lifetime ends: with expiresIn
                    // 3600 the token is returned for up to 3540 seconds, while an expiresIn of 0
                    // gives -60, so the cache is never used.
                    if (_cachedTokenAge.Elapsed.TotalSeconds < (_cachedToken.expiresIn - 60))
                        return _cachedToken;
                }
            }
            // The lock is released during the request, so concurrent callers may each generate a
            // token, and the last one stored wins.
            tok = await this.Generate();
            lock (_cachedTokenLockObject)
            {
                _cachedToken = tok;
                _cachedTokenAge.Restart();
                _cachedToken.issueSequence = ++AuthenticationClient._totalAuthentcations;
                return _cachedToken;
            }
        }

        // Token invalidated. Only get a new one if the passed token is the same as the cached one, i.e. unchanged since invalidation
        public async Task<Token> InvalidedToken(Token tok)
        {
            lock (_cachedTokenLockObject)
            {
                if (_cachedToken != null)
                {
                    // A higher cached sequence means another caller already replaced the rejected
                    // token; for example, if the caller holds 3 and the cache holds 4, token 4 is
                    // returned without a request. A null tok always clears the cache.
                    if ((tok != null) && (_cachedToken.issueSequence > tok.issueSequence))
                        return _cachedToken;
                }
                _cachedToken = null;
            }
            return await this.GetToken();
        }

        /// <summary>
        /// Generate token.
        /// </summary>
        public async Task<Token> Generate()
        {
            try
            {

                var httpMessageHandler = CreateWebRequestHandler();
                // A new handler and HttpClient are built on each call, so changes to WebProxy or
                // IgnoreSSLErrors apply to the next token request.
                using var client = new HttpClient(httpMessageHandler);

                client.DefaultRequestHeaders.Accept.ParseAdd("application/json");

                var formContent = new FormUrlEncodedContent(new[]
                {
                        new KeyValuePair<string, string>("grant_type", "client_credentials"),
                        new KeyValuePair<string, string>("client_id", this.ClientId),
                        new KeyValuePair<string, string>("client_secret", this.ClientSecret),
                    });
                // The base address is read from a registry value, falling back to the default
                // given here, and the customer id becomes a path segment.
                var endPoint = global::ObviNex.API.RegistryHelper.GetRegistryValueData<string>(global::ObviNex.API.RegistryHelper.ObviNexApi, "https://api.cloud.com") + "/cctrustoauth2/" + this.CustomerID + @"/tokens/clients";
                var httpHeaderResult = await client.PostAsync(endPoint, formContent).ConfigureAwait(false);
                // A non-success status throws here and, like any other failure, is logged and
                // rethrown as AuthenticationException.
                var str = (await httpHeaderResult.EnsureSuccessStatusCode().Content.ReadAsStringAsync());
                return JToken.Parse(str).ToObject<Token>();
            }
            catch (Exception ex)
            {
                dataCollectorEventsLogger.LogException(ex);
                throw new AuthenticationException("Token creation failed", ex);
            }
        }

        public event Action<APILogEntry> OnInvokeEnd;
        public void AppendAPIInvokationResult(APILogEntry logEntry)
        {
            this.OnInvokeEnd?.Invoke(logEntry);
        }

        /// <summary>
        /// True while at least one handler is subscribed to OnInvokeEnd.
        /// </summary>
        public bool ExpectingLogging => this.OnInvokeEnd != null;

        public WebRequestHandler CreateWebRequestHandler()
        {
            var wrh = new WebRequestHandler
            {
                Proxy = WebProxy
            };
            // Proxy use is turned on when a WebProxy is set and stays on if the handler already
            // had it on.
            wrh.UseProxy = wrh.UseProxy || !ReferenceEquals(WebProxy, null);

            wrh.ServerCertificateValidationCallback = this.RemoteCertificateValidation;
            return wrh;
        }

        private bool RemoteCertificateValidation(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            // Accepts the server certificate when it passed validation or when IgnoreSSLErrors is
            // set.
            return IgnoreSSLErrors || error == SslPolicyErrors.None;
        }

        /// <summary>
        /// Gets or sets webproxy to use for this PC
        /// </summary>
        public IWebProxy WebProxy { get; set; } = null;

        /// <summary>
        /// Gets or sets if SSL errors should be ignored
        /// </summary>
        public bool IgnoreSSLErrors { get; set; } = false;
    }
}
