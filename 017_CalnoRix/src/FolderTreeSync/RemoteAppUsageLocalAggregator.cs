/*
 * Turns current session records into per-RemoteApp usage statistics and merges them into a local
 * aggregation database on a timer. AggregatorJob is the scheduling shell: each run calls the
 * task's Tick and takes its interval from the task. On each Tick, RemoteAppUsageAggregator reads
 * every session record from the main database. It keeps only RemoteApp sessions with a workspace
 * and an application list, and counts each session once per listed application. The resulting
 * records are mapped to record data and merged, then committed, into the aggregation database; any
 * exception in that chain is logged and the tick ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.RemoteAppAndDesktop.Common.Helpers;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Uploader;

namespace FolderTreeSync
{
    /// <summary>
    /// Adds no state of its own: the scheduling interval and the work both come from the wrapped
    /// task.
    /// </summary>
    internal class AggregatorJob : RepetitiveJob
    {
        #region Fields

        /// <summary>
        /// Holds the <see cref="IPeriodicTask"/> that triggers this <see cref="RepetitiveJob"/>.
        /// </summary>
        private readonly IPeriodicTask job;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregatorJob"/> class.
        /// </summary>
        /// <param name="job">
        /// The job that triggers the execution of this <see cref="RepetitiveJob"/>.
        /// </param>
        public AggregatorJob(IPeriodicTask job)
        {
            IPeriodicTask task = job;
            if (job == null)
            {
                throw new ArgumentNullException(nameof(job));
            }

            this.job = task;
        }

        #endregion

        /// <summary>
        /// <see cref="RepetitiveJob.DoJob(CancellationToken)"/>
        /// </summary>
        protected override void DoJob(CancellationToken token)
        {
            this.job.Tick();
        }

        /// <summary>
        /// <see cref="RepetitiveJob.GetJobInterval"/>
        /// </summary>
        protected override TimeSpan GetJobInterval()
        {
            // Read from the task on each call rather than cached here.
            return this.job.RefreshInterval;
        }
    }

    /// <summary>
    /// Holds no statistics between ticks; each Tick rebuilds them from scratch out of the current
    /// session records.
    /// </summary>
    internal class RemoteAppUsageAggregator : IPeriodicTask
    {
        #region Constants

        /// <summary>
        /// Property keys read from each session record in AggregateUsage.
        /// </summary>
        private const string ConnectStateProperty = "eConnectState";
        private const string FqdnProperty = "FQDN";
        private const string ApplicationsProperty = "Applications";
        private const string LogonDurationProperty = "LogonDuration";
        private const string SessionTypeProperty = "AvdUserSessionType";
        private const string WorkspaceGuidProperty = "AvdWorkspaceGuid";

        #endregion

        #region Logging

        private readonly ILog logger = LogManager.GetLogger("RemoteAppUsageLocalAggregator");

        #endregion

        #region Fields

        private readonly IRecordsDB mainDatabase;
        private readonly IRecordsDB aggregationDatabase;

        #endregion

        #region Constructor(s)

        public RemoteAppUsageAggregator(IRecordsDB mainDatabase, IRecordsDB aggregationDatabase)
        {
            IRecordsDB recordsDB = mainDatabase;
            if (mainDatabase == null)
            {
                throw new ArgumentNullException(nameof(mainDatabase));
            }

            this.mainDatabase = recordsDB;
            // Both databases are required; a null for either throws before the instance exists.
            this.aggregationDatabase = aggregationDatabase ?? throw new ArgumentNullException(nameof(aggregationDatabase));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Creates a new descriptor on each access, asking the "Main" scheme for the records of
        /// SessionsView.
        /// </summary>
        private static ResourceDescriptor SessionsResource
        {
            get
            {
                return new ResourceDescriptor
                {
                    Scheme = "Main",
                    ResourceName = nameof(SessionsView),
                    QueryType = RecordsDBQueryType.Records
                };
            }
        }

        /// <summary>
        /// Target of the merge; its ResourceName is also the resource name handed to each mapped
        /// record.
        /// </summary>
        private static ResourceDescriptor AggregationResource
        {
            get
            {
                return new ResourceDescriptor
                {
                    Scheme = "Local Aggregation",
                    ResourceName = nameof(RemoteAppUsageDBQueryDefinition.RemoteAppUsageStats),
                    QueryType = RecordsDBQueryType.Records
                };
            }
        }

        public TimeSpan RefreshInterval
        {
            get
            {
                // Converted from seconds and read from settings on each access, so a changed
                // setting applies the next time it is read.
                return TimeSpan.FromSeconds(AppUsageSettingsProvider.Settings.LocalAggregatorIntervalInSec);
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Aggregates the current remote app usage and merges it into the aggregation database.
        /// </summary>
        public void Tick()
        {
            // A failure in either step skips the merge for this tick; nothing is retried until the
            // next call.
            try
            {
                IReadOnlyCollection<RemoteAppUsageRecord> usageRecords = this.AggregateUsage();
                this.MergeUsage(usageRecords);
            }
            catch (Exception exception)
            {
                this.logger.Warn("event_name=ExecuteFault", exception);
            }
        }

        #endregion

        #region Private Functions

        private IReadOnlyCollection<RemoteAppUsageRecord> AggregateUsage()
        {
            // Records that are not paRecord instances are dropped by OfType.
            List<paRecord> list = this.mainDatabase.Query(SessionsResource).OfType<paRecord>().ToList();

            // Tracks distinct FQDNs per app, so a machine hosting several sessions of one app adds
            // only one to TotalMachinesCount.
            Dictionary<string, List<string>> machinesByApp = new Dictionary<string, List<string>>();
            // Keyed by app id; the workspace GUID of the first session seen for an app is the one
            // the record keeps.
            Dictionary<string, RemoteAppUsageRecord> statsByApp = new Dictionary<string, RemoteAppUsageRecord>();

            foreach (paRecord paRecord in list)
            {
                e_SessionState sessionState = paRecord.Properties[ConnectStateProperty].GetProeprtyData<e_SessionState>();
                string fqdn = paRecord.Properties[FqdnProperty].GetStringValue();
                string applications = paRecord.Properties[ApplicationsProperty].GetStringValue();
                PerfData logonDurationData = paRecord.Properties[LogonDurationProperty].GetProeprtyData<PerfData>();
                // Null when the property holds no PerfData, and then the comparison further down
                // is false and the session adds no logon duration.
                float? logonDuration = logonDurationData?.fCurrentValue;
                string sessionType = paRecord.Properties[SessionTypeProperty].GetStringValue();
                string workspaceGuid = paRecord.Properties[WorkspaceGuidProperty].GetStringValue();
                // Sessions without a type, workspace or application list are skipped, as are
                // sessions whose type is not exactly "RemoteApp" (the comparison is
                // case-sensitive).
                if (string.IsNullOrWhiteSpace(sessionType))
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(workspaceGuid))
                {
                    continue;
                }

                if (string.IsNullOrWhiteSpace(applications))
                {
                    continue;
                }

                if (!(sessionType == "RemoteApp"))
                {
                    continue;
                }

                // For example, "A;B" yields two ids, and the session is then counted once under
                // each.
                List<string> appIds = applications.Split(new[]
                {
                    ';'
                }).ToList();
                foreach (string text in appIds)
                {
                    if (!statsByApp.ContainsKey(text))
                    {
                        statsByApp.Add(text, new RemoteAppUsageRecord
                        {
                            RemoteAppId = text,
                            WorkspaceGuid = workspaceGuid
                        });
                    }

                    RemoteAppUsageRecord rapStats = statsByApp[text];
                    if (!machinesByApp.ContainsKey(text))
                    {
                        machinesByApp.Add(text, new List<string>());
                    }

                    // A session with a blank FQDN still counts toward the session totals but adds
                    // no machine.
                    if (!string.IsNullOrWhiteSpace(fqdn))
                    {
                        if (!machinesByApp[text].Contains(fqdn))
                        {
                            machinesByApp[text].Add(fqdn);
                            rapStats.TotalMachinesCount++;
                        }
                    }

                    // Sessions in any other state only raise TotalSessionCount.
                    switch (sessionState)
                    {
                        case e_SessionState.Active:
                            rapStats.ActiveSessionsCount++;
                            break;
                        case e_SessionState.Disconnected:
                            rapStats.DisconnectedSessionCount++;
                            break;
                    }

                    rapStats.TotalSessionCount++;
                    // A null, zero or negative duration is left out of the average and its count.
                    if (logonDuration > 0f)
                    {
                        // Running mean: with an average of 10 over 2 known durations and a new
                        // value of 16, the count is raised to 3 first and the average becomes
                        // (10*2+16)/3 = 12.
                        rapStats.AverageLogonDuration = (rapStats.AverageLogonDuration * (float)rapStats.KnownLogonDurationsCount + (float)logonDuration) / (float)(++rapStats.KnownLogonDurationsCount);
                    }
                }
            }

            // One record per distinct app id; an app with no qualifying session this tick produces
            // no record.
            return statsByApp.Values.ToList();
        }

        private void MergeUsage(IReadOnlyCollection<RemoteAppUsageRecord> usageRecords)
        {
            // Deferred query: each record is mapped only when Merge enumerates it.
            IEnumerable<ZalriVioRecordData> recordsData = from record
                                                           in usageRecords
                                                           select RemoteAppUsageMapping.ToRecordData(record, AggregationResource.ResourceName);

            // The merge result is committed at once; an exception here reaches the catch in Tick.
            this.aggregationDatabase.Merge(AggregationResource, recordsData).Commit();
        }

        #endregion
    }
}
