/*
 * Runs a repeating job that submits an aggregated check-in for the current session, passing the
 * license cache and license restrictions taken from the license usage data. The interval defaults
 * to five minutes and can be changed through CheckInDataInterval, which GetJobInterval hands to
 * the RepetitiveJob base.
 */
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.SessionProviders;
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// The class is responsible to collect Aggregated checkIn data 
    /// </summary>
    public class CheckInDataCollector : RepetitiveJob
    {
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.CheckInDataCollector");
        private IClusterController mClusterController;
        private IZalriVioSessionProvider mSessionProvider;
        private ILicenseUsageData mLicenseUsageData;
        private TimeSpan mCheckInDataInterval;
        public TimeSpan CheckInDataInterval
        {
            get
            {
                return mCheckInDataInterval;
            }
            set
            {
                mCheckInDataInterval = value;
            }
        }
        /// <summary>
        /// Initializes a new instance 
        /// </summary>
        /// <param name="cluster"></param>
        /// <param name="sessionProvider"></param>
        public CheckInDataCollector(IClusterController cluster, IZalriVioSessionProvider sessionProvider, ILicenseUsageData licenseUsageData)
        {
            CheckInDataInterval = TimeSpan.FromMinutes(5);
            this.mClusterController = cluster;
            this.mSessionProvider = sessionProvider;
            this.mLicenseUsageData = licenseUsageData;
        }
        protected override TimeSpan GetJobInterval()
        {
            // Reads the property on every call instead of caching it, so a value assigned after
            // construction is what the base receives from then on.
            return CheckInDataInterval;
        }
        protected override void DoJob(CancellationToken token)
        {
            try
            {
                // The current session and both license values are read fresh on each run, not
                // captured at construction. The cancellation token is not consulted.
                mSessionProvider.Checkin(mSessionProvider.CurrentSession, mLicenseUsageData.LicenseCache, mLicenseUsageData.LicenseRestrictions, true);
            }
            catch(Exception ex )
            {
                // The exception is logged and swallowed, so a failed check-in does not propagate
                // out of DoJob.
                log.Error("An error occurred while performing aggregated checkin data operation", ex);
            }
        }
    }
}
