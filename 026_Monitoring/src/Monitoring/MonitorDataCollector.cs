/*
 * Reads monitoring entities (machines, sessions, applications, application instances, connection
 * failure logs, connections, users and catalogs) from an OData REST service into dictionaries
 * keyed by each entity's GetKey value. Each public Get method takes a static query spec, fills its
 * date placeholders or swaps in a cutoff-date filter for delta reads, and sends it either straight
 * to QueryEntityAsync or through QueryInChunksAsync. QueryInChunksAsync splits a desktop-group
 * scope filter into several queries and merges their results. QueryEntityAsync then picks one of
 * two paging loops from configuration: offset paging with an overlap check, or CreatedDate keyset
 * paging that can fall back to the server's next link. Both loops update the caller's
 * DataCollectionFaultsState (error counters, consecutive errors, longest query time) and retry
 * after random delays or with smaller pages.
 */
namespace Monitoring
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using WelteRel.API;
    using WelteRel.API.Services;
    using global::ObviNex.API;
    using global::ObviNex.API.Clients;
    using global::ObviNex.API.Extensions;
    using global::ObviNex.API.HttpCallDecorators;
    using global::ObviNex.API.MonitorData;
    using Cloud.Obrotro.Monitor.Model;
    using Newtonsoft.Json;
    using Catalog = Cloud.Obrotro.Monitor.Model.Catalog;
    using Machine = Cloud.Obrotro.Monitor.Model.Machine;
    using Session = Cloud.Obrotro.Monitor.Model.Session;
    using User = Cloud.Obrotro.Monitor.Model.User;
    /// <summary>
    /// Its settings are read once in the constructor and never change afterwards. Every entity read
    /// in the class ends up in QueryWithRetryAsync or QueryODataPagesAsync.
    /// </summary>
    internal class MonitorDataCollector : ObviNexRestClient
    {
        /// <summary>
        /// Fraction of the requested batch size that offset paging reads twice as an overlap
        /// between pages. With batchSize 1000, round(0.05 * 1000) = 50 items from the end of one
        /// page are requested again at the start of the next.
        /// </summary>
        private const double DELAY_FACTOR = 0.05;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ObviNex.API");
        /// <summary>
        /// Retry limit for retriable status codes and non-REST exceptions. The counter it is
        /// compared with resets after every successful request.
        /// </summary>
        private readonly int retries;
        /// <summary>
        /// Source of the random wait, between 0 and state.MaxDelayInSec seconds, used before each
        /// retry.
        /// </summary>
        private readonly Random random = new Random();
        /// <summary>
        /// Lower bound when data-loss errors halve the page size. A data-loss error at or below
        /// this size is no longer retried by shrinking.
        /// </summary>
        private readonly int minPageSize;
        /// <summary>
        /// Stored as a fraction rather than a percent, so a configured 3 becomes 0.03. Only the
        /// offset loop reads it, to decide whether a partial read is small enough to accept.
        /// </summary>
        private readonly double dataLossThresholdPercentage;
        /// <summary>
        /// Largest number of scope ids put into one "in (...)" filter by QueryInChunksAsync.
        /// </summary>
        private readonly int scopeIdsChunkSize;
        /// <summary>
        /// Chooses the paging loop in QueryEntityAsync: true selects QueryODataPagesAsync, false
        /// selects QueryWithRetryAsync.
        /// </summary>
        private readonly bool useODataPagination;
        /// <summary>
        /// Wait in seconds before each slip retry in QueryODataPagesAsync after a data-loss error
        /// at minimum page size.
        /// </summary>
        private readonly int slipDelaySeconds;
        /// <summary>
        /// Number of slip retries allowed for one QueryODataPagesAsync call. The counter is not
        /// reset when a later request succeeds.
        /// </summary>
        private readonly int maxSlipCount;
        /// <summary>
        /// Status codes handled as data-loss errors, which shrink the page size instead of counting
        /// as ordinary retries. The set starts with 500 and 502, and UpdateDataLossHttpCodes can
        /// only add codes to it.
        /// </summary>
        private readonly HashSet<HttpStatusCode> dataLossHttpStatusCodes = new HashSet<HttpStatusCode>
    {
        HttpStatusCode.InternalServerError,
        HttpStatusCode.BadGateway
    };
        private readonly MonitorDataQueryURLFactory monitorDataQueryURLFactory;
        private readonly IHttpCallLogger dataCollectorErrorsLogger;
        /// <summary>
        /// No filter is applied to machines. FallbackSortKey is the tiebreaker after CreatedDate in
        /// the sort order that keyset paging requests.
        /// </summary>
        private static QuerySpecs Machines { get; } = new QuerySpecsBuilder
        {
            Entity = "Machines",
            Expand = "CurrentLoadIndex($select=EffectiveLoadIndex,CreatedDate)",
            Filter = null,
            FallbackSortKey = "Id",
        }.Build();
        /// <summary>
        /// The filter is a composite format string with placeholders {0} and {1}.
        /// GetSessionWithNullsOrActiveFilter must fill them before the spec is sent.
        /// </summary>
        private static QuerySpecs Sessions { get; } = new QuerySpecsBuilder
        {
            Entity = "Sessions",
            Expand = "CurrentConnection",
            Filter = "ConnectionState ne 3 or (ConnectionState eq 3 and EndDate ge {0}) or FailureDate gt {1}",
            FallbackSortKey = "SessionKey",
        }.Build();
        /// <summary>
        /// Fixed filter with no placeholders, so this spec is sent to QueryEntityAsync unchanged.
        /// </summary>
        private static QuerySpecs Applications { get; } = new QuerySpecsBuilder
        {
            Entity = "Applications",
            Expand = "DesktopGroups($select=Id)",
            Filter = "LifecycleState eq 0",
            FallbackSortKey = "Id",
        }.Build();
        /// <summary>
        /// Placeholder {0} is filled by GetApplicationInstancesQuery with the oldest end date to
        /// keep.
        /// </summary>
        private static QuerySpecs ApplicationInstances { get; } = new QuerySpecsBuilder
        {
            Entity = "ApplicationInstances",
            Filter = "EndDate eq null or EndDate ge {0}",
            FallbackSortKey = "Id",
        }.Build();
        /// <summary>
        /// Placeholder {0} is filled by GetConnectionFailureLogsQuery.
        /// </summary>
        private static QuerySpecs ConnectionFailureLogs { get; } = new QuerySpecsBuilder
        {
            Entity = "ConnectionFailureLogs",
            Filter = "FailureDate gt {0}",
            FallbackSortKey = "Id",
        }.Build();
        /// <summary>
        /// Placeholder {0} is filled by GetConnectionsQuery.
        /// </summary>
        private static QuerySpecs Connections { get; } = new QuerySpecsBuilder
        {
            Entity = "Connections",
            Filter = "CreatedDate ge {0}",
            FallbackSortKey = "Id",
        }.Build();
        /// <summary>
        /// Users are read with no filter, expand or select.
        /// </summary>
        private static QuerySpecs Users { get; } = new QuerySpecsBuilder
        {
            Entity = "Users",
            FallbackSortKey = "Id",
        }.Build();
        /// <summary>
        /// Select limits the response to the listed catalog fields.
        /// </summary>
        private static QuerySpecs Catalogs { get; } = new QuerySpecsBuilder
        {
            Entity = "Catalogs",
            Select = "Id,ProvisioningType,PersistentUserChanges,IsMachinePhysical,SessionSupport,CreatedDate,ModifiedDate",
            FallbackSortKey = "Id",
        }.Build();
        /// <summary>
        /// Each paging setting comes from errorHandlingConfig when it is given, and otherwise from
        /// the registry with the default shown. ScopeIdsChunkSize and DataLossHttpStatusCodes
        /// always come from the registry. A null errorHandlingConfig or a null URL factory is
        /// accepted, but a null errors logger throws.
        /// </summary>
        public MonitorDataCollector(IMonitorReporter monitorReporter, IHttpCallLogger dataCollectorErrorsLogger, ITokenProvider tokenProvider, string clientVersion, MonitorDataQueryURLFactory monitorDataQueryURLFactory = null, PagingSettings errorHandlingConfig = null) : base(monitorReporter, dataCollectorErrorsLogger, tokenProvider, clientVersion, null)
        {
            this.monitorDataQueryURLFactory = monitorDataQueryURLFactory ?? new MonitorDataQueryURLFactory();
            this.dataCollectorErrorsLogger = dataCollectorErrorsLogger ?? throw new ArgumentNullException(nameof(dataCollectorErrorsLogger));
            this.retries = errorHandlingConfig?.MaxRetries ?? RegistryHelper.GetRegistryValueData<int>("RetryCount", 3);
            this.minPageSize = errorHandlingConfig?.MinPageSize ?? RegistryHelper.GetRegistryValueData<int>("MinPageSize", 200);
            // Divided by 100.0 so integer percents become fractions. Dividing by the integer 100
            // would truncate 3 to 0.
            this.dataLossThresholdPercentage = (errorHandlingConfig?.DataLossThresholdPercentage ?? RegistryHelper.GetRegistryValueData<int>("DataLossThresholdPercentage", 3)) / 100.0;
            this.scopeIdsChunkSize = RegistryHelper.GetRegistryValueData<int>("ScopeIdsChunkSize", 30);
            // The == binds tighter than ??, so the registry fallback is the comparison itself: a
            // stored 1 means true and any other number means false.
            this.useODataPagination = errorHandlingConfig?.UseODataPagination ?? RegistryHelper.GetRegistryValueData<int>("UseODataPagination", 1) == 1;
            this.slipDelaySeconds = errorHandlingConfig?.SlipDelaySeconds ?? RegistryHelper.GetRegistryValueData<int>("SlipDelaySeconds", 120);
            this.maxSlipCount = errorHandlingConfig?.MaxSlipCount ?? RegistryHelper.GetRegistryValueData<int>("MaxSlipCount", 3);
            var dataLossHttpStatusCodesString = RegistryHelper.GetRegistryValueData<string>("DataLossHttpStatusCodes", "");
            log.Info($"Loaded registry values: " +
                     $"RetryCount={this.retries} (Default: 3), " +
                     $"MinPageSize={this.minPageSize} (Default: 50), " +
                     $"DataLossThresholdPercentage={this.dataLossThresholdPercentage * 100}% (Default: 3%), " +
                     $"ScopeIdsChunkSize={this.scopeIdsChunkSize} (Default: 30), " +
                     $"UseODataPagination={this.useODataPagination} (Default: True), " +
                     $"SlipDelaySeconds={this.slipDelaySeconds} (Default: 120), " +
                     $"MaxSlipCount={this.maxSlipCount} (Default: 3), " +
                     $"DataLossHttpStatusCodes='{dataLossHttpStatusCodesString}' (Default: '')");
            // Runs after the log line, so the log shows the raw registry string rather than the
            // resulting set.
            this.UpdateDataLossHttpCodes(dataLossHttpStatusCodesString);
            UpdateHandler();
        }
        /// <summary>
        /// Turns on gzip and deflate response decompression, but only when the token handler wraps
        /// a WebRequestHandler. Any other inner handler is left as it is.
        /// </summary>
        private void UpdateHandler()
        {
            if (this.tokenHandler.InnerHandler is WebRequestHandler handler)
            {
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }
        }
        /// <summary>
        /// A scope that takes nothing returns an empty dictionary without any request. Otherwise
        /// the read may be split by desktop group and is made with doFullPages true.
        /// </summary>
        public async Task<Dictionary<string, Machine>> GetMachinesAsync(IHttpCallDecorator hcd, BreakdownScopeFilter mqc, int batchSize, DataCollectionFaultsState state)
        {
            if (mqc.TakesNothing)
            {
                return new Dictionary<string, Machine>();
            }
            return await this.QueryInChunksAsync<string, Machine>(hcd, batchSize, Machines, EntityType.Computers, state, true, mqc);
        }
        /// <summary>
        /// Delta reads skip scope splitting and pass doFullPages false, so data loss at minimum
        /// page size is handled less strictly, as described at QueryEntityAsync.
        /// </summary>
        public Task<Dictionary<string, Machine>> GetMachinesDeltaAsync(IHttpCallDecorator hcd, int batchSize, DateTimeOffset cutoff, DataCollectionFaultsState state)
        {
            var query = AddCutoffDateFilterQuery(Machines, Machine.FieldsForDeltaFilter, cutoff);
            return this.QueryEntityAsync<string, Machine>(hcd, batchSize, query, EntityType.Computers, state, false);
        }
        public async Task<Dictionary<string, Session>> GetSessionsAsync(IHttpCallDecorator hcd, BreakdownScopeFilter mqc, int batchSize, DataCollectionFaultsState state)
        {
            if (mqc.TakesNothing)
            {
                return new Dictionary<string, Session>();
            }
            // Built on every call because its placeholders are computed from the current UTC time.
            var query = GetSessionWithNullsOrActiveFilter();
            return await this.QueryInChunksAsync<string, Session>(hcd, batchSize, query, EntityType.Sessions, state, true, mqc);
        }
        public Task<Dictionary<string, Session>> GetSessionsDeltaAsync(IHttpCallDecorator hcd, int batchSize, DateTimeOffset cutoff, DataCollectionFaultsState state)
        {
            var query = GetSessionWithNullsOrActiveFilter();
            query = AddCutoffDateFilterQuery(query, Session.FieldsForDeltaFilter, cutoff);
            return this.QueryEntityAsync<string, Session>(hcd, batchSize, query, EntityType.Sessions, state, false);
        }

        /// <summary>
        /// Fills {0} with now minus ApplicationInstance.MaxAgeForClosedApplications and {1} with
        /// now minus Session.MaxSessionFailureAge. Both use invariant culture and second precision
        /// with a literal Z.
        /// </summary>
        private static QuerySpecs GetSessionWithNullsOrActiveFilter()
        {
            var applicationInstancesDate = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ssZ}", DateTime.UtcNow - ApplicationInstance.MaxAgeForClosedApplications);
            var failureDate = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ssZ}", DateTime.UtcNow - Session.MaxSessionFailureAge);
            return Sessions.WithFilter(string.Format(Sessions.Filter, applicationInstancesDate, failureDate));
        }

        /// <summary>
        /// Full application read with no scope splitting and doFullPages true.
        /// </summary>
        public Task<Dictionary<string, Application>> GetApplicationsAsync(IHttpCallDecorator hcd, int batchSize, DataCollectionFaultsState state)
        {
            return this.QueryEntityAsync<string, Application>(hcd, batchSize, Applications, EntityType.Applications, state, true);
        }
        public async Task<Dictionary<string, Application>> GetApplicationsDeltaAsync(IHttpCallDecorator hcd, int batchSize, DateTimeOffset cutoff, DataCollectionFaultsState state)
        {
            var query = AddCutoffDateFilterQuery(Applications, Application.FieldsForDeltaFilter, cutoff);
            return await this.QueryEntityAsync<string, Application>(hcd, batchSize, query, EntityType.Applications, state, false);
        }
        /// <summary>
        /// Like GetMachinesAsync, but keyed by long and filtered through
        /// GetApplicationInstancesQuery.
        /// </summary>
        public async Task<Dictionary<long, ApplicationInstance>> GetApplicationInstancesAsync(IHttpCallDecorator hcd, BreakdownScopeFilter mqc, int batchSize, DataCollectionFaultsState state)
        {
            if (mqc.TakesNothing)
            {
                return new Dictionary<long, ApplicationInstance>();
            }
            return await this.QueryInChunksAsync<long, ApplicationInstance>(hcd, batchSize, GetApplicationInstancesQuery(), EntityType.ApplicationInstances, state, true, mqc);
        }
        public Task<Dictionary<long, ApplicationInstance>> GetApplicationInstancesDeltaAsync(IHttpCallDecorator hcd, int batchSize, DateTimeOffset cutoff, DataCollectionFaultsState state)
        {
            var query = AddCutoffDateFilterQuery(ApplicationInstances, ApplicationInstance.FieldsForDeltaFilter, cutoff);
            return this.QueryEntityAsync<long, ApplicationInstance>(hcd, batchSize, query, EntityType.ApplicationInstances, state, false);
        }

        private static QuerySpecs GetApplicationInstancesQuery()
        {
            // The inner Format makes the cutoff date string, and the outer Format puts it into the
            // spec's {0} placeholder.
            return ApplicationInstances.WithFilter(string.Format(ApplicationInstances.Filter, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ssZ}", DateTime.UtcNow - ApplicationInstance.MaxAgeForClosedApplications)));
        }
        /// <summary>
        /// Scope-split read of recent failure logs. BreakdownFilterValueGenerator filters them by
        /// Machine/DesktopGroupId.
        /// </summary>
        public async Task<Dictionary<long, ConnectionFailureLog>> GetConnectionFailureLogsAsync(IHttpCallDecorator hcd, BreakdownScopeFilter mqc, int batchSize, DataCollectionFaultsState state)
        {
            if (mqc.TakesNothing)
            {
                return new Dictionary<long, ConnectionFailureLog>();
            }
            return await this.QueryInChunksAsync<long, ConnectionFailureLog>(hcd, batchSize, GetConnectionFailureLogsQuery(), EntityType.ConnectionFailureLogs, state, true, mqc);
        }
        public Task<Dictionary<long, ConnectionFailureLog>> GetConnectionFailureLogsDeltaAsync(IHttpCallDecorator hcd, int batchSize, DateTimeOffset cutoff, DataCollectionFaultsState state)
        {
            // Starts from the age-filtered query, then passes only the cutoff condition to
            // WithFilter.
            var query = AddCutoffDateFilterQuery(GetConnectionFailureLogsQuery(), ConnectionFailureLog.FieldsForDeltaFilter, cutoff);
            return this.QueryEntityAsync<long, ConnectionFailureLog>(hcd, batchSize, query, EntityType.ConnectionFailureLogs, state, false);
        }

        private static QuerySpecs GetConnectionFailureLogsQuery()
        {
            // Cutoff is now minus ConnectionFailureLog.MaxConnectionFailureLogsAge, at second
            // precision.
            return ConnectionFailureLogs.WithFilter(string.Format(ConnectionFailureLogs.Filter, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ssZ}", DateTime.UtcNow - ConnectionFailureLog.MaxConnectionFailureLogsAge)));
        }

        /// <summary>
        /// Scope-split read of recent connections. BreakdownFilterValueGenerator filters them by
        /// Session/Machine/DesktopGroupId.
        /// </summary>
        public async Task<Dictionary<long, Connection>> GetConnectionsAsync(IHttpCallDecorator hcd, BreakdownScopeFilter mqc, int batchSize, DataCollectionFaultsState state)
        {
            if (mqc.TakesNothing)
            {
                return new Dictionary<long, Connection>();
            }
            return await this.QueryInChunksAsync<long, Connection>(hcd, batchSize, GetConnectionsQuery(), EntityType.Connections, state, true, mqc);
        }
        public Task<Dictionary<long, Connection>> GetConnectionsDeltaAsync(IHttpCallDecorator hcd, int batchSize, DateTimeOffset cutoff, DataCollectionFaultsState state)
        {
            var query = AddCutoffDateFilterQuery(GetConnectionsQuery(), Connection.FieldsForDeltaFilter, cutoff);
            return this.QueryEntityAsync<long, Connection>(hcd, batchSize, query, EntityType.Connections, state, false);
        }

        private static QuerySpecs GetConnectionsQuery()
        {
            // Cutoff is now minus Connection.MaxConnectionAge, at second precision.
            return Connections.WithFilter(string.Format(Connections.Filter, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ssZ}", DateTime.UtcNow - Connection.MaxConnectionAge)));
        }
        /// <summary>
        /// Full user read with no scope splitting and doFullPages true.
        /// </summary>
        public Task<Dictionary<long, User>> GetUsersAsync(IHttpCallDecorator hcd, int batchSize, DataCollectionFaultsState state)
        {
            return this.QueryEntityAsync<long, User>(hcd, batchSize, Users, EntityType.Users, state, true);
        }
        public Task<Dictionary<long, User>> GetUsersDeltaAsync(IHttpCallDecorator hcd, int batchSize, DateTimeOffset cutoff, DataCollectionFaultsState state)
        {
            var query = AddCutoffDateFilterQuery(Users, User.FieldsForDeltaFilter, cutoff);
            return this.QueryEntityAsync<long, User>(hcd, batchSize, query, EntityType.Users, state, false);
        }
        public Task<Dictionary<string, Catalog>> GetCatalogsAsync(IHttpCallDecorator hcd, int batchSize, DataCollectionFaultsState state)
        {
            // Catalogs use EntityType.OdataCatalogs for request routing and error recording.
            return this.QueryEntityAsync<string, Catalog>(hcd, batchSize, Catalogs, EntityType.OdataCatalogs, state, true);
        }
        public Task<Dictionary<string, Catalog>> GetCatalogsDeltaAsync(IHttpCallDecorator hcd, int batchSize, DateTimeOffset cutoff, DataCollectionFaultsState state)
        {
            var query = AddCutoffDateFilterQuery(Catalogs, Catalog.FieldsForDeltaFilter, cutoff);
            return this.QueryEntityAsync<string, Catalog>(hcd, batchSize, query, EntityType.OdataCatalogs, state, false);
        }
        /// <summary>
        /// Joins one "ge" test per delta field with " or " and fills every placeholder with the
        /// same cutoff converted to UTC. For fields ModifiedDate and CreatedDate the result is
        /// "ModifiedDate ge T or CreatedDate ge T". An empty field list yields an empty filter
        /// string.
        /// </summary>
        private static QuerySpecs AddCutoffDateFilterQuery(QuerySpecs queryCondition, IEnumerable<string> checkPropertyName, DateTimeOffset cutoff)
        {
            var dateFilter = " or ";
            // The doubled braces keep a literal {0} in the interpolated text for the string.Format
            // on the next line.
            var filter = string.Join(dateFilter, checkPropertyName.Select(prop => $"{prop} ge {{0}}"));
            var mainFilterCondition = string.Format(filter, FormattableString.Invariant($"{cutoff.ToUniversalTime():yyyy-MM-ddTHH:mm:ssZ}"));
            return queryCondition.WithFilter(mainFilterCondition);
        }
        /// <summary>
        /// For ids 5 and 7 plus a null scope this gives "DesktopGroupId in (5,7) or DesktopGroupId
        /// eq null". Ids are joined exactly as stored, without quotes. With no ids and no null
        /// scope it returns "", which MergeFiltersWithConjunction then drops.
        /// </summary>
        private static string GetScopeIdFilter(string scopeFilterName, BreakdownScopeFilter mqc)
        {
            var builder = new System.Text.StringBuilder();
            if (mqc.ScopeIds.Count > 0)
            {
                builder.Append(scopeFilterName + " in (" + string.Join(",", mqc.ScopeIds) + ")");
            }
            if (mqc.ContainsNullScopeId)
            {
                if (builder.Length > 0)
                {
                    builder.Append(" or ");
                }
                builder.Append(scopeFilterName + " eq null");
            }
            return builder.ToString();
        }
        /// <summary>
        /// Maps each entity type to the path of its desktop group id and adds the scope test to the
        /// base filter. Only the five listed types are supported; any other type throws when the
        /// scope is partial. A scope that takes all returns baseFilter unchanged.
        /// </summary>
        private static string BreakdownFilterValueGenerator(string baseFilter, BreakdownScopeFilter mqc, EntityType dataObjectEntityType)
        {
            if (mqc.TakesAll)
            {
                return baseFilter;
            }
            string scopeFilterName;
            switch (dataObjectEntityType)
            {
                case EntityType.Computers:
                    scopeFilterName = "DesktopGroupId";
                    break;
                case EntityType.Sessions:
                    scopeFilterName = "Machine/DesktopGroupId";
                    break;
                case EntityType.ApplicationInstances:
                    scopeFilterName = "Session/Machine/DesktopGroupId";
                    break;
                case EntityType.ConnectionFailureLogs:
                    scopeFilterName = "Machine/DesktopGroupId";
                    break;
                case EntityType.Connections:
                    scopeFilterName = "Session/Machine/DesktopGroupId";
                    break;
                default:
                    throw new NotSupportedException($"Breakdown filter for entity type: {dataObjectEntityType}");
            }
            // The scope test comes first, and each side is wrapped in parentheses, so "A or B"
            // combined with "C" stays correctly grouped.
            return MergeFiltersWithConjunction(GetScopeIdFilter(scopeFilterName, mqc), baseFilter);
        }
        /// <summary>
        /// Splits a partial scope into queries of at most scopeIdsChunkSize ids, runs them one
        /// after another and merges the results. With 65 ids and a chunk size of 30 there are three
        /// queries, with 30, 30 and 5 ids. A scope that takes all is read with one unsplit query.
        /// </summary>
        private async Task<Dictionary<TKey, TEntity>> QueryInChunksAsync<TKey, TEntity>(IHttpCallDecorator hcd, int batchSize, QuerySpecs baseQuerySpecs, EntityType dataObjectEntityType, DataCollectionFaultsState state, bool doFullPages, BreakdownScopeFilter mqc) where TEntity : ISnapshotEntity<TKey>
        {
            if (mqc.TakesAll)
            {
                return await this.QueryEntityAsync<TKey, TEntity>(hcd, batchSize, baseQuerySpecs, dataObjectEntityType, state, doFullPages);
            }
            int totalScopeIds = mqc.ScopeIds.Count;
            var combinedResult = new Dictionary<TKey, TEntity>();
            var chunks = mqc.ScopeIds.Chunk(this.scopeIdsChunkSize);
            log.Info($"Breaking down {dataObjectEntityType} query into {chunks.Count} chunks (Total ScopeIds: {totalScopeIds}, Chunk size: {this.scopeIdsChunkSize})");
            // With no ids but a null scope, an empty chunk is added so the "eq null" query still
            // runs. With no ids and no null scope, no request is made and the result is empty. The
            // count logged above excludes this added chunk.
            if (chunks.Count == 0 && mqc.ContainsNullScopeId)
            {
                chunks.Add(new List<string>());
            }
            int chunkIndex = 1;
            foreach (var chunk in chunks)
            {
                log.Debug($"Processing chunk {chunkIndex} of {chunks.Count} for {dataObjectEntityType}");
                // The null-scope test is added only to the first chunk, so rows with no desktop
                // group are requested once rather than once per chunk.
                bool containsNullScopeId = mqc.ContainsNullScopeId && chunkIndex == 1;
                BreakdownScopeFilter chunkScopeFilter = new BreakdownScopeFilter(mqc.FilterSubject, chunk, containsNullScopeId);
                QuerySpecs chunkedFilterQuery = baseQuerySpecs.WithFilter(BreakdownFilterValueGenerator(baseQuerySpecs.Filter, chunkScopeFilter, dataObjectEntityType));
                var chunkResult = await this.QueryEntityAsync<TKey, TEntity>(hcd, batchSize, chunkedFilterQuery, dataObjectEntityType, state, doFullPages);
                combinedResult.Merge(chunkResult);
                chunkIndex++;
            }
            log.Info($"Completed chunked query for {dataObjectEntityType}. Total results: {combinedResult.Count}");
            return combinedResult;
        }

        /// <summary>
        /// Used only for the slip wait in QueryODataPagesAsync. Every other retry wait calls
        /// Task.Delay directly, so overriding this changes only the slip wait.
        /// </summary>
        protected virtual Task DelayAsync(TimeSpan delayTime, CancellationToken cancellationToken)
        {
            return Task.Delay(delayTime, cancellationToken);
        }

        private async Task<Dictionary<TKey, TEntity>> QueryWithRetryAsync<TKey, TEntity>(IHttpCallDecorator hcd, int batchSize, QuerySpecs queryCondition, Func<TEntity, TKey> keySelector, EntityType dataObjectEntityType, DataCollectionFaultsState state, bool doFullPages)
        {
            var result = new Dictionary<TKey, TEntity>();
            int pos = 0;
            bool allDataRead = false;
            var sw = Stopwatch.StartNew();
            int retry = 0;
            int currentBatchSize = batchSize;
            int totalCount = 0;
            do
            {
                // The URL is rebuilt on every pass, so a changed pos or page size takes effect on
                // the next request.
                var uri = this.monitorDataQueryURLFactory.GetUrl(queryCondition, this.tokenHandler.CustomerID, currentBatchSize, pos, true, (string)null);
                // uriForEntity is the escaped URL without its query string. It is used only in log
                // messages and error records.
                var uriForEntity = Uri.EscapeUriString(uri);
                if (uriForEntity.Contains("?"))
                {
                    const int RegionEndpointPointer = 0;
                    uriForEntity = uriForEntity.Substring(RegionEndpointPointer, uriForEntity.IndexOf("?"));
                }
                string content = null;
                try
                {
                    content = await this.GetEntityJsonAsync(hcd, dataObjectEntityType, uri);
                    // A success restores the requested page size and clears the retry counter, so
                    // both only affect the request that failed.
                    currentBatchSize = batchSize;
                    retry = 0;
                }
                catch (RESTException ex) when (ex.IsThrottlingErrorCode)
                {
                    Interlocked.Increment(ref state.TotalErrors);
                    Interlocked.Increment(ref state.ThrottlingErrors);
                    if (Interlocked.Increment(ref state.ConsecutiveErrors) > state.MaxConsecutiveErrors)
                    {
                        log.Error($"Server request is failed after {retry} throttling retries. uri:{uriForEntity}, pos:{pos}", ex);
                        throw new RESTException("Too many consecutive API errors.", ThrottlingUtils.ThrottlingStatusCode);
                    }
                    double delaySeconds = this.random.NextDouble() * state.MaxDelayInSec;
                    log.Warn("Throttling error response from server. uri:" + uriForEntity + ". Retrying in " + delaySeconds.ToString("0.0") + " seconds...");
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds));
                    continue;
                }
                catch (RESTException ex) when (this.dataLossHttpStatusCodes.Contains(ex.Code))
                {
                    // Above minPageSize the page is halved and the same pos is retried without
                    // counting a retry, for example 1000, 500, 250, then 200 with a minimum of
                    // 200. At the minimum, with threshold 0.03 and totalCount 1000, pos 980 leaves
                    // 20 ≤ 30 unread, so the loop stops with a partial result. Pos 900 leaves 100,
                    // which throws when doFullPages is true. Before any page has been read,
                    // totalCount is 0, so doFullPages makes it throw.
                    if (currentBatchSize <= this.minPageSize)
                    {
                        if ((totalCount == 0 || totalCount - pos > totalCount * this.dataLossThresholdPercentage) && doFullPages)
                        {
                            log.Error($"Server request is failed with data loss error. pageSize: {currentBatchSize}, code:{ex.Code}, uri:{uriForEntity}, pos:{pos}", ex);
                            throw;
                        }
                        log.Warn($"Server request is failed with data loss error. Leaving query loop. pageSize: {currentBatchSize}, code:{ex.Code}, uri:{uriForEntity}, pos:{pos}, dataCount: {totalCount}, dataLossThreshold:{this.dataLossThresholdPercentage}", ex);
                        break;
                    }
                    var delaySeconds = this.random.NextDouble() * state.MaxDelayInSec;
                    log.Warn($"Server respond with status code:{ex.Code}, uri:{uriForEntity}, retry:{retry}. Retrying in {delaySeconds.ToString("0.#")} seconds...", ex);
                    currentBatchSize = Math.Max(currentBatchSize / 2, this.minPageSize);
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds));
                    continue;
                }
                catch (RESTException ex) when (IsRetriableStatusCode(ex.Code))
                {
                    retry++;
                    if (retry > this.retries)
                    {
                        log.Error($"Server request is failed after {retry} retries. code:{ex.Code}, uri:{uriForEntity}, pos:{pos}", ex);
                        throw;
                    }
                    double delaySeconds = this.random.NextDouble() * state.MaxDelayInSec;
                    log.Warn($"Server respond with status code:{ex.Code}, uri:{uriForEntity}, retry:{retry}. Retrying in {delaySeconds.ToString("0.#")} seconds...", ex);
                    Interlocked.Increment(ref state.TotalErrors);
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds));
                    continue;
                }
                catch (RESTException ex)
                {
                    log.Error($"Server request is failed without retries. code:{ex.Code}, uri:{uriForEntity}, pos:{pos}", ex);
                    throw;
                }
                catch (Exception ex)
                {
                    this.dataCollectorErrorsLogger.RecordCall(dataObjectEntityType, uriForEntity, 0, ex.Message);
                    retry++;
                    if (retry > this.retries)
                    {
                        log.Error($"Query is failed. uri:{uriForEntity}, retry:{retry}, pos:{pos}", ex);
                        throw;
                    }
                    var delaySeconds = this.random.NextDouble() * state.MaxDelayInSec;
                    log.Warn($"Error response from server. uri:{uriForEntity}, retry:{retry}. Retrying in {delaySeconds.ToString("0.#")} seconds...", ex);
                    Interlocked.Increment(ref state.TotalErrors);
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds));
                    continue;
                }
                try
                {
                    var data = JsonConvert.DeserializeObject<ODataPage<TEntity>>(content);
                    // An empty or missing value array ends the read. It also clears the
                    // consecutive-error count, because the request itself succeeded.
                    if (data.value == null || data.value.Count == 0)
                    {
                        state.ConsecutiveErrors = 0;
                        break;
                    }
                    // Overlap size based on the requested batch size, or on this page's length
                    // when batchSize is 0 or less. For example, batchSize 0 and a 37-item page
                    // give round(1.85) = 2.
                    var currentDummyItems = (int)Math.Round(DELAY_FACTOR * (batchSize > 0 ? batchSize : data.value.Count));
                    // After the first page, the overlap items should already be in result. If none
                    // of them is, the rows before pos have shifted, so pos steps back by the
                    // overlap and that page is read again. For example, pos 950 with overlap 50
                    // rereads from 900, and the failure counts toward the consecutive-error limit.
                    if ((pos > 0) && (currentDummyItems > 0) && !data.value.Take(currentDummyItems).Select(keySelector).Any(key => result.ContainsKey(key)))
                    {
                        pos = Math.Max(0, pos - currentDummyItems);
                        Interlocked.Increment(ref state.TotalErrors);
                        Interlocked.Increment(ref state.CollectionModifiedErrors);
                        if (Interlocked.Increment(ref state.ConsecutiveErrors) > state.MaxConsecutiveErrors)
                        {
                            throw new RESTException("Too many consecutive errors. Collection was modified while retrieving a dataset.");
                        }
                        log.Debug($"Collection was modified while retrieving a dataset. Re read page with pos: {pos}");
                        continue;
                    }
                    else
                    {
                        // Indexer assignment lets overlap items and reread pages overwrite earlier
                        // copies instead of throwing on duplicate keys.
                        state.ConsecutiveErrors = 0;
                        foreach (var item in data.value)
                        {
                            result[keySelector(item)] = item;
                        }
                        pos += data.value.Count;
                        // The latest @odata.count is kept for the data-loss threshold check. An
                        // ODataPage without the count deserializes to 0, which ends the loop after
                        // one page.
                        totalCount = data.Count;
                        log.Debug($"Checking if all data read pos: {pos}, data.count:{data.Count}, data.value.Count:{data.value.Count}");
                        // With batch 1000 and count 2500, reads start at 0, 950 and 1900. The
                        // third page returns 600 items, pos reaches 2500 and the loop ends. Each
                        // earlier page steps back 50 items to form the overlap.
                        if (pos >= data.Count)
                        {
                            allDataRead = true;
                        }
                        pos = Math.Max(0, pos - currentDummyItems);
                        // Pos falls to 0 before the end only when a page is no longer than the
                        // overlap. This is logged as an error, and the loop goes on from position
                        // 0.
                        if (pos == 0 && !allDataRead)
                        {
                            log.Error($"Invalid pagination position detected pos: {pos}. " +
                                       $"Current page: items={data.value.Count}, overlap={currentDummyItems}, " +
                                       $"total count={data.Count}. " +
                                       $"Collected items so far: {result.Count}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.dataCollectorErrorsLogger.RecordCall(dataObjectEntityType, uriForEntity, 0, ex.Message);
                    throw;
                }
            }
            while (!allDataRead);
            sw.Stop();
            // Keeps the longest elapsed milliseconds across all queries that share this state. It
            // is updated only when the read completes without an exception.
            state.LongestModelQuery = Math.Max((double)state.LongestModelQuery, (double)sw.ElapsedMilliseconds);
            return result;
        }
        /// <summary>
        /// Keyset paging: every request is sorted by CreatedDate and then FallbackSortKey. After a
        /// page that has a next link, the next request adds "CreatedDate ge &lt;last item's
        /// date&gt;" to the base filter instead of following the link, so boundary items are read
        /// again and merged by key. If that boundary did not move, the server's next link is
        /// followed instead. The loop ends on an empty page or on a page without a next link.
        /// </summary>
        private async Task<Dictionary<TKey, TEntity>> QueryODataPagesAsync<TKey, TEntity>(IHttpCallDecorator hcd, int batchSize, QuerySpecs queryCondition, EntityType dataObjectEntityType, DataCollectionFaultsState state, bool doFullPages) where TEntity : ISnapshotEntity<TKey>
        {
            var pagingState = new PagingState<TKey, TEntity>
            {
                queryCondition = queryCondition,
                parent = this,
            };
            var result = new Dictionary<TKey, TEntity>();
            var sw = Stopwatch.StartNew();
            int retry = 0;
            int dataLossRetry = 0;
            int slipCount = 0;
            int currentBatchSize = batchSize;
            DateTimeOffset? fallbackDate = null;
            pagingState.fallbackUri = null;
            while (true)
            {
                // Returns the stored next link when one is set, or else a date-filtered URL built
                // from the base query.
                var uri = this.GetFallbackURLFromCreatedDate(fallbackDate, ref pagingState);
                var uriForEntity = EscapeURLFromCreatedDate(uri);
                string content = null;
                try
                {
                    // A page size is sent only when batchSize is positive. Otherwise null is
                    // passed and the page size is left to the request layer.
                    content = await this.GetEntityJsonAsync(hcd, dataObjectEntityType, uri, batchSize > 0 ? currentBatchSize : (int?)null);
                    currentBatchSize = batchSize;
                    retry = 0;
                    dataLossRetry = 0;
                }
                catch (RESTException ex) when (ex.IsThrottlingErrorCode)
                {
                    Interlocked.Increment(ref state.TotalErrors);
                    Interlocked.Increment(ref state.ThrottlingErrors);
                    if (Interlocked.Increment(ref state.ConsecutiveErrors) > state.MaxConsecutiveErrors)
                    {
                        log.Error($"Server request is failed after {retry} throttling retries. uri:{uriForEntity}", ex);
                        throw new RESTException("Too many consecutive API errors.", ThrottlingUtils.ThrottlingStatusCode);
                    }
                    var delaySeconds = this.random.NextDouble() * state.MaxDelayInSec;
                    log.Warn($"Throttling error response from server. uri:{uriForEntity}. Retrying in {delaySeconds:0.0} seconds...");
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds), this.RequestCancellationToken);
                    continue;
                }
                catch (RESTException ex) when (this.dataLossHttpStatusCodes.Contains(ex.Code))
                {
                    // dataLossRetry only appears in logs. Halving here follows the same steps as
                    // the offset loop, and the request stays on the same URL.
                    if (currentBatchSize > this.minPageSize)
                    {
                        // Keep reducing page size until we reach minimum...
                        var delaySeconds = this.random.NextDouble() * state.MaxDelayInSec;
                        var currentPageSize = Math.Max(currentBatchSize / 2, this.minPageSize);
                        log.Warn($"Server respond with status code:{ex.Code}, uri:{uriForEntity}, dataLossRetry:{dataLossRetry + 1}. Reducing page size {currentBatchSize}->{currentPageSize} and retrying in {delaySeconds:0.#} seconds...", ex);
                        currentBatchSize = currentPageSize;
                        dataLossRetry++;
                        await Task.Delay(TimeSpan.FromSeconds(delaySeconds), this.RequestCancellationToken);
                        continue;
                    }
                    else
                    {
                        // At minimum page size, full reads wait slipDelaySeconds and retry the
                        // same URL, up to maxSlipCount times per call. With a maximum of 3, the
                        // fourth such failure throws. Delta reads with doFullPages false throw on
                        // the first one.
                        if (doFullPages && slipCount < this.maxSlipCount)
                        {
                            slipCount++;
                            log.Warn($"Server request is failed with data loss error at minimum page size. Slip {slipCount}/{this.maxSlipCount}: sleeping {this.slipDelaySeconds}s before resuming. pageSize: {currentBatchSize}, code:{ex.Code}, uri:{uriForEntity}", ex);
                            await this.DelayAsync(TimeSpan.FromSeconds(this.slipDelaySeconds), this.RequestCancellationToken);
                            continue;
                        }

                        log.Error($"Server request is failed with data loss error. pageSize: {currentBatchSize}, code:{ex.Code}, uri:{uriForEntity}", ex);
                        throw;
                    }
                }
                catch (RESTException ex) when (IsRetriableStatusCode(ex.Code))
                {
                    retry++;
                    if (retry > this.retries)
                    {
                        log.Error($"Server request is failed after {retry} retries. code:{ex.Code}, uri:{uriForEntity}", ex);
                        throw;
                    }
                    double delaySeconds = this.random.NextDouble() * state.MaxDelayInSec;
                    log.Warn($"Server respond with status code:{ex.Code}, uri:{uriForEntity}, retry:{retry}. Retrying in {delaySeconds:0.#} seconds...", ex);
                    Interlocked.Increment(ref state.TotalErrors);
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds), this.RequestCancellationToken);
                    continue;
                }
                catch (RESTException ex)
                {
                    log.Error($"Server request is failed without retries. code:{ex.Code}, uri:{uriForEntity}", ex);
                    throw;
                }
                catch (Exception ex)
                {
                    this.dataCollectorErrorsLogger.RecordCall(dataObjectEntityType, uriForEntity, 0, ex.Message);
                    retry++;
                    if (retry > this.retries)
                    {
                        log.Error($"Query is failed. uri:{uriForEntity}, retry:{retry}", ex);
                        throw;
                    }
                    var delaySeconds = this.random.NextDouble() * state.MaxDelayInSec;
                    log.Warn($"Error response from server. uri:{uriForEntity}, retry:{retry}. Retrying in {delaySeconds:0.#} seconds...", ex);
                    Interlocked.Increment(ref state.TotalErrors);
                    await Task.Delay(TimeSpan.FromSeconds(delaySeconds), this.RequestCancellationToken);
                    continue;
                }
                try
                {
                    var data = JsonConvert.DeserializeObject<ODataPage<TEntity>>(content);
                    if (data.value == null || data.value.Count == 0)
                    {
                        state.ConsecutiveErrors = 0;
                        break;
                    }
                    state.ConsecutiveErrors = 0;
                    // Count before this page is merged. It shows whether the page added any new
                    // keys.
                    int beforeCount = result.Count;
                    foreach (var item in data.value)
                    {
                        result[item.GetKey()] = item;
                    }
                    log.Debug($"Read page of {data.value.Count} items, collected so far: {result.Count}, hasNextLink: {!string.IsNullOrEmpty(data.NextLink)}");
                    if (!string.IsNullOrEmpty(data.NextLink))
                    {
                        // A page fetched through the next link that adds no new keys is treated as
                        // a stall, and the read throws rather than requesting the same data again.
                        if (result.Count == beforeCount && pagingState.fallbackUri != null)
                        {
                            var message = $"{dataObjectEntityType} paging made no progress. loaded count: {result.Count}, uri: {uriForEntity}";
                            log.Error(message);
                            throw new RESTException(message);
                        }
                        // The last item's CreatedDate becomes the lower bound for the next
                        // request, which is why pages are sorted by CreatedDate first.
                        var last = data.value.Last();
                        var createdDate = last.CreatedDate;
                        // An unchanged boundary means a date-filtered request would return the
                        // same page again, so the next request follows the server's next link
                        // instead. A new boundary clears the link and returns to date filtering.
                        if (createdDate == fallbackDate)
                        {
                            pagingState.fallbackUri = data.NextLink;
                            log.Warn($"Fallback to next link URL due to same CreatedDate: {dataObjectEntityType}, loaded count: {result.Count}, uri: {uriForEntity}");
                        }
                        else
                        {
                            fallbackDate = createdDate;
                            pagingState.fallbackUri = null;
                        }
                    }
                    else
                    {
                        // No next link means this was the last page.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    this.dataCollectorErrorsLogger.RecordCall(dataObjectEntityType, uriForEntity, 0, ex.Message);
                    throw;
                }
            }
            sw.Stop();
            state.LongestModelQuery = Math.Max(state.LongestModelQuery, sw.ElapsedMilliseconds);
            return result;
        }
        #region Private helper functions

        /// <summary>
        /// Null or empty sides are dropped, so "" and "B" give "B", while "A" and "B" give "(A) and
        /// (B)".
        /// </summary>
        private static string MergeFiltersWithConjunction(string filter1, string filter2)
        {
            if (string.IsNullOrEmpty(filter1))
            {
                return filter2;
            }
            if (string.IsNullOrEmpty(filter2))
            {
                return filter1;
            }
            return "(" + filter1 + ") and (" + filter2 + ")";
        }
        /// <summary>
        /// Only these seven client errors are final. Every other code, including other 4xx and all
        /// 5xx codes, counts as retriable. The catch order checks throttling and data-loss codes
        /// before this method.
        /// </summary>
        private static bool IsRetriableStatusCode(HttpStatusCode statusCode)
        {
            switch (statusCode)
            {
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.Forbidden:
                case HttpStatusCode.NotFound:
                case HttpStatusCode.MethodNotAllowed:
                case HttpStatusCode.NotAcceptable:
                case HttpStatusCode.Gone:
                    return false;
                default:
                    return true;
            }
        }
        /// <summary>
        /// Parses a comma-separated list and adds each valid code to the existing set. For "503,
        /// abc, 999", 503 is added, "abc" logs a warning, and 999 is skipped without a log because
        /// HttpStatusCode does not define it.
        /// </summary>
        private void UpdateDataLossHttpCodes(string dataLossHttpStatusCodes)
        {
            if (string.IsNullOrWhiteSpace(dataLossHttpStatusCodes))
            {
                log.Warn("Empty dataLossHttpStatusCodes string is specified");
                return;
            }

            log.Info("Updating dataLossHttpCodes from sting:" + dataLossHttpStatusCodes);
            var statusCodeStrings = dataLossHttpStatusCodes.Split(',');
            foreach (var statusCodeString in statusCodeStrings)
            {
                var statusCodeValue = statusCodeString.Trim();
                if (!int.TryParse(statusCodeValue, out int dataLossHttpStatusCode))
                {
                    log.Warn($"Can not parse dataLossHttpStatusCode from: {statusCodeValue}");
                    continue;
                }
                if (!Enum.IsDefined(typeof(HttpStatusCode), dataLossHttpStatusCode))
                {
                    continue;
                }
                log.Info($"Parsed dataLossHttpStatusCode for: {dataLossHttpStatusCode}");
                var statusCode = (HttpStatusCode)dataLossHttpStatusCode;
                this.dataLossHttpStatusCodes.Add(statusCode);
            }
        }
        /// <summary>
        /// Full reads pass doFullPages true and delta reads pass false. In the offset loop, true
        /// turns data loss beyond the threshold into an exception, while false stops with the items
        /// read so far. In the keyset loop, true allows slip retries, while false throws at once.
        /// </summary>
        internal Task<Dictionary<TKey, TEntity>> QueryEntityAsync<TKey, TEntity>(IHttpCallDecorator hcd, int batchSize, QuerySpecs queryCondition, EntityType dataObjectEntityType, DataCollectionFaultsState state, bool doFullPages) where TEntity : ISnapshotEntity<TKey>
        {
            if (!this.useODataPagination)
            {
                // The offset loop gets the key through a selector delegate, while the keyset loop
                // calls GetKey on each item directly.
                return this.QueryWithRetryAsync<TKey, TEntity>(
                    hcd, batchSize, queryCondition, entity => entity.GetKey(), dataObjectEntityType, state, doFullPages);
            }
            return this.QueryODataPagesAsync<TKey, TEntity>(
                hcd, batchSize, queryCondition, dataObjectEntityType, state, doFullPages);
        }
        /// <summary>
        /// The stored next link takes priority. Otherwise the base filter is combined with a
        /// CreatedDate bound at microsecond precision, and the sort is "CreatedDate," plus
        /// FallbackSortKey, for example "CreatedDate,SessionKey" for sessions. The capsule is
        /// passed by ref but only read here.
        /// </summary>
        private string GetFallbackURLFromCreatedDate<TKey, TEntity>(DateTimeOffset? fallbackDate, ref PagingState<TKey, TEntity> capsule) where TEntity : ISnapshotEntity<TKey>
        {
            if (capsule.fallbackUri != null)
            {
                return capsule.fallbackUri;
            }
            var updatedQueryCondition = fallbackDate != null
                ? capsule.queryCondition.WithFilter(MergeFiltersWithConjunction(capsule.queryCondition.Filter, FormattableString.Invariant($"CreatedDate ge {fallbackDate:yyyy-MM-ddTHH:mm:ss.ffffffZ}")))
                : capsule.queryCondition;
            return this.monitorDataQueryURLFactory.GetUrl(updatedQueryCondition, this.tokenHandler.CustomerID, 0, 0, false, "CreatedDate," + capsule.queryCondition.FallbackSortKey);
        }
        /// <summary>
        /// Escapes the URL and drops everything from '?' onward, giving a short form for logs. A
        /// null input returns null.
        /// </summary>
        private static string EscapeURLFromCreatedDate(string urlString)
        {
            if (urlString == null)
            {
                return null;
            }
            string escapedUrl = Uri.EscapeUriString(urlString);
            var queryStartPointer = escapedUrl.IndexOf('?');
            if (queryStartPointer < 0)
            {
                return escapedUrl;
            }
            var url = escapedUrl.Substring(0, queryStartPointer);
            return url;
        }
        #endregion
        /// <summary>
        /// Per-call paging data passed by ref between QueryODataPagesAsync and
        /// GetFallbackURLFromCreatedDate. fallbackUri holds the next link to follow, or null when
        /// date filtering is in use.
        /// </summary>
        private struct PagingState<TKey, TEntity> where TEntity : ISnapshotEntity<TKey>
        {
            public string fallbackUri;
            public QuerySpecs queryCondition;
            public MonitorDataCollector parent;
        }
        internal class ODataPage<TEntity>
        {
            [JsonProperty("@odata.count")]
            public int Count { get; set; }
            [JsonProperty("@odata.nextLink")]
            public string NextLink { get; set; }
            public List<TEntity> value { get; set; }
        }
    }
}
