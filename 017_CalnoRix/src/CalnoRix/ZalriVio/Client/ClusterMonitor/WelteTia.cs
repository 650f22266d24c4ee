/*
 * A single-instance WCF service whose only operation switches query-profiling event reporting on
 * or off for the process.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// One object serves every call, and calls may run at the same time without being marshalled to
    /// a synchronization context.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WelteTia : IWelteTia
    {
        #region Constructor
        public WelteTia()
        {
        }
        #endregion Constructor

        public void EnableQueryProfiling(bool enableLog)
        {
            // The flag goes to a static setter, so it changes reporting for every caller in the
            // process.
            CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryAPIPerformanceLogger.SetShouldReportEvent(enableLog);
        }
    }
}
