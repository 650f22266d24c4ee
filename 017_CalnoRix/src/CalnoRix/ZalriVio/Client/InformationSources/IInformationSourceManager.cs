/*
 * Contract for a disposable repetitive job that connects, disconnects, reconnects and syncs
 * repository records, exposes an engine, holds auto-connect settings, checks penalty state and
 * applies bulk extension setting changes.
 */
using ZalriVio.ConfigurationModels.Exceptions;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using global::ZalriVio.Common.Enums;
using global::ZalriVio.ConfigurationModels.Models.ControlPoints;
using global::ZalriVio.ConfigurationModels.Models.Extensions;
using global::ZalriVio.WCFConnector;
using global::ZalriVio.WCFConnector.Engines;
using ActionArgs = global::ZalriVio.ClusterMonitor.ActionArgs;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public interface IInformationSourceManager : IRepetitiveJob, IDisposable
    {
        bool HasMonitorRole { get; set; }
        IInformationSourceEngine Engine { get; }

        void Connect(paRepositoryRecord record);
        void Disconnect(paRepositoryRecord record);
        /// <summary>
        /// SyncFolder returns a Task and takes an IFolderSyncApprover along with the record.
        /// </summary>
        Task SyncFolder(paRepositoryRecord record, IFolderSyncApprover approver);

        /// <summary>
        /// Returns a List, unlike the engine's GetConnectedComputers, which returns an
        /// IReadOnlyCollection.
        /// </summary>
        List<paMachineRecord> GetConnectedComputers();
        List<paMachineRecord> GetAllComputers();
        /// <summary>
        /// Both parameters are optional: crossedLicense defaults to null and shouldSetPenalty to
        /// false.
        /// </summary>
        void DisconnectAll(CrossedLicense crossedLicense = null, bool shouldSetPenalty = false);
        TimeSpan AutoConnectInterval { get; set; }

        bool EnableAutoConnect { get; set; }

        /// <summary>
        /// Extension connection changes and GPU settings changes both arrive as sequences of
        /// ExtensionConnectionSettingsChangedEventArgs.
        /// </summary>
        void ApplyExtensionConnectionChanges(IEnumerable<ExtensionConnectionSettingsChangedEventArgs> list);
        void ReConnect(paRepositoryRecord record);

        bool IsInPenalty();

        void ConnectToRecords(List<paRepositoryRecord> records);

        void RemoveLDC(Guid ldcGuid);

        void ApplyGPUExtensionSettings(IEnumerable<ExtensionConnectionSettingsChangedEventArgs> list);
    }
}
