using CalnoRix.ZalriVio.Client.WcfMonitor;

namespace CalnoRix.ZalriVio.Client.AutoRemediation
{
    /// <summary>
    /// Decides for each monitor whether auto-remediation is needed.
    /// </summary>
    public interface IAutoRemediationManager
    {
        /// <summary>
        /// Iterate over all the monitors in the passed collection and check if they should go through auto-remediation.
        /// If they should, send them the auto-remediation request.
        /// </summary>
        void CheckIfAutoRemediationIsNeeded(WcfDorveTiaClientCollection monitorClients);
    }
}
