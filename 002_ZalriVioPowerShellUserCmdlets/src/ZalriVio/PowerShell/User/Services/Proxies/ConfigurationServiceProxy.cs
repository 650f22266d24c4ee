/*
 * Lazily creates one WCF client for IConfigurationService and shares it. Its endpoint comes from
 * ServiceProxyHelper.CreateDefaultServiceEndpoint for Consts.CONFIGURATION_SERVICE_URI. The
 * private constructor leaves Instance as the only way to get a client.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Configuration;
using System;
using System.ServiceModel;
using System.ServiceModel.Description;


namespace ZalriVio.PowerShell.User.Services.Proxies
{
    public class ConfigurationServiceProxy :
        ClientBase<IConfigurationService>
    {
        #region Checkpoint

        #region Singleton

        public static ConfigurationServiceProxy Instance
        {
            get { return LazyInstance.Value; }
        }
        #endregion
        #region Initialization

        private ConfigurationServiceProxy(ServiceEndpoint endpoint) :
            base(endpoint)
        { }
        #endregion
        private static ConfigurationServiceProxy CreateInstance()
        {
            return new ConfigurationServiceProxy(ServiceProxyHelper.CreateDefaultServiceEndpoint<IConfigurationService>(Consts.CONFIGURATION_SERVICE_URI));
        }
        #endregion
        /// <summary>
        /// ExecutionAndPublication makes CreateInstance run once even when several threads read
        /// Instance for the first time together.
        /// </summary>
        private static readonly Lazy<ConfigurationServiceProxy> LazyInstance =
           new Lazy<ConfigurationServiceProxy>(CreateInstance, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
