/*
 * Copies XenDesktop VDA and site fields from one record into another, reads typed fields from
 * records, finds the repository folder a machine belongs under, and passes branch mapping settings
 * to a single name provider. Both public enrichment methods work out a user session count and then
 * call EnrichRecord, which moves each field through TransferProperty, a copy that only fills empty
 * target keys. EnrichRecord also sets the EnrichedFromVDA flag that RecordAccessor.EnrichedFromVda
 * reads. BranchMappingService keeps one static provider, so both of its methods use the same
 * instance.
 */
using System;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal static class XenDesktopRecordEnricher
    {
        /// <summary>
        /// Takes the xduserSessions counter by itself as the session count; if that counter is
        /// missing or is not PerfData, the count is 0.
        /// </summary>
        public static void EnrichFromXenDesktopRecord(global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData record, global::CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDVDARecord xdVdaRecord)
        {
            var xDVDerecord = xdVdaRecord.GetRecordData();

            float userSessionCount = GetCounterValue(xDVDerecord, "xduserSessions");
            EnrichRecord(record, xDVDerecord, userSessionCount);
        }

        /// <summary>
        /// Adds the active and disconnected counters, so 3 active and 2 disconnected give 5; a
        /// missing counter adds 0.
        /// </summary>
        public static void EnrichSessionCounts(global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData record, global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData xdRecord)
        {
            float userSessionCount = GetCounterValue(xdRecord, "oActiveSessions") +
                                     GetCounterValue(xdRecord, "oDisconnectedSessions");
            EnrichRecord(record, xdRecord, userSessionCount);
        }

        private static void EnrichRecord(global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData record, global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData xdRecord, float userSessionCount)
        {
            var maintenanceMode = CalnoRix.ZalriVio.XenDesktop.MaintenanceModeEnum.Unknown;
            // The stored value must be a string or null for the cast to work; null or text that
            // does not parse leaves Unknown.
            if (Enum.TryParse((string)xdRecord.GetPropertyValueOrDefault("xdMaintenceMode"), out CalnoRix.ZalriVio.XenDesktop.MaintenanceModeEnum m))
            {
                maintenanceMode = m;
            }

            CopySiteInfo(record, xdRecord);

            // Each transfer writes only when the target key is null or whitespace, so values
            // already on the record are kept.
            TransferProperty(xdRecord, "XDeskCatalogName", record, "MachineCatalogName");
            TransferProperty(xdRecord, "DeliveryGroupId", record, "DeliveryGroupId");
            TransferProperty(xdRecord, "XDeskGroup", record, "DeliveryGroupName");
            TransferProperty(xdRecord, "HostName", record, "HypervisorName");
            TransferProperty(xdRecord, "XDeskVDAversion", record, "VDAAgentVersion");
            TransferProperty(xdRecord, "sIPAddresses", record, "VDAIP");
            TransferProperty(xdRecord, "xdVDAFolderPath", record, "VolatileFolderPath");
            TransferProperty(xdRecord, "ObjectGuid", record, "VDAHostId");

            // Only On counts as maintenance; Off, Unknown and text that did not parse all store
            // false.
            record.AddOrUpdateProperty("VDAInMaintenanceMode", maintenanceMode == CalnoRix.ZalriVio.XenDesktop.MaintenanceModeEnum.On);
            record.AddOrUpdateProperty("UserSessionCount", new global::CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest(userSessionCount, string.Empty));
            // The flag is stored as a bool, which is exactly what RecordAccessor.EnrichedFromVda
            // checks for.
            record.AddOrUpdateProperty("EnrichedFromVDA", true);
        }

        /// <summary>
        /// Copies only the site guid and name, with the same fill-if-empty rule and without the
        /// other VDA fields or the flag.
        /// </summary>
        public static void ApplySiteInfo(global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData record, global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData xdRecord)
        {
            CopySiteInfo(record, xdRecord);
        }

        static void CopySiteInfo(global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData record, global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData xdRecord)
        {
            TransferProperty(xdRecord, "XDSiteGuid", record, "XDSiteGuid");
            TransferProperty(xdRecord, "xdSiteName", record, "xdSiteName");
        }

        /// <summary>
        /// A null source does nothing. With a target of "  " and a source of "Pool1", the target
        /// becomes "Pool1"; a target of "Pool2", or any non-null value that is not a string, is
        /// kept.
        /// </summary>
        static void TransferProperty(global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData sourceRecord, string sourceKey, global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData destRecord, string destKey)
        {
            var sourceValue = sourceRecord.GetPropertyValueOrDefault(sourceKey);

            if (sourceValue == null)
            {
                return;
            }

            var destValue = destRecord.GetPropertyValueOrDefault(destKey);
            if (destValue == null || (destValue is string str && string.IsNullOrWhiteSpace(str)))
            {
                destRecord.AddOrUpdateProperty(destKey, sourceValue);
            }
        }

        static float GetCounterValue(global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData recordData, string propertyName)
        {
            // A missing property or a value of another type reads as 0.
            return !(recordData.GetPropertyValueOrDefault(propertyName) is CalnoRix.ZalriVio.Performance.PerfData perfData) ? 0 : perfData.fCurrentValue;
        }
    }
}

