/*
 * Handles a NetScaler snapshot. The information source is first marked as successfully connected
 * and the record weight is updated. The snapshot is then stored within one Connectivity
 * transaction, and after the commit the connection status is set. OnSnapshotReceived runs only
 * when that status is Connected. When an agent acts as the data collector, its version is checked
 * at the start, and the final status is taken from that version rather than being forced to
 * Connected.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.InformationSources;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Hypervisors;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public partial class NetScalerSourceEventHandler : BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        public virtual async Task HandleSnapshot(ZalriVioRecordData zalriVioRecordData, IBackwardCompatibilitySupport recordDBFacade, IBackwardCompatibilitySupport netScalerEngine, IBackwardCompatibilitySupport extensionBase, ExtensionConnectionBase connection, string schemaSnapshot, int? snapshotId, decimal weight, List<string> agentsForUpdatingWeight, Dictionary<Guid, ExtensionConnectionBase> extensionConnectionsForUpdatingWeight)
        {
            // For agent data collectors the version is checked against the extension type before
            // the transaction is opened.
            if (this.IsAgentAsDataCollector(zalriVioRecordData.AgentInfo))
            {
                this.ValidateAgentVersion(zalriVioRecordData.AgentVersion, (ExtensionTypes)base.InformationSource.Settings.ExtensionType);
            }
            DBTransaction transaction = this.m_RecordDB.CreateTransaction(DBTransactionType.Connectivity);
            // This is decided before the successful connection is recorded in the transaction, and
            // it controls how AddOrReplaceNetscalerSnapshot treats the snapshot.
            bool shouldSyncSnapshot = this.ShouldSyncSnapshot(base.InformationSource);
            base.InformationSource.OnSuccessfullConnection(transaction, zalriVioRecordData.Id);
            // The weight goes onto the extension connection, and the same value is passed with the
            // snapshot below.
            this.m_weightCalculator.UpdateRecordWeight(base.InformationSource.ExtensionConnection, weight);
            this.AddOrReplaceNetscalerSnapshot(base.InformationSource, weight, transaction, shouldSyncSnapshot);
            // The commit comes before any status change, so the status and the snapshot callback
            // follow data that has already been written.
            transaction.Commit();
            if (this.IsAgentAsDataCollector(zalriVioRecordData.AgentInfo))
            {
                // The state comes from the agent version. A state other than Connected is still
                // set on the source, but then OnSnapshotReceived is not called.
                ExtensionConnectionState connectionStateAccordingToAgentVersion = this.GetConnectionStateAccordingToAgentVersion(zalriVioRecordData.AgentVersion, (ExtensionTypes)base.InformationSource.Settings.ExtensionType);
                base.InformationSource.SetStatus(connectionStateAccordingToAgentVersion);
                if (connectionStateAccordingToAgentVersion == ExtensionConnectionState.Connected)
                {
                    await OnSnapshotReceived().ConfigureAwait(continueOnCapturedContext: false);
                }
            }
            else
            {
                // Sources that are not collected through an agent always count as Connected once a
                // snapshot arrives.
                base.InformationSource.SetStatus(ExtensionConnectionState.Connected);
                await OnSnapshotReceived().ConfigureAwait(continueOnCapturedContext: false);
            }
        }
    }
}
