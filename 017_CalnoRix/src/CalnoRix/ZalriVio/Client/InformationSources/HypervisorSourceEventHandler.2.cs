/*
 * Applies a hypervisor extension's snapshot to its channel and sets the resulting connection
 * status. A nested class supplies a name-to-number map, with Hosts as 0 and VMs as 1. The snapshot
 * handler optionally checks the agent version, then writes the connection outcome, record weight
 * and snapshot contents within a single connectivity transaction and commits it. It then picks a
 * status, notifies the source only for usable states, and registers the current hypervisor state
 * on the tree.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Tree;
using CalnoRix.ZalriVio.Client.Monitoring;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Common.Data;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Logging;
using static CalnoRix.Extentions;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// handles hypervisor extension connections
    /// </summary>
    public partial class HypervisorSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        private class HypervisorRecordEventOrder : DIV
        {
            public HypervisorRecordEventOrder(RecordEventType eventType) : base(eventType)
            {
            }

            /// <summary>
            /// Each call returns a new dictionary, so callers cannot alter a shared copy.
            /// </summary>
            protected override Dictionary<string, int> W()
            {
                return new Dictionary<string, int>
                {
                    {
                        "Hosts",
                        0
                    },
                    {
                        "VMs",
                        1
                    }
                };
            }
        }

        /// <summary>
        /// applies the received snapshot of a hypervisor extension and sets its connection status
        /// </summary>
        private async Task OnHypervisorSnapshot(ExtensionSourceChannelState channel, ExtensionHandshake handshake, IExtensionInformationSource source, HypervisorSnapshot snapshot)
        {
            bool isAgentAsDataCollector = IsAgentAsDataCollector(handshake.AgentInfo);
            if (isAgentAsDataCollector)
            {
                ValidateAgentVersion(handshake.AgentVersion, (ExtensionTypes)channel.InformationSource.Settings.ExtensionType);
            }

            // The transaction is keyed by the connection's oGuid and marked as connectivity, which
            // later surfaces as Connectivity on update events.
            DBTransaction transaction = PP.CreateTransaction(channel.ExtensionConnection.oGuid, DBTransactionType.Connectivity);
            // Evaluated before OnSuccessfullConnection, so it reflects the channel as it was
            // before that call.
            bool shouldSyncSnapshot = ShouldSyncSnapshot(channel);
            channel.OnSuccessfullConnection(transaction, handshake.Id);
            VP.UpdateRecordWeight(channel.ExtensionConnection, snapshot);
            PB(channel, snapshot, transaction, shouldSyncSnapshot);
            // All the writes above are committed together, and only once every step has run.
            transaction.Commit();

            // For data collectors the status comes from the agent version; for example, a version
            // mapped to Connected or Partial_Supported notifies the source, while any other state
            // leaves it un-notified.
            if (isAgentAsDataCollector)
            {
                ExtensionConnectionState state = GetConnectionStateAccordingToAgentVersion(handshake.AgentVersion, (ExtensionTypes)channel.InformationSource.Settings.ExtensionType);
                channel.SetStatus(state, null, null);
                if (state == ExtensionConnectionState.Connected || state == ExtensionConnectionState.Agent_Data_Collector_Version_Partial_Supported)
                {
                    await source.OnSnapshotReceived();
                }
            }
            else
            {
                // Without a data collector the channel is always set to Connected and the source
                // is always notified.
                channel.SetStatus(ExtensionConnectionState.Connected, null, null);
                await source.OnSnapshotReceived();
            }

            // Uses the handler's own Channel member rather than the channel parameter.
            Channel.Connection.Tree.RegisterCurrentHypervisorState();
        }
    }
}
