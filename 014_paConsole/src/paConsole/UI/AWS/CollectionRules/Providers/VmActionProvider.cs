/*
 * Builds agentless cloud-extension connection settings from an Azure connection tree item, then
 * asks the information source engine for that extension's connection details through the given
 * agent connection. Every supplied keychain item is passed on as a candidate credential,
 * identified by its key. Any exception thrown by the engine call is logged and turned into a null
 * result, so callers must treat null as a failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using paCommon.API.V1.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Hypervisors;
using paConsole.UI.Hypervisors;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Client.Extensions;

namespace paConsole.UI.AWS.CollectionRules.Providers
{
    internal class VmActionProvider : IAzureDataProvider
    {
        private readonly CalnoRix.ZalriVio.Client.InformationSources.IInformationSourceEngine _cuEngine;
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public VmActionProvider(CalnoRix.ZalriVio.Client.InformationSources.IInformationSourceEngine cuEngine)
        {
            _cuEngine = cuEngine;
        }
        public async Task<ExtensionConnectionInfo> GetExtensionConnectionInfoDetails(cuAzureConnectionTreeItem azureConnection, HypervisorConnectionSetup agentConnection, IReadOnlyCollection<KeyChainItem> keyChainItems)
        {
            // Only the keys of the keychain items are passed on, so an empty collection gives an
            // empty key array. A null collection throws here, before the try block, and so reaches
            // the caller.
            var connectionSettings = new TestVmConnectionSettings(new MultipleKeyChainPreference()
            {
                KeyChainIds = keyChainItems.Select(x => x.Key).ToArray()
            })
            { 
                // The subscription id is used both as the external entity id and as the root
                // container. Proxy settings stay null when the connection has none, because of the
                // null-conditional call.
                ConnectionId = azureConnection.ObjectGuid, 
                ExtensionType = paConnClientType.PA_AGENTLESS_10_CLOUD_EXT, 
                Url = azureConnection.ServiceUrl, 
                Name = azureConnection.sName, 
                AzureExternalEntityId = azureConnection.SubscriptionId,
                ProxySettings = azureConnection.ProxySettings?.ToProxySettings(CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.Instance),
                AzureConnectionType = (CalnoRix.ZalriVio.Azure.Enums.AzureConnectionType)azureConnection.AzureConnectionType,
                RootContainer= azureConnection.SubscriptionId,
                AzureIdentityType = CalnoRix.ZalriVio.Azure.Extensions.AzureIdentityTypeExtensions.ToAgentAzureIdentityType(azureConnection.IdentityType),
            };

            // Only the engine call is guarded, so failures while building the settings above are
            // not logged here.
            try
            {
                return await _cuEngine.GetExtensionConnectionInfoDetails(connectionSettings, agentConnection.ObjectGuid, agentConnection.StartAgent);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return null;
            }
        }
    }

}
