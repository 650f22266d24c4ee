/*
 * Shares one WCF client for IObservableTriggerService through Instance and creates it on first
 * use. The endpoint is built by ServiceProxyHelper.CreateDefaultServiceEndpoint for
 * Consts.OBSERVABLE_TRIGGER_SERVICE_URI. The private constructor leaves Instance as the only entry
 * point.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.User.Services.Proxies
{
    public class ObservableTriggerServiceProxy :
        ClientBase<IObservableTriggerService>
    {
        #region Checkpoint

        #region Singleton

        public static ObservableTriggerServiceProxy Instance
        {
            get { return LazyInstance.Value; }
        }
        #endregion
        #region Initialization

        private ObservableTriggerServiceProxy(ServiceEndpoint endpoint) :
            base(endpoint)
        { }
        #endregion
        private static ObservableTriggerServiceProxy CreateInstance()
        {
            return new ObservableTriggerServiceProxy(ServiceProxyHelper.CreateDefaultServiceEndpoint<IObservableTriggerService>(Consts.OBSERVABLE_TRIGGER_SERVICE_URI));
        }
        #endregion
        /// <summary>
        /// ExecutionAndPublication makes CreateInstance run only once, even when threads race on
        /// the first read of Instance.
        /// </summary>
        private static readonly Lazy<ObservableTriggerServiceProxy> LazyInstance =
           new Lazy<ObservableTriggerServiceProxy>(CreateInstance, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
    }
}
