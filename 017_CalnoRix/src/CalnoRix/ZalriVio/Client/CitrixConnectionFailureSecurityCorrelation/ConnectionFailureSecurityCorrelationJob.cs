/*
 * Runs as a repeating job that finds logged connection failures of the general-failure kind,
 * matches them to security events for the same machine and user, and writes the matched reasons
 * back onto them. Each run first reads the pending failure records from the records database and
 * tries to explain each one from an in-memory cache of events. For failures still unexplained, it
 * queries the monitor cluster for events on those machine and user pairs, adds the returned rows
 * to the cache and tries again. All explained failures are then updated in one transaction with
 * the correlated flag and a fixed failure category. The cache and the previous run's start time
 * are state shared across runs; stopping disposes the cache and clears that time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using C = CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.CitrixConnectionFailureSecurityCorrelation
{
    public class ConnectionFailureSecurityCorrelationJob : RepetitiveAsyncJob
    {
        /// <summary>
        /// Every dependency is required and null throws at once. The constructor builds the first
        /// cache, so the first start needs no cache work.
        /// </summary>
        public ConnectionFailureSecurityCorrelationJob(
            MonitorCluster monitorCluster,
            IRecordsDB recordsDb,
            IConnectionFailureSecurityCorrelationSettingsProvider settingsProvider)
        {
            _monitorCluster = monitorCluster ?? throw new ArgumentNullException("monitorCluster");
            _recordsDb = recordsDb ?? throw new ArgumentNullException("recordsDb");
            _settingsProvider = settingsProvider ?? throw new ArgumentNullException("settingsProvider");
            _cache = new ConnectionFailureSecurityCorrelationCache(_settingsProvider);
        }

        protected override TimeSpan GetJobInterval()
        {
            return _settingsProvider.Interval;
        }

        protected override void OnStarting()
        {
            // The cache is only null here after OnStopping has disposed it, so a restart gets a
            // fresh, empty cache.
            if (_cache == null)
            {
                _cache = new ConnectionFailureSecurityCorrelationCache(_settingsProvider);
            }
        }

        protected override void OnStopping()
        {
            _cache?.Dispose();
            _cache = null;
            // Clearing the start time makes the first run after a restart use the one-hour
            // lookback.
            LastIterationStartedUtc = null;
        }

        protected override Task DoJob(CancellationToken token)
        {
            var iterationStopwatch = Stopwatch.StartNew();
            var iterationStartedUtc = DateTime.UtcNow;
            DateTime correlationWindowStartUtc;
            // A null start time means this is the first run, or the one after a stop or a failed
            // run. Example: a run at 10:00 uses a window start of 09:00.
            if (LastIterationStartedUtc == null)
            {
                correlationWindowStartUtc = DateTime.UtcNow.AddHours(-1);
            }
            else
            {
                // Runs step back by the overlap so no gap opens between consecutive windows.
                // Example: previous start 10:00 with a 5-minute overlap gives a window start of
                // 09:55.
                correlationWindowStartUtc = LastIterationStartedUtc.Value.Subtract(_settingsProvider.IterationOverlapWindow);
            }

            // This is stored before the work runs, so the next window is based on this run's start
            // and not on when it finished.
            LastIterationStartedUtc = iterationStartedUtc;

            try
            {
                var summary = DoIteration(correlationWindowStartUtc, token);
                iterationStopwatch.Stop();

                s_logger.Info(
                    "event_name=ConnectionFailureSecurityCorrelationIterationSummary " +
                    $"pending_count={summary.PendingCount} unresolved_count={summary.UnresolvedCount} " +
                    $"correlated_count={summary.CorrelatedCount} query_rows_count={summary.QueryRowsCount} " +
                    $"duration_ms={iterationStopwatch.ElapsedMilliseconds}");
            }
            catch (OperationCanceledException)
            {
                // On cancellation the stored start time is kept, so the next run continues from
                // this one.
                iterationStopwatch.Stop();
                s_logger.Info(
                    $"event_name=ConnectionFailureSecurityCorrelationIterationCanceled duration_ms={iterationStopwatch.ElapsedMilliseconds}");
            }
            catch (Exception ex)
            {
                // A failed run clears the start time, so the next run falls back to the one-hour
                // lookback.
                LastIterationStartedUtc = null;
                iterationStopwatch.Stop();
                LogCorrelationException(
                    "iteration",
                    $"correlation_window_start_utc={correlationWindowStartUtc:O} duration_ms={iterationStopwatch.ElapsedMilliseconds}",
                    ex);
            }

            // All the work above runs synchronously, and the returned task is already complete.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Counters written to the summary log line at the end of each successful run.
        /// </summary>
        private sealed class IterationStats
        {
            public int PendingCount { get; set; }

            public int UnresolvedCount { get; set; }

            public int CorrelatedCount { get; set; }

            public int QueryRowsCount { get; set; }
        }

        /// <summary>
        /// Machine and user names are held lowercased, and the failure time is held as ticks of the
        /// failure date.
        /// </summary>
        private sealed class FailureRecord
        {
            public string RecordId { get; set; }

            public string MachineDnsName { get; set; }

            public string TargetUserName { get; set; }

            public long FailureTimeTicks { get; set; }
        }

        /// <summary>
        /// Matching happens in two passes. The first pass uses the cache only. The cluster is
        /// queried just for what stays unmatched, and then those failures are checked against the
        /// cache again. The result's counts feed the log line in DoJob.
        /// </summary>
        private IterationStats DoIteration(DateTime correlationWindowStartUtc, CancellationToken token)
        {
            var summary = new IterationStats();
            var pendingFailures = ReadPendingConnectionFailures(correlationWindowStartUtc);
            summary.PendingCount = pendingFailures.Count;
            if (pendingFailures.Count == 0)
            {
                return summary;
            }

            // Record ids compare case-insensitively. Both passes write here, but a failure matched
            // in the first pass is not in the second pass's list.
            var resolvedFailureReasonsByRecordId = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var unresolvedFailures = new List<FailureRecord>();

            foreach (var pendingFailure in pendingFailures)
            {
                token.ThrowIfCancellationRequested();

                if (TryResolveFromArtifactoryCache(
                        pendingFailure.MachineDnsName,
                        pendingFailure.TargetUserName,
                        pendingFailure.FailureTimeTicks,
                        out var resolvedFailureReason))
                {
                    resolvedFailureReasonsByRecordId[pendingFailure.RecordId] = resolvedFailureReason;
                    continue;
                }

                unresolvedFailures.Add(pendingFailure);
            }

            summary.UnresolvedCount = unresolvedFailures.Count;
            if (unresolvedFailures.Count > 0)
            {
                var eventsForCorrelationRows = QueryEventsForCorrelation(unresolvedFailures, token);
                summary.QueryRowsCount = eventsForCorrelationRows.Count;

                foreach (var eventRow in eventsForCorrelationRows)
                {
                    token.ThrowIfCancellationRequested();

                    var machineName = eventRow.Properties.GetPropertyValue("MachineName") as string;
                    var targetUserUpn = eventRow.Properties.GetPropertyValue("TargetUserUpn") as string;
                    var failureReason = eventRow.Properties.GetPropertyValue("FailureReason") as string;
                    // The cast throws if the property is missing or is not a long. That exception
                    // fails the whole run in DoJob, and nothing is marked.
                    var eventTimeUtcTicks = (long)eventRow.Properties.GetPropertyValue("EventTimeUtcTicks");
                    // Rows stay in the cache after this run, so later runs can match against them
                    // without querying again.
                    _cache.AddToCache(machineName, targetUserUpn, eventTimeUtcTicks, failureReason, eventRow.RecordId);
                }

                // Failures still unmatched after this pass keep their flag at false and are read
                // again on the next run.
                if (eventsForCorrelationRows.Count > 0)
                {
                    foreach (var pendingFailure in unresolvedFailures)
                    {
                        token.ThrowIfCancellationRequested();

                        if (TryResolveFromArtifactoryCache(
                                pendingFailure.MachineDnsName,
                                pendingFailure.TargetUserName,
                                pendingFailure.FailureTimeTicks,
                                out var resolvedFailureReason))
                        {
                            resolvedFailureReasonsByRecordId[pendingFailure.RecordId] = resolvedFailureReason;
                        }
                    }
                }
            }

            if (resolvedFailureReasonsByRecordId.Count > 0)
            {
                // Counts are taken from the dictionary, so CorrelatedCount equals the number of
                // records sent for update.
                MarkResolvedFailuresAsCorrelated(resolvedFailureReasonsByRecordId, token);
            }

            summary.CorrelatedCount = resolvedFailureReasonsByRecordId.Count;
            return summary;
        }

        private List<FailureRecord> ReadPendingConnectionFailures(DateTime correlationWindowStartUtc)
        {
            var potentialRecords = _recordsDb.QueryRecordsByPropertyValue(
                "CitrixConnectionFailureLog",
                "ConnectionFailureEnumValue",
                CitrixConnectionFailureReason.GeneralFail);
            // Reads every general-failure record by property value, then filters the rest in
            // memory.
            return potentialRecords
                .Where(record =>
                {
                    var isSecurityLogCorrelated = record.Properties.GetPropertyValue("IsSecurityLogCorrelated") as bool?;
                    // A missing flag gives null, which does not equal false, so only records
                    // explicitly marked uncorrelated pass.
                    return isSecurityLogCorrelated == false;
                })
                .Where(record =>
                {
                    var whenCreated = record.Properties.GetPropertyValue("whenCreated") as DateTime?;
                    // Only records created at or before the window start are kept. A record
                    // without a creation time is skipped.
                    return whenCreated.HasValue && whenCreated.Value.ToUniversalTime() <= correlationWindowStartUtc;
                })
                .Select(record => new FailureRecord
                {
                    RecordId = record.ID,
                    MachineDnsName = (record.Properties.GetPropertyValue("MachineDnsName") as string)?.ToLower(),
                    TargetUserName = (record.Properties.GetPropertyValue("Upn") as string)?.ToLower(),
                    FailureTimeTicks = (record.Properties.GetPropertyValue("FailureDate") as DateTime?)?.Ticks ?? 0L
                })
                .Where(entry =>
                    !string.IsNullOrWhiteSpace(entry.TargetUserName) &&
                        !string.IsNullOrWhiteSpace(entry.MachineDnsName) &&
                        entry.FailureTimeTicks != 0L)
                .ToList();
        }

        /// <summary>
        /// Builds one filtered cluster query that covers all unmatched failures, and returns every
        /// row across pages. Failures are logged with stage "query" and rethrown.
        /// </summary>
        private List<ZalriVioRecordData> QueryEventsForCorrelation(List<FailureRecord> unresolvedFailures, CancellationToken token)
        {
            // Anonymous types compare by value, so Distinct removes repeated machine and user
            // pairs before they become filter clauses.
            var pairs = unresolvedFailures
                .Select(entry => new { entry.MachineDnsName, entry.TargetUserName })
                .Distinct()
                .ToList();

            var minFailureTimeTicks = unresolvedFailures.Min(f => f.FailureTimeTicks);
            // Example: the earliest failure at 12:00 with a 10-minute correlation window gives a
            // lower bound of 11:50 in ticks.
            var expandedLowerBoundTicks = minFailureTimeTicks - _settingsProvider.CorrelationWindow.Ticks;

            // Each pair becomes an "and" of machine and user filters. The pairs are joined by "or"
            // below, under the time bound.
            var queryConditionPairs = pairs
                .Select(pair => (QueryBooleanParams)new QueryLogicalParams
                {
                    LogicalOperator = "and",
                    Items = new QueryBooleanParams[]
                    {
                        ClusterDataProvider.CreateFilter("MachineName", pair.MachineDnsName),
                        ClusterDataProvider.CreateFilter("TargetUserUpn", pair.TargetUserName)
                    }
                })
                .ToArray();

            var queryCondition = new QueryLogicalParams
            {
                LogicalOperator = "and",
                Items = new QueryBooleanParams[]
                {
                    new QueryPredicate
                    {
                        // The comparison is strict greater-than and has no upper time bound, so
                        // later events for the same pairs are also returned.
                        Field = new C.Int64Update
                        {
                            PropertyName = "EventTimeUtcTicks",
                            Value = expandedLowerBoundTicks
                        },
                        Operator = "gt"
                    },
                    new QueryLogicalParams
                    {
                        LogicalOperator = "or",
                        Items = queryConditionPairs
                    }
                }
            };

            var correlationQueryParams = new QueryParams()
            {
                Table = "EventsForCorrelation",
                Fields = new[] { "MachineName", "TargetUserUpn", "FailureReason", "EventTimeUtcTicks" }
                    .Select(field => new QueryFieldsParams
                    {
                        FieldName = field
                    })
                    .ToArray(),
                Filter = queryCondition,
                Page = new QueryPageParams
                {
                    PageSize = _settingsProvider.ClusterQueryPageSize,
                    Offset = 0
                },
                UserContext = new PrincipleContext
                {
                    PrincipleType = 1,
                    Name = "BelmeZo"
                }
            };
            try
            {
                // Pages are read from offset 0, using the configured page size for each request.
                if (!ClusterQueryHelper.QueryAllRecords(
                        _monitorCluster,
                        correlationQueryParams,
                        token,
                        out var rows))
                {
                    // Thrown inside the try, so it is logged once here with stage "query" and
                    // again by DoJob with stage "iteration".
                    throw new InvalidOperationException("Cluster query for " + correlationQueryParams.Table + " has failed");
                }

                return rows.ToList();
            }
            catch (OperationCanceledException)
            {
                // Cancellation passes through unlogged so DoJob can report it as a canceled run.
                throw;
            }
            catch (Exception ex)
            {
                LogCorrelationException(
                    "query",
                    $"table_name={correlationQueryParams.Table} offset={correlationQueryParams.Page.Offset}",
                    ex);
                throw;
            }
        }
        private void MarkResolvedFailuresAsCorrelated(
            IReadOnlyDictionary<string, string> resolvedFailureReasonsByRecordId,
            CancellationToken token)
        {
            var updates = resolvedFailureReasonsByRecordId
                .Select(pair =>
                {
                    // Each update record carries only the record id and the properties set below.
                    var record = new ZalriVioRecordData("CitrixConnectionFailureLog", pair.Key);
                    record.AddOrUpdateProperty("ConnectionFailureProblemDescription", pair.Value);
                    record.AddOrUpdateProperty("IsSecurityLogCorrelated", true);
                    // Every correlated failure gets the same category, whatever reason text was
                    // matched.
                    record.AddOrUpdateProperty("FailureCategoryType", CitrixFailureCategory.ConfigurationOrToolsOrCredentialSecurity);
                    record.AddOrUpdateProperty(
                        "FailureCategoryName",
                        CitrixFailureCategory.ConfigurationOrToolsOrCredentialSecurity.ToFailureCategoryName());
                    record.AddOrUpdateProperty(
                        "ConnectionFailureTypeDescription",
                        CitrixFailureCategory.ConfigurationOrToolsOrCredentialSecurity.ToFailureCategoryDescription());
                    return record;
                })
                .ToList();
            if (updates.Count == 0)
            {
                return;
            }

            var transaction = _recordsDb.CreateTransaction(DBTransactionType.None);
            foreach (var update in updates)
            {
                // A cancellation here leaves the loop before Commit is called.
                token.ThrowIfCancellationRequested();
                transaction.Update(update);
            }

            transaction.Commit();
        }

        /// <summary>
        /// Matches cached events for the same machine and user within plus or minus the correlation
        /// window, both ends included. Example: a failure at 12:00 with a 5-minute window and
        /// events "Bad password" at 11:57, "bad password" at 12:04, "Locked" at 12:03 and "Expired"
        /// at 12:06. The event at 12:06 falls outside the window, and the two password entries
        /// count as one. The result is "Bad password; Locked", in the order the cache returns them.
        /// </summary>
        private bool TryResolveFromArtifactoryCache(
            string machineName,
            string targetUserName,
            long failureTimeTicks,
            out string resolvedProblemDescription)
        {
            if (_cache.TryGetFailureReasons(machineName, targetUserName, out var cachedFailureReasons))
            {
                var correlationWindowTicks = _settingsProvider.CorrelationWindow.Ticks;
                var matchingFailureReasons = cachedFailureReasons
                    .Where(cachedEntry =>
                        Math.Abs(cachedEntry.EventTimeTicks - failureTimeTicks) <= correlationWindowTicks)
                    .Select(x => x.FailureReason)
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();
                // Events that are in the window but have only blank reasons do not count as a
                // match.
                if (matchingFailureReasons.Count > 0)
                {
                    resolvedProblemDescription = string.Join("; ", matchingFailureReasons);
                    return true;
                }
            }

            resolvedProblemDescription = null;
            return false;
        }

        /// <summary>
        /// The key=value format matches the other job log lines, so all three event names can be
        /// searched the same way.
        /// </summary>
        private static void LogCorrelationException(string stage, string contextText, Exception ex)
        {
            s_logger.Error(
                $"event_name=ConnectionFailureSecurityCorrelationFailed stage={stage} {contextText}",
                ex);
        }

        private static readonly log4net.ILog s_logger = log4net.LogManager.GetLogger("ConnectionFailureSecurityCorrelationJob");
        private readonly MonitorCluster _monitorCluster;
        private readonly IRecordsDB _recordsDb;
        private readonly IConnectionFailureSecurityCorrelationSettingsProvider _settingsProvider;
        private ConnectionFailureSecurityCorrelationCache _cache;
        /// <summary>
        /// Null until the first run. It is set at the start of every run and cleared by a stop or a
        /// failed run.
        /// </summary>
        private DateTime? LastIterationStartedUtc { get; set; }
    }
}
