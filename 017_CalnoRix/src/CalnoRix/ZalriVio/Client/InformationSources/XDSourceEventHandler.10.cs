/*
 * Handles a snapshot that arrives from an XD information source. When the agent collects data, the
 * agent version is validated first. The successful connection is then recorded and the snapshot is
 * applied inside one connectivity transaction. After that the connection status is set and, if the
 * source is connected, the source processes the snapshot. Any exception is logged, reported and
 * rethrown.
 */
namespace CalnoRix.ZalriVio.Client.InformationSources
{
    using AgentDataFlow.DataFlow.Session;
    using global::ZalriVio.Core;
    using LogFileManager.Interfaces;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using CalnoRix.ZalriVio.Client.AgentsManagement;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.ZalriVio.Client.ScriptEngine;
    using CalnoRix.ZalriVio.Communication;
    using CalnoRix.ZalriVio.Stats;
    using CalnoRix.ZalriVio.Store;
    using CalnoRix.ZalriVioEvents;
    using CalnoRix.Core.ExtensibilityConfiguration.InformationSource;
    using CalnoRix.Core.ExtensibilityConfiguration.Models;
    using CalnoRix.Core.ExtensibilityConfiguration.OutputActions;
    using CalnoRix.Core.ExtensibilityConfiguration.Source;
    using CalnoRix.Core.ExtensibilityConfiguration.SourceQuery;
    using CalnoRix.Core.ExtensibilityConfiguration.TargetQuery;
    using System;
    using System.Threading.Tasks;

    public partial class XDSourceEventHandler : AgentsManagement.InformationSources.BackwardCompatibilitySupport, IExtensionSourceEventHandler
    {
        public async Task OnSnapshotReceived(SourceSnapshotData result, bool isCached)
        {
            try
            {
                // The check runs before the transaction is created, so any exception it raises
                // reaches the catch with no transaction open.
                if (IsAgentAsDataCollector(AgentInfo))
                {
                    ValidateAgentVersion(AgentVersion, (global::ZalriVio.Common.Enums.ExtensionTypes)InformationSource.InformationSource.Settings.ExtensionType);
                }

                DBTransaction trans = PP.CreateTransaction(InformationSource.ExtensionConnection.oGuid, DBTransactionType.Connectivity);
                var shouldSyncSnapshot = this.ShouldSyncSnapshot(this.InformationSource);

                InformationSource.OnSuccessfullConnection(trans, AgentInfo.Id);
                VP.UpdateRecordWeight(InformationSource.ExtensionConnection, result);
                PB(InformationSource, result, trans, shouldSyncSnapshot);
                // Commit is reached only if the three steps above succeed; an exception skips it
                // and goes to the catch.
                trans.Commit();

                if (IsAgentAsDataCollector(AgentInfo))
                {
                    // For data-collecting agents the status depends on the agent version, and the
                    // source is told of the snapshot only when that status is Connected.
                    ExtensionConnectionState connectionState = GetConnectionStateAccordingToAgentVersion(AgentVersion, (global::ZalriVio.Common.Enums.ExtensionTypes)InformationSource.InformationSource.Settings.ExtensionType);

                    InformationSource.SetStatus(connectionState);

                    if (connectionState == ExtensionConnectionState.Connected)
                    {
                        await InformationSource.OnSnapshotReceived();
                    }
                }
                else
                {
                    // Agents that do not collect data are always marked Connected before the
                    // source processes the snapshot.
                    InformationSource.SetStatus(ExtensionConnectionState.Connected);
                    await InformationSource.OnSnapshotReceived();
                }
            }
            catch (Exception ex)
            {
                log.Error($"An error occured - {nameof(OnSnapshotError)} got an Exception: {ex}");
                // GetController may return null, and the null-conditional call then skips the
                // report.
                CalnoRix.ZalriVio.Stats.StatsController.GetController()?.ReportEvent($"{nameof(OnSnapshotError)}", nameof(XDSourceEventHandler), exception: ex);
                // Rethrowing keeps the original stack trace, so the caller still sees the failure
                // after it has been logged and reported.
                throw;
            }
        }
    }
}
