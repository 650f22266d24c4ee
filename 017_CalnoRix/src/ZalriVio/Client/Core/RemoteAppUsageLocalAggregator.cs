/*
 * Builds per-application RemoteApp usage figures from the session records in the "Main" scheme and
 * writes them to the RemoteAppUsageStats resource in the "Local Aggregation" scheme.
 * ExecuteAggregation runs two steps in order. AggregateRemoteAppUsage reads every session, keeps
 * only RemoteApp sessions that have a workspace and an application list, and folds each one into a
 * single stat per application name. StoreAggregatedData then turns those stats into records and
 * merges them into the aggregation database. Nothing carries over between runs, because the
 * working dictionaries are local to each call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema.Variables;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records.Citrix;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using ZalriVio.Common.Client.Settings;
using CalnoRix.Services.Settings;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;

namespace ZalriVio.Client.Core
{
    /// <summary>
    /// Aggregates RemoteApp session usage per application from the main database into the local aggregation database
    /// </summary>
    internal class RemoteAppUsageLocalAggregator : IRemoteAppUsageLocalAggregator
    {

        #region Private Propery Definiations

        private readonly log4net.ILog _log = log4net.LogManager.GetLogger("RemoteAppUsageLocalAggregator");

        private readonly IRecordsDB _mainDatabase;
        private readonly IRecordsDB _aggregationDatabase;
        /// <summary>
        /// The descriptors are expression-bodied, so each access builds a fresh object and no
        /// caller can change a shared instance.
        /// </summary>
        private static ResourceDescriptor SessionsView => new ResourceDescriptor()
        {
            Scheme = "Main",
            ResourceName = "SessionsView",
            QueryType = RecordsDBQueryType.Records
        };

        private static ResourceDescriptor RemoteAppUsageStatsView => new ResourceDescriptor()
        {
            Scheme = "Local Aggregation",
            ResourceName = "RemoteAppUsageStats",
            QueryType = RecordsDBQueryType.Records
        };

        #endregion

        #region Public Property Definiations
        public TimeSpan JobInterval
        {
            get
            {
                // The interval is re-read from RemoteAppUsageStatsSettings on every access, so a
                // changed setting applies the next time the interval is asked for; the setting is
                // in seconds.
                return TimeSpan.FromSeconds((double)RemoteAppUsageStatsSettings.Instance.LocalAggregatorIntervalInSec);
            }
        }
        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// These are the property names read from each session record in AggregateRemoteAppUsage.
        /// </summary>
        private const string P_SESSION_STATE = "eConnectState";
        private const string P_SESSION_FQDN = "FQDN";
        private const string P_SESSION_APPLICATIONS = "Applications";
        private const string P_SESSION_LOGON_DURATION = "LogonDuration";
        private const string P_SESSION_BROKER_AGENT_MODE = "AvdUserSessionType";
        private const string P_SESSION_BROKER_WORKSPACE_GUID = "AvdWorkspaceGuid";

        /// <summary>
        /// Both databases are required; a null for either fails construction at once rather than at
        /// the first run.
        /// </summary>
        public RemoteAppUsageLocalAggregator(IRecordsDB mainDatabase, IRecordsDB aggregationDatabase)
        {
            _mainDatabase = mainDatabase ?? throw new ArgumentNullException(nameof(mainDatabase));
            _aggregationDatabase = aggregationDatabase ?? throw new ArgumentNullException(nameof(aggregationDatabase));
        }

        #endregion
        #region Job Task's Definiations

        /// <summary>
        /// Any exception from reading or storing is logged as a warning and swallowed, so one
        /// failed cycle does not stop later runs.
        /// </summary>
        public void ExecuteAggregation()
        {
            try
            {
                var remoteAppRecords = AggregateRemoteAppUsage();
                StoreAggregatedData(remoteAppRecords);
            }
            catch (Exception e)
            {
                this._log.Warn("event_name=ExecuteFault", e);
            }
        }
        #endregion
        #region Important Member Overrides or definition

        private IReadOnlyCollection<RemoteAppUsageLocalAggregationStat> AggregateRemoteAppUsage()
        {
            // OfType keeps only paRecord results and drops anything else the query returns.
            var remoteAppSessionRecords = _mainDatabase.Query(SessionsView).OfType<paRecord>().ToList();
            // Holds the FQDNs already counted for each application, so several sessions of one app
            // on the same machine add to TotalMachinesCount only once.
            var computerNamesPerRemoteApp = new Dictionary<string, List<string>>();
            // Keyed by application name; its values become the method's result.
            var hashedByAppUidData = new Dictionary<string, RemoteAppUsageLocalAggregationStat>();

            foreach (var prRecord in remoteAppSessionRecords)
            {
                var sessionState = prRecord.Properties[P_SESSION_STATE].GetProeprtyData<e_SessionState>();
                var fqdn = prRecord.Properties[P_SESSION_FQDN].GetStringValue();
                var workerApplicationslist = prRecord.Properties[P_SESSION_APPLICATIONS].GetStringValue();

                // This is null when the record holds no PerfData for the logon duration.
                var logOnDuration = prRecord.Properties[P_SESSION_LOGON_DURATION]
                    .GetProeprtyData<CalnoRix.ZalriVio.Performance.PerfData>()
                    ?.fCurrentValue;

                var brokerMode = prRecord.Properties[P_SESSION_BROKER_AGENT_MODE].GetStringValue();
                var workspaceguid = prRecord.Properties[P_SESSION_BROKER_WORKSPACE_GUID].GetStringValue();
                // A session is skipped unless the broker mode is exactly "RemoteApp" and both a
                // workspace GUID and an application list are present; the whitespace check on the
                // list also guards the Split below.
                if (string.IsNullOrWhiteSpace(brokerMode) || string.IsNullOrWhiteSpace(workspaceguid) || string.IsNullOrWhiteSpace(workerApplicationslist) || brokerMode != "RemoteApp")
                    continue;

                // The application list is semicolon-separated, so a session listing "A;B" counts
                // once toward A and once toward B, with the same state, FQDN and logon duration
                // for each.
                foreach (var application in workerApplicationslist.Split(';').ToList())
                {
                    // The workspace GUID is taken from the first session seen for an application;
                    // later sessions of that application do not change it.
                    if (!hashedByAppUidData.ContainsKey(application))
                        hashedByAppUidData.Add(application, new RemoteAppUsageLocalAggregationStat()
                        {
                            RemoteAppId = application,
                            WorkspaceGuid = workspaceguid
                        });
                    RemoteAppUsageLocalAggregationStat appUsageStat = hashedByAppUidData[application];
                    if (!computerNamesPerRemoteApp.ContainsKey(application))
                        computerNamesPerRemoteApp.Add(application, new List<string>());
                    // Blank FQDNs are not counted as machines, but the session still adds to the
                    // session counters below.
                    if (!string.IsNullOrWhiteSpace(fqdn) && !computerNamesPerRemoteApp[application].Contains(fqdn))
                    {
                        computerNamesPerRemoteApp[application].Add(fqdn);
                        appUsageStat.TotalMachinesCount++;
                    }

                    // Only Active and Disconnected have their own counters; every other state is
                    // still counted in TotalSessionCount.
                    switch (sessionState)
                    {
                        case e_SessionState.Active:
                            appUsageStat.ActiveSessionsCount++;
                            break;
                        case e_SessionState.Disconnected:
                            appUsageStat.DisconnectedSessionCount++;
                            break;
                        default:
                            break;
                    }

                    appUsageStat.TotalSessionCount++;
                    var durationValue = logOnDuration;
                    // Missing or zero durations are left out of both the average and
                    // KnownLogonDurationsCount.
                    if (durationValue != null && durationValue > 0)
                    {
                        // This is a running mean. With an average of 4 over 2 known durations and
                        // a new value of 10, the numerator uses the old count, (4*2+10) = 18, and
                        // the prefix increment makes the divisor 3, giving 6.
                        appUsageStat.AverageLogonDuration = (appUsageStat.AverageLogonDuration * appUsageStat.KnownLogonDurationsCount +
                                                             logOnDuration.Value) /
                                                            ++appUsageStat.KnownLogonDurationsCount;
                    }
                }
            }
            // The list is empty when no session passed the filters; it still goes to
            // StoreAggregatedData.
            return hashedByAppUidData.Values.ToList();
        }

        private void StoreAggregatedData(IReadOnlyCollection<RemoteAppUsageLocalAggregationStat> remoteAppStats)
        {
            // Select is deferred, so the records are built only when Merge enumerates the
            // sequence; each one is named after the RemoteAppUsageStats resource.
            var records = remoteAppStats.Select(stat => StatsRecordGenerator.GenerateStatsRecordUsingObject(stat, RemoteAppUsageStatsView.ResourceName));
            // The result of Merge is committed in the same call.
            _aggregationDatabase.Merge(RemoteAppUsageStatsView, records)
                .Commit();
        }
        #endregion Important Member Overrides or definition
    }
}
