/*
 * Exposes a single-instance service whose two operations turn the auto-connect flag on the
 * information source manager off or on. The service behavior runs one call at a time on one
 * instance, without a synchronization context, so the two operations never overlap. Any exception
 * raised while setting the flag is logged and swallowed, so the caller never gets an error back.
 */
using log4net;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Communication.Services;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client
{
    [System.ServiceModel.ServiceBehavior(ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Single, InstanceContextMode = System.ServiceModel.InstanceContextMode.Single, UseSynchronizationContext = false)]
    public class AutoConnectDisabler : IAutoConnectDisabler
    {
        /// <summary>
        /// Manager given at construction. Both operations write its flag, so if it was null each
        /// call only logs an error.
        /// </summary>
        CalnoRix.ZalriVio.Client.InformationSources.InformationSourceManager _manager;

        public AutoConnectDisabler(InformationSourceManager manger)
        {
            _manager = manger;
        }

        private static readonly ILog _Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.AutoConnectDisabler");

        #region IAutoConnectDisabler Members

        public void DisableAutoConnect()
        {
            try
            {
                _manager.EnableAutoConnect = false;
            }
            catch (Exception ex)
            {
                _Log.Error("Unexpected error occurred during Disable Auto Connect.", ex);
            }
        }

        public void EnableAutoConnect()
        {
            try
            {
                _manager.EnableAutoConnect = true;
            }
            catch (Exception ex)
            {
                _Log.Error("Unexpected error occurred during Enable Auto Connect.", ex);
            }
        }
        #endregion IAutoConnectDisabler Members
    }
}
