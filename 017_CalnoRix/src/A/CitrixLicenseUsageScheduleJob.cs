/*
 * Keeps a total of Citrix user sessions for each license server registered through
 * AddLicenseService. Every 30 seconds DoJob queries the folder aggregation node for folders that
 * have a license server name. It sums their current session counts per normalized server name and
 * stores each sum with one shared UTC timestamp. TryGetLicenseUsage reads these snapshots. Every
 * key passes through NormalizeServerName, so callers can use short or fully qualified names in any
 * letter case.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace A
{
    internal class CitrixLicenseUsageScheduleJob : RepetitiveJob, ILicenseUsageService
    {
        private const int JobIntervalSeconds = 30;
        /// <summary>
        /// Keys are normalized names compared without regard to case. A null value means the server
        /// is registered but no query has produced a sum for it yet.
        /// </summary>
        private readonly ConcurrentDictionary<string, LicenseUsageEntry> licenseServices = new ConcurrentDictionary<string, LicenseUsageEntry>(StringComparer.OrdinalIgnoreCase);
        public CitrixLicenseUsageScheduleJob()
        {
        }
        private static readonly ILog Log = LogManager.GetLogger("CitrixLicenseUsageScheduleJob");
        public void AddLicenseService(string licenseServiceName)
        {
            // If the server is added again, TryAdd leaves the existing entry and its last sum in
            // place.
            licenseServices.TryAdd(NormalizeServerName(licenseServiceName), null);
        }
        public void RemoveLicenseService(string licenseServiceName)
        {
            LicenseUsageEntry value;
            licenseServices.TryRemove(NormalizeServerName(licenseServiceName), out value);
        }
        public bool TryGetLicenseUsage(string licenseServiceName, out LicenseUsage usage)
        {
            // Returns false both for unknown servers and for registered servers still waiting for
            // their first sum.
            if (licenseServices.TryGetValue(NormalizeServerName(licenseServiceName), out var value) && value != null)
            {
                usage = new LicenseUsage(value.SessionSum, value.LastUpdatedUtc);
                return true;
            }
            usage = default(LicenseUsage);
            return false;
        }
        protected override TimeSpan GetJobInterval()
        {
            return TimeSpan.FromSeconds(30.0);
        }
        protected override void DoJob(CancellationToken token)
        {
            if (licenseServices.IsEmpty)
            {
                return;
            }
            Log.Debug("event_name=CitrixLicenseUsageQueryStarting");
            try
            {
                IEnumerable<ZalriVioRecordData> enumerable = QueryFolders();
                Dictionary<string, int> dictionary = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                foreach (ZalriVioRecordData item in enumerable)
                {
                    string text = NormalizeServerName(item.Properties.GetPropertyValue("xdLicenseServerName") as string);
                    // Folders of unregistered servers, and folders whose session property is not
                    // PerfData, add nothing. For example, folders with 3 and 5 sessions under
                    // "lic01.corp" and "LIC01" give lic01 a sum of 8.
                    if (licenseServices.ContainsKey(text) && 
                    (item.Properties.GetPropertyValue("FolderxdUserSessions") is PerfData perfData))
                    {
                        dictionary[text] = ((!dictionary.TryGetValue(text, out var value)) ? Convert.ToInt32(perfData.fCurrentValue) : (value + Convert.ToInt32(perfData.fCurrentValue)));
                    }
                }
                // Only servers found in this query are updated. A registered server with no
                // matching folders keeps its previous entry, or null.
                DateTime utcNow = DateTime.UtcNow;
                foreach (KeyValuePair<string, int> item2 in dictionary)
                {
                    licenseServices[item2.Key] = new LicenseUsageEntry(item2.Value, utcNow);
                }
                Log.Debug("event_name=CitrixLicenseUsageQuerySucceeded");
            }
            catch (Exception ex)
            {
                // A failure is logged and not rethrown, so the stored sums stay as they were until
                // a later run succeeds.
                Log.Error("event_name=CitrixLicenseUsageQueryFailed", ex);
            }
        }
        protected virtual IEnumerable<ZalriVioRecordData> QueryFolders()
        {
            // If there is no folder aggregation node, or the query returns null, the job sees no
            // folders.
            ClusterNode clusterNode = ServiceDirector.GetService<IClusterController>().FindSingleRole(eRole.FolderAggregation);
            if (clusterNode == null)
            {
                return Enumerable.Empty<ZalriVioRecordData>();
            }
            QueryJsonRequestBody body = new QueryJsonRequestBody
            {
                scheme = "Main",
                table = "Folders",
                fields = new FieldDescriptor[2]
                {
                    new FieldDescriptor
                    {
                        field = "FolderxdUserSessions"
                    },
                    new FieldDescriptor
                    {
                        field = "xdLicenseServerName"
                    }
                },
                where = new Condition
                {
                    field = "xdLicenseServerName",
                    op = "ne",
                    value = null
                }
            };
            return clusterNode.Query(body) ?? Enumerable.Empty<ZalriVioRecordData>();
        }
        private static string NormalizeServerName(string serverName)
        {
            // Null becomes empty, whitespace is trimmed, and everything from the first dot onward
            // is cut, so " lic01.corp.local " gives "lic01". A name that starts with a dot, such
            // as ".local", is kept whole.
            string text = serverName?.Trim() ?? string.Empty;
            int num = text.IndexOf('.');
            if (num <= 0)
            {
                return text;
            }
            return text.Substring(0, num);
        }
        /// <summary>
        /// An immutable pair of sum and time. DoJob swaps in a whole new entry, so a reader always
        /// gets a sum together with its own timestamp.
        /// </summary>
        private sealed class LicenseUsageEntry
        {
            private readonly int sessionSum;
            private readonly DateTime lastUpdatedUtc;
            public LicenseUsageEntry(int sessionSum, DateTime lastUpdatedUtc)
            {
                this.sessionSum = sessionSum;
                this.lastUpdatedUtc = lastUpdatedUtc;
            }
            public int SessionSum
            {
                get
                {
                    return this.sessionSum;
                }
            }
            public DateTime LastUpdatedUtc
            {
                get
                {
                    return this.lastUpdatedUtc;
                }
            }
        }
    }
}
