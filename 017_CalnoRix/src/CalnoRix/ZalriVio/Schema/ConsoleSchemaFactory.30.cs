/*
 * Builds fixed lists of column-name strings, one private static method per grouping, each
 * returning a new List<string> of literals in a set order. The methods take no input, share no
 * state and do not call one another, so any order or number of calls gives the same result. Each
 * call allocates a fresh list, so a caller may sort, trim or append to its copy without changing
 * later calls. Shared names such as SeverityLevel, DatastoreName or sName are repeated as separate
 * literals, so renaming one in one list leaves the others as they are. Being private, the methods
 * are reachable only from ConsoleSchemaFactory code, including its other partial parts.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns 23 entries keyed by DatastoreName with no HostName, mixing capacity, IOPS,
        /// latency and rate entries with the vSAN-prefixed capacity, congestion and overhead
        /// entries.
        /// </summary>
        private static List<string> DatastoreVsanColumns()
        {
            return new List<string>() { "DatastoreName", "DatastoreType", "Capacity", "SeverityLevel", "vSANHealth", "FreeSpacePercentage", "IOPS", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "vSANFreeCapacity", "vSANCongestions", "vSANOutstandingIO", "Compression", "CapacityDeduplication", "vSANTotalUsedCapacity", "vSANTotalUsedPhysicallyWritten", "vSANTotalUsedVMOverreserved", "vSANTotalSystemOverhead", "vSANDiskConfiguration" };
        }

        /// <summary>
        /// Returns 12 entries; its first 11, from DatastoreName to WriteRate, are the same strings
        /// in the same order that open DatastoreVsanCacheColumns, and this list then adds only
        /// FreeSpacePercentage.
        /// </summary>
        private static List<string> DatastoreHostPerformanceColumns()
        {
            return new List<string>() { "DatastoreName", "HostName", "Capacity", "SeverityLevel", "IOPS", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "FreeSpacePercentage" };
        }

        /// <summary>
        /// Returns 10 entries: name, host and severity, the three IOPS entries and two rate entries
        /// with no latency, then DatastoreType and DatastorePath, which also end
        /// DatastoreLatencyColumns.
        /// </summary>
        private static List<string> DatastoreIopsPathColumns()
        {
            return new List<string>() { "DatastoreName", "HostName", "SeverityLevel", "IOPS", "ReadIOPS", "WriteIOPS", "ReadRate", "WriteRate", "DatastoreType", "DatastorePath" };
        }

        /// <summary>
        /// Returns 9 entries: the frame of DatastoreIopsPathColumns with IOPS, ReadIOPS and
        /// WriteIOPS swapped for ReadLatency and WriteLatency, so 10 - 3 + 2 = 9.
        /// </summary>
        private static List<string> DatastoreLatencyColumns()
        {
            return new List<string>() { "DatastoreName", "HostName", "SeverityLevel", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "DatastoreType", "DatastorePath" };
        }

        /// <summary>
        /// Returns 11 entries with no IOPS, latency or rate values; besides name, host and severity
        /// it holds space entries and settings such as MaintenanceMode and StorageIOControlEnabled.
        /// </summary>
        private static List<string> DatastoreMaintenanceColumns()
        {
            return new List<string>() { "DatastoreName", "HostName", "SeverityLevel", "FreeSpacePercentage", "Capacity", "FreeSpace", "DatastoreType", "MaintenanceMode", "DatastorePath", "StorageIOControlEnabled", "StorageStatsCollection" };
        }

        /// <summary>
        /// Returns 24 entries, the longest datastore list: the 11-entry opening of
        /// DatastoreHostPerformanceColumns, two vSAN load entries, eight cache and write-buffer
        /// entries, then Compression, CapacityDeduplication and vSANDiskConfiguration.
        /// </summary>
        private static List<string> DatastoreVsanCacheColumns()
        {
            return new List<string>() { "DatastoreName", "HostName", "Capacity", "SeverityLevel", "IOPS", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "vSANCongestions", "vSANOutstandingIO", "vSANCacheHitIOPS", "vSANCacheHitRate", "ReadCacheHitRate", "WriteBufferMinFreePercentage", "ReadCacheReadLatency", "WriteBufferWriteLatency", "ReadCacheWriteLatency", "WriteBufferReadLatency", "Compression", "CapacityDeduplication", "vSANDiskConfiguration" };
        }

        /// <summary>
        /// Returns 9 entries: DatastoreName, HostName and SeverityLevel, then three vSAN inbound
        /// and outbound pairs for throughput, packets per second and packet loss rate.
        /// </summary>
        private static List<string> DatastoreVsanNetworkColumns()
        {
            return new List<string>() { "DatastoreName", "HostName", "SeverityLevel", "vSANInboundIOThroughput", "vSANOutboundIOThroughput", "vSANInboundPacketsPerSecond", "vSANOutboundPacketsPerSecond", "vSANInboundPacketLossRate", "vSANOutboundPacketLossRate" };
        }

        /// <summary>
        /// Returns 19 entries keyed by vDiskFileName; its first 12 open VirtualDiskPowerColumns and
        /// VirtualDiskFlashColumns in the same order, and "Disk Capacity" keeps its space.
        /// </summary>
        private static List<string> VirtualDiskPerformanceColumns()
        {
            return new List<string>() { "vDiskFileName", "VMName", "HostName", "DatastoreName", "Disk Capacity", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "ReadRequestSize", "WriteRequestSize", "ReadLoadMetric", "WriteLoadMetric", "vDiskShareAllocation", "DiskType", "DiskMode" };
        }

        /// <summary>
        /// Returns 19 entries without HostName; DatastoreName is last rather than fourth, and the
        /// seek-size and per-direction outstanding-request entries occur in no other virtual disk
        /// list.
        /// </summary>
        private static List<string> VirtualDiskSeekColumns()
        {
            return new List<string>() { "vDiskFileName", "VMName", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "ReadLoadMetric", "WriteLoadMetric", "OutstandingReadRequests", "OutstandingWriteRequests", "SmallSeeks", "MediumSeeks", "LargeSeeks", "ReadRequestSize", "WriteRequestSize", "DatastoreName" };
        }

        /// <summary>
        /// Returns 13 configuration entries with no IOPS, latency or rate values; "Controller
        /// Label" and "Controller Summary" keep their spaces like "Disk Capacity".
        /// </summary>
        private static List<string> VirtualDiskConfigColumns()
        {
            return new List<string>() { "vDiskFileName", "VMName", "SeverityLevel", "Disk Capacity", "DatastoreName", "DiskMode", "Controller Label", "Controller Summary", "DiskType", "AttachedTo", "vDiskShareAllocation", "WriteThrough", "ThinProvisioned" };
        }

        /// <summary>
        /// Returns 14 entries: the 12-entry opening shared with VirtualDiskPerformanceColumns, then
        /// VMPowerState and OutstandingRequests.
        /// </summary>
        private static List<string> VirtualDiskPowerColumns()
        {
            return new List<string>() { "vDiskFileName", "VMName", "HostName", "DatastoreName", "Disk Capacity", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "VMPowerState", "OutstandingRequests" };
        }

        /// <summary>
        /// Returns 11 entries: VirtualDiskPowerColumns without ReadLatency, WriteLatency and
        /// OutstandingRequests, so 14 - 3 = 11, with the rest in the same relative order.
        /// </summary>
        private static List<string> VirtualDiskPowerBasicColumns()
        {
            return new List<string>() { "vDiskFileName", "VMName", "HostName", "DatastoreName", "Disk Capacity", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadRate", "WriteRate", "VMPowerState" };
        }

        /// <summary>
        /// Returns 15 entries: the first 13 of VirtualDiskPowerColumns, up to VMPowerState, then
        /// DiskType and IsFlashModeEnabled where that list has OutstandingRequests.
        /// </summary>
        private static List<string> VirtualDiskFlashColumns()
        {
            return new List<string>() { "vDiskFileName", "VMName", "HostName", "DatastoreName", "Disk Capacity", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "VMPowerState", "DiskType", "IsFlashModeEnabled" };
        }

        /// <summary>
        /// Returns 21 entries under one Name key that mix Azure cost and machine entries with AWS
        /// instance, alarm and failed-status entries.
        /// </summary>
        private static List<string> CloudSummaryColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "CloudMachines", "CloudRunningMachines", "AZCostLastMonth", "AzureTotalCost", "AZForecastCost", "AzureMachines", "AwsEc2Instances", "AwsFolderNumOfUnUtilized", "AWSAlarms", "AwsInstancesWithFailedStatus", "AZComputeCostLastMonth", "AZLastMonthStoppedMachinesCost", "AZStorageAccountsCostLastMonth", "AZDiskCostLastMonth", "AZScaleSetCostLastMonth", "AZMachineCostLastMonth", "AZSnapshotCostLastMonth", "AZNetworkCostLastMonth", "AzSubscriptionClientsStats" };
        }

        /// <summary>
        /// Returns 90 entries, the longest list here; all 71 entries of
        /// AzureSubscriptionSummaryColumns appear in it, and the 19 extra ones add connection,
        /// rate-limit, budget, forecast, currency and identifier entries such as AzureTenantID.
        /// </summary>
        private static List<string> AzureSubscriptionFullColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "AzureConnectionType", "AzureResourceGroups", "AzureMachines", "AzureRunningMachines", "AzureStoppedMachines", "AzRateLimitUsagePercentage", "AzRetriesPastHour", "AzureAipStats", "AzureAipVariancePercentage", "AzSubscriptionClientsStats", "AzureDisks", "AZCostLastMonth", "AzBudgetPercentRemaining", "AzureTotalCost", "AZForecastCost", "AZComputeCostLastMonth", "AzureTotalComputeCost", "AZMachineCostLastMonth", "AzureTotalMachineCost", "AZDiskCostLastMonth", "AzureTotalDiskCost", "AZStorageAccountsCostLastMonth", "AzureTotalStorageAccountCost", "AZNetworkCostLastMonth", "AzureTotalNetworkCost", "AZScaleSetCostLastMonth", "AzureTotalScaleSetCost", "AzStatus", "AzureCostQueryType", "AzureCurrency", "AzureQuotaID", "AzureID", "AzureTags", "AzureTotalSnapshotCost", "AzureLocation", "AzureProvState", "AzureStoppedMachinesCost", "AzureSubscriptionID", "AzureSubscriptions", "AzureTenantID", "AzureTotalDiskCapacity", "AzureType", "AZSnapshotCostLastMonth", "AZLastMonthStoppedMachinesCost", "AvdWorkspaceCount", "AvdApplicationGroupCount", "AvdRemoteAppCount", "AvdHostPoolCount", "AvdMachines", "AvdUserSessionCount", "AvdActiveSessionCount", "AvdAvailableMachinePercentage", "AzurePublicIpCost", "AzureNetworkSecurityGroupsCost", "AzureNetworkWatcherCost", "AzureApplicationInsightsCost", "AzureLogAnalyticsCost", "AzureEventHubCost", "AzureAutomationAccountCost", "AzureSqlServerCost", "AzureKeyVaultCost", "AzureAppServiceCost", "AzureAppServicePlanCost", "AzureComputeGalleryCost", "AzureDDoSProtectionPlanCost", "AzureComputeImagesCost", "AzureNetAppFilesCost", "AzureBastionCost", "AZPublicIpCostLastMonth", "AZNetworkSecurityGroupsCostLastMonth", "AZNetworkWatcherCostLastMonth", "AZApplicationInsightsCostLastMonth", "AZLogAnalyticsCostLastMonth", "AZEventHubCostLastMonth", "AZAutomationAccountCostLastMonth", "AZSqlServerCostLastMonth", "AZKeyVaultCostLastMonth", "AZAppServiceCostLastMonth", "AZAppServicePlanCostLastMonth", "AZComputeGalleryCostLastMonth", "AZDDoSProtectionPlanCostLastMonth", "AZComputeImagesCostLastMonth", "AZNetAppFilesCostLastMonth", "AZBastionCostLastMonth", "AvdLowStressedSessions", "AvdMedStressedSessions", "AvdHighStressedSessions", "AvdCriticalStressedSessions" };
        }

        /// <summary>
        /// Returns 71 entries: last-month and total cost pairs for seven cost kinds, provisioning,
        /// ID and tags, eight Avd counts, sixteen per-service totals, the matching sixteen
        /// last-month entries and four stressed-session entries.
        /// </summary>
        private static List<string> AzureSubscriptionSummaryColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "AzureLocation", "AzureMachines", "AzureRunningMachines", "AzureStoppedMachines", "AzureDisks", "AzureTotalDiskCapacity", "AZCostLastMonth", "AzureTotalCost", "AZComputeCostLastMonth", "AzureTotalComputeCost", "AZMachineCostLastMonth", "AzureTotalMachineCost", "AZDiskCostLastMonth", "AzureTotalDiskCost", "AZSnapshotCostLastMonth", "AzureTotalSnapshotCost", "AZStorageAccountsCostLastMonth", "AzureTotalStorageAccountCost", "AZNetworkCostLastMonth", "AzureTotalNetworkCost", "AZScaleSetCostLastMonth", "AzureTotalScaleSetCost", "AzureProvState", "AzureID", "AzureTags", "AvdWorkspaceCount", "AvdApplicationGroupCount", "AvdRemoteAppCount", "AvdHostPoolCount", "AvdMachines", "AvdUserSessionCount", "AvdActiveSessionCount", "AvdAvailableMachinePercentage", "AzurePublicIpCost", "AzureNetworkSecurityGroupsCost", "AzureNetworkWatcherCost", "AzureApplicationInsightsCost", "AzureLogAnalyticsCost", "AzureEventHubCost", "AzureAutomationAccountCost", "AzureSqlServerCost", "AzureKeyVaultCost", "AzureAppServiceCost", "AzureAppServicePlanCost", "AzureComputeGalleryCost", "AzureDDoSProtectionPlanCost", "AzureComputeImagesCost", "AzureNetAppFilesCost", "AzureBastionCost", "AZPublicIpCostLastMonth", "AZNetworkSecurityGroupsCostLastMonth", "AZNetworkWatcherCostLastMonth", "AZApplicationInsightsCostLastMonth", "AZLogAnalyticsCostLastMonth", "AZEventHubCostLastMonth", "AZAutomationAccountCostLastMonth", "AZSqlServerCostLastMonth", "AZKeyVaultCostLastMonth", "AZAppServiceCostLastMonth", "AZAppServicePlanCostLastMonth", "AZComputeGalleryCostLastMonth", "AZDDoSProtectionPlanCostLastMonth", "AZComputeImagesCostLastMonth", "AZNetAppFilesCostLastMonth", "AZBastionCostLastMonth", "AvdLowStressedSessions", "AvdMedStressedSessions", "AvdHighStressedSessions", "AvdCriticalStressedSessions" };
        }

        /// <summary>
        /// Returns 28 entries; its five cost entries from AzureTotalComputeCost to AvdDataDiskCost
        /// match AvdWorkspaceColumns in order, while session counts use names such as
        /// AvdUserSessions instead of AvdUserSessionCount.
        /// </summary>
        private static List<string> AvdHostPoolColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "AzureTotalComputeCost", "AvdMachineCost", "AvdTotalDiskCost", "AvdOsDiskCost", "AvdDataDiskCost", "AvdMachines", "AvdUserSessions", "AvdAvailableMachinePercentage", "AvdMachinesWithSuccessfulAgentUpgradePercentage", "AvdAvailableMachines", "AzureStoppedMachines", "AvdUnavailableMachines", "AvdDesktopMachines", "AvdServerMachines", "AvdActiveSessions", "AvdDisconnectedSessions", "AvdMachinesInUse", "LogonDurationAvg", "AzureLocation", "AvdHostPoolType", "AvdHostPoolMaxSessionLimit", "AvdHostPoolLoadBalancerType", "AvdHostPoolStartVMOnConnect", "AzureTags", "AvdUsedSessionsPercentage", "AvdAvailableSessions" };
        }

        /// <summary>
        /// Returns 22 entries: group, host pool and machine counts, the shared cost block,
        /// AvdWorkspace-prefixed counts, then AzureLocation, AvdWorkspaceFriendlyName and
        /// AzureTags.
        /// </summary>
        private static List<string> AvdWorkspaceColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "AvdApplicationGroupCount", "AvdHostPoolCount", "AvdMachines", "AvdUserSessionCount", "AvdWorkspaceServiceLimit", "AvdAvailableMachinePercentage", "AzureTotalComputeCost", "AvdMachineCost", "AvdTotalDiskCost", "AvdOsDiskCost", "AvdDataDiskCost", "AvdActiveSessionCount", "AvdWorkspaceDisconnectedSessions", "AvdRemoteAppCount", "AvdWorkspaceDesktopOsMachines", "AvdWorkspaceServerOsMachines", "AvdWorkspaceUnavailableMachines", "AzureLocation", "AvdWorkspaceFriendlyName", "AzureTags" };
        }

        /// <summary>
        /// Returns 28 entries keyed by AvdUserEmail rather than Name, with SeverityLevel third;
        /// process figures such as CPU_Usage sit beside experience, latency, bandwidth and client
        /// entries.
        /// </summary>
        private static List<string> AvdSessionColumns()
        {
            return new List<string>() { "AvdUserEmail", "sUserAccount", "SeverityLevel", "AvdSessionState", "AVDRdpSessionConnectionType", "AVDRdpSessionConnectionTransport", "AvdUserSessionAccount", "sServerName", "CPU_Usage", "PrivateUsage", "WorkingSet", "IOReadOperationsPerSec", "IOWriteOperationsPerSec", "UXScore", "ClientDeviceScore", "oIdleTime", "LogonDuration", "AppLoadTime", "SessionLatency", "SessionBandwidth", "SessionBandwidthLimit", "dtLoginTime", "sClientName", "oClientIP", "sBranchName", "AvdUserSessionType", "AvdUserSessionHostPool", "sSessionName" };
        }

        /// <summary>
        /// Returns 17 entries: type, app and limit entries, then workspace, host pool, subscription
        /// and resource group, then location, tags, description and four created and modified
        /// entries.
        /// </summary>
        private static List<string> AvdApplicationGroupColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "AvdApplicationGroupType", "AvdRemoteApps", "AvdApplicationGroupServiceLimitPercentage", "AvdMsixApps", "AvdWorkspace", "AvdHostPool", "AzSubscription", "AzResourceGroup", "AzureLocation", "AzureTags", "Description", "AzCreatedDate", "AzCreatedBy", "AzLastModifiedDate", "AzLastModifiedBy" };
        }

        /// <summary>
        /// Keyed by sName, like the host and AWS lists, not Name; runtime figures come before size,
        /// disk count, cost and currency, then OS disk, provisioning, state, boot diagnostics,
        /// image and identifier entries.
        /// </summary>
        private static List<string> AzureVirtualMachineColumns()
        {
            return new List<string>() { "sName", "SeverityLevel", "AzurePowerState", "AzureStateSummary", "sOSCaption", "CPU", "MemoryInUse", "DiskTransfersPerSec", "NetTotalData", "MemoryInUse", "DiskTransfersPerSec", "NetTotalData", "MemoryInUse", "DiskTransfersPerSec", "NetTotalData", "MemoryInUse", "DiskTransfersPerSec", "NetTotalData", "AzureVMSize", "AzureTotalDisks", "AzureTotalDisk", "AzureTotalMachineCost", "AzureTotalComputeCost", "AzureTotalDisksCost", "AzureTotalOsDiskCost", "AzureTotalDataDisksCost", "AzureCurrency", "AzureDiskSize", "AzureOSDiskName", "AzureOSDiskID", "AzureOSDskCaching", "AzureDiskStorageAccount", "AzureOSDiskWriteAccelarator", "AzureLocation", "AzureWinAutoUpdates", "AzureAgentProvEnabled", "AzureProvState", "AZVMStateExtendedSummary", "AZVMStateOccuredTime", "AZVMReasonType", "AzureBootDiagnosticState", "AzureBootDiagnosticStorageURI", "AzureVMID", "AzureVMAdminUsrName", "AZVMResourceGroupName", "AzureAvailableSetID", "AzureImageReferenceOffer", "AzureImageReferenceSKU", "AzureImageVersion", "AzureImagePublish", "AzureLicenseType", "AzureOSDskCreateOption", "AzureID", "AzureInstanceId", "AzureType", "AzureTags" };
        }

        /// <summary>
        /// Returns 23 entries with no SeverityLevel, unlike most lists here; it shares
        /// vDiskFileName and "Disk Capacity" with the virtual disk lists, then covers tier, limits,
        /// cost, encryption, provisioning and identifiers.
        /// </summary>
        private static List<string> AzureDiskColumns()
        {
            return new List<string>() { "vDiskFileName", "AzureDiskState", "Disk Capacity", "AzureDiskTier", "AzureDiskSKU", "AzureDiskIopsLimit", "AzureDiskMbpsLimit", "AzureTotalDiskCost", "AzureCurrency", "AzureDiskOSType", "AzureDiskCreatedFrom", "AzureEncryptionState", "AzureDiskEncryprionType", "AzureManagedMachine", "AZVDResourceGroupName", "AzureRegion", "AzureProvisioningState", "AzureDiskCreateDate", "AzureDiskImageRefId", "AzSourceUniqueID", "AzureDiskUniqueId", "AzureID", "AZTags" };
        }

        /// <summary>
        /// Returns 21 entries with SeverityLevel fourth; its first six entries match
        /// AwsInstancePriceColumns in order, and the rest spans utilisation, disk, network, status
        /// and placement.
        /// </summary>
        private static List<string> AwsInstanceSummaryColumns()
        {
            return new List<string>() { "sName", "AwsState", "AwsInstanceType", "SeverityLevel", "AwsMonthlyCost", "AwsTotalPrice", "AwsCPUUtilsization", "AwsDiskReadOps", "AwsDiskWriteOps", "AwsNetworkIn", "AwsNetworkOut", "AwsStatusChecks", "AwsDaysToExpire", "AwsRegion", "AwsAvailabilityZone", "AwsPrivateIP", "AwsAmiID", "AwsInstanceLifeCycle", "AwsTags", "AwsRootDeviceSize", "VirtualNetwork" };
        }

        /// <summary>
        /// Returns 24 descriptive entries with no cost or utilisation values, covering placement,
        /// image, launch, owner, root device, security groups and subnet, ending with AwsTags.
        /// </summary>
        private static List<string> AwsInstanceDetailColumns()
        {
            return new List<string>() { "sName", "AwsState", "SeverityLevel", "AwsInstanceType", "AwsRegion", "AwsAvailabilityZone", "AwsAmiID", "AwsInstanceId", "AwsAmiLaunchIndex", "AwsEBSOptimized", "AwsElasticIP", "AwsInstanceLifeCycle", "AwsKeyName", "AwsLaunchTime", "AwsOwner", "AwsPlatform", "AwsReservation", "AwsRootDeviceName", "AwsRootDeviceSize", "AwsRootDeviceType", "AwsSecurityGroupsName", "AwsStateTransitionReason", "AwsSubnetId", "AwsTags" };
        }

        /// <summary>
        /// Returns 21 entries: traffic in and out, interface description, status and list, private
        /// and public DNS and IP, security groups, subnet and VirtualNetwork, with
        /// AwsElasticIPPrice last.
        /// </summary>
        private static List<string> AwsNetworkColumns()
        {
            return new List<string>() { "sName", "AwsState", "SeverityLevel", "AwsNetworkIn", "AwsNetworkOut", "AwsAvailabilityZone", "AwsElasticIP", "AwsInstanceType", "AwsNetworkInterfaceDescription", "AwsNetworkInterfaceStatus", "AwsNetworkInterfaces", "AwsPrivateDNS", "AwsPrivateIP", "AwsPublicDNS", "AwsPublicIp", "AwsMacSecGroupId", "AwsSecurityGroupsName", "AwsSourceDestCheck", "AwsSubnetId", "VirtualNetwork", "AwsElasticIPPrice" };
        }

        /// <summary>
        /// Returns 19 entries; after the AWS-named status and utilisation entries come CPU,
        /// DiskReadsPerSec, DiskWritesPerSec, NetReceivedData and NetSentData, the same strings
        /// used in HostFullColumns, HostDiskColumns and HostNetworkColumns.
        /// </summary>
        private static List<string> AwsInstanceStatusColumns()
        {
            return new List<string>() { "sName", "AwsState", "SeverityLevel", "AwsStatusChecks", "AwsInstanceStatus", "AwsSystemStatus", "AwsCPUUtilsization", "AwsDiskReadOps", "AwsDiskWriteOps", "AwsNetworkIn", "AwsNetworkOut", "AwsInstanceType", "AwsPrivateIP", "AwsPublicIp", "CPU", "DiskReadsPerSec", "DiskWritesPerSec", "NetReceivedData", "NetSentData" };
        }

        /// <summary>
        /// Returns 20 entries; after the six shared with AwsInstanceSummaryColumns come EC2,
        /// upfront, storage, snapshot and elastic IP prices, expiry, catalog price, start and
        /// expire dates, and root-device and launch entries.
        /// </summary>
        private static List<string> AwsInstancePriceColumns()
        {
            return new List<string>() { "sName", "AwsState", "AwsInstanceType", "SeverityLevel", "AwsMonthlyCost", "AwsTotalPrice", "AwsEC2Price", "AwsRIUpfrontPrice", "AwsStoragePrice", "AwsSnapshotPrice", "AwsElasticIPPrice", "AwsDaysToExpire", "AwsCatalogPrice", "AwsStartDate", "AwsExpireDate", "AwsRegion", "AwsInstanceLifeCycle", "AwsRootDeviceSize", "AwsRootDeviceType", "AwsLaunchTime" };
        }

        /// <summary>
        /// Returns 18 entries; its first six match AwsFolderCostColumns, but its detached entries
        /// run Ips, Snapshots, Storage, the reverse of that list, before utilisation, disk,
        /// network, alarm and failed-status entries.
        /// </summary>
        private static List<string> AwsFolderSummaryColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "AwsRunningInstances", "AwsStoppedInstances", "AwsFolderMontlyCost", "AwsFolderTotalCost", "AwsFolderDetachedIps", "AwsFolderDetachedSnapshots", "AwsFolderDetachedStorage", "AwsFolderDaysToNextRi", "AwsFolderNumOfUnUtilized", "AwsAvgCpuUtilzation", "AwsFolderDiskReadOperations", "AwsFolderDiskWriteOperations", "AwsFolderNetworkIn", "AwsFolderNetworkOut", "AwsFolderAlarmInAlarm", "AwsInstancesFailedStatus" };
        }

        /// <summary>
        /// Returns 6 entries, tied with ClusterSummaryColumns as the shortest list: Name,
        /// SeverityLevel, a machine count, a disconnected count and two critical-stress counts.
        /// </summary>
        private static List<string> ComputerFolderColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "Machines", "DisconnectedComputers", "CriticalStressedComputers", "CriticalStressedProcesses" };
        }

        /// <summary>
        /// Returns 19 entries splitting folder cost into EC2, attached and detached storage,
        /// snapshots and IPs, unused and upfront cost, the DaysToNextRi pair and FolderAwsRegion.
        /// </summary>
        private static List<string> AwsFolderCostColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "AwsRunningInstances", "AwsStoppedInstances", "AwsFolderMontlyCost", "AwsFolderTotalCost", "AwsFolderEc2Cost", "AwsFolderAttachedStorage", "AwsFolderAttachedSnapshots", "AwsFolderAttachedIps", "AwsFolderDetachedStorage", "AwsFolderDetachedSnapshots", "AwsFolderDetachedIps", "AwsFolderUnUtilizedCost", "AwsFolderUpfrontCost", "AwsFolderNumOfUnUtilized", "AwsFolderDaysToNextRi", "AwsFolderDaysToNextRiDate", "FolderAwsRegion" };
        }

        /// <summary>
        /// Returns 8 entries without SeverityLevel; its six HA and DRS entries all appear in
        /// ClusterFullColumns, while Path appears here and in ClusterVsanColumns but not there.
        /// </summary>
        private static List<string> ClusterHaDrsColumns()
        {
            return new List<string>() { "Name", "HAStatus", "HAAdmissionControl", "HAHostMonitoring", "HAVMMonitoring", "DRSStatus", "DRSAutomationlevel", "Path" };
        }

        /// <summary>
        /// Returns 37 entries in blocks: host counts and averages, HAStatus and DRSStatus,
        /// Datastore-prefixed figures, VM-prefixed CPU, memory and virtual disk figures, the other
        /// HA and DRS settings, then GPUs and vGPUs.
        /// </summary>
        private static List<string> ClusterFullColumns()
        {
            return new List<string>() { "Name", "SeverityLevel", "HostCount", "VMHostCount", "RunningVMCount", "CriticalStressedHosts", "AvgHostCPU", "AvgHostMem", "HostAverageDiskIOPS", "HostNICaverageusage", "HostNICdroppedpackets", "HAStatus", "DRSStatus", "DatastoreCount", "DatastoreReadIOPS", "DatastoreWriteIOPS", "DatastoreReadLatency", "DatastoreWriteLatency", "DatastoreReadRate", "DatastoreWriteRate", "DatastoreFreeSpace", "VMHostCPUUsage", "VMCPUReady", "VMPhysicalMemoryUsed", "VMActiveMemory", "VMVirtualDiskReadIOPS", "VMVirtualDiskWriteIOPS", "VMVirtualDiskReadLatency", "VMVirtualDiskWritLatency", "VMVirtualDiskReadsKBps", "VMVirtualDiskWritesKBps", "DRSAutomationlevel", "HAAdmissionControl", "HAHostMonitoring", "HAVMMonitoring", "GPUs", "vGPUs" };
        }

        /// <summary>
        /// Returns 6 entries without SeverityLevel: Name, HostCount, ClusterVersion,
        /// ClusterIPAddress, HAStatus and HAAdmissionControl.
        /// </summary>
        private static List<string> ClusterSummaryColumns()
        {
            return new List<string>() { "Name", "HostCount", "ClusterVersion", "ClusterIPAddress", "HAStatus", "HAAdmissionControl" };
        }

        /// <summary>
        /// Returns 11 entries without SeverityLevel; vSANDiskConfiguration, vSANHealth,
        /// vSANFreeCapacity, Compression and CapacityDeduplication reuse the strings of
        /// DatastoreVsanColumns, followed by GPUs, vGPUs and Path.
        /// </summary>
        private static List<string> ClusterVsanColumns()
        {
            return new List<string>() { "Name", "HostCount", "VMHostCount", "vSANDiskConfiguration", "vSANHealth", "vSANFreeCapacity", "Compression", "CapacityDeduplication", "GPUs", "vGPUs", "Path" };
        }

        /// <summary>
        /// Returns 18 entries: sName, Status and sOSCaption as in the host lists, SeverityLevel,
        /// then fourteen GPU-prefixed hardware, licensing, driver, usage and source entries, so 4 +
        /// 14 = 18.
        /// </summary>
        private static List<string> GpuColumns()
        {
            return new List<string>() { "sName", "Status", "sOSCaption", "SeverityLevel", "GPUArchitecture", "GPUNumberofCores", "GPUFrameBufferSize", "GPUModel", "GPUNVIDIALicenseServer", "GPUNVIDIALicensePort", "GPUNVIDIAdriverversion", "GPUFrameBufferUsage", "GPUMemoryUsage", "GPUUsage", "GPUVideoDecoderUsage", "GPUVideoEncoderUsage", "GPUAvailableMemory", "GPUDataCollectionSource" };
        }

        /// <summary>
        /// Returns 17 entries and is the only host list holding all five scores; each other host
        /// list keeps just the one matching its topic, such as RAMScore in HostMemoryColumns.
        /// </summary>
        private static List<string> HostScoreColumns()
        {
            return new List<string>() { "sName", "Status", "sOSCaption", "iCPUCount", "iTotalRAM", "UpTime", "SeverityLevel", "CPUScore", "RAMScore", "DiskScore", "NetworkScore", "UXScore", "oUserSessions", "TotalProcesses", "sManufacturer", "CPUSockets", "CPUCores" };
        }

        /// <summary>
        /// Returns 27 entries opening with the same seven as HostScoreColumns, sName to
        /// SeverityLevel; the rest are mostly CPU entries, including host and VM sockets and cores,
        /// plus AwsCPUUtilsization.
        /// </summary>
        private static List<string> HostFullColumns()
        {
            return new List<string>() { "sName", "Status", "sOSCaption", "iCPUCount", "iTotalRAM", "UpTime", "SeverityLevel", "CPUScore", "CPU", "CPUUsage", "CPUReady", "AvgProcessorLength", "CPUSwapWait", "CPUSystemTime", "CPUExSMPUse", "CPUSpeed", "oUserSessions", "TotalProcesses", "CPUShares", "sIPAddresses", "sManufacturer", "CPUModel", "CPUSockets", "CPUCores", "CPUSocketsVM", "CPUCoresVM", "AwsCPUUtilsization" };
        }

        /// <summary>
        /// Returns 27 entries; without iCPUCount, SeverityLevel is sixth rather than seventh, and
        /// the rest covers paging, pools, usage, swap, ballooning, demand, startup, minimum,
        /// maximum, shares and status.
        /// </summary>
        private static List<string> HostMemoryColumns()
        {
            return new List<string>() { "sName", "Status", "sOSCaption", "iTotalRAM", "UpTime", "SeverityLevel", "RAMScore", "MemoryInUse", "PagingFile", "PageFaultsPerSec", "NonPagedPoolMemory", "MemUsage", "ActiveMemory", "SwapInRateMem", "SwapOutRateMem", "VirtualMachineMemoryBallooning", "MemoryDemand", "StartupMemory", "MemoryMinimum", "MemoryMaximum", "PVSRamCacheUsgae", "TotalProcesses", "oUserSessions", "MemoryShares", "sManufacturer", "MemoryStatus", "sIPAddresses" };
        }

        /// <summary>
        /// Returns 31 entries, the longest host list; it also lacks iCPUCount, and after DiskScore
        /// come guest disk counters, drive space, vDisk-prefixed counters, snapshot entries and
        /// three Aws-prefixed disk entries.
        /// </summary>
        private static List<string> HostDiskColumns()
        {
            return new List<string>() { "sName", "Status", "sOSCaption", "iTotalRAM", "UpTime", "SeverityLevel", "DiskScore", "AvgDiskQueue", "DiskTransfersPerSec", "DiskReadsPerSec", "DiskWritesPerSec", "AvgDiskReadPerSec", "AvgDiskWritePerSec", "SystemDriveFreeSpace", "MinSpaceDrive", "vDiskReadOpsPerSec", "vDiskWriteOpsPerSec", "vDiskReadPerSec", "vDiskWritePerSec", "vDiskReadLatency", "vDiskWriteLatency", "VirtualDiskAverageLatency", "VirtualMachineSnapshotExists", "VirtualMachineSnapshotSize", "AwsDiskReadOps", "AwsDiskWriteOps", "AwsEBSOptimized", "TotalProcesses", "oUserSessions", "sIPAddresses", "sManufacturer" };
        }

        /// <summary>
        /// Returns 19 entries with the seven-entry opening of HostScoreColumns; after NetworkScore
        /// come total, received and sent data, DroppedRx and DroppedTx, with AwsNetworkIn and
        /// AwsNetworkOut last.
        /// </summary>
        private static List<string> HostNetworkColumns()
        {
            return new List<string>() { "sName", "Status", "sOSCaption", "iCPUCount", "iTotalRAM", "UpTime", "SeverityLevel", "NetworkScore", "NetTotalData", "NetReceivedData", "NetSentData", "DroppedRx", "DroppedTx", "sIPAddresses", "oUserSessions", "TotalProcesses", "sManufacturer", "AwsNetworkIn", "AwsNetworkOut" };
        }

        /// <summary>
        /// Returns 17 entries with the same opening; after UXScore come logon, app load and
        /// input-delay entries, AvgDiskQueue, also in HostDiskColumns, and xdAvarageLogonDuration
        /// beside LogonDurationAvg.
        /// </summary>
        private static List<string> HostUserExperienceColumns()
        {
            return new List<string>() { "sName", "Status", "sOSCaption", "iCPUCount", "iTotalRAM", "UpTime", "SeverityLevel", "UXScore", "LogonDurationAvg", "AppLoadTime", "AvgUserInputDelay", "MaxUserInputDelay", "AvgDiskQueue", "xdAvarageLogonDuration", "oUserSessions", "TotalProcesses", "sManufacturer" };
        }

        /// <summary>
        /// Returns 20 entries keyed by NetScalerName and ManagementIP with SeverityLevel third;
        /// load and up-percentages come first, then traffic and session counts, then save, version,
        /// configuration and HA state.
        /// </summary>
        private static List<string> NetScalerColumns()
        {
            return new List<string>() { "NetScalerName", "ManagementIP", "SeverityLevel", "PacketCPU", "MemoryUsedPercentage", "PercentageOfLBsUp", "PercentageOfGwsUp", "NetScalerBytesIn", "NetScalerBytesOut", "HDXSessionsNumber", "LBConnections", "SSLUsers", "DaysSinceLastSave", "StartTime", "NetScalerVersion", "SavedConfig", "LastConfigDate", "LastSaveDate", "HASystemState", "HACurrentNodeState" };
        }

        /// <summary>
        /// Returns 16 entries with SeverityLevel sixth, after LBNetScalerName, the load balancer
        /// name and state and its primary address and port; traffic, service and spill-over entries
        /// follow, ending with LBMethod.
        /// </summary>
        private static List<string> NetScalerLoadBalancerColumns()
        {
            return new List<string>() { "LBNetScalerName", "LoadBalancerName", "LoadBalancerState", "PrimaryIPAddress", "PrimaryPort", "SeverityLevel", "LoadBalancerConnections", "vServerHealth", "ActiveServices", "HitRate", "LoadBalancerBytesIn", "LoadBalancerBytesOut", "InactiveServers", "SpillOver", "SurgeCount", "LBMethod" };
        }

        /// <summary>
        /// Returns 12 entries: LBServiceGtoupNetScalerName, LBName and LBServiceGroupName, then
        /// State and SeverityLevel, then service, connection and byte counts and ServiceType.
        /// </summary>
        private static List<string> NetScalerServiceGroupColumns()
        {
            return new List<string>() { "LBServiceGtoupNetScalerName", "LBName", "LBServiceGroupName", "State", "SeverityLevel", "ServicesUpTotal", "ServerConnections", "ClientConnections", "LBServiceGroupBytesIn", "LBServiceGroupBytesOut", "TotalServices", "ServiceType" };
        }
    }
}
