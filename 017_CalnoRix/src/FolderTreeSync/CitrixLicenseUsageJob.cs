/*
 * Keeps per-license-server session totals for registered servers, refreshed by a repeating
 * 30-second job. AddLicenseService stores an empty placeholder; each DoJob run queries the folders
 * table on the node holding the folder aggregation role, sums used sessions per registered server
 * and replaces the placeholder or previous total. TryGetLicenseUsage reports data only once a run
 * has filled an entry. Names pass through the same normalization everywhere and are compared
 * case-insensitively, so variants of one host share an entry.
 */
namespace FolderTreeSync
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using log4net;
    using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing;
    using CalnoRix.ZalriVio.Performance;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.Services;

    /// <summary>
    /// This class is responsible for querying data directly from the folders table
    /// as opposed to computers tables, which is how the data is reported by agents
    /// The query is done on the node holding the folder aggregation role; when
    /// that role is unavailable no data is returned
    /// </summary>
    internal class CitrixLicenseUsageJob : CalnoRix.ZalriVio.Client.RepetitiveJob, ILicenseUsageService
    {
        private const int DefaultJobRunPeriodInSeconds = 30;
        private const string LicenseServerNameField = "xdLicenseServerName";
        private const string UsedSessionsField = "FolderxdUserSessions";
        /// <summary>
        /// Values are null until the first run that finds rows for that server; a server with no
        /// matching rows in later runs keeps its last total and timestamp.
        /// </summary>
        private readonly ConcurrentDictionary<string, UsageEntry?> _serviceUsageByName = new ConcurrentDictionary<string, UsageEntry?>(StringComparer.OrdinalIgnoreCase);
        private static readonly ILog _logger = LogManager.GetLogger("CitrixLicenseUsageScheduleJob");

        public void AddLicenseService(string licenseServiceName)
        {
            var serviceName = NormalizeLicenseServerName(licenseServiceName);
            // Add the service license to the list and if exist ignore
            _serviceUsageByName.TryAdd(serviceName, default);
        }

        public void RemoveLicenseService(string licenseServiceName)
        {
            var serviceName = NormalizeLicenseServerName(licenseServiceName);
            // Removing a name that was never registered does nothing; TryRemove just returns
            // false.
            _serviceUsageByName.TryRemove(serviceName, out _);
        }

        public bool TryGetLicenseUsage(string licenseServiceName, out LicenseUsage usage)
        {
            // A registered name still holding its null placeholder returns false, the same as an
            // unknown name.
            if (_serviceUsageByName.TryGetValue(NormalizeLicenseServerName(licenseServiceName), out var data) && data != null)
            {
                usage = new LicenseUsage(data.SessionSum, data.LastUpdatedUtc);
                return true;
            }

            usage = default;
            return false;
        }

        protected override TimeSpan GetJobInterval()
        {
            return TimeSpan.FromSeconds(DefaultJobRunPeriodInSeconds);
        }

        protected override void DoJob(CancellationToken token)
        {
            // With nothing registered there is nothing to report, so the remote query is skipped
            // entirely.
            if (_serviceUsageByName.IsEmpty)
            {
                return;
            }

            _logger.Debug($"event_name=CitrixLicenseUsageQueryStarting");
            try
            {
                var computersData = QueryRecords();

                // Totals are built in a local map and copied afterwards, so readers never see a
                // half-summed value.
                var tempLicenseUsageByName = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                foreach (var d in computersData)
                {

                    var serviceName = NormalizeLicenseServerName(d.Properties.GetPropertyValue(LicenseServerNameField) as string);

                    // Rows for servers nobody registered are dropped; the lookup uses the
                    // normalized name, so "LIC01.corp.local" matches a registration of "lic01".
                    if (!_serviceUsageByName.ContainsKey(serviceName))
                    {
                        continue;
                    }

                    // Rows whose session field is not performance data add nothing. Example: rows
                    // for lic01 with 5 and 3 current sessions leave lic01 at 8.
                    if (d.Properties.GetPropertyValue(UsedSessionsField) is PerfData sessionsData)
                    {
                        var serviceSum = tempLicenseUsageByName.TryGetValue(serviceName, out var sum) ? sum : 0;
                        tempLicenseUsageByName[serviceName] = serviceSum + Convert.ToInt32(sessionsData.fCurrentValue);
                    }
                }

                // One timestamp is shared by every entry written in this run.
                var time = DateTime.UtcNow;

                foreach (var entry in tempLicenseUsageByName)
                {
                    _serviceUsageByName[entry.Key] = new UsageEntry(entry.Value, time);
                }

                _logger.Debug($"event_name=CitrixLicenseUsageQuerySucceeded");
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the previous totals stay in place and the
                // next run tries again.
                _logger.Error($"event_name=CitrixLicenseUsageQueryFailed", ex);
            }
        }

        /// <summary>
        /// Virtual so the record source can be replaced; returns an empty sequence when no node
        /// holds the folder aggregation role or the node's query returns null.
        /// </summary>
        protected virtual IEnumerable<ZalriVioRecordData> QueryRecords()
        {
            // The logic here is as follows: assume the running instance selected by CN for having
            // Folder Aggregation role is correct and get all data from the folders table. If for
            // any reason the role is unavailable, no data is returned.
            var clusterController = ServiceDirector.GetService<CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController>();
            var clusterNode = clusterController.FindSingleRole(global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.FolderAggregation);
            if (clusterNode == null)
            {
                return Enumerable.Empty<ZalriVioRecordData>();
            }

            var jsonQueryRequestBody = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryJsonRequestBody
            {
                scheme = "Main",
                table = "Folders",
                fields = new[]
                {
                    new CalnoRix.ZalriVio.Client.Records.DB.FieldDescriptor {@field = UsedSessionsField},
                    new CalnoRix.ZalriVio.Client.Records.DB.FieldDescriptor {@field = LicenseServerNameField}
                },
                where = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Condition
                {
                    // The condition pairs the license server field with op "ne" and a null value,
                    // and only the two fields DoJob reads are requested.
                    field = LicenseServerNameField,
                    op = "ne",
                    value = null
                },
            };

            return clusterNode.Query(jsonQueryRequestBody) ?? Enumerable.Empty<ZalriVioRecordData>();
        }


        /// <summary>
        /// Trims the name and cuts it at the first dot, so " lic01.corp.local " becomes "lic01";
        /// null becomes an empty string, and a name starting with a dot is kept whole because the
        /// index is 0.
        /// </summary>
        private static string NormalizeLicenseServerName(string name)
        {
            //trim spaces from both ends
            var trimmedName = name?.Trim() ?? string.Empty;
            //remove domain suffix if present
            var dotIndex = trimmedName.IndexOf('.');

            var normalized = dotIndex > 0 ? trimmedName.Substring(0, dotIndex) : trimmedName;
            return normalized;
        }

        private sealed class UsageEntry
        {
            public UsageEntry(int sessionSum, DateTime lastUpdatedUtc)
            {
                SessionSum = sessionSum;
                LastUpdatedUtc = lastUpdatedUtc;
            }

            public int SessionSum { get; }

            public DateTime LastUpdatedUtc { get; }
        }
    }
}
