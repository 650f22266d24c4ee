/*
 * Looks up the connection info for a cluster extension through an inbound agent connection for the
 * object's GUID. When no such connection exists and the caller allows it, the method starts one
 * from the machine record. It then checks the extension settings over that connection. A
 * connection it opened itself is closed again afterwards, while one that already existed is left
 * open.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    using System.Security.Authentication;
    using CalnoRix.ZalriVio.Client.InformationSources;
    using CalnoRix.ZalriVio.Hypervisors;
    using CalnoRix.ZalriVio.Logging;

    public partial class InformationSourceEngineCluster : InformationSourceEngine, IClusterDataSourceEngine
    {
        public override async Task<ExtensionConnectionInfo> EstablishConnectionInfo(ClusterConnectionInfoArgs args)
        {
            // The string constructor throws FormatException if args.ObjectGuid is not a
            // well-formed GUID, so a bad identifier fails before any lookup happens.
            Guid guid = new Guid(args.ObjectGuid);
            var startAgent = args.StartAgent;
            bool agentStarted = false;
            // An existing inbound connection is reused as it is, and agentStarted stays false so
            // the code below never closes it.
            if (!agentsManger.ConnectionsProvider.TryGetConnection(guid, ConnectionType.Inbound, out var agentConnection))
            {
                if (!startAgent)
                {
                    throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.AgentUnavailableError);
                }
                // The machine record is looked up by the GUID's default string form, which is
                // lowercase with hyphens.
                if (!recordsDB.TryGetComputerById((guid).ToString(), out var machineRecord))
                {
                    throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.AgentUnavailableError);
                }
                
                agentConnection = await EstablishInboundAgentConnection(new ValidateViaState(machineRecord)).ConfigureAwait(continueOnCapturedContext: false);
                // The flag is set before the null check, but a null connection throws right away,
                // so it only matters on the success path.
                agentStarted = true;
                if (agentConnection == null)
                {
                    throw new ExtensionConnectionException("The remote agent is not running.", ExtensionErrorReason.AgentUnavailableError);
                }
            }
            // If this validation throws, the exception goes straight to the caller.
            ExtensionConnectionInfo requestedExtensionConnectionInfo = await agentsManger.ConnectionsProvider.ValidateExtensionConnectionSettings(agentConnection, args.Settings).ConfigureAwait(continueOnCapturedContext: false);
            // Only a connection opened by this call is closed, so a connection owned by other
            // callers stays open.
            if (agentStarted)
            {
                await CloseAgentConnection(guid, ConnectionType.Inbound).ConfigureAwait(continueOnCapturedContext: false);
            }
            return requestedExtensionConnectionInfo;
        }

    }
}
