/*
 * Builds per-application usage statistics from RemoteApp sessions in the main database's sessions
 * view and merges them into the RemoteAppUsageStats resource of the local aggregation store. DoJob
 * runs two steps in order. First, GetRemoteAppUsageStatsRecords reads every session and folds it
 * into one record per application id. Then UpdateLocalAggregationRecords converts those records
 * and commits a single merge. Each run starts from fresh dictionaries, so the counts reflect only
 * the sessions present at query time and do not accumulate across runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Schema.Properties;

namespace A
{
    internal class IES : XES
    {
        private readonly ILog _logger = LogManager.GetLogger("RemoteAppUsageLocalAggregator");

        /// <summary>
        /// Source of session records; it is only queried here.
        /// </summary>
        private readonly IRecordsDB _mainDb;
        /// <summary>
        /// Destination for the computed per-application records.
        /// </summary>
        private readonly IRecordsDB _aggregationDb;

        /// <summary>
        /// Property keys read from each session record; they must match the property ids used by
        /// the sessions view.
        /// </summary>
        private const string _CONNECT_STATE_PROPERTY_ID = "eConnectState";
        private const string _AGENT_FQDN_PROPERTY_ID = "FQDN";
        private const string _APPLICATIONS_PROPERTY_ID = "Applications";
        private const string _LOGON_DURATION_PROPERTY_ID = "LogonDuration";
        private const string _SESSIONTYPE_PROPERTY_ID = "AvdUserSessionType";
        private const string _WORKSPACEGUID_PROPERTY_ID = "AvdWorkspaceGuid";

        /// <summary>
        /// Both databases are required; a null argument throws before the job can ever run.
        /// </summary>
        public IES(IRecordsDB mainDatabase, IRecordsDB aggregationDatabase)
        {
            _mainDb = mainDatabase ?? throw new ArgumentNullException(nameof(mainDatabase));
            _aggregationDb = aggregationDatabase ?? throw new ArgumentNullException(nameof(aggregationDatabase));
        }
        /// <summary>
        /// Returns a new descriptor on each access, so no caller shares an instance with another.
        /// </summary>
        private static ResourceDescriptor MainDatabaseSessionsViewDescriptor => new ResourceDescriptor
        {
            Scheme = "Main",
            ResourceName = "SessionsView",
            QueryType = RecordsDBQueryType.Records
        };

        private static ResourceDescriptor LocalAggregationRemoteAppUsageResourceDescriptor => new ResourceDescriptor
        {
            Scheme = "Local Aggregation",
            ResourceName = "RemoteAppUsageStats",
            QueryType = RecordsDBQueryType.Records
        };

        /// <summary>
        /// The seconds value comes from RESS.LocalAggregatorIntervalInSec and is converted to a
        /// TimeSpan on every read.
        /// </summary>
        public TimeSpan UpdateInterval => TimeSpan.FromSeconds(RESS.LocalAggregatorIntervalInSec);

        public void DoJob()
        {
            // Query, aggregation and merge share one try block, so a failure anywhere skips the
            // commit for this cycle and is only logged as a warning.
            try
            {
                var remoteAppStatsRecords = GetRemoteAppUsageStatsRecords();
                UpdateLocalAggregationRecords(remoteAppStatsRecords);
            }
            catch (Exception e)
            {
                _logger.Warn("event_name=ExecuteFault", e);
            }
        }

        private IReadOnlyCollection<RemoteAppUsageStatsRecord> GetRemoteAppUsageStatsRecords()
        {
            // OfType keeps only paRecord entries, and ToList runs the query once before iterating.
            var sessions = _mainDb.Query(MainDatabaseSessionsViewDescriptor).OfType<paRecord>().ToList();
            // For each application id, the distinct agent FQDNs already counted, so that each
            // machine is counted once per application.
            var registeredAgents = new Dictionary<string, List<string>>();
            // One accumulating record per application id; its values become the method's result.
            var remoteAppByIdDictionary = new Dictionary<string, RemoteAppUsageStatsRecord>();
            foreach (var session in sessions)
            {
                var connectionStatus = session.Properties[_CONNECT_STATE_PROPERTY_ID].GetProeprtyData<e_SessionState>();
                var agentFqdn = session.Properties[_AGENT_FQDN_PROPERTY_ID].GetStringValue();
                var applicationsIds = session.Properties[_APPLICATIONS_PROPERTY_ID].GetStringValue();

                // Logon duration is optional; a missing PerfData leaves logonDuration null.
                var logonDurationPropertyData =
                    session.Properties[_LOGON_DURATION_PROPERTY_ID].GetProeprtyData<PerfData>();
                var logonDuration = logonDurationPropertyData?.fCurrentValue;

                var sessionType = session.Properties[_SESSIONTYPE_PROPERTY_ID].GetStringValue();
                var workspaceGuid = session.Properties[_WORKSPACEGUID_PROPERTY_ID].GetStringValue();

                // Sessions without a type, workspace or application list, or whose type is not
                // exactly "RemoteApp", contribute nothing.
                if (string.IsNullOrWhiteSpace(sessionType) || string.IsNullOrWhiteSpace(workspaceGuid) ||
                    string.IsNullOrWhiteSpace(applicationsIds) || sessionType != "RemoteApp")
                {
                    //not a remote app session
                    continue;
                }
                // A session listing several applications, e.g. "a;b", is counted once under each
                // id, so session totals summed across applications can exceed the number of
                // sessions.
                foreach (var applicationId in applicationsIds.Split(';').ToList())
                {
                    // WorkspaceGuid is taken from the first session seen for an id; later sessions
                    // do not change it.
                    if (!remoteAppByIdDictionary.ContainsKey(applicationId))
                    {
                        remoteAppByIdDictionary.Add(applicationId, new RemoteAppUsageStatsRecord
                        {
                            RemoteAppId = applicationId,
                            WorkspaceGuid = workspaceGuid
                        });
                    }
                    var remoteApp = remoteAppByIdDictionary[applicationId];

                    if (!registeredAgents.ContainsKey(applicationId))
                    {
                        registeredAgents.Add(applicationId, new List<string>());
                    }

                    // TotalMachinesCount grows only for a non-blank FQDN not yet seen for this id;
                    // two sessions on the same host add one machine.
                    if (!string.IsNullOrWhiteSpace(agentFqdn) && !registeredAgents[applicationId].Contains(agentFqdn))
                    {
                        registeredAgents[applicationId].Add(agentFqdn);
                        remoteApp.TotalMachinesCount++;
                    }
                    // Only the Active and Disconnected states have their own counters; sessions in
                    // other states still count toward TotalSessionCount.
                    switch (connectionStatus)
                    {
                        case e_SessionState.Active:
                            remoteApp.ActiveSessionsCount++;
                            break;
                        case e_SessionState.Disconnected:
                            remoteApp.DisconnectedSessionCount++;
                            break;
                    }
                    remoteApp.TotalSessionCount++;
                    
                    // A null or non-positive duration is left out of both the average and
                    // KnownLogonDurationsCount.
                    if (logonDuration > 0)
                    {
                        // Running mean: the old sum is rebuilt as average times count, the new
                        // value is added, and the result is divided by the pre-incremented count;
                        // e.g. an average of 10 over 2 logons plus a new 16 gives (20 + 16) / 3 =
                        // 12.
                        remoteApp.AverageLogonDuration =
                            ((remoteApp.AverageLogonDuration * remoteApp.KnownLogonDurationsCount) + logonDuration
                             .Value) / ++remoteApp.KnownLogonDurationsCount;
                    }
                }
            }
            // The list is empty when no RemoteApp session qualifies.
            return remoteAppByIdDictionary.Values.ToList();
        }

        private void UpdateLocalAggregationRecords(IReadOnlyCollection<RemoteAppUsageStatsRecord> allRecords)
        {
            // Each record is converted using the aggregation resource name; Select is lazy, so
            // conversion happens when the sequence is enumerated.
            var data = allRecords.Select(record => record.ToZalriVioRecordData(LocalAggregationRemoteAppUsageResourceDescriptor.ResourceName));
            // All records of one run go through a single Merge followed by one Commit.
            _aggregationDb.Merge(LocalAggregationRemoteAppUsageResourceDescriptor, data).Commit();
        }
    }
}
