/*
 * Exposes one shared WCF client for IQueryMonitorService through Instance, built on first use from
 * an endpoint that ServiceProxyHelper.CreateDefaultServiceEndpoint makes for
 * Consts.QUERY_MONITOR_SERVICE_URI. A private constructor blocks other instances.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using ZalriVio.PowerShell.Common;


namespace ZalriVio.PowerShell.User.Services.Proxies
{
    public class QueryMonitorServiceProxy : ClientBase<IQueryMonitorService>
    {
        #region Checkpoint

        #region Singleton

        public static QueryMonitorServiceProxy Instance
        {
            get { return LazyInstance.Value; }
        }
        #endregion
        #region Initialization

        private QueryMonitorServiceProxy(ServiceEndpoint endpoint) :
            base(endpoint)
        { }
        #endregion
        private static QueryMonitorServiceProxy CreateInstance()
        {
            return new QueryMonitorServiceProxy(ServiceProxyHelper.CreateDefaultServiceEndpoint<IQueryMonitorService>(Consts.QUERY_MONITOR_SERVICE_URI));
        }
        #endregion
        /// <summary>
        /// The thread-safe Lazy mode means concurrent first reads of Instance all receive the same
        /// client.
        /// </summary>
        private static readonly Lazy<QueryMonitorServiceProxy> LazyInstance =
           new Lazy<QueryMonitorServiceProxy>(CreateInstance, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
