/*
 * Extends the base helper with domain identity and credential checks and an extension connections
 * flag.
 */
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace paConsole.UI.ElvaVelMonitor
{
    public interface ICUClusterDomainCrdentialsUIBLLHelper : ICUClusterBaseUIBLLHelper
    {
        void ValidatePrimaryDomainIdentity(MonitorDomainIdentity identity);

        /// <summary>
        /// Reports failure text through the out error alongside the boolean result.
        /// </summary>
        bool ValidateMonitorCreds(KeyChainItem cred, out string error);
        bool HasExtensionConnections { get; }
    }
}
