/*
 * Lazily builds and shares a single WCF client for IIdentitiesService, with an endpoint made by
 * ServiceProxyHelper.CreateDefaultServiceEndpoint for Consts.IDENTITIES_SERVICE_URI. Because the
 * constructor is private, Instance is the only way to get a client.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;


namespace ZalriVio.PowerShell.User.Services.Proxies
{
    public class IdentitiesServiceProxy :
        ClientBase<IIdentitiesService>
    {
        #region Checkpoint

        #region Singleton

        public static IdentitiesServiceProxy Instance
        {
            get { return LazyInstance.Value; }
        }
        #endregion
        #region Initialization

        private IdentitiesServiceProxy(ServiceEndpoint endpoint) :
            base(endpoint)
        { }
        #endregion
        private static IdentitiesServiceProxy CreateInstance()
        {
            // GetCUOrgUsers passes this shared instance to the token-adding override, so the
            // client keeps that behavior across later calls.
            return new IdentitiesServiceProxy(ServiceProxyHelper.CreateDefaultServiceEndpoint<IIdentitiesService>(Consts.IDENTITIES_SERVICE_URI));
        }
        #endregion
        private static readonly Lazy<IdentitiesServiceProxy> LazyInstance =
           new Lazy<IdentitiesServiceProxy>(CreateInstance, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
