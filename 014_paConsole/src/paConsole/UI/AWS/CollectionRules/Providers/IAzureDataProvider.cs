/*
 * Declares one asynchronous call that combines an Azure connection tree item, a hypervisor agent
 * connection setup and a read-only set of key chain items into extension connection details.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using paConsole.UI.Hypervisors;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace paConsole.UI.AWS.CollectionRules.Providers
{
    public interface IAzureDataProvider
    {
        Task<ExtensionConnectionInfo> GetExtensionConnectionInfoDetails(
            cuAzureConnectionTreeItem azureConnection, HypervisorConnectionSetup agentConnection,
            IReadOnlyCollection<KeyChainItem> keyChainItems);
    }
}
