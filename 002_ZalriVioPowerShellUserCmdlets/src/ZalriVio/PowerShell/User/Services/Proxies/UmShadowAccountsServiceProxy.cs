/*
 * Provides a single shared WCF client for IUmShadowAccountsService, created lazily by
 * CreateInstance from an endpoint that ServiceProxyHelper.CreateDefaultServiceEndpoint builds for
 * Consts.UM_SHADOWACCOUNTS_SERVICE_URI. The private constructor makes Instance the sole access
 * path.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Services.Proxies
{
    public class UmShadowAccountsServiceProxy :
        ClientBase<IUmShadowAccountsService>
    {
        #region Checkpoint

        #region Singleton

        public static UmShadowAccountsServiceProxy Instance
        {
            get { return LazyInstance.Value; }
        }
        #endregion
        #region Initialization

        private UmShadowAccountsServiceProxy(ServiceEndpoint endpoint) :
            base(endpoint)
        { }
        #endregion
        private static UmShadowAccountsServiceProxy CreateInstance()
        {
            return new UmShadowAccountsServiceProxy(ServiceProxyHelper.CreateDefaultServiceEndpoint<IUmShadowAccountsService>(Consts.UM_SHADOWACCOUNTS_SERVICE_URI));
        }
        #endregion
        /// <summary>
        /// ExecutionAndPublication lets only one thread run CreateInstance, and every caller then
        /// sees the client it produced.
        /// </summary>
        private static readonly Lazy<UmShadowAccountsServiceProxy> LazyInstance =
           new Lazy<UmShadowAccountsServiceProxy>(CreateInstance, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
