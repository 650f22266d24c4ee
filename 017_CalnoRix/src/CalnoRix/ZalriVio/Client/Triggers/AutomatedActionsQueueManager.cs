/*
 * Exposes an ICUAAQueue service whose clear and get calls go straight to the provider given at
 * construction, with the provider's results returned unchanged.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ZalriVio.PowerShell.Monitor;

namespace CalnoRix.ZalriVio.Client.Triggers
{
    /// <summary>
    /// One shared instance serves calls concurrently without a synchronization context, so the
    /// provider may be called from several threads at once.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class AutomatedActionsQueueManager : global::ZalriVio.PowerShell.Monitor.ICUAAQueue
    {
        private global::ZalriVio.PowerShell.Monitor.ICUAAQueue m_queueProvider;

        public AutomatedActionsQueueManager(global::ZalriVio.PowerShell.Monitor.ICUAAQueue provider)
        {
            m_queueProvider = provider;
        }

        #region ICUAAQueue Members

        public string ClearCUAAQueue()
        {
            return m_queueProvider.ClearCUAAQueue();
        }

        public List<string> GetCUAAQueue()
        {
            return m_queueProvider.GetCUAAQueue();
        }

        #endregion
    }
}
