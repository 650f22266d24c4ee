/*
 * Registers the console's schema customizations. ConsoleSchemaFactory extends
 * ZalriVioSchemaFactory, and its InitCustomizations override first lets the base run, then makes a
 * long, flat series of registration calls keyed by a table name and a field name. There are three
 * kinds of call, mostly grouped in this order: ReplaceAllTypes and ReplaceFieldType give a column
 * its type and adapter, AddEditorInfo attaches a filter editor description, and the
 * propertyGetters indexer and AddPropertyGetter attach getter builders. Every key is a literal
 * string, so the compiler checks none of them against a real table or field. IsReverseCounter is a
 * separate static test on a column type.
 */
using System;
using FolderTreeSync;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.FilterEditorInfos;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.SchemaFields.VirtualProperties;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// A column of a reverse severity counter (ReverseSeverityPerfCounter or a type derived from
        /// it), whose lower values are the worse ones.
        /// </summary>
        public static bool IsReverseCounter(Type columnType)
        {
            // IsAssignableFrom is true when columnType is ReverseSeverityPerfCounter itself or any
            // class derived from it at any depth, and false for null or an unrelated type, so a
            // null argument returns false instead of throwing. For example, the VMs, Hosts and
            // Computers CPUSpeed columns registered below with typeof(ReverseSeverityPerfCounter)
            // give true, and a column registered as typeof(TimeSpan) gives false. Whether a type
            // such as ReversedLabeledPerfCounter or MemoryReverseSeverityPerfCounter counts
            // depends only on its inheritance, not on the word Reverse in its name.
            return typeof(ReverseSeverityPerfCounter).IsAssignableFrom(columnType);
        }

        /// <summary>
        /// The method has no branches and no return value. It is an ordered list of registrations,
        /// each naming a table and a field by string. Adding a customization means adding one call.
        /// The only local state is the four getter builders created near the end, which are reused
        /// across several keys.
        /// </summary>
        protected override void InitCustomizations()
        {
            // The base customizations are registered first, so every call below runs after them.
            // Any registration here for a key the base also uses is made later than the base one.
            // Moving this call to the end of the method would reverse that order.
            base.InitCustomizations();

            // This is the only replacement in the method that names no table and no field. Its
            // arguments are a source type (PerfData), a target type (PerfCounter) and the
            // performance adapter, so it works by type rather than by column. It runs before the
            // per-field calls, which then set individual columns explicitly, including some that
            // are typed plain PerfCounter.
            ReplaceAllTypes(typeof(PerfData), typeof(PerfCounter), NewPerformanceSchemaAdapter);

            // Each ReplaceFieldType call has the same shape: the table name, the field name, the
            // column type, and the adapter. The VMs snapshot flag gets the labeled counter type
            // with the labeled adapter. Its key/value filter editor, attached further down with
            // ExistsNotExistsDictionary, repeats the same two strings, so renaming one without the
            // other would separate them.
            ReplaceFieldType("VMs", "VirtualMachineSnapshotExists", typeof(LabeledPerfCounter),
                             NewLabeledPerformanceSchemaAdapter);

            // ElapsedTime columns get a new ElapsedTimeFieldAdapter built with new in each call.
            // The New... arguments used elsewhere are passed as they stand. This means the VMs,
            // Computers and XD_VDA elapsed-time columns are each given their own adapter object
            // rather than one shared instance.
            ReplaceFieldType("VMs", "UpTime", typeof(ElapsedTime),
                                                new ElapsedTimeFieldAdapter());

            ReplaceFieldType("VMs", "VMDaysSuspended", typeof(LabeledPerfCounter),
                             NewLabeledPerformanceSchemaAdapter);

            // CPUSocketsVM keeps the plain int type but is paired with
            // NewNaNConverterFieldAdapter. It is the only column in this method given that
            // adapter.
            ReplaceFieldType("VMs", "CPUSocketsVM", typeof(int),
                             NewNaNConverterFieldAdapter);

            // CPUSpeed is registered as ReverseSeverityPerfCounter on VMs here, and again on Hosts
            // and Computers. Each table needs its own call because the key includes the table
            // name. With this type, IsReverseCounter returns true for the column.
            ReplaceFieldType("VMs", "CPUSpeed", typeof(ReverseSeverityPerfCounter),
                             NewPerformanceSchemaAdapter);

            // UptimeInDays is typed DaysCounter with the performance adapter here and again for
            // Computers further down. The type is repeated per table rather than set once.
            ReplaceFieldType("VMs", "UptimeInDays", typeof(DaysCounter),
                              NewPerformanceSchemaAdapter);

            // TimeSpanFieldAdapter is passed as it stands, with neither new nor a New prefix, and
            // the same member is used again for the Computers UptimeTimespan column. VMs therefore
            // carries three uptime columns with three pairings: ElapsedTime with its own adapter,
            // DaysCounter with the performance adapter, and TimeSpan with this one.
            ReplaceFieldType("VMs", "UptimeTimespan", typeof(TimeSpan),
                  TimeSpanFieldAdapter);

            // IsAgentInstalled on MonitorMetrics is the only bool column in this method. It keeps
            // bool and is given a BooleanFieldAdapter built with the single argument false.
            ReplaceFieldType("MonitorMetrics", "IsAgentInstalled", typeof(bool),
                             new BooleanFieldAdapter(false));

            // The declared type stays string while the adapter is DateTimeFieldAdapter, which
            // shows that type and adapter are chosen independently in each call. The vDisks Disk
            // Capacity column works the same way: a string column given NewLongFieldAdapter.
            ReplaceFieldType("Hosts", "BIOSReleaseDate", typeof(string),
                  new DateTimeFieldAdapter());

            // The Hosts status columns that follow are labeled counters. Hyperthreading,
            // MaintenanceMode, SSHenabled and NTPStatus also receive key/value filter editors
            // later in this method, keyed by the same table and field strings.
            ReplaceFieldType("Hosts", "Hyperthreading", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // NTPStatus uses ReversedLabeledPerfCounter instead of LabeledPerfCounter but keeps
            // the same labeled adapter, so the adapter argument does not change with the reversed
            // type. Its filter editor later draws on RunningNotRunningDictionary.
            ReplaceFieldType("Hosts", "NTPStatus", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Hosts", "MaintenanceMode", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Hosts", "ConnectionState", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Hosts", "SSHenabled", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Hosts", "CPUSpeed", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // The two HFolders status columns differ only in type: HAStatus is
            // ReversedLabeledPerfCounter and DRSStatus is LabeledPerfCounter. Both get the labeled
            // adapter here and an EnableDisableDictionary filter editor further down.
            ReplaceFieldType("HFolders", "HAStatus", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("HFolders", "DRSStatus", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "UpTime", typeof(ElapsedTime),
                                new ElapsedTimeFieldAdapter());

            ReplaceFieldType("Computers", "UptimeInDays", typeof(DaysCounter),
                 NewPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "UptimeTimespan", typeof(TimeSpan),
                  TimeSpanFieldAdapter);

            // DriveSpacePerfCounter is paired with the labeled adapter for these Computers drive
            // columns and for PVSFreeSpaceWriteCacheDrive. The Hosts MinFreeSpaceDS and
            // MaxFreeSpaceDS columns pair it with NewPerformanceSchemaAdapter instead, so the
            // adapter is a separate choice in each call and is not derived from the type.
            ReplaceFieldType("Computers", "SystemDriveFreeSpace", typeof(DriveSpacePerfCounter), NewLabeledPerformanceSchemaAdapter);

            // DNSRegisteredIPs is typed as a DNSAddressesPerfCounter here, while the filter editor
            // registered for the same key further down is a FilterEditorStringInfo. The column
            // type and the filter editor are set independently.
            ReplaceFieldType("Computers", "DNSRegisteredIPs", typeof(DNSAddressesPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "MaxSpaceDrive", typeof(DriveSpacePerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "MinSpaceDrive", typeof(DriveSpacePerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "TopCitrixlicenseutilization", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // The two disk timing columns use TimeSpanPerfCounter with the performance adapter.
            // Folders ComputerDiskIOAvgLatency gets the same pair later.
            ReplaceFieldType("Computers", "AvgDiskReadPerSec", typeof(TimeSpanPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "AvgDiskWritePerSec", typeof(TimeSpanPerfCounter), NewPerformanceSchemaAdapter);

            // DBConnected, GPUAvailableMemory and CPUSpeed on Computers are declared
            // ReverseSeverityPerfCounter. IsReverseCounter therefore returns true for all three
            // column types.
            ReplaceFieldType("Computers", "DBConnected", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "GPUAvailableMemory", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "CPUSpeed", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // CtxConnectorServiceStatus is given plain PerfCounter explicitly, even though the
            // earlier type-wide replacement targets PerfCounter too. This makes its type and
            // adapter stand as a per-field registration of their own.
            ReplaceFieldType("Computers", "CtxConnectorServiceStatus", typeof(PerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "XDeskDesktopServiceState", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // XD_Brokers mixes three counter types. The license-health and certificate-valid flags
            // use ReversedLabeledPerfCounter and later get TrueFalseDictionary editors. The two Hz
            // status columns use LabeledPerfCounter. The two xd availability and health numbers
            // use ReverseSeverityPerfCounter with the performance adapter.
            ReplaceFieldType("XD_Brokers", "hzConnectionServerLicenseHealth", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Brokers", "HzServerHealthStatus", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Brokers", "HzSubscriptionLicenseHealth", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Brokers", "hzConnectionServerCertificateValid", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // Both xd numbers here use the reverse severity type. IsReverseCounter is true for
            // them, so per its summary a lower value is the worse one.
            ReplaceFieldType("XD_Brokers", "xdHypervisorConnectionsAvailable", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Brokers", "xdBrokerHealth", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "xdHealthyBrokers", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "xdDeliveryGroupsAvailable", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // Every CVADDataCollection metric on XD_Site from here on is given the same pair:
            // LabeledPerfCounter with the labeled adapter. Most names are an area followed by a
            // suffix such as Requests, Time, FullRequests, FullTime, IncrementalRequests,
            // IncrementalTime or ThrottlingErrors. Each one is spelled out as its own call, so a
            // new metric needs its own line and an exact name.
            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationInstancesRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationInstancesTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationsRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationsTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionCatalogsRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionCatalogsTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionCloudConnectorsRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionCloudConnectorsTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionDeliveryGroupsRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionDeliveryGroupsTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionMachinesRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionMachinesTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionResourceLocationsRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionResourceLocationsTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionSessionsRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionSessionsTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionFailureLogsRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionFailureLogsTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionsRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionsTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // State, TotalTime, RetryCount and RetryCountLastHour break the area-plus-suffix
            // naming but keep the same LabeledPerfCounter and labeled adapter pair as the rest of
            // the block.
            ReplaceFieldType("XD_Site", "CVADDataCollectionState", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionTotalTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionRetryCount", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionRetryCountLastHour", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionMachinesThrottlingErrors", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionSessionsThrottlingErrors", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationsThrottlingErrors", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationInstancesThrottlingErrors", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // The reload-time pair keeps the same type and adapter as the rest of the collection
            // block. Only the field string distinguishes these registrations.
            ReplaceFieldType("XD_Site", "CVADDataCollectionFullReloadTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionIncrementalReloadTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationsFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationsIncrementalRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationsFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationsIncrementalTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationInstancesFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationInstancesIncrementalRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationInstancesFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionApplicationInstancesIncrementalTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionCatalogsFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionCatalogsFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionCloudConnectorsFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionCloudConnectorsFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionDeliveryGroupsFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionDeliveryGroupsFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionMachinesFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionMachinesIncrementalRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionMachinesFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionMachinesIncrementalTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionResourceLocationsFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionResourceLocationsFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionSessionsFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionSessionsIncrementalRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionSessionsFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionSessionsIncrementalTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionFailureLogsFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionFailureLogsIncrementalRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionFailureLogsFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionFailureLogsIncrementalTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionsFullRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionsIncrementalRequests", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionsFullTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "CVADDataCollectionConnectionsIncrementalTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // HzDCIsLastCycleFromCache is a labeled counter on XD_Site. Its TrueFalseDictionary
            // filter editor is registered near the end of the method under the same key.
            ReplaceFieldType("XD_Site", "HzDCIsLastCycleFromCache", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_VDA", "hzRdsServerHealth", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // This is the third ElapsedTime column. Like the VMs and Computers UpTime columns, it
            // gets its own ElapsedTimeFieldAdapter from new.
            ReplaceFieldType("XD_VDA", "xdTimeInRegState", typeof(ElapsedTime),
                                new ElapsedTimeFieldAdapter());

            // The field name Disk Capacity contains a space and is passed verbatim. The type stays
            // string while NewLongFieldAdapter is supplied, so type and adapter again differ in
            // kind.
            ReplaceFieldType("vDisks", "Disk Capacity", typeof(string), NewLongFieldAdapter);

            // The XD_DeliveryGroups availability counts, in-use counts and ratios all use
            // ReverseSeverityPerfCounter with the performance adapter. HzHealthStatus is the one
            // labeled column in this table.
            ReplaceFieldType("XD_DeliveryGroups", "xdPercentageofDesktopsAvailable", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "xdDesktopsAvailable", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "xdMachinesAvailable", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "XDFolderDesktopInstancesInUse", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "XDFolderInUsePublishedRatio", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "xdPublishedApplications", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "XDFolderPublishedAppsInUse", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "XDFolderPublishedInstancesInUse", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // HzHealthStatus uses the labeled type and adapter. Its neighbours in this table are
            // all reverse severity counters.
            ReplaceFieldType("XD_DeliveryGroups", "HzHealthStatus", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "HzAvailableMachinesPercent", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // XD_Folder appears in only this one ReplaceFieldType call in the method.
            ReplaceFieldType("XD_Folder", "HzHealthyConnectionServersPercent", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "HzAvailableDesktopPoolsPercent", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "HzAvailableFarmsPercent", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Applications", "XDRunningPublishedRatio", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Applications", "XDAvailableOnCount", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Applications", "XDRunningAvailableRatio", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Applications", "XDAvailablePublishedRatio", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Applications", "XDRunningOnManagedComputersRatio", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Applications", "hzApplicationAvailability", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // The NetScalers percentages of units up and the days-until-expiration countdowns use
            // ReverseSeverityPerfCounter. The same type is used for the license, gateway and UAG
            // certificate countdowns that follow. With IsReverseCounter true for these, a smaller
            // number of remaining days is the worse value.
            ReplaceFieldType("NetScalers", "PercentageOfLBsUp", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("NetScalers", "PercentageOfGwsUp", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("NetScalers", "DaysUntilNextCertificateExpiration", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("NetScalers", "DaysUntilNextLicenseExpiration", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // The table name here contains a space. Like every key in this method it must match
            // the schema's table name character for character, since nothing here checks it.
            ReplaceFieldType("Citrix Licenses", "ctxDaysUntilCertificateExpiration", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("LoadBalancers", "vServerHealth", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Gateways", "DaysUntilcertificateexpiration", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // UAGs has two numeric countdowns typed ReverseSeverityPerfCounter and five status
            // columns typed ReversedLabeledPerfCounter. Four of those status columns later get
            // UagServiceStatusDictionary editors, and CertificateValidityStatus gets
            // TrueFalseDictionary.
            ReplaceFieldType("UAGs", "CertificateDaysUntilExpire", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("UAGs", "AdminPasswordMinDaysRemaining", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("UAGs", "CertificateValidityStatus", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("UAGs", "OverallStatus", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("UAGs", "ViewBackendStatus", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("UAGs", "ViewEdgeServiceStatus", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("UAGs", "ProtocolStatus", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("LBServiceGroups", "ServicesUpTotal", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("NetScalerFolder", "NetScalerPercentageofLBsUp", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("NetScalerFolder", "NetScalerPercentageofGWsUp", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // The two AwsComputer status columns are labeled counters. AwsStatusChecks has its own
            // StatusCheckCounter type and, further down, a FilterEditorStringInfo editor.
            ReplaceFieldType("AwsComputer", "AwsSystemStatus", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsInstanceStatus", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // StatusCheckCounter appears only for this column, paired with the performance adapter
            // rather than the labeled one.
            ReplaceFieldType("AwsComputer", "AwsStatusChecks", typeof(StatusCheckCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsAlarmOk", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // The AwsComputer and AwsFolder price and cost columns all use
            // AWSPriceLabeledPerfCounter with the labeled adapter. AwsFolderDaysToNextRi and
            // AwsDaysToExpire in the same stretch are typed ReverseSeverityPerfCounter instead.
            ReplaceFieldType("AwsComputer", "AwsCatalogPrice", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsEC2Price", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsSnapshotPrice", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsStoragePrice", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsElasticIPPrice", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsTotalPrice", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsRIUpfrontPrice", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsMonthlyCost", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderEc2Cost", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderAttachedStorage", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderAttachedSnapshots", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderAttachedIps", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderDetachedIps", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderDetachedSnapshots", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderDetachedStorage", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderTotalCost", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderUpfrontCost", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderUnUtilizedCost", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderDaysToNextRi", typeof(ReverseSeverityPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsFolder", "AwsFolderMontlyCost", typeof(AWSPriceLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AwsComputer", "AwsDaysToExpire", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // The Folders FsLogix block sorts columns by what they measure. The healthy-container
            // and enforced-rule percentages use ReversedLabeledPerfCounter. The compaction success
            // percentage uses ReverseSeverityPerfCounter. Total compaction events use PerfCounter.
            // Counts, sizes and mount times use LabeledPerfCounter. The Computers FsLogix block
            // further down gives each shared field name the same type.
            ReplaceFieldType("Folders", "OnlineMachines", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "ComputerDiskIOAvgLatency", typeof(TimeSpanPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixContainerCount", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixTotalContainerSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixTotalOverProvisionedSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixAverageMountTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixPercentSuccessfulDiskCompactionEvents", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixTotalDiskCompactionEvents", typeof(PerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixPercentageHealthyProfileContainers", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixProfileContainerCount", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixProfileContainersAverageMountTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixTotalProfileContainerSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixPercentageHealthyOfficeContainers", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixOfficeContainerCount", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixOfficeContainersAverageMountTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixTotalOfficeContainerSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("Folders", "FsLogixPercentageEnforcedAppMaskingRules", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // For HFolders, vSANFreeCapacity is typed MemoryReverseSeverityPerfCounter and the
            // other vSAN and datastore columns are ReverseSeverityPerfCounter. The Datastores and
            // Datastores on Hosts tables repeat this split later.
            ReplaceFieldType("HFolders", "DatastoreFreeSpace", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("HFolders", "vSANFreeCapacity", typeof(MemoryReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("HFolders", "vSANHealth", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("HFolders", "vSANCacheHitRate", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("HFolders", "ReadCacheHitRate", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            ReplaceFieldType("HFolders", "WriteBufferMinFreePercentage", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);

            // The Processes affinity column gets its own ProcessAffinityClass type and a newly
            // built ProcessAffinityFieldAdapter.
            ReplaceFieldType("Processes", "sAffinity", typeof(ProcessAffinityClass), new ProcessAffinityFieldAdapter());

            // This is the only ReplaceFieldType call here made with three arguments. The Events
            // object field gets paEventRecord as its type and no adapter is passed.
            ReplaceFieldType("Events", "object", typeof(paEventRecord));

            // EntryType on Events gets paELEntryType with a new EventLogTypeFieldAdapter. A
            // FilterEditorEnumInfo for the same key is added further down.
            ReplaceFieldType("Events", "EntryType", typeof(paELEntryType),  new EventLogTypeFieldAdapter( ));

            // SeverityLevel gets the same SeverityLevelCounter and NewSeverityLevelSchemaAdapter
            // pair on each table from here through CloudConnector, and again on AvdWorkspaces,
            // AvdHostPools and AvdApplicationGroups further down. The SeverityLevel filter editors
            // are a separate list added with AddEditorInfo, and the two lists do not name exactly
            // the same tables. Adding a table to one does not add it to the other.
            ReplaceFieldType("Computers", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("Sessions", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("Processes", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("ProcessGroups", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("Accounts", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("Folders", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("Hosts", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("VMs", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("XD_VDA", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("XD_Brokers", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("XD_Sessions", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("XD_DeliveryGroups", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("AwsComputer", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("AwsWorkspace", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("AzureComputer", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("Datastores", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("Datastores on Hosts", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("vDisks", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("AzureVirtualDisk", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("LogicalDisks", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("XD_Applications", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("NetScalers", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("LoadBalancers", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("LBServiceGroups", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("LBServices", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("Gateways", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("UAGs", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("GPUs", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            // GpuPowerDraw sits inside the SeverityLevel run but has its own
            // GpuPowerDrawPerfCounter type, paired with the performance adapter.
            ReplaceFieldType("GPUs", "GpuPowerDraw", typeof(GpuPowerDrawPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("vGPUs", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("STAs", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("HDXSessions", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("NICs", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("XD_Users", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            ReplaceFieldType("CloudConnector", "SeverityLevel", typeof(SeverityLevelCounter),
                NewSeverityLevelSchemaAdapter);

            // PVSTargetDeviceHealth uses ConfigurableSeverityLevelCounter with
            // NewConfigurableSeverityLevelAdapter. Its filter editor later is built over
            // eConfigurableSeverityLevel with that enum's Max, which parallels the
            // eRecordSeverityLevel editors used for SeverityLevel.
            ReplaceFieldType("Computers", "PVSTargetDeviceHealth", typeof(ConfigurableSeverityLevelCounter),
                NewConfigurableSeverityLevelAdapter);

            // AzProvisioningStatePerfCounter is used for AzureProvState on AzureComputer and
            // AzureFolder and for AzureProvisioningState on AzureVirtualDisk. Because the field
            // names differ between those tables, each table has to be written out separately.
            ReplaceFieldType("AzureComputer", "AzureProvState", typeof(AzProvisioningStatePerfCounter),
                             NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AzureFolder", "AzStatus", typeof(AzStatusPerfCounter),
                            NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AzureFolder", "AzureProvState", typeof(AzProvisioningStatePerfCounter),
                             NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AzureComputer", "AzureBootDiagnosticState", typeof(LabeledPerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            // AzurePowerState is the reversed labeled column among the AzureComputer flags. Its
            // editor further down uses AzureMachineStateDictionary.
            ReplaceFieldType("AzureComputer", "AzurePowerState", typeof(ReversedLabeledPerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AzureComputer", "AzureWinAutoUpdates", typeof(LabeledPerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AzureComputer", "AzureAgentProvEnabled", typeof(LabeledPerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AzureVirtualDisk", "AzureDiskState", typeof(LabeledPerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AzureVirtualDisk", "AzureEncryptionState", typeof(LabeledPerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AzureVirtualDisk", "AzureProvisioningState", typeof(AzProvisioningStatePerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_VDA", "hzServerLoadPreference", typeof(LabeledPerfCounter),
             NewPerformanceSchemaAdapter);

            // The XD_VDA published-application counts and in-use ratio are reverse severity
            // counters with the performance adapter.
            ReplaceFieldType("XD_VDA", "XDPublishedApplicationInUse", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_VDA", "XDInUsePublishedRatio", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_VDA", "XDApplicationInstancesInUse", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("XD_VDA", "XDPublishedApplicationsCount", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            //Hosts Perf
            ReplaceFieldType("Hosts", "MinFreeSpaceDS", typeof(DriveSpacePerfCounter),
             NewPerformanceSchemaAdapter);

            // The two Hosts datastore free-space columns use DriveSpacePerfCounter with
            // NewPerformanceSchemaAdapter, while the Computers drive columns pair the same type
            // with the labeled adapter.
            ReplaceFieldType("Hosts", "MaxFreeSpaceDS", typeof(DriveSpacePerfCounter),
             NewPerformanceSchemaAdapter);

            //Datastore perf
            ReplaceFieldType("Datastores", "FreeSpace", typeof(MemoryReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            // Datastores, Datastores on Hosts, LogicalDisks and FsLogixDisks share a split. The
            // absolute FreeSpace column is MemoryReverseSeverityPerfCounter and
            // FreeSpacePercentage is ReverseSeverityPerfCounter. A new disk-like table would
            // follow the same two calls.
            ReplaceFieldType("Datastores", "FreeSpacePercentage", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("Datastores", "vSANHealth", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("Datastores", "vSANFreeCapacity", typeof(MemoryReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            //Datastore on host Perf
            ReplaceFieldType("Datastores on Hosts", "FreeSpace", typeof(MemoryReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("Datastores on Hosts", "FreeSpacePercentage", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("Datastores on Hosts", "vSANCacheHitRate", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("Datastores on Hosts", "ReadCacheHitRate", typeof(ReverseSeverityPerfCounter),
            NewPerformanceSchemaAdapter);

            ReplaceFieldType("Datastores on Hosts", "WriteBufferMinFreePercentage", typeof(ReverseSeverityPerfCounter),
            NewPerformanceSchemaAdapter);

            //Lodical Disks Perf
            ReplaceFieldType("LogicalDisks", "FreeSpace", typeof(MemoryReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("LogicalDisks", "FreeSpacePercentage", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            //FSLogix disks
            ReplaceFieldType("FsLogixDisks", "FsLogixDiskMountTime", typeof(PerfCounter),
             NewPerformanceSchemaAdapter);

            // FsLogixDisks sorts columns into four groups. Health, ThinProvisioned, size variance
            // and the dirty-bit state are labeled counters. Mount time and empty-block percentage
            // are plain PerfCounter. Free space and its percentage, for both the data and Os
            // variants, are reverse severity types. The four size columns that follow are
            // MemorySizePerfCounter.
            ReplaceFieldType("FsLogixDisks", "Health", typeof(LabeledPerfCounter),
             NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "FsLogixDiskPerecentageEmptyBlocks", typeof(PerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "FreeSpace", typeof(MemoryReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "FreeSpacePercentage", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "ThinProvisioned", typeof(LabeledPerfCounter),
             NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "FreeSpaceOs", typeof(MemoryReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "FreeSpacePercentageOs", typeof(ReverseSeverityPerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "CurrentSizeVariancePercentage", typeof(LabeledPerfCounter),
             NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "NTFSDirtyBitState", typeof(LabeledPerfCounter),
             NewLabeledPerformanceSchemaAdapter);

            // Capacity, the two current sizes and the compacted size all use MemorySizePerfCounter
            // with the performance adapter.
            ReplaceFieldType("FsLogixDisks", "Capacity", typeof(MemorySizePerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "CurrentSize", typeof(MemorySizePerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "CurrentSizeOs", typeof(MemorySizePerfCounter),
             NewPerformanceSchemaAdapter);

            ReplaceFieldType("FsLogixDisks", "FsLogixDiskCompactedSize", typeof(MemorySizePerfCounter),
             NewPerformanceSchemaAdapter);

            //form scores           
            ReplaceFieldType("Computers", "CPUScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            // The score block that begins with the Computers CPUScore call uses ScoringCounter
            // with NewScoringSchemaAdapter throughout. Computers, VMs, AwsComputer and XD_VDA each
            // register CPU, Disk, RAM, Network and UX scores. Hosts registers the first four
            // without UXScore. Sessions registers ResourceConsumption, UX and ClientDevice, and
            // XD_Sessions registers ResourceConsumption and UX.
            ReplaceFieldType("Computers", "DiskScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("Computers", "RAMScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("Computers", "NetworkScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);
            ReplaceFieldType("Computers", "UXScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);


            ReplaceFieldType("VMs", "CPUScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("VMs", "DiskScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("VMs", "RAMScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("VMs", "NetworkScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);
            ReplaceFieldType("VMs", "UXScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);


            ReplaceFieldType("AwsComputer", "CPUScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("AwsComputer", "DiskScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("AwsComputer", "RAMScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("AwsComputer", "NetworkScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);
            ReplaceFieldType("AwsComputer", "UXScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);


            ReplaceFieldType("XD_VDA", "CPUScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("XD_VDA", "DiskScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("XD_VDA", "RAMScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("XD_VDA", "NetworkScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("XD_VDA", "UXScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            // Sessions score columns sit next to its other counters. Each score still needs its
            // own call with the scoring pair.
            ReplaceFieldType("Sessions", "ResourceConsumptionScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);
            ReplaceFieldType("Sessions", "UXScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);
            ReplaceFieldType("Sessions", "ClientDeviceScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            // SessionBandwidthLimit and WiFiSignal are reverse severity counters. The separate
            // SessionBandwidth field gets a FilterEditorKbpsBytesType editor near the end.
            ReplaceFieldType("Sessions", "SessionBandwidthLimit", typeof(ReverseSeverityPerfCounter),
                 NewPerformanceSchemaAdapter);

            ReplaceFieldType("Sessions", "WiFiSignal", typeof(ReverseSeverityPerfCounter),
                 NewPerformanceSchemaAdapter);

            ReplaceFieldType("Sessions", "AVDRdpSessionConnectionTransport", typeof(LabeledPerfCounter),
                 NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Sessions", "AVDRdpSessionConnectionType", typeof(LabeledPerfCounter),
                 NewLabeledPerformanceSchemaAdapter);


            ReplaceFieldType("XD_Sessions", "ResourceConsumptionScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);
            ReplaceFieldType("XD_Sessions", "UXScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("Hosts", "CPUScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("Hosts", "DiskScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("Hosts", "RAMScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            ReplaceFieldType("Hosts", "NetworkScore", typeof(ScoringCounter),
                   NewScoringSchemaAdapter);

            // The CloudConnector VersionState and ConnectorStatus columns are labeled counters.
            // The ConnectorStatus filter editor registered later is keyed to the Computers table.
            ReplaceFieldType("CloudConnector", "VersionState", typeof(LabeledPerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("CloudConnector", "ConnectorStatus", typeof(LabeledPerfCounter),
                NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("XD_Site", "ConnectedCloudConnectors", typeof(ReverseSeverityPerfCounter),
                NewPerformanceSchemaAdapter);

            ReplaceFieldType("Computers", "PVSFreeSpaceWriteCacheDrive", typeof(DriveSpacePerfCounter), NewLabeledPerformanceSchemaAdapter);

            // These Computers flags are labeled counters. Four of them later get key/value
            // editors: MediaOptimizationForTeams uses ReversedEnableDisableDictionary,
            // ScreenCaptureProtection uses its own dictionary, and both Shortpath columns use
            // EnableDisableDictionary.
            ReplaceFieldType("Computers", "PVSBootTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "AvdRegistration", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "AvdMediaOptimizationForTeams", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "AvdTeamsWebSocketServiceStatus", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "AvdScreenCaptureProtection", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "AvdRdpShortpathForManagedNetworks", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "AvdRdpShortpathForPublicNetworks", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // This Computers FsLogix block uses the same type for each field name as the Folders
            // FsLogix block above. Any field present in both tables needs a type change in both
            // places to stay consistent.
            ReplaceFieldType("Computers", "FsLogixService", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixAverageMountTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixOfficeContainersAverageMountTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixProfileContainersAverageMountTime", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixPercentageHealthyOfficeContainers", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixPercentageHealthyProfileContainers", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixPercentageEnforcedAppMaskingRules", typeof(ReversedLabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixAppMaskingRules", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixAppMaskingEnforcedRules", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixContainerCount", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixOfficeContainerCount", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixProfileContainerCount", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixState", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixHealth", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixAppMaskingHealth", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixPercentSuccessfulDiskCompactionEvents", typeof(ReverseSeverityPerfCounter), NewPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixTotalDiskCompactionEvents", typeof(PerfCounter), NewPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixDiskCompactionState", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixDiskCompactionCompatibility", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixProfileContainer", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixOfficeContainer", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixTotalContainerSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixTotalOverProvisionedSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixTotalOfficeContainerSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixTotalProfileContainerSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixOfficeContainerMaximumSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixProfileContainerMaximumSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixProfileLogSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("Computers", "FsLogixOfficeLogSize", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);

            // The AzureComputer health-check percentage is a reverse severity counter, and each
            // health-check result is a labeled counter. AvdDrainMode later gets the
            // TrueIs2FalseIs1Dictionary editor.
            ReplaceFieldType("AzureComputer", "AvdMachineHealthCheckPercentage", typeof(ReverseSeverityPerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdAgentLastUpdateResult", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdDomainJoinedHealthCheckResult", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdSxSStackHealthCheckResult", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdMonitoringAgentHealthCheckResult", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdMetaDataServiceHealthCheckResult", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdAppAttachServiceHealthCheckResult", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdDomainTrustHealthCheckResult", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdDrainMode", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureComputer", "AvdState", typeof(LabeledPerfCounter), NewLabeledPerformanceSchemaAdapter);


            // AvdWorkspaces and AvdHostPools register the same cost fields as plain PerfCounter
            // with the performance adapter. Each of those cost fields later also gets a
            // FilterEditorNumericInfo built with 2.
            ReplaceFieldType("AvdWorkspaces", "SeverityLevel", typeof(SeverityLevelCounter),
              NewSeverityLevelSchemaAdapter);
            ReplaceFieldType("AvdWorkspaces", "AvdAvailableMachinePercentage", typeof(ReverseSeverityPerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdWorkspaces", "AzureTotalComputeCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdWorkspaces", "AvdMachineCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdWorkspaces", "AvdTotalDiskCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdWorkspaces", "AvdOsDiskCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdWorkspaces", "AvdDataDiskCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);


            ReplaceFieldType("AvdHostPools", "SeverityLevel", typeof(SeverityLevelCounter),
              NewSeverityLevelSchemaAdapter);
            ReplaceFieldType("AvdHostPools", "AvdAvailableMachinePercentage", typeof(ReverseSeverityPerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdHostPools", "AvdMachinesWithSuccessfulAgentUpgradePercentage", typeof(ReverseSeverityPerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdHostPools", "AzureTotalComputeCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdHostPools", "AvdMachineCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdHostPools", "AvdTotalDiskCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdHostPools", "AvdOsDiskCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdHostPools", "AvdDataDiskCost", typeof(PerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AvdHostPools", "AvdHostPoolPublicNetworkAccess", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("AvdApplicationGroups", "SeverityLevel", typeof(SeverityLevelCounter),
              NewSeverityLevelSchemaAdapter);


            // ProcessGroups ApplicationStatus is a labeled counter. Its
            // ReversedEnableDisableDictionary editor is registered near the end of the method.
            ReplaceFieldType("ProcessGroups", "ApplicationStatus", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("ProcessGroups", "AvdAvailablePublishedRatio", typeof(ReverseSeverityPerfCounter),
              NewPerformanceSchemaAdapter);

            ReplaceFieldType("AzureFolder", "AvdAvailableMachinePercentage", typeof(ReverseSeverityPerfCounter),
              NewPerformanceSchemaAdapter);


            // The AzureFolder budget columns split by kind: the state is a labeled counter with a
            // ReversedEnableDisableDictionary editor, and the percent remaining and days to
            // expiration are reverse severity counters.
            ReplaceFieldType("AzureFolder", "AzBudgetState", typeof(LabeledPerfCounter),
              NewLabeledPerformanceSchemaAdapter);
            ReplaceFieldType("AzureFolder", "AzBudgetPercentRemaining", typeof(ReverseSeverityPerfCounter),
              NewPerformanceSchemaAdapter);
            ReplaceFieldType("AzureFolder", "AzBudgetDaysToExpiration", typeof(ReverseSeverityPerfCounter),
              NewPerformanceSchemaAdapter);

            // Each SeverityLevel filter editor is a FilterEditorEnumInfo over
            // eRecordSeverityLevel, with a one-element array holding eRecordSeverityLevel.Max and
            // the flag false. A new array and a new editor object are built for every table, so no
            // instance is shared between tables.
            AddEditorInfo("Computers", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("Accounts", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("Events", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("ProcessGroups", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("Folders", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("Processes", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("Sessions", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("AwsComputer", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("AzureComputer", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("Datastores", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("Datastores on Hosts", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("vDisks", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("LogicalDisks", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("FsLogixDisks", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("XD_Applications", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("NetScalers", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("LoadBalancers", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("LBServiceGroups", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("LBServices", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("HDXSessions", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("Gateways", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("STAs", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            // STAState, and the two licensing enums on XD_Brokers further down, use the
            // two-argument FilterEditorEnumInfo form with true and no extra value list. Computers
            // Status uses the same form with false.
            AddEditorInfo("STAs", "STAState", new FilterEditorEnumInfo(typeof(NetScaler.STAState), true));
            AddEditorInfo("NICs", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            // Key/value filter editors wrap a member of KeyValueFilterEditorDictionaries, picked
            // by name for each field. Several fields on different tables use the same member, for
            // example EnableDisableDictionary for Hosts, HFolders, AzureVirtualDisk and
            // AzureComputer columns.
            AddEditorInfo("ProcessGroups", "appType", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.ApplicationTypeDictionary));
            AddEditorInfo("XD_Applications", "XDApplicationEnabled", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnabledDisabledDictionary));
            AddEditorInfo("XD_Applications", "hzAntiAffinityStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnabledDisabledDictionary));
            AddEditorInfo("Services", "State", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.StoppedNotConfiguredDictionary));
            AddEditorInfo("Services", "StartupType", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.ServiceStartupTypeDictionary));
            AddEditorInfo("Computers", "Status", new FilterEditorEnumInfo(typeof(eClientState), false));
            // Computers UpTime, typed ElapsedTime earlier, gets a FilterEditorTimeSpanInfo here.
            AddEditorInfo("Computers", "UpTime", new FilterEditorTimeSpanInfo());
            AddEditorInfo("Computers", "DNSRegisteredIPs", new FilterEditorStringInfo());
            // The extra value is computed by enum arithmetic: paEventLogEntryType.Max minus 1 is
            // the paEventLogEntryType member whose underlying value is one below Max. For example,
            // if Max had the value 5, the array would hold the member with value 4. This is the
            // only editor in the method whose extra value is not the Max member itself.
            AddEditorInfo("Events", "EntryType", new FilterEditorEnumInfo(typeof(paEventLogEntryType), new object[] { (paEventLogEntryType.Max) - 1 }, false));
            AddEditorInfo("Hosts", "nicUsage", new FilterEditorNetMemoryType());
            AddEditorInfo("AwsComputer", "AwsStatusChecks", new FilterEditorStringInfo());
            // This editor uses eConfigurableSeverityLevel and its Max, matching the
            // ConfigurableSeverityLevelCounter type given to the same key earlier.
            AddEditorInfo("Computers", "PVSTargetDeviceHealth", new FilterEditorEnumInfo(typeof(eConfigurableSeverityLevel), new object[] { eConfigurableSeverityLevel.Max }, false));
            AddEditorInfo("Hosts", "SSHenabled", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.TrueFalseDictionary));
            AddEditorInfo("Hosts", "Hyperthreading", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("Hosts", "MaintenanceMode", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("AzureVirtualDisk", "AzureEncryptionState", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("AzureComputer", "AzureBootDiagnosticState", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("AzureComputer", "AzureWinAutoUpdates", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("AzureComputer", "AzureAgentProvEnabled", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.TrueFalseDictionary));
            AddEditorInfo("AzureComputer", "AzurePowerState", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.AzureMachineStateDictionary));
            AddEditorInfo("XD_Brokers", "hzConnectionServerLicenseHealth", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.TrueFalseDictionary));
            AddEditorInfo("XD_Brokers", "hzConnectionServerCertificateValid", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.TrueFalseDictionary));
            AddEditorInfo("XD_Brokers", "xdLastLicensingServerEvent", new FilterEditorEnumInfo(typeof(XenDesktopAccessor.LicensingServerEvent), true));
            AddEditorInfo("XD_Brokers", "xdLiceningServerState", new FilterEditorEnumInfo(typeof(XenDesktopAccessor.LicensingServerState), true));
            // The ExistsNotExistsDictionary editor is keyed to the VMs snapshot column that was
            // given the labeled type at the top of the method.
            AddEditorInfo("VMs", "VirtualMachineSnapshotExists", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.ExistsNotExistsDictionary));
            AddEditorInfo("HFolders", "HAStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("HFolders", "DRSStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("Hosts", "NTPStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.RunningNotRunningDictionary));
            AddEditorInfo("Computers", "ConnectorStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.ConnectedDisconnectedDictionary));
            AddEditorInfo("Hosts", "SSHenabled", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("Hosts", "Hyperthreading", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("Hosts", "MaintenanceMode", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            // Each AzureFolder cost field gets its own FilterEditorNumericInfo built with the
            // argument 2. The list covers current totals, per-service costs, bandwidth costs,
            // LastMonth variants, forecast and stopped-machine costs. No ReplaceFieldType call
            // here names these AzureFolder cost fields, so only their filter editors are set in
            // this method.
            AddEditorInfo("AzureFolder", "AzureTotalComputeCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureTotalCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzTotalAnnualCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureTotalDiskCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureTotalMachineCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureTotalNetworkCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureTotalScaleSetCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureTotalSnapshotCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureTotalStorageAccountCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzurePublicIpCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureNetworkSecurityGroupsCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureNetworkWatcherCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureApplicationInsightsCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureLogAnalyticsCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureEventHubCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureAutomationAccountCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureSqlServerCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureKeyVaultCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureAppServiceCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureAppServicePlanCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureComputeGalleryCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureDDoSProtectionPlanCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureComputeImagesCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureNetAppFilesCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureBastionCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZNetworkGatewayCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZInterContinentalBandwidthCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZInterRegionBandwidthCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZGlobalNetworkRoutingBandwidthIngressCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZGlobalNetworkRoutingBandwidthEgressCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZTotalBandwidthCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZComputeCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZNetworkCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZSnapshotCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZMachineCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZScaleSetCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZDiskCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZStorageAccountsCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZForecastCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZPublicIpCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZNetworkSecurityGroupsCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZNetworkWatcherCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZApplicationInsightsCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZLogAnalyticsCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZEventHubCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZAutomationAccountCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZSqlServerCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZKeyVaultCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZAppServiceCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZAppServicePlanCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZComputeGalleryCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZDDoSProtectionPlanCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZComputeImagesCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZNetAppFilesCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZBastionCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZNetworkGatewayCostLastMonth", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AzureStoppedMachinesCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureFolder", "AZLastMonthStoppedMachinesCost", new FilterEditorNumericInfo(2));
            // AzBudgetState uses ReversedEnableDisableDictionary, as do the
            // AvdMediaOptimizationForTeams, AvdHostPoolPublicNetworkAccess and ApplicationStatus
            // editors.
            AddEditorInfo("AzureFolder", "AzBudgetState", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.ReversedEnableDisableDictionary));
            AddEditorInfo("AzureVirtualDisk", "AzureTotalDiskCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("Computers", "AvdMediaOptimizationForTeams", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.ReversedEnableDisableDictionary));
            AddEditorInfo("Computers", "AvdScreenCaptureProtection", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.AvdScreenCaptureProtection));
            AddEditorInfo("Computers", "AvdRdpShortpathForManagedNetworks", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("Computers", "AvdRdpShortpathForPublicNetworks", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.EnableDisableDictionary));
            AddEditorInfo("Computers", "AzureTotalComputeCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("Computers", "AzureTotalDataDisksCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("Computers", "AzureTotalDisksCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("Computers", "AzureTotalMachineCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("Computers", "AzureTotalOsDiskCost", new FilterEditorNumericInfo(2));
            // AvdDrainMode is a labeled counter on AzureComputer and takes its values from
            // TrueIs2FalseIs1Dictionary.
            AddEditorInfo("AzureComputer", "AvdDrainMode", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.TrueIs2FalseIs1Dictionary));
            AddEditorInfo("UAGs", "Status", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.UagStatusDictionary));
            AddEditorInfo("UAGs", "OverallStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.UagServiceStatusDictionary));
            AddEditorInfo("UAGs", "ViewBackendStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.UagServiceStatusDictionary));
            AddEditorInfo("UAGs", "ViewEdgeServiceStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.UagServiceStatusDictionary));
            AddEditorInfo("UAGs", "ProtocolStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.UagServiceStatusDictionary));
            AddEditorInfo("UAGs", "CertificateValidityStatus", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.TrueFalseDictionary));
            AddEditorInfo("UAGs", "QuiesceMode", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.TrueFalseDictionary));
            AddEditorInfo("AvdWorkspaces", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("AvdWorkspaces", "AzureTotalComputeCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdWorkspaces", "AvdMachineCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdWorkspaces", "AvdTotalDiskCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdWorkspaces", "AvdOsDiskCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdWorkspaces", "AvdDataDiskCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdHostPools", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
            AddEditorInfo("AvdHostPools", "AvdHostPoolPublicNetworkAccess", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.ReversedEnableDisableDictionary));
            AddEditorInfo("AvdHostPools", "AzureTotalComputeCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdHostPools", "AvdMachineCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdHostPools", "AvdTotalDiskCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdHostPools", "AvdOsDiskCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AvdHostPools", "AvdDataDiskCost", new FilterEditorNumericInfo(2));
            // The timespan editor here is keyed to the Computers table under the field name
            // xdTimeInRegState.
            AddEditorInfo("Computers", "xdTimeInRegState", new FilterEditorTimeSpanInfo());
            AddEditorInfo("AzureComputer", "AzureInterContinentalBandwidthCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureComputer", "AzureInterRegionBandwidthCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureComputer", "AzureGlobalNetworkRoutingBandwidthIngressCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureComputer", "AzureGlobalNetworkRoutingBandwidthEgressCost", new FilterEditorNumericInfo(2));
            AddEditorInfo("AzureComputer", "AzureTotalBandwidthCost", new FilterEditorNumericInfo(2));
            // The NetScalers byte counters use FilterEditorMbpsBytesType and Sessions
            // SessionBandwidth uses FilterEditorKbpsBytesType. These fields have no
            // ReplaceFieldType call in this method.
            AddEditorInfo("NetScalers", "NetScalerBytesIn", new FilterEditorMbpsBytesType());
            AddEditorInfo("NetScalers", "NetScalerBytesOut", new FilterEditorMbpsBytesType());
            AddEditorInfo("Sessions", "SessionBandwidth", new FilterEditorKbpsBytesType());
            AddEditorInfo("AvdApplicationGroups", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));

            // This type replacement sits among the editor registrations, which shows the method
            // does not strictly group the two kinds of call.
            ReplaceFieldType("AvdUserSessions", "AvdSessionState", typeof(LabeledPerfCounter),
             NewLabeledPerformanceSchemaAdapter);
            // The ProcessGroups ApplicationStatus editor matches the labeled type given to the
            // same key earlier.
            AddEditorInfo("ProcessGroups", "ApplicationStatus", new FilterEditorKeyValueInfo(
                Client.SchemaFields.KeyValueFilterEditorDictionaries.ReversedEnableDisableDictionary));
            // Here the extra value list holds ApplicationType.Unknown rather than a Max member.
            AddEditorInfo("ProcessGroups", "AvdApplicationType", new FilterEditorEnumInfo(typeof(AzureCloud.API.Models.AzureApplications.ApplicationType), new object[] { AzureCloud.API.Models.AzureApplications.ApplicationType.Unknown }, false));
            // The TrueFalseDictionary editor here matches the labeled type given to
            // HzDCIsLastCycleFromCache in the XD_Site collection block.
            AddEditorInfo("XD_Site", "HzDCIsLastCycleFromCache", new FilterEditorKeyValueInfo(Client.SchemaFields.KeyValueFilterEditorDictionaries.TrueFalseDictionary));

            // The three registration-failure tables get SeverityLevel filter editors without a
            // matching SeverityLevel ReplaceFieldType call in this method. The two event tables
            // have their Level field typed separately just below.
            AddEditorInfo("RegistrationFailureEvents", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));
           
            AddEditorInfo("GlobalRegistrationFailureEvents", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));

            AddEditorInfo("RegistrationFailureIncidents", "SeverityLevel", new FilterEditorEnumInfo(typeof(eRecordSeverityLevel), new object[] { eRecordSeverityLevel.Max }, false));

            // Level on RegistrationFailureEvents and GlobalRegistrationFailureEvents is typed
            // LabeledPerfCounter with the labeled adapter. RegistrationFailureIncidents has no
            // Level replacement here.
            ReplaceFieldType("RegistrationFailureEvents", "Level", typeof(LabeledPerfCounter),
                 NewLabeledPerformanceSchemaAdapter);

            ReplaceFieldType("GlobalRegistrationFailureEvents", "Level", typeof(LabeledPerfCounter),
             NewLabeledPerformanceSchemaAdapter);

            // Getter builders are stored through the two-key propertyGetters indexer, with the
            // table first and the field second. Hosts data center and cluster names and Computers
            // FQDN and connection state each get a builder of their own.
            propertyGetters["Hosts", "DataCenterName"] =
                new HostsDataCenterNameGetterBuilder();
            propertyGetters["Hosts", "ClusterName"] =
                new HostClusterNameGetterBuilder();
            propertyGetters["Computers", "FQDN"] =
                new ComputerFQDNGetterBuilder();
            propertyGetters["Computers", "isConnected"] =
                new ComputerIsConnectedGetterBuilder();
            // These four builders are created once and then stored under several keys, so a single
            // instance serves every key it is assigned to. resourceOwnerGetter backs ComputerId on
            // three tables, and resourceFQDNGetter backs FQDN on Sessions and Processes. Any state
            // such a builder holds is therefore shared across those tables, and replacing one key
            // with a new builder leaves the others on the shared one.
            var resourceOwnerGetter = new ComputerResourceOwnerGetterBuilder();
            var resourceFQDNGetter = new ComputerResourceFQDNGetterBuilder();
            var processSessionCreationTimeGetter = new ProcessSessionCreationTimeGetterBuilder();
            var processSessionLoginTimeGetter = new ProcessSessionLoginTimeGetterBuilder();
            propertyGetters["Citrix Licenses", "ComputerId"] = resourceOwnerGetter;
            propertyGetters["Sessions", "ComputerId"] = resourceOwnerGetter;
            propertyGetters["Sessions", "FQDN"] = resourceFQDNGetter;
            propertyGetters["Processes", "ComputerId"] = resourceOwnerGetter;
            propertyGetters["Processes", "FQDN"] =  resourceFQDNGetter;
            propertyGetters["Processes", "SessionCreateTime"] = processSessionCreationTimeGetter;
            propertyGetters["Processes", "dtLoginTime"] = processSessionLoginTimeGetter;
            // SessionObjectGuid on Processes gets a ProcessSessionOwnerGetterBuilder built in
            // place rather than one of the shared locals.
            propertyGetters["Processes", "SessionObjectGuid"] = new ProcessSessionOwnerGetterBuilder();

            // EntityPropertyProjectionGetterBuilder takes the record type as its type argument, a
            // property name string and an optional function. The VMs entries pass vmName and
            // hFolderPath with null for the function.
            propertyGetters["VMs", "sName"] = new EntityPropertyProjectionGetterBuilder<paVirtualMachineRecord>("vmName", null);
            propertyGetters["VMs", "ParentFolderPath"] = new EntityPropertyProjectionGetterBuilder<paVirtualMachineRecord>("hFolderPath", null);
            propertyGetters["Folders", "ConnectionError"] = new FolderConnectionErrorGetterBuilder();
            propertyGetters["Computers", "ConnectionError"] = new ComputerConnectionErrorGetterBuilder();
            // The field name OS Version contains a space and, like every other key here, is
            // matched only by its exact string.
            propertyGetters["Computers", "OS Version"] = new ComputerSolveAliasOsVersionGetterBuilder();
            propertyGetters["Computers", "ConnectionError"] = new ComputerConnectionErrorGetterBuilder();
            // For XD_VDA sName, the builder gets GuestHostName and a lambda that casts its
            // argument to paXDResourceRecord. The lambda returns sName when IsFullyQualified is
            // true and WithDns otherwise, so a record with IsFullyQualified false yields its
            // WithDns value. The explicit cast throws InvalidCastException if the object passed is
            // not a paXDResourceRecord.
            propertyGetters["XD_VDA", "sName"] = new EntityPropertyProjectionGetterBuilder<paXDResourceRecord>("GuestHostName", o => ((paXDResourceRecord)o).IsFullyQualified ? ((paXDResourceRecord)o).sName : ((paXDResourceRecord)o).WithDns);
            propertyGetters["XD_VDA", "ParentFolderPath"] = new EntityPropertyProjectionGetterBuilder<paXDResourceRecord>("xdVDAFolderPath", null);
            // XD_Brokers also projects through paXDResourceRecord, using xdBrokerFolderPath with
            // no function. The folder path field name is the same one used for VMs and XD_VDA.
            propertyGetters["XD_Brokers", "ParentFolderPath"] = new EntityPropertyProjectionGetterBuilder<paXDResourceRecord>("xdBrokerFolderPath", null);

            // These two use AddPropertyGetter with the table name "*" instead of the indexer with
            // a concrete table. They are the last registrations in the method and are made after
            // every table-specific getter above.
            AddPropertyGetter("*", "whenCreated", new WhenCreatedGetterBuilder());
            AddPropertyGetter("*", "FolderPath", new FolderPathGetterBuilder());

        } 
    }

 

}
