/*
 * Gathers machine records from the records database, keeps the ones that belong to the configured
 * extension, and turns each into a MachineDetails with lowercased original and projected folder
 * paths. GetResult drives the flow. It reads broker, cloud connector and VDA records, traces every
 * machine, and filters by the extension object id. It then maps each record and drops any machine
 * whose original path falls under a configured exclusion. The result also flags when the extension
 * had machines but exclusions removed all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriVio.Common.Enums;
using libCalnoRixCommonLIB;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace FolderTreeSync
{
    /// <summary>
    /// Every GetResult call queries the database afresh, so the result reflects the records present
    /// at call time.
    /// </summary>
    internal class MachineSyncTask : IResultSource<MachineFilterResult>
    {
        private readonly IComponentLogger _logger;
        private readonly IRecordsDB _recordsDB;
        private readonly SyncContext _folderTreeSyncModuleConfig;

        public MachineSyncTask(SyncContext folderTreeSyncModuleConfig, IRecordsDB recordsDB)
        {
            // The extension name is supplied through a delegate, so it is read from the config
            // only when a log entry is written; this lets the lambda refer to
            // _folderTreeSyncModuleConfig even though that field is assigned two lines later.
            _logger = new CommandLogger(ExtensionInfo.Namespace, SyncOperations.GetEucMachineRecordsOperation, new Func<KeyValuePair<string, string>>[] {() => new KeyValuePair<string, string>(ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _folderTreeSyncModuleConfig.ExtensionConfig.ExtensionName)});
            _recordsDB = recordsDB;
            _folderTreeSyncModuleConfig = folderTreeSyncModuleConfig;
        }

        /// <summary>
        /// True when at least one folder mapping is configured; only then is the parent volatile
        /// folder path computed for each machine.
        /// </summary>
        private bool ProjectedFolderEnabled => _folderTreeSyncModuleConfig.ExtensionConfig.FolderMappings.Any();

        public MachineFilterResult GetResult()
        {
            // The provider is built once from the organisation name, and its BuildPath turns each
            // record into the projected path.
            var tenantName = new SyncInstancePathProvider(_folderTreeSyncModuleConfig.OrgName);
            var xdBrokerSyncInstanceRecords = GetXDBrokerMachines();
            var syncInstanceRecords = GetVDAsUnderExtension();
            // Concat is lazy, but both inputs are already materialised lists, so the three
            // enumerations that follow do not query the database again.
            var allMachines = xdBrokerSyncInstanceRecords.Concat(syncInstanceRecords);
            var totalRecordCount = allMachines.Count();
            _logger.LogDebug($"Pulled {totalRecordCount} machine records from EUC environments");
            // Runs before the extension filter, so machines from every extension are traced.
            LogAdministratorPermissions(allMachines);
            // string.Equals here is ordinal and case-sensitive; two null ids also count as equal.
            var syncInstanceRecordsWithinExtension = allMachines.Where(record => string.Equals(record.ParentConnectionId, _folderTreeSyncModuleConfig.ExtensionConfig.ExtensionObjectId)).ToList();
            // Captured before exclusions so AllMachinesExcluded can compare the count before and
            // after filtering.
            var syncInstanceRecordsWithinExtensionCount = syncInstanceRecordsWithinExtension.Count;
            var machineDetailsRecords = syncInstanceRecordsWithinExtension.Select(record =>
            {
                // Broker and VDA records fill ParentFolderPath, while cloud connector records fill
                // only xdBrokerFolderPath, so the fallback picks whichever is set.
                var rawFolderPath = record.ParentFolderPath ?? record.xdBrokerFolderPath;
                var machineNameContainingFolderPath = tenantName.BuildPath(record);
                return new MachineDetails()
                {
                    XDParentFolderType = record.ParentFolderType,
                    sName = record.sName,
                    GuestHostName = record.GuestHostName,
                    ParentConnectionType = record.ParentConnectionType,
                    ParentConnectionName = record.ParentConnectionName,
                    FolderPathMapping = new FolderPathMapping()
                    {
                        OriginalFolderPath = rawFolderPath.ToLower(), 
                        ProjectedFolderPath = machineNameContainingFolderPath.ToLower(),
                        ParentVolatileFolderPath = ProjectedFolderEnabled ? GetVolatileFolderPath(record.Parent, string.Empty) : string.Empty,
                    }
                };
            });
            // ToList forces the lazy Select to run once, giving the exclusion step a concrete
            // collection to count and filter.
            machineDetailsRecords = GetMachinesExcludingUnwantedPaths(machineDetailsRecords.ToList());
                
            return new MachineFilterResult()
            {
                MachineDetailsRecords = machineDetailsRecords,
                AllMachinesExcluded = syncInstanceRecordsWithinExtensionCount > 0 && !machineDetailsRecords.Any(),
            };
        }

        private void LogAdministratorPermissions(IEnumerable<SyncInstanceRecord> synchInstanceRecords)
        {
            var userPermissions = synchInstanceRecords.Select(record =>
            {
                var machineName = record.sName;
                var rawPath = record.ParentFolderPath ?? record.xdBrokerFolderPath;
                var parentConnectionName = record.ParentConnectionName;
                return $"Machine name: {machineName}, Machine path: '{rawPath}', Parent extension name: {parentConnectionName}";
            });

            userPermissions.ForEach(_logger.LogTrace);
        }

        /// <summary>
        /// OfType silently drops any returned entry that is not a paXDVDARecord; connection type,
        /// name and id come from the record's Connection.
        /// </summary>
        private List<SyncInstanceRecord> GetVDAsUnderExtension()
        {
            var paXDVDARecords = _recordsDB.Query(new ResourceDescriptor()
                {
                    ResourceName = "XD_VDA",
                    QueryType = RecordsDBQueryType.Records,
                })
                .OfType<paXDVDARecord>();
            return paXDVDARecords.Select(vdaRecord => new SyncInstanceRecord()
                {
                    Parent = vdaRecord.Parent,
                    ParentFolderType = vdaRecord.Parent.FolderType,
                    ParentFolderPath = vdaRecord.sFolderPath,
                    sName = vdaRecord.GetProperty("sName") as string,
                    GuestHostName = vdaRecord.GuestHostName,
                    ParentConnectionType = vdaRecord.Connection.XDConfiguration.eXDFolderTypes,
                    ParentConnectionName = vdaRecord.Connection.FolderKey,
                    ParentConnectionId = vdaRecord.Connection.ID,
                })
                .ToList();
        }

        /// <summary>
        /// Broker machines and cloud connectors come from two separate queries, and the broker
        /// entries come first in the combined list.
        /// </summary>
        private List<SyncInstanceRecord> GetXDBrokerMachines()
        {
            var xdBrokerRecords = _recordsDB.Query(
                    new ResourceDescriptor()
                    {
                        ResourceName = "XD_Brokers",
                        QueryType = RecordsDBQueryType.Records,
                    })
                .OfType<paXDBrokerRecord>();
            
            var cloudConnectorRecords = _recordsDB.Query(
                    new ResourceDescriptor()
                    {
                        ResourceName = "CloudConnector",
                        QueryType = RecordsDBQueryType.Records,
                    })
                .OfType<CloudConnectorRecord>();

            var xdBrokerSyncInstancePreRecords = xdBrokerRecords.Select(brokerRecord => new SyncInstanceRecord()
                {
                    Parent = brokerRecord.Parent,
                    ParentFolderType = brokerRecord.Parent.FolderType,
                    ParentFolderPath = brokerRecord.sFolderPath,
                    sName = brokerRecord.GetProperty("sName") as string,
                    GuestHostName = brokerRecord.GuestHostName,
                    ParentConnectionType = brokerRecord.Connection.XDConfiguration.eXDFolderTypes,
                    ParentConnectionName = brokerRecord.Connection.FolderKey,
                    ParentConnectionId = brokerRecord.Connection.ID,
                })
                .ToList();

            // Unlike the broker mapping, the folder path goes into xdBrokerFolderPath rather than
            // ParentFolderPath.
            var cloudConnectorSyncInstanceRecords = cloudConnectorRecords.Select(cloudConnectorRecord => new SyncInstanceRecord()
                {
                    Parent = cloudConnectorRecord.Parent,
                    ParentFolderType = cloudConnectorRecord.Parent.FolderType,
                    xdBrokerFolderPath = cloudConnectorRecord.sFolderPath,
                    sName = cloudConnectorRecord.GetProperty("sName") as string,
                    GuestHostName = cloudConnectorRecord.GuestHostName,
                    ParentConnectionType = cloudConnectorRecord.Connection.XDConfiguration.eXDFolderTypes,
                    ParentConnectionName = cloudConnectorRecord.Connection.FolderKey,
                    ParentConnectionId = cloudConnectorRecord.Connection.ID,
                })
                .ToList();

            return xdBrokerSyncInstancePreRecords.Concat(cloudConnectorSyncInstanceRecords).ToList();
        }

        /// <summary>
        /// A machine is dropped if its lowercased original path belongs to any exclusion according
        /// to Utils.RecordBelongsToPath; the exclusion strings are passed as configured. With no
        /// exclusions, the input list is returned unchanged.
        /// </summary>
        private IEnumerable<MachineDetails> GetMachinesExcludingUnwantedPaths(IReadOnlyCollection<MachineDetails> machineDetailsRecords)
        {
            var unwantedPaths = _folderTreeSyncModuleConfig.ExtensionConfig.Exclusions;
            _logger.LogTrace($"Applying exclusions (on {machineDetailsRecords.Count} machines)...");
            if (unwantedPaths.Any())
            {
                machineDetailsRecords = machineDetailsRecords.Where(machine => !unwantedPaths.Any(excludedPath => Utils.RecordBelongsToPath(machine.FolderPathMapping.OriginalFolderPath, excludedPath))).ToList();
            }

            _logger.LogTrace($"Exclusions have been applied successfully ({machineDetailsRecords.Count} machines remain)!");
            return machineDetailsRecords;
        }

        /// <summary>
        /// Walks up the parent chain while each ancestor is a volatile folder, catalog or desktop
        /// group, then builds the path from the topmost such ancestor down. For example, delivery
        /// group "Sales" under catalog "Win10" under a plain folder yields Path.Combine("Win10",
        /// "Sales").
        /// </summary>
        private string GetVolatileFolderPath(paFolderRecord parent, string deepestNestedVolatileFolderName)
        {
            // A null parent matches none of the three checks, so the recursion also stops at the
            // root.
            if (parent is IVolatileFolder ||
                IsXDBrokerCatalog(parent) ||
                IsXDBrokerDesktopGroup(parent))
            {
                // The recursive call comes first, so ancestor names end up before this folder's
                // own name.
                return Path.Combine(GetVolatileFolderPath(parent.Parent, deepestNestedVolatileFolderName), parent.ObjectName);
            }

            // Returning an empty string makes Path.Combine("", name) yield just the name at the
            // outermost matching level.
            return string.Empty;
        }

        /// <summary>
        /// Standard and Manual container types count as catalogs; anything that is not a
        /// paXDContainer yields null, and the comparison is false.
        /// </summary>
        private bool IsXDBrokerCatalog(paFolderRecord parent) => (parent as paXDContainer)?.FolderType == XDFolderTypes.Standard ||
                                                                 (parent as paXDContainer)?.FolderType == XDFolderTypes.Manual;

        /// <summary>
        /// Delivery group, UPM virtualization environment and manual delivery group container types
        /// count as desktop groups.
        /// </summary>
        private bool IsXDBrokerDesktopGroup(paFolderRecord parent) => (parent as paXDContainer)?.FolderType == XDFolderTypes.DeliveryGroups ||
                                                                      (parent as paXDContainer)?.FolderType == XDFolderTypes.UpmVirtualizationEnvironment ||
                                                                      (parent as paXDContainer)?.FolderType == XDFolderTypes.ManualDeliveryGroups;
    }
}
