/*
 * Holds one lazily created WCF client for IManagePartitionsService that all callers share through
 * Instance. CreateInstance takes its endpoint from ServiceProxyHelper.CreateDefaultServiceEndpoint
 * for Consts.PARTITIONS_MANAGE_SERVICE_URI, and the private constructor stops other code from
 * making more clients.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Services.Proxies
{

    public class ManagePartitionsServiceProxy :
        ClientBase<IManagePartitionsService>
    {
        #region Checkpoint

        #region Singleton

        public static ManagePartitionsServiceProxy Instance
        {
            get { return LazyInstance.Value; }
        }
        #endregion

        #region Initialization

        private ManagePartitionsServiceProxy(ServiceEndpoint endpoint) :
            base(endpoint)
        { }
        #endregion
        private static ManagePartitionsServiceProxy CreateInstance()
        {
            return new ManagePartitionsServiceProxy(ServiceProxyHelper.CreateDefaultServiceEndpoint<IManagePartitionsService>(Consts.PARTITIONS_MANAGE_SERVICE_URI));
        }
        #endregion
        /// <summary>
        /// The thread-safe Lazy mode runs CreateInstance once, so concurrent first reads of
        /// Instance still get the same client.
        /// </summary>
        private static readonly Lazy<ManagePartitionsServiceProxy> LazyInstance =
           new Lazy<ManagePartitionsServiceProxy>(CreateInstance, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