namespace FolderTreeSync
{
    /// <summary>
    /// Gives a typed read view over a record that cannot be null.
    /// </summary>
    internal class RecordAccessor
    {
        readonly global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData recordData;

        public RecordAccessor(global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData recordData)
        {
            this.recordData = recordData ?? throw new ArgumentNullException(nameof(recordData));
        }

        public global::CalnoRix.ZalriVio.Schema.ZalriVioRecordData RecordData => recordData;

        public string RecordIdentifier => RecordData.RecordId;

        /// <summary>
        /// These getters index Properties directly and unbox, so they rely on the key being present
        /// and holding exactly the cast type.
        /// </summary>
        public int EventId => (int) RecordData.Properties["EventID"].Value;

        public global::CalnoRix.ZalriVio.Schema.ZalriVioSchema.MachineType MachineKind => (global::CalnoRix.ZalriVio.Schema.ZalriVioSchema.MachineType) RecordData.Properties["MachineType"].Value;

        /// <summary>
        /// The nullable cast lets a stored null come back as null.
        /// </summary>
        public DateTime? EventRecordingTimeUtc => (DateTime?) RecordData.Properties["EventRecordingTimeUTC"].Value;

        public string VdaName => (string) RecordData.Properties["VDAName"].Value;

        public string VdaHostId => (string) RecordData.Properties["VDAHostId"].Value;

        /// <summary>
        /// The default of false together with the pattern match means a missing or non-bool value
        /// reads as false.
        /// </summary>
        public bool EnrichedFromVda => RecordData.GetPropertyValueOrDefault("EnrichedFromVDA", false) is bool value && value;
    }
}

namespace FolderTreeSync
{
    internal static class ComputerFolderLocator
    {
        /// <summary>
        /// The outputs start as no Guid and the root folder, and each early return keeps whatever
        /// has been set up to that point.
        /// </summary>
        public static void ResolveVdaParentFolder(IComputersComponent computersComponent, global::CalnoRix.ZalriVio.Client.Records.IRepositoryTree repositoryTree, ILog log, string machineName, out Guid? computerGuid, out global::CalnoRix.ZalriVio.Client.Records.paFolderRecord parentFolder)
        {
            computerGuid = default;
            parentFolder = repositoryTree.GetRootFolder();
            if (string.IsNullOrWhiteSpace(machineName))
                return;
            var cuComputerTreeItem = computersComponent.TryGetComputerByName(machineName);
            if (cuComputerTreeItem == null)
            {
                log.Warn("event_name=ComputerForCitrixVdaIsMissing machine_name=" + machineName);
                return;
            }
            // The Guid is set before the parent lookup, so when the parent is missing or is not a
            // folder, the caller still gets the Guid along with the root folder.
            computerGuid = new Guid(cuComputerTreeItem.ObjectGuid);
            if (!(repositoryTree.FindRecordByGuid(cuComputerTreeItem.ParentGuid) is global::CalnoRix.ZalriVio.Client.Records.paFolderRecord paFolderRecord))
            {
                log.Warn("event_name=ParentRecordForCitrixVdaIsMissing machine_name=" + machineName);
                return;
            }
            parentFolder = paFolderRecord;
        }
    }
}

namespace FolderTreeSync
{
    internal static class BranchMappingService
    {
        /// <summary>
        /// Created once when the type initializes and shared by both methods.
        /// </summary>
        private static readonly global::CalnoRix.ZalriVio.BranchMapping.BranchNameProvider branchNameProvider = new global::CalnoRix.ZalriVio.BranchMapping.BranchNameProvider();

        public static void ApplyBranchMapping(ZalriVio.ConfigurationModels.Models.BranchMapping.BranchMappingModel branchMapping)
        {
            var provider = branchNameProvider;
            // Select is lazy, so the items are built when the sequence is enumerated, and each one
            // is built again on every enumeration.
            var records = branchMapping.BranchNameItems
                .Select(x => new global::CalnoRix.ZalriVio.BranchMapping.BranchItemData { BranchName = x.BranchName, IpAddresses = x.IpAddresses, Index = x.Index });

            provider.SetBranchSettings(records, branchMapping.DefaultValue);
        }

        public static string ResolveBranchName(string instanceName)
        {
            var provider = branchNameProvider;
            return provider.GetBranchName(instanceName);
        }
    }
}

namespace FolderTreeSync
{
    internal static class ResultCodes
    {
        /// <summary>
        /// Each getter returns a fixed number on every read.
        /// </summary>
        public static int StatusCode10 => 10;
        public static int StatusCode11 => 11;
        public static int StatusCode12 => 12;
    }
}

namespace FolderTreeSync
{
    internal class MiscConstants
    {
        public MiscConstants() { }
        /// <summary>
        /// Static, so it can be read without creating an instance.
        /// </summary>
        public static int StatusCode1012 => 1012;
    }
}
