/*
 * Closes one extension connection. The information source is terminated through the manager
 * service only when the connection has a non-empty Guid, and the local connection entry is then
 * removed by its SourceId.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Configuration.Client;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.Virtual {
    /// <summary>
    /// This connection provider handle TCP connection to zalrivio vagent via
    /// paExtensionInformationManagerService
    /// </summary>
    public partial class VirtualTcpExtensionConnectionProvider : IExtensionConnectionProvider {

        private async Task CloseExtensionConnectionAsync(ExtensionInformationSource extension) {
            // When Connection.Id is Guid.Empty the service call is skipped, and only the local
            // removal runs.
            if ( extension.Connection.Id != Guid.Empty ) {
                await _extensionInformationManagerService.TerminateExtensionInformationSource( extension );
            }
            var connectionId = extension.SourceId;
            // Removal happens after the awaited termination. If
            // TerminateExtensionInformationSource throws, the exception propagates and the local
            // entry is not removed.
            RemoveExtensionConnection(connectionId);
        }
    }
}
