/*
 * Runs the top-consumer calculation as a repeating job over the records database. The repeat
 * interval is read from the registry once, when the job is built, and defaults to 10 seconds. It
 * is handed to the base class through GetJobInterval, and each run in DoJob delegates to
 * TopConsumerDataCollector.
 */
using log4net;
using Microsoft.Win32;

using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

using System;
using System.Windows.Forms;

using System.Threading;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.TopConsumer
{
    public class TopConsumerScheduleJob : RepetitiveJob
    {
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AgentsManagement.TopConsumer");

        public static readonly string CONST_MonitorSvcInfo = $"S-1-5-20\\Software\\CalnoRix\\ZalriVio\\MonitorSvc";
        public static readonly string CONST_INTERVAL_KEY = $"TopConsumerInterval";
        public static readonly int CONST_INTERVAL = 10;
        private TopConsumerDataCollector tttag;

        public TimeSpan Interval { get; set; }

        public TopConsumerScheduleJob(IRecordsDB rec)
        {
            tttag = new TopConsumerDataCollector(rec);

            SetIntervalFromRegistry();
        }
        /// <summary>
        /// Uses the cluster's "Main" database catalog entry.
        /// </summary>
        public TopConsumerScheduleJob(IClusterController cluster) : this(cluster.Cluster.DBCatalog["Main"])
        {
        }

        private void SetIntervalFromRegistry()
        {

            // The default is set before the read, so any failure below leaves the interval at 10
            // seconds.
            Interval = TimeSpan.FromSeconds(CONST_INTERVAL);
            try
            {
                using (RegistryKey remote_key = Registry.Users.OpenSubKey(CONST_MonitorSvcInfo))
                {
                    // A missing value yields the default. A missing key makes OpenSubKey return
                    // null, so GetValue throws and the catch keeps the default; a non-numeric
                    // value is handled the same way.
                    Interval = TimeSpan.FromSeconds(Convert.ToInt32(remote_key.GetValue(CONST_INTERVAL_KEY, CONST_INTERVAL)));
                }
            }

            catch (Exception e) {
                log.Error("GetIntervalFromRegistry Failed to read registryKey for topConsumerInterval", e);
            }
        }

        protected override TimeSpan GetJobInterval()
        {
            return Interval;
        }

        protected override void DoJob(CancellationToken token)
        {
            try
            {
                // A cancelled run returns before any calculation starts.
                if (token.IsCancellationRequested)
                    return;

                tttag.CalculateTopConsumers();

            }
            catch (Exception e)
            {
                log.Error("An error occurred while calculate top consumers.", e);
            }
        }
    }
}
