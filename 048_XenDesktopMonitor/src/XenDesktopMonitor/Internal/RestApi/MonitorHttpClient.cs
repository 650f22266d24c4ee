/*
 * Fetches Monitor OData entity sets page by page through an HttpClient that uses the given
 * credentials, wrapping each request in a caller-supplied IHttpCallDecorator. Each public Query
 * method clones a static QuerySpecs, fills its time-based filter from SettingsProvider ages and
 * calls the generic Query. Query walks $skip pages, merges items into a dictionary by key, retries
 * throttling, 500 and transport failures, and re-reads pages that appear shifted. The
 * DataCollectionFaultsState passed in is shared across queries and updated with Interlocked. Two
 * flags remember that the server rejected failure-log expansions, so later calls on the same
 * instance leave those expansions out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using System;
using System.Diagnostics;
using XenDesktopMonitor.Model;
using CommonLibrary.RestApi;
using Newtonsoft.Json;

namespace XenDesktopMonitor.Internal.RestApi
{
    internal sealed class MonitorHttpClient : IDisposable
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("MonitorHttpClient");
        /// <summary>
        /// Each next page starts this fraction of a page earlier so that consecutive pages share
        /// keys; a 100-item page gives an overlap of 5.
        /// </summary>
        private const double OverlapBufferPercent = 0.05;
        /// <summary>
        /// Read once at construction. It bounds consecutive 500 and transport failures within one
        /// Query call.
        /// </summary>
        private readonly int _maxRetries;
        private readonly MonitorDataQueryUrlFactory _urlFactory;
        private readonly HttpClient _httpClient;
        private readonly IDataCollectorErrorsLogger _dataCollectorErrorsLogger;
        private readonly Random _random = new Random();
        /// <summary>
        /// Both start true and are switched off permanently by the first matching server error, so
        /// only the first failing call pays for the extra request.
        /// </summary>
        private bool _connectionsExpandSupportsConnectionFailureLog = true;
        private bool _connectionFailureLogsExpandSupported = true;
        private const string ConnectionsExpandWithFailureLog = "Session($expand=Machine,User),ConnectionFailureLog";
        private const string ConnectionsExpandWithoutFailureLog = "Session($expand=Machine,User)";
        private const string ConnectionFailureLogsFullExpand = "Machine,User,Session($expand=CurrentConnection)";
        /// <summary>
        /// A null Expand makes GetUrl add no $expand at all.
        /// </summary>
        private const string ConnectionFailureLogsNoExpand = null;

        /// <summary>
        /// Matches an error body of the form error.message, which GetResponseErrorMessage reads.
        /// </summary>
        private class ErrorDataContract
        {
            public ErrorData Error { get; set; }
        }

        private class ErrorData
        {
            public string Message { get; set; }
        }

        public MonitorHttpClient(MonitorDataQueryUrlFactory urlFactory, NetworkCredential networkCredential, IDataCollectorErrorsLogger dataCollectorErrorsLogger)
        {
            _urlFactory = urlFactory ?? throw new ArgumentNullException(nameof(urlFactory));
            _dataCollectorErrorsLogger = dataCollectorErrorsLogger ?? throw new ArgumentNullException(nameof(dataCollectorErrorsLogger));
            _maxRetries = SettingsProvider.GetRetryCount();
            var handler = new HttpClientHandler { Credentials = networkCredential };
            _httpClient = new HttpClient(handler);
        }

        public static readonly QuerySpecs Machines = new QuerySpecs
        {
            Entity = "Machines",
            Filter = "LifecycleState eq 0 and Name ne null and DnsName ne '' and CatalogId ne null and MachineRole eq 0",
            Expand = "CurrentLoadIndex,Catalog,Hypervisor,DesktopGroup",
        };

        /// <summary>
        /// The {0} in this filter, like those in Connections and ApplicationInstances, is filled by
        /// string.Format with a UTC cutoff before use; the failure-log filter instead ends in "gt "
        /// and gets the cutoff appended.
        /// </summary>
        private static readonly QuerySpecs Sessions = new QuerySpecs
        {
            Entity = "Sessions",
            Filter = "ConnectionState ne 3 or EndDate ge {0}",
            Expand = "CurrentConnection,User"
        };

        public static readonly QuerySpecs Connections = new QuerySpecs
        {
            Entity = "Connections",
            Filter = "CreatedDate ge {0}",
            Expand = ConnectionsExpandWithFailureLog
        };

        private static readonly QuerySpecs Applications = new QuerySpecs
        {
            Entity = "Applications",
            Filter = "LifecycleState eq 0",
            Expand = "DesktopGroups($select=Id)"
        };

        private static readonly QuerySpecs ApplicationInstances = new QuerySpecs
        {
            Entity = "ApplicationInstances",
            Filter = "Session/ConnectionState ne 3 or Session/EndDate ge {0}",
        };

        private static readonly QuerySpecs ConnectionFailureLogs = new QuerySpecs
        {
            Entity = "ConnectionFailureLogs",
            Filter = "FailureDate gt ",
            Expand = ConnectionFailureLogsFullExpand
        };

        public async Task<Dictionary<Guid, Machine>> QueryComputers(IHttpCallDecorator decorator, int pageSize, DataCollectionFaultsState faultState)
        {
            return await Query<Guid, Machine>(decorator, pageSize, Machines, c => c.Id, EntityType.Machine, faultState);
        }

        public async Task<Dictionary<Guid, XenDesktopMonitor.Model.Session>> QuerySessions(IHttpCallDecorator decorator, int pageSize, DataCollectionFaultsState faultState)
        {
            // The helper clones the spec first, so the shared static Sessions object keeps its
            // placeholder for the next call.
            var querySpecs = GetQuerySpecsWithFilterForTerminatedSessions(Sessions);
            return await Query<Guid, XenDesktopMonitor.Model.Session>(decorator, pageSize, querySpecs, c => c.SessionKey, EntityType.Session, faultState);
        }

        /// <summary>
        /// Connections created within the maximum connection age. Their failure logs are expanded
        /// until the server says a connection has no such property; from then on they are left out.
        /// </summary>
        public async Task<Dictionary<long, Connection>> QueryConnections(IHttpCallDecorator decorator, int pageSize, DataCollectionFaultsState faultState)
        {
            // Cloned so that setting Filter and Expand never touches the shared static spec.
            var querySpecs = Connections.Clone();
            // The cutoff is now minus MaxConnectionsAge, formatted as yyyy-MM-ddTHH:mm:ssZ with
            // invariant culture; because UtcNow is used, the hour fields are already UTC.
            querySpecs.Filter = string.Format(Connections.Filter, FormattableString.Invariant($"{DateTimeOffset.UtcNow - SettingsProvider.MaxConnectionsAge:yyyy-MM-ddTHH:mm:ssZ}"));
            if (!_connectionsExpandSupportsConnectionFailureLog)
            {
                querySpecs.Expand = ConnectionsExpandWithoutFailureLog;
            }

            try
            {
                return await Query<long, Connection>(decorator, pageSize, querySpecs, c => c.Id, EntityType.Connection, faultState);
            }
            catch (RestException ex) when (_connectionsExpandSupportsConnectionFailureLog && IsConnectionFailureLogPropertyMissingError(ex))
            {
                // The when filter lets this branch run only while the flag is still true. The
                // retry runs once without the failure-log expansion, and any error from it
                // propagates to the caller.
                Log.Warn("The server does not expand failure logs of connections; querying connections without them.", ex);
                _connectionsExpandSupportsConnectionFailureLog = false;
                querySpecs.Expand = ConnectionsExpandWithoutFailureLog;
                return await Query<long, Connection>(decorator, pageSize, querySpecs, c => c.Id, EntityType.Connection, faultState);
            }
        }

        /// <summary>
        /// Connection failures within the maximum failure log age; with a modified date only those
        /// modified after it. Session, machine and user are expanded until the server refuses it.
        /// </summary>
        public async Task<Dictionary<long, ConnectionFailureLog>> QueryConnectionFailureLogs(IHttpCallDecorator decorator, DateTimeOffset? modifiedAfter, int pageSize, DataCollectionFaultsState faultState)
        {
            var querySpecs = ConnectionFailureLogs.Clone();
            // Concatenated rather than formatted: the base filter ends in "gt ", so this yields
            // FailureDate gt cutoff.
            querySpecs.Filter = ConnectionFailureLogs.Filter + FormattableString.Invariant($"{DateTimeOffset.UtcNow - SettingsProvider.MaxConnectionFailureLogsAge:yyyy-MM-ddTHH:mm:ssZ}");
            if (modifiedAfter.HasValue)
            {
                // The modified-after bound is converted to UTC and keeps milliseconds, so only
                // rows changed strictly later than that instant match.
                querySpecs.Filter += FormattableString.Invariant($" and ModifiedDate gt {modifiedAfter.Value.ToUniversalTime():yyyy-MM-ddTHH:mm:ss.fffZ}");
            }

            if (!_connectionFailureLogsExpandSupported)
            {
                querySpecs.Expand = ConnectionFailureLogsNoExpand;
            }

            try
            {
                return await Query<long, ConnectionFailureLog>(decorator, pageSize, querySpecs, c => c.Id, EntityType.ConnectionFailureLog, faultState);
            }
            catch (RestException ex) when (_connectionFailureLogsExpandSupported && IsConnectionFailureLogExpandUnsupportedError(ex))
            {
                Log.Warn("The server does not expand connection failure logs; querying them without expansion.", ex);
                _connectionFailureLogsExpandSupported = false;
                querySpecs.Expand = ConnectionFailureLogsNoExpand;
                return await Query<long, ConnectionFailureLog>(decorator, pageSize, querySpecs, c => c.Id, EntityType.ConnectionFailureLog, faultState);
            }
        }

        /// <summary>
        /// Requires the message to name ConnectionFailureLog and to contain either "not find a
        /// property" or "not valid", compared case-insensitively; an empty message never matches.
        /// The message is the reason phrase plus the server's error text, as built in Get.
        /// </summary>
        private static bool IsConnectionFailureLogPropertyMissingError(RestException ex)
        {
            var message = ex.Message;
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }
            return message.IndexOf("ConnectionFailureLog", StringComparison.OrdinalIgnoreCase) >= 0
                && (message.IndexOf("not find a property", StringComparison.OrdinalIgnoreCase) >= 0
                    || message.IndexOf("not valid", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public async Task<Dictionary<string, XenDesktopMonitor.Model.Application>> QueryApplications(IHttpCallDecorator decorator, int pageSize, DataCollectionFaultsState faultState)
        {
            return await Query<string, XenDesktopMonitor.Model.Application>(decorator, pageSize, Applications, c => c.Id.ToString(), EntityType.Application, faultState);
        }

        public async Task<Dictionary<long, XenDesktopMonitor.Model.ApplicationInstance>> QueryApplicationInstances(IHttpCallDecorator decorator, int pageSize, DataCollectionFaultsState faultState)
        {
            var query = GetQuerySpecsWithFilterForTerminatedSessions(ApplicationInstances);
            return await Query<long, XenDesktopMonitor.Model.ApplicationInstance>(decorator, pageSize, query, c => c.Id, EntityType.ApplicationInstance, faultState);
        }

        /// <summary>
        /// Wider than the connections check: it also accepts messages about the Session type,
        /// because the full expansion includes Session($expand=CurrentConnection).
        /// </summary>
        private static bool IsConnectionFailureLogExpandUnsupportedError(RestException ex)
        {
            var message = ex.Message;
            if (string.IsNullOrEmpty(message))
            {
                return false;
            }

            bool mentionsCfl = message.IndexOf("ConnectionFailureLog", StringComparison.OrdinalIgnoreCase) >= 0;
            bool mentionsMonitorSession = message.IndexOf("Citrix.Monitor.Model.Session", StringComparison.OrdinalIgnoreCase) >= 0
                || message.IndexOf("on type 'Session'", StringComparison.OrdinalIgnoreCase) >= 0;

            return (mentionsCfl || mentionsMonitorSession)
                && (message.IndexOf("not find a property", StringComparison.OrdinalIgnoreCase) >= 0
                    || message.IndexOf("not valid", StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Fills the spec's {0} with now minus MaxAgeForClosedApplications. Sessions and
        /// application instances are kept if their state is not 3 or they ended after that cutoff.
        /// </summary>
        private static QuerySpecs GetQuerySpecsWithFilterForTerminatedSessions(QuerySpecs querySpecs)
        {
            var result = querySpecs.Clone();
            result.Filter = string.Format(querySpecs.Filter, FormattableString.Invariant($"{DateTimeOffset.UtcNow - SettingsProvider.MaxAgeForClosedApplications:yyyy-MM-ddTHH:mm:ssZ}"));
            return result;
        }
        /// <summary>
        /// Reads every page of one entity set and returns the items keyed by keyMap; a later copy
        /// of a key overwrites an earlier one. It ends on an empty page or once the position
        /// reaches the server's count. It also records its wall time in faultState.
        /// </summary>
        public async Task<Dictionary<TKey, TEntity>> Query<TKey, TEntity>(IHttpCallDecorator decorator, int pageSize, QuerySpecs specs, Func<TEntity, TKey> keyMap, EntityType entityType, DataCollectionFaultsState faultState)
        {
            // This is the $skip offset of the next request; it moves back by the overlap after
            // each page.
            int pos = 0;
            var ret = new Dictionary<TKey, TEntity>();
            var readAll = false;
            var sw = Stopwatch.StartNew();
            // Counts consecutive 500 and transport failures for this call only and is cleared by
            // any successful response; throttling uses the shared faultState counter instead.
            int serverErrors = 0;
            while (true)
            {
                var partialUrl = _urlFactory.GetUrl(specs, pageSize, pos);
                // This escaped, query-less form is used only in log messages; the request itself
                // is sent with partialUrl.
                var url = Uri.EscapeUriString(partialUrl);
                if (url.Contains("?")) { url = url.Substring(0, url.IndexOf('?')); }
                string response = null;
                try
                {
                    response = await Get(decorator, entityType, partialUrl);
                    serverErrors = 0;
                }
                catch (RestException ex) when (ex.IsThrottlingErrorCode)
                {
                    Interlocked.Increment(ref faultState.TotalErrors);
                    Interlocked.Increment(ref faultState.ThrottlingErrors);
                    // The shared ConsecutiveErrors is reset only when a page is accepted or the
                    // set ends, so with the default limit of 10 the eleventh throttle or shifted
                    // page in a row fails the query.
                    if (Interlocked.Increment(ref faultState.ConsecutiveErrors) > faultState.MaxConsecutiveErrors)
                    {
                        throw new RestException("Too many concecutive API errors.", ThrottlingUtils.ThrottlingStatusCode);
                    }
                    // A uniform random wait between 0 and MaxDelayInSec seconds (0 to 5 by
                    // default); the same page is then requested again.
                    var delayInSec = _random.NextDouble() * faultState.MaxDelayInSec;
                    Log.Warn($"Throttling error response from server. uri:{url}. Retrying in {delayInSec:0.0} seconds...");
                    if (delayInSec > 0)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(delayInSec));
                    }
                    continue;
                }
                catch (RestException ex)
                {
                    // A 500 is retried at once without delay. With _maxRetries of 3, the fourth
                    // consecutive failure rethrows; any other status code rethrows immediately.
                    if (ex.Code == HttpStatusCode.InternalServerError)
                    {
                        if (++serverErrors > _maxRetries)
                        {
                            throw;
                        }
                        Log.Warn($"Internal server error response from server. uri:{url}. Retrying...");
                        Interlocked.Increment(ref faultState.TotalErrors);
                        continue;
                    }
                    throw;
                }
                catch (Exception ex)
                {
                    // Failures that are not RestException, such as network errors, are reported to
                    // the errors logger each time and retried after a random delay, sharing the
                    // serverErrors budget with 500s.
                    _dataCollectorErrorsLogger.LogError(entityType, url, 0, ex.Message);
                    if (++serverErrors > _maxRetries)
                    {
                        throw;
                    }
                    var delayInSec = _random.NextDouble() * faultState.MaxDelayInSec;
                    Log.Warn($"Error response from server. uri:{url}. Retrying in {delayInSec:0.#} seconds...", ex);
                    Interlocked.Increment(ref faultState.TotalErrors);
                    if (delayInSec > 0)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(delayInSec));
                    }
                    continue;
                }
                try
                {
                    var data = JsonConvert.DeserializeObject<oDataRes<TEntity>>(response);
                    // An empty or missing value array ends the loop, and the items gathered so far
                    // are returned.
                    if (data.value == null || data.value.Count == 0)
                    {
                        faultState.ConsecutiveErrors = 0;
                        break;
                    }

                    // The overlap is 5% of the page, using the page size when it is positive and
                    // the number returned otherwise, capped at the number returned: 100 items give
                    // 5, 40 give 2.
                    var overlap = (int)Math.Round(OverlapBufferPercent * Math.Min(pageSize > 0 ? pageSize : data.value.Count, data.value.Count));
                    if (pos > 0 && overlap > 0)
                    {
                        // If none of the first overlap keys of this page was already collected,
                        // rows shifted between requests. For example, after a 100-item page the
                        // position is 95; if items 95 to 99 are all new keys, the position drops
                        // to 90 and that page is read again.
                        if (!data.value.Take(overlap).Select(e => keyMap(e)).Any(k => ret.ContainsKey(k)))
                        {
                            pos = Math.Max(0, pos - overlap);
                            Interlocked.Increment(ref faultState.TotalErrors);
                            Interlocked.Increment(ref faultState.CollectionModifiedErrors);
                            if (Interlocked.Increment(ref faultState.ConsecutiveErrors) > faultState.MaxConsecutiveErrors)
                            {
                                throw new RestException("Too many concecutive errors. Collection was modified while retrieving a dataset.");
                            }
                            Log.Debug($"Collection was modified while retrieving a dataset. Goto readPage again with pos: {pos}");
                            continue;
                        }
                    }

                    // Accepting a page clears the shared consecutive counter, including errors
                    // left over from other queries.
                    faultState.ConsecutiveErrors = 0;

                    foreach (var item in data.value)
                    {
                        ret[keyMap(item)] = item;
                    }
                    pos += data.value.Count;

                    Log.Debug($"Checking if all data read pos: {pos}, data.count:{data.Count}, data.value.Count:{data.value.Count}");
                    // The end is reached when the position reaches the @odata.count of this page.
                    // For example, with a count of 150 and pages of 100, the second page at skip
                    // 95 returns 55 items and the position becomes 150.
                    if (pos >= data.Count)
                    {
                        readAll = true;
                    }

                    pos = Math.Max(0, pos - overlap);

                    // This case is only logged; the loop goes on and requests again from skip 0.
                    if (pos == 0 && !readAll)
                    {
                        Log.Error($"Invalid pagination position detected pos: {pos}. " +
                                  $"Current page: items={data.value.Count}, overlap={overlap}, " +
                                  $"total count={data.Count}. " +
                                  $"Collected items so far: {ret.Count}");
                    }
                }
                catch (Exception ex)
                {
                    // Unreadable JSON is logged and rethrown without retry.
                    _dataCollectorErrorsLogger.LogError(entityType, url, 0, ex.Message);
                    throw;
                }
                response = null;
                if (readAll) { break; }
            }
            sw.Stop();
            // Keeps the longest query time in milliseconds, including retry delays, across all
            // queries sharing this state.
            faultState.LongestModelQuery = Math.Max(faultState.LongestModelQuery, sw.ElapsedMilliseconds);
            return ret;
        }

        /// <summary>
        /// Turns every non-success response into a RestException. For 429, the body is not read or
        /// reported, because Query retries throttling and counts it itself.
        /// </summary>
        private async Task<string> Get(IHttpCallDecorator decorator, EntityType entityType, string uri)
        {
            var res = await decorator.Decorate(() => _httpClient.GetAsync(uri), entityType, uri);

            if (!res.IsSuccessStatusCode)
            {
                string detailMessage = null;
                if (res.StatusCode != ThrottlingUtils.ThrottlingStatusCode)
                {
                    detailMessage = await GetResponseErrorMessage(res);
                    _dataCollectorErrorsLogger.LogError(entityType, uri, (int)res.StatusCode, detailMessage);
                }
                throw new RestException(res, detailMessage);
            }
            return await res.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Returns error.message from the JSON body when it is present and not blank; any read or
        /// parse failure falls back to "Unknown error".
        /// </summary>
        private static async Task<string> GetResponseErrorMessage(HttpResponseMessage responseMessage)
        {
            try
            {
                var content = await responseMessage.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(content))
                {
                    var errorData = JsonConvert.DeserializeObject<ErrorDataContract>(content);
                    var errorMessage = errorData?.Error?.Message;
                    if (!string.IsNullOrWhiteSpace(errorMessage))
                    {
                        return errorMessage;
                    }
                }
            }
            catch
            {
                // Ignore exceptions when querying error messages.
            }
            return "Unknown error";
        }

        public void Dispose()
        {
            _httpClient?.Dispose();
        }

        private class oDataRes<T>
        {
            [JsonProperty("@odata.count")]
            public int Count { get; set; }
            public List<T> value { get; set; }
        }
    }
}
