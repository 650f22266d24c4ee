/*
 * Wraps an identities management service behind async calls for providers, users, groups, tokens
 * and API-token checks, all scoped to one organization id fixed at construction. Each public
 * method builds a fresh request id and a header set, then goes through GetResponseAsync (GET-style
 * calls on the web client) or PostResponseAsync (token validation on the token client). Both
 * helpers read a JSON envelope, unzip its payload when flagged, deserialize it into the requested
 * type, and report timing and outcome to logs and stats. The two underlying clients are registered
 * with the shared session provider in the constructor and take their first session from it there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ZalriVio.ServiceDiscovery.Consumer;
using ZalriVio.UserManagement.Contracts.Identities;
using FolderTreeSync;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ComponentCore.Extensions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Helpers;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Core.Services;
using CalnoRix.Services;
using ZalriVio.UserManagement.Contracts.Identities.V1.Tokens;
using ZalriVio.UserManagement.Contracts.Identities.V2.Users;
using ZalriVio.UserManagement.Contracts.Identities.V1.Providers;
using ZalriVio.UserManagement.Contracts.Identities.V3.Tokens;
using CalnoRix.ZalriVio.SessionProviders;

namespace paClient.Core.Identities
{
    public class AccountIdentitiesClient : IAccountIdentitiesClient, IDisposable
    {
        #region Members

        /// <summary>
        /// Header key for the per-call GUID; the same key also labels that id in the stats
        /// properties built by GetResponseAsync.
        /// </summary>
        private const string REQUEST_ID_HEADER_NAME = "cu-request-id";

        private const string ACCEPT_HEADER_NAME = "accept";
        private const string ACCEPT_HEADER_VALUE = "text/plain";

        /// <summary>
        /// Despite the name, this pair is always placed in the headers array, never in the query
        /// parameters.
        /// </summary>
        private const string ORG_ID_QUERY = "OrgId";

        private const string PROVIDER_QUERY = "provider";
        private const string KEYWORD_QUERY = "keyword";
        private const string EMAIL_QUERY = "email";
        private const string NEXT_PAGE_QUERY = "nextPage";
        private const string LIMIT_QUERY = "limit";

        /// <summary>
        /// The caller and organization headers are sent only by GetProviders.
        /// </summary>
        private const string X_CALLER_ID_HEADER = "X-Caller-Id";
        private const string X_ORG_ID_HEADER = "X-Organization-Id";

        /// <summary>
        /// Applied to the web client only; the token client is built without an explicit timeout
        /// here.
        /// </summary>
        private const int DEFAULT_TIMEOUT_SEC = 60;

        protected readonly ILog _logger = LogManager.GetLogger("AccountIdentitiesClient");
        protected readonly IStatsController _statsLog = ServiceDirector.TryGetService<IStatsController>();
        protected readonly IZalriVioSessionProvider _sessionProvider;

        /// <summary>
        /// Sent with every request, both as OrgId and, in GetProviders, as X-Organization-Id.
        /// </summary>
        private string _orgInfraId;

        private IWebClient _webClient;
        private ICloudTokenValidator _tokenClient;
        /// <summary>
        /// Generated once per instance, so every GetProviders call from the same client carries the
        /// same caller id.
        /// </summary>
        private readonly string _callerId;


        #endregion


        #region Ctors

        public AccountIdentitiesClient(IZalriVioSessionProvider sessionProvider, IWebServicesController webServicesController, string orgInfraId)
        {
            // Both clients share the same service name and controller but are separate objects
            // with separate session registration.
            _webClient = new WebClient("IdentitiesMgmtService", webServicesController, TimeSpan.FromSeconds(DEFAULT_TIMEOUT_SEC));
            _tokenClient = new ApiTokenClient("IdentitiesMgmtService", webServicesController);

            _sessionProvider = sessionProvider;
            _orgInfraId = orgInfraId;

            // Registration is followed by an explicit OnSessionInitialized call, so both clients
            // start with the session that is already current.
            _sessionProvider.AddServicesConsumer(_webClient);
            _sessionProvider.AddServicesConsumer(_tokenClient);

            _webClient.OnSessionInitialized(sessionProvider.CurrentSession);
            _tokenClient.OnSessionInitialized(sessionProvider.CurrentSession);

            // Unlike request ids, this value never changes for the lifetime of the instance.
            _callerId = Guid.NewGuid().ToString();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empty virtual hook; calling it here has no effect unless a subclass overrides it.
        /// </summary>
        public virtual void StartBackgroundUpdates(string email)
        {
        }

        /// <summary>
        /// Builds the name/value pairs used for both headers and query parameters.
        /// </summary>
        private Tuple<string, string> Pair(string name, string value)
        {
            return new Tuple<string, string>(name, value);
        }

        #endregion


        #region IAccountIdentitiesClient

        public event EventHandler<Tokens> TokensChanged;

        /// <summary>
        /// When nobody is subscribed it returns at once, without waiting; otherwise it waits the
        /// delay first and then raises the event on the calling context's continuation.
        /// </summary>
        protected virtual async Task RaiseTokensChanged(Tokens e, TimeSpan delay)
        {
            if (TokensChanged == null)
            {
                return;
            }

            await Task.Delay(delay);

            TokensChanged.Invoke(this, e);
        }

        /// <summary>
        /// Returns null instead of throwing on any failure. If the service returns an envelope with
        /// no result, GetResponseAsync yields null, the Length check throws, and the catch turns
        /// that into a logged error and a null return.
        /// </summary>
        public virtual async Task<Provider[]> GetProviders()
        {
            var requestId = Guid.NewGuid().ToString();

            try
            {
                var result = await GetResponseAsync<Provider[]>(
                    "Identities/providers", requestId,
                    new[]
                    {
                        Pair(ACCEPT_HEADER_NAME, ACCEPT_HEADER_VALUE),
                        Pair(ORG_ID_QUERY, _orgInfraId),
                        Pair(REQUEST_ID_HEADER_NAME, requestId),
                        Pair(X_CALLER_ID_HEADER, _callerId),
                        Pair(X_ORG_ID_HEADER, _orgInfraId)
                    });

                // An empty array is still a successful result and is returned as is; only the log
                // line marks it.
                if (result.Length == 0)
                {
                    _logger.Info("Providers list is empty - no dex providers for orgId: " + _orgInfraId);
                }

                return result;
            }
            catch (Exception e)
            {
                _logger.Error($"Cannot Get Providers. RequestId: {requestId}, Error: {e}");

                return null;
            }
        }

        /// <summary>
        /// Pages through users of one provider: pass the next-page token from the previous
        /// EntityResults to continue, with limit defaulting to 1000 and sent as text.
        /// </summary>
        public async Task<EntityResults<Dictionary<string, string>>> GetUsers(string provider, string filterKeyword, string nextPage = "", int limit = 1000)
        {
            var requestId = Guid.NewGuid().ToString();

            try
            {
                return await GetResponseAsync<EntityResults<Dictionary<string, string>>>(
                    "Identities/users", requestId,
                    new[]
                    {
                        Pair(ACCEPT_HEADER_NAME, ACCEPT_HEADER_VALUE),
                        Pair(ORG_ID_QUERY, _orgInfraId),
                        Pair(REQUEST_ID_HEADER_NAME, requestId)
                    },
                    new[]
                    {
                        Pair(PROVIDER_QUERY, provider),
                        Pair(KEYWORD_QUERY, filterKeyword),
                        Pair(NEXT_PAGE_QUERY, nextPage),
                        Pair(LIMIT_QUERY, limit.ToString())
                    });
            }
            catch (Exception e)
            {
                _logger.Error($"Cannot Get Users. RequestId: {requestId}, Error: {e}");

                // Only the message of the inner failure is kept, prefixed by a fixed text and a
                // CRLF; the original exception object is not attached.
                throw new Exception("Cannot Get Users:\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Same request shape as GetUsers but against the groups endpoint, with the same paging and
        /// error wrapping.
        /// </summary>
        public async Task<EntityResults<Dictionary<string, string>>> GetGroups(string provider, string filterKeyword, string nextPage = "", int limit = 1000)
        {
            var requestId = Guid.NewGuid().ToString();

            try
            {
                return await GetResponseAsync<EntityResults<Dictionary<string, string>>>(
                    "Identities/groups", requestId,
                    new[]
                    {
                        Pair(ACCEPT_HEADER_NAME, ACCEPT_HEADER_VALUE),
                        Pair(ORG_ID_QUERY, _orgInfraId),
                        Pair(REQUEST_ID_HEADER_NAME, requestId)
                    },
                    new[]
                    {
                        Pair(PROVIDER_QUERY, provider),
                        Pair(KEYWORD_QUERY, filterKeyword),
                        Pair(NEXT_PAGE_QUERY, nextPage),
                        Pair(LIMIT_QUERY, limit.ToString())
                    });
            }
            catch (Exception e)
            {
                _logger.Error($"Cannot Get Groups. RequestId: {requestId}, Error: {e}");

                throw new Exception("Cannot Get Groups:\r\n" + e.Message);
            }
        }

        /// <summary>
        /// Retries up to five times. Only exceptions trigger a retry; a call that succeeds with an
        /// empty result returns null at once. Example: attempts one and two fail, so the loop waits
        /// 1 s and then 3 s, and attempt three returns its tokens. If all five fail, it waits
        /// 1+3+5+10+20 = 39 s in total, then returns null.
        /// </summary>
        public virtual async Task<Tokens> GetTokens(string email)
        {
            var delay = new[]
            {
                TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10),
                TimeSpan.FromSeconds(20)
            };
            // Started once before the loop and stopped in the finally block of each attempt.
            var sw = new Stopwatch();

            sw.Start();
            for (var i = 0; i < delay.Length; i++)
            {
                // Each attempt gets its own request id, so the retries appear as separate requests
                // in logs and stats.
                var requestId = System.Guid.NewGuid().ToString();

                _logger.Info("Start Get Tokens for email " + email + ". request_id = " + requestId);
                try
                {
                    return await GetResponseAsync<Tokens>("Identities/tokens", requestId, new[]
                        {
                            Pair(ACCEPT_HEADER_NAME, ACCEPT_HEADER_VALUE),
                            Pair(ORG_ID_QUERY, _orgInfraId),
                            Pair(REQUEST_ID_HEADER_NAME, requestId)
                        },
                        Pair(EMAIL_QUERY, email));
                }
                catch (Exception e)
                {
                    _logger.Error($"Cannot Get Tokens. RequestId: {requestId}, Error: {e}");
                }
                finally
                {
                    sw.Stop();
                    _logger.Info($"Finished Get Tokens (using web client) for email {email} in {sw.ElapsedMilliseconds}ms");
                }

                // Also runs after the last failed attempt, so the final 20 s delay comes before
                // the null return.
                await Task.Delay(delay[i]);
            }

            return null;
        }


        /// <summary>
        /// Posts the token through the token client rather than the web client; any failure,
        /// including a non-success status, is logged and becomes null.
        /// </summary>
        public virtual async Task<User> VerifyApiToken(string token)
        {
            var requestId = System.Guid.NewGuid().ToString();
            try
            {
                var result = await PostResponseAsync<User>(
                    "/Identities/verifyapitoken",
                    new[]
                    {
                        Pair(ACCEPT_HEADER_NAME, ACCEPT_HEADER_VALUE),
                        Pair(ORG_ID_QUERY, _orgInfraId),
                        Pair(REQUEST_ID_HEADER_NAME, requestId)
                    },
                    token);

                return result;
            }
            catch (Exception e)
            {
                _logger.Error($"Cannot VerifyApiToken. RequestId: {requestId}, Error: {e}");
                return null;
            }
        }

        /// <summary>
        /// Like GetUsers but without a provider filter, covering the organization's users across
        /// providers.
        /// </summary>
        public async Task<EntityResults<Dictionary<string, string>>> GetAllUsers(string filterKeyword, string nextPage = "", int limit = 1000)
        {
            var requestId = Guid.NewGuid().ToString();

            try
            {
                return await GetResponseAsync<EntityResults<Dictionary<string, string>>>(
                    "Identities/allUsers", requestId,
                    new[]
                    {
                        Pair(ACCEPT_HEADER_NAME, ACCEPT_HEADER_VALUE),
                        Pair(ORG_ID_QUERY, _orgInfraId),
                        Pair(REQUEST_ID_HEADER_NAME, requestId)
                    },
                    new[]
                    {
                        Pair(KEYWORD_QUERY, filterKeyword),
                        Pair(NEXT_PAGE_QUERY, nextPage),
                        Pair(LIMIT_QUERY, limit.ToString())
                    });
            }
            catch (Exception e)
            {
                _logger.Error($"Cannot Get All Users. RequestId: {requestId}, Error: {e}");

                throw new Exception("Cannot Get All Users:\r\n" + e.Message);
            }
        }
        #endregion

        #region WebClient

        /// <summary>
        /// Shared GET path. A null response or a non-success status is turned into an exception
        /// carrying the status and body. Otherwise the body is parsed as the ApiResponse envelope,
        /// the Result is unzipped if flagged, and it is then deserialized into T. A missing Result
        /// yields default(T). Both outcomes report "FinishedSuccessfully". Any exception is
        /// reported as "ResponseFailed" with its duration and rethrown with its original stack.
        /// </summary>
        private async Task<T> GetResponseAsync<T>(string methodUrl, string requestId, Tuple<string, string>[] headers, params Tuple<string, string>[] paramStrings)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var loggerProperties = new List<Tuple<string, object>>
            {
                new Tuple<string, object>("serviceUrl", methodUrl),
                new Tuple<string, object>(REQUEST_ID_HEADER_NAME, requestId),
            };

            // Query parameters go into the log and stats properties; headers, apart from the
            // request id added above, do not.
            if (paramStrings != null)
            {
                loggerProperties.AddRange(paramStrings.Select(p => new Tuple<string, object>(p.Item1, p.Item2)));
            }

            try
            {
                _logger.Debug($"Getting response... params:{string.Join(",", loggerProperties.Select(p => $"{p.Item1}={p.Item2}"))}");

                var result = await _webClient.GetResponse(methodUrl, headers, paramStrings);
                try
                {
                    if (result == null || !result.IsSuccessStatusCode)
                    {
                        // The body is read synchronously here because this branch builds the error
                        // message before throwing.
                        throw new Exception(string.Format("Error get data from: {0}. Error Code:{1}. Response from server: {2}", methodUrl, result?.StatusCode, result?.Content.ReadAsStringAsync().Result));
                    }

                    var responseText = await result.Content.ReadAsStringAsync();
                    
                    stopwatch.Stop();
                    loggerProperties.Add(new Tuple<string, object>("response", responseText));
                    loggerProperties.Add(new Tuple<string, object>("responseDuration", stopwatch.ElapsedMilliseconds));
                

                    // The envelope is read with an object payload, so Json.NET leaves Result as a
                    // raw JSON token, or as a string when the payload is zipped.
                    var data = JsonConvert.DeserializeObject<ApiResponse<object>>(responseText);

                    if (data?.RequestIds != null)
                    {
                        loggerProperties.Add(new Tuple<string, object>("RequestIds", string.Join(" , ", data.RequestIds)));
                    }

                    // When zipped, Result holds a base64 gzip string; either way the value is
                    // turned back into text below and deserialized a second time into T.
                    var jsonResult = data.IsZipped ? Unzip(data.Result?.ToString()) : data.Result;
                
                    _logger.Info("Request Ids for method " + methodUrl + ", paramStrings " + string.Join(",", paramStrings.Select(v=>$"{v.Item1}={v.Item2}")) + ": " + string.Join(",", data.RequestIds ?? new string[] { }));

                    if (jsonResult != null)
                    {
                        // ToString on the JSON token re-serializes it, which lets the same
                        // envelope parsing serve every result type.
                        var value = JsonConvert.DeserializeObject<T>(jsonResult.ToString());
                        _logger.Debug($"Json result for request method {methodUrl}: {jsonResult} ,DeserializeObject:{value}");

                        _statsLog.ReportEvent("IdentitiesClientResponse", nameof(AccountIdentitiesClient), "FinishedSuccessfully", loggerProperties.ToArray());
                        return value;
                    }
                    else
                    {
                        _logger.Debug($"Empty results returned for request method " + methodUrl);
                    
                        _statsLog.ReportEvent("IdentitiesClientResponse", nameof(AccountIdentitiesClient), "FinishedSuccessfully", loggerProperties.ToArray());

                        return default(T);
                    }
                }
                finally
                {
                    // The response is disposed on every path, including the throw for a failed
                    // status, because this finally wraps that check.
                    result?.Dispose();
                }
            }
            catch (Exception e)
            {
                
                // If the failure came before the stopwatch stopped, this is the time up to the
                // failure; otherwise it repeats the stopped duration.
                loggerProperties.Add(new Tuple<string, object>("ResponseDuration", stopwatch.ElapsedMilliseconds));
                _statsLog.ReportError("IdentitiesClientResponse", nameof(AccountIdentitiesClient), "ResponseFailed", e, loggerProperties.ToArray());
                _logger.Error("Error in Identities Service Client " + string.Join(",", loggerProperties.Select(p => $"{p.Item1}={p.Item2}")), e);
                throw;
            }
        }

        /// <summary>
        /// POST counterpart of GetResponseAsync for token validation. The token is handed to
        /// ValidateToken as the body argument. The envelope is handled the same way. Stats use the
        /// AccountIdentitiesClientPost source, and an empty Result returns default(T) without a
        /// success event.
        /// </summary>
        private async Task<T> PostResponseAsync<T>(string methodUrl, Tuple<string, string>[] headers, string token)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var loggerProperties = new List<Tuple<string, object>>
            {
                new Tuple<string, object>("serviceUrl", methodUrl),
            };

            // Here the headers, request id included, are what get logged, since this call has no
            // query parameters.
            if (headers != null)
            {
                loggerProperties.AddRange(headers.Select(h => new Tuple<string, object>(h.Item1, h.Item2)));
            }

            try
            {
                _logger.Debug($"Getting post response... params:{string.Join(",", loggerProperties.Select(p => $"{p.Item1}={p.Item2}"))}");

                // The using block disposes the response on both return paths and on the throw for
                // a failed status.
                using (var result = await _tokenClient.ValidateToken(methodUrl, headers, token))
                {
                    if (result == null || !result.IsSuccessStatusCode)
                    {
                        throw new Exception(string.Format("Error post data from: {0}. Error Code:{1}. Response from server: {2}", methodUrl, result?.StatusCode, result?.Content.ReadAsStringAsync().Result));
                    }

                    var responseText = await result.Content.ReadAsStringAsync();

                    stopWatch.Stop();

                    loggerProperties.Add(new Tuple<string, object>("response", responseText));
                    loggerProperties.Add(new Tuple<string, object>("responseDuration", stopWatch.ElapsedMilliseconds));

                    var data = JsonConvert.DeserializeObject<ApiResponse<object>>(responseText);

                    if (data?.RequestIds != null)
                    {
                        loggerProperties.Add(new Tuple<string, object>("RequestIds", string.Join(" , ", data.RequestIds)));
                    }

                    var jsonResult = data.IsZipped ? Unzip(data.Result?.ToString()) : data.Result;

                    _logger.Info("Request Ids for method " + methodUrl + ", headers " + string.Join(",", loggerProperties.Select(p => $"{p.Item1}={p.Item2}")) +
                                 ": " + string.Join(",", data.RequestIds ?? new string[] { }));

                    if (jsonResult == null)
                    {
                        return default(T);
                    }

                    var value = JsonConvert.DeserializeObject<T>(jsonResult.ToString());
                    _statsLog.ReportEvent("IdentitiesClientResponse", nameof(AccountIdentitiesClient) + "Post", "FinishedSuccessfully", loggerProperties.ToArray());

                    return value;
                }
            }
            catch (Exception e)
            {
                loggerProperties.Add(new Tuple<string, object>("ResponseDuration", stopWatch.ElapsedMilliseconds));

                _statsLog.ReportError("IdentitiesClientResponse", nameof(AccountIdentitiesClient) + "Post", "ResponseFailed", e, loggerProperties.ToArray());
                _logger.Error("Error in Identities Service Client Post " + string.Join(",", loggerProperties.Select(p => $"{p.Item1}={p.Item2}")), e);

                throw;
            }
        }


        /// <summary>
        /// Decodes base64, gunzips in 4096-byte chunks into memory and returns the bytes as UTF-8
        /// text. A null argument makes Convert.FromBase64String throw, which the calling helper
        /// reports and rethrows.
        /// </summary>
        private static string Unzip(string base64Compressed)
        {
            var compressed = Convert.FromBase64String(base64Compressed);
            using (var msi = new System.IO.MemoryStream(compressed))
            using (var mso = new System.IO.MemoryStream())
            {
                using (var gs = new System.IO.Compression.GZipStream(msi, System.IO.Compression.CompressionMode.Decompress))
                {
                    byte[] buffer = new byte[4096];
                    int byteCount;
                    while ((byteCount = gs.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        mso.Write(buffer, 0, byteCount);
                    }
                }

                return Encoding.UTF8.GetString(mso.ToArray());
            }

        }

        /// <summary>
        /// Undoes the constructor's registration for the web client only, then disposes it; the
        /// token client is left registered.
        /// </summary>
        public virtual void Dispose()
        {
            _sessionProvider.RemoveServicesConsumer(_webClient);
            _webClient.Dispose();
        }

        #endregion

        /// <summary>
        /// Response envelope shared by both helpers: the server's request ids for logging, a flag
        /// saying Result is a gzip and base64 payload, and the payload itself.
        /// </summary>
        private class ApiResponse<T>
        {
            public string[] RequestIds { get; set; }

            public bool IsZipped { get; set; }

            public T Result { get; set; }
        }
    }
}
