/*
 * Supplies the console's built-in view presets. One group of static methods returns hard-coded
 * lists of column identifiers, and a second group wraps one such list into a named
 * ViewPresetConfiguration. Each preset builder sets PresetName in the object initializer, fetches
 * its column list, passes it to SetColumns and returns the new preset. No field or shared state is
 * touched, so every method is independent and can be called any number of times, in any order.
 * Several builders reuse the same preset name with different columns, so a name alone does not
 * single out one preset.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        #region Console default Presets
        
        /// <summary>
        /// Load-balancer service columns, 13 in all. Identity comes first (appliance, virtual
        /// server, service, service group), then state and SeverityLevel, then client and server
        /// connection counts, bytes in and out, request and response rates, and the service type
        /// last.
        /// </summary>
        private static List<string> GetLoadBalancerServiceColumns()
        {
            // A new List is allocated on every call, so a caller that adds or removes entries
            // changes only its own copy and never the next caller's. SeverityLevel, sixth here, is
            // the same literal used in 11 of the 15 lists in this file.
            return new List<string>()
            {
                "LBServiceNetScalerName",
                "ServiceLBName",
                "LBServiceName",
                "ServiceGroupName",
                "LBServiceState",
                "SeverityLevel",
                "LBServiceClientConnections",
                "LBServiceServerConnections",
                "LBServiceBytesIn",
                "LBServiceBytesOut",
                "RequestsRate",
                "ResponseRate",
                "LBServiceType"
            };
        }
        /// <summary>
        /// Seven session columns: appliance, user name, domain, source and destination address, and
        /// the two ports. Unlike most sibling lists, there is no SeverityLevel column.
        /// </summary>
        private static List<string> GetHdxSessionColumns()
        {
            return new List<string>()
            {
                "HDXSessionNetScalerName",
                "HDXSessionUsername",
                "HDXSessionDomain",
                "HDXSessionSourceIP",
                "HDXSessionDestinationIP",
                "HDXSessionPort",
                "HDXSessionClientPort"
            };
        }
        /// <summary>
        /// Gateway columns, 20 in all. The first ten cover identity, state, severity and traffic
        /// figures. The last ten cover certificate expiry and name, LDAP binding and server
        /// settings, policy name, single sign-on domain and a front-end address.
        /// </summary>
        private static List<string> GetGatewayColumns()
        {
            // Each literal is passed exactly as typed, including mixed casing such as
            // "DaysUntilcertificateexpiration". C# string equality is case-sensitive by default,
            // so changing a letter's case produces a different identifier.
            return new List<string>()
            {
                "GatewayNetScalerName",
                "GatewayName",
                "GatewayState",
                "GatewayIPAddress",
                "SeverityLevel",
                "GatewayCurrentUsers",
                "GatewayBytesIn",
                "GatewayBytesOut",
                "GatewayRequestsRate",
                "GatewayResponsesRate",
                "DaysUntilcertificateexpiration",
                "CertificateName",
                "CertificateExpirationDate",
                "ICAProxy",
                "LDAPAdministratorBind",
                "LDAPServer",
                "LDAPServerPort",
                "PolicyName",
                "SSODomain",
                "StoreFrontAddress"
            };
        }
        /// <summary>
        /// Five columns that tie an STA entry to its appliance and gateway name, followed by its
        /// own name, state and auth id. This list has no severity column.
        /// </summary>
        private static List<string> GetStaColumns()
        {
            return new List<string>()
            {
                "STANetScalerName",
                "STAGatewayName",
                "STAName",
                "STAState",
                "STAAuthId"
            };
        }
        /// <summary>
        /// Five network-interface columns: appliance, interface id, severity and the two byte
        /// counters. The trailing comma after "NICBytesOut" is legal in a C# collection initializer
        /// and adds no element, so the count stays at five.
        /// </summary>
        private static List<string> GetNicColumns()
        {
            return new List<string>()
            {
                "NICNetScalerName",
                "NICID",
                "SeverityLevel",
                "NICBytesIn",
                "NICBytesOut",
            };
        }

        /// <summary>
        /// Server-machine columns, 22 in all. The list opens with "sName", the farm name, state and
        /// enablement fields. The middle block, from "CPU" to "MaxUserInputDelay", holds load
        /// figures. It ends with the VM flag, IP addresses, agent version and "hzSource".
        /// </summary>
        private static List<string> GetRdsServerColumns()
        {
            return new List<string>()
            {
                "sName",
                "hzFarmName",
                "hzState",
                "Status",
                "hzRdsServerEnabled",
                "hzMissingApplications",
                "SeverityLevel",
                "hzRdsServerHealth",
                "hzServerLoadPreference",
                "hzUserSessions",
                "sOSCaption",
                "CPU",
                "MemoryInUse",
                "AvgDiskQueue",
                "NetTotalData",
                "CPUReady",
                "AvgUserInputDelay",
                "MaxUserInputDelay",
                "IsVM",
                "sIPAddresses",
                "VMHorizonVersion",
                "hzSource"
            };
        }

        /// <summary>
        /// Desktop pool columns, 15 in all. Seven of them ("Name", "hzMachineCount",
        /// "HzAvailableMachinesPercent", "HzTotalUserSessions", "HzProblematicMachines",
        /// "HzDisconnectedSessions", "HzMachinesInUse") also appear in the farm list below. Each
        /// list owns its own literals, so editing one list leaves the other unchanged.
        /// </summary>
        private static List<string> GetDesktopPoolColumns()
        {
            return new List<string>()
            {
                "Name",
                "hzMachinesSource",
                "hzPoolType",
                "SeverityLevel",
                "HzDesktopPoolAvailbility",
                "hzPoolEnabled",
                "HzSupportedSessionTypes",
                "hzMachineCount",
                "HzAvailableMachinesPercent",
                "HzTotalUserSessions",
                "HzProblematicMachines",
                "HzDisconnectedSessions",
                "HzMachinesInUse",
                "hzUserAssigment",
                "hzImageQuality"
            };
        }
        /// <summary>
        /// Farm columns, 24 in all. Availability, enablement, severity and health come first, then
        /// machine and session counts, then provisioning state, display protocol, the logoff and
        /// empty-session policies with their timeouts, image state and memory size.
        /// </summary>
        private static List<string> GetFarmColumns()
        {
            // The "hz" and "Hz" prefixes are mixed within this one list, and each entry keeps its
            // exact case. For example, "HzFarmEnable" and "hzFarmEnable" would count as two
            // different identifiers.
            return new List<string>()
            {
                "Name",
                "HzFarmAvailbility",
                "HzFarmEnable",
                "SeverityLevel",
                "HzHealthStatus",
                "hzMachineCount",
                "HzAvailableMachinesPercent",
                "HzProblematicMachines",
                "HzMachinesInUse",
                "HzTotalUserSessions",
                "HzDisconnectedSessions",
                "HzAppsCount",
                "hzMachinesSource",
                "hzProvisioningEnabled",
                "hzlastProvisioningError",
                "hzDefaultDisplayProtocol",
                "hzAutomaticLogoffPolicy",
                "hzAutomaticLogoffTimeout",
                "HzEmptySessionPolicy",
                "HzEmptySessionTimeout",
                "hzInstantCloneCurrentImageState",
                "hzInstantClonePendingImageState",
                "hzPendingImageParentVMPath",
                "hzvRamSize"
            };
        }
        /// <summary>
        /// Physical GPU columns, 10 in all: GPU and host name, driver version, a timestamp, GPU and
        /// memory utilisation, temperature, power draw, performance state and session count. There
        /// is no severity column.
        /// </summary>
        private static List<string> GetGpuColumns()
        {
            return new List<string>()
            {
                "GpuName",
                "HostName",
                "GpuDriverVersion",
                "TimeStamp",
                "GpuUtilization",
                "GpuMemoryUtilization",
                "GpuCurrentTemperatureC",
                "GpuPowerDraw",
                "GpuPState",
                "GpuUserSessions"
            };
        }
        /// <summary>
        /// Virtual GPU columns, 15 in all. "GpuUtilization" and "HostName" are the same literals as
        /// in the physical GPU list. "VGpuId" and "VgpuGpuId" are separate entries that differ in
        /// case and suffix.
        /// </summary>
        private static List<string> GetVgpuColumns()
        {
            return new List<string>()
            {
                "VgpuName",
                "SeverityLevel",
                "VMName",
                "HostName",
                "VgpuSchedulerPolicy",
                "FBUsagePercent",
                "GpuUtilization",
                "MemoryUtilization",
                "EncoderUtilization",
                "DecoderUtilization",
                "JpegUtilization",
                "OfaUtilization",
                "VGpuId",
                "VgpuSessions",
                "VgpuGpuId"
            };
        }

        /// <summary>
        /// Published application columns; at 31 entries, this is the longest list in the file. The
        /// order is identity and enablement, session counts, logon duration, per-application
        /// averages, published/available/running ratios, total users and machines, then
        /// anti-affinity, pre-launch and restriction settings, version and publisher.
        /// </summary>
        private static List<string> GetPublishedAppColumns()
        {
            // These entries are indented differently from the other lists. C# ignores that
            // whitespace, so only the order and text of the literals count.
            return new List<string>()
            {
               "Name",
               "XDPublishedApplicationPublishedName",
               "XDApplicationEnabled",
               "hzFarmName",
               "SeverityLevel",
               "hzApplicationAvailability",
               "XDTotalSession",
               "XDActiveSessions",
               "XDDisconnectSessions",
               "XDApplicationsLogonDuration",
               "XDPubAppsAvgLatency",
               "XDPubAppsAvgBandwidth",
               "XDApplicationAvgCpu",
               "XDApplicationAvgMemory",
               "XDApplicationAvgDiskOperations",
               "XDApplicationAvgNetwork",
               "XDPublishedApplicationPublishedOnCount",
               "XDAvailableOnCount",
               "XDAvailablePublishedRatio",
               "XDRunningOnManagedComputersRatio",
               "XDRunningAvailableRatio",
               "XDRunningPublishedRatio",
               "XDTotalUsers",
               "Machines",
               "hzAntiAffinityStatus",
               "hzAntiAffinityPatterns",
               "hzAntiAffinityCount",
               "hzPreLaunchEnabled",
               "hzConnectionServerRestrictions",
               "hzVersion",
               "hzPublisher"
            };
        }


        /// <summary>
        /// Hosted application columns, 18 in all: status and type, published and available counts
        /// with their ratio, display name, location, subscription and resource group, description,
        /// workspace, application group, host pool, path and the two command-line fields. The
        /// deeper indent on the last entry has no effect on the list.
        /// </summary>
        private static List<string> GetAvdApplicationColumns()
        {
            return new List<string>()
            {
              "Name",
              "SeverityLevel",
              "ApplicationStatus",
              "AvdApplicationType",
              "AvdPublishedOnCount",
              "AvdAvailableOnCount",
              "AvdAvailablePublishedRatio",
              "AvdApplicationDisplayName",
              "AzLocation",
              "AzSubscription",
              "AzResourceGroup",
              "Description",
              "AvdWorkspace",
              "AvdApplicationGroup",
              "AvdHostPool",
              "AvdApplicationPath",
              "AvdApplicationCommandLineSetting",
                "AvdApplicationCommandLineArguments"
            };
        }
        /// <summary>
        /// Columns for streamed target devices, 24 in all. The first fifteen cover health, retry
        /// counters, cache usage and free space, boot time, disk and write-cache settings, and
        /// version. Eight broker-side fields follow, from logon duration to image status, and the
        /// OS caption comes last.
        /// </summary>
        private static List<string> GetPvsTargetColumns()
        {
            return new List<string>()
            {
                "sName",
                "Status",
                "PVSTargetDeviceHealth",
                "PVSServerReconnectCount",
                "PVSBootRetryCount",
                "PVSUDPRetryCount",
                "PVSRamCacheUsgae",
                "PVSFreeSpaceWriteCacheDrive",
                "PVSBootTime",
                "PVSDiskType",
                "PVSvDiskFileName",
                "PVSVdiskMode",
                "PVSWriteCacheType",
                "PVSDWriteCacheVolumeSize",
                "PVSVersion",
                "xdAvarageLogonDuration",
                "xdAllocType",
                "XDeskDeskState",
                "xdMaintenceMode",
                "xdFaultTime",
                "xdDeliveryType",
                "XDeskKind",
                "XDeskMCSImageStatus",
                "sOSCaption"
            };
        }

        /// <summary>
        /// Full session-host columns, 32 in all. The list runs from power and agent state, through
        /// CPU, memory, disk, network, paging, uptime and process figures, to agent versions, last
        /// update date and result, assigned user and the screen-capture setting.
        /// </summary>
        private static List<string> GetAvdSessionHostColumns()
        {
            return new List<string>()
            {
                "sName",
                "SeverityLevel",
                "AzurePowerState",
                "AvdState",
                "Status",
                "CPU",
                "MemoryInUse",
                "DiskTransfersPerSec",
                "NetTotalData",
                "AvdUserSessions",
                "AvdDrainMode",
                "AvdMachineHealthCheckPercentage",
                "AvdStatusTimeStamp",
                "AvdRegistration",
                "AvdAgentVersion",
                "sIPAddresses",
                "AvdHostPool",
                "sOSCaption",
                "PagingFile",
                "PageFaultsPerSec",
                "UpTime",
                "SystemDriveFreeSpace",
                "TotalProcesses",
                "AvdRdpShortpathForManagedNetworks",
                "AvdRdpShortpathForPublicNetworks",
                "AvdAgentBootLoaderVersion",
                "AvdMonitoringAgentVersion",
                "AvdSxSNetworkStackVersion",
                "AvdAgentLastUpdateDate",
                "AvdAgentLastUpdateResult",
                "AvdAssignedUser",
                "AvdScreenCaptureProtection"

            };
        }

        /// <summary>
        /// Condensed session-host columns, 13 in all. Twelve also appear in the full list above.
        /// "AZVMResourceGroupName" appears only here, so this summary is not a strict subset of the
        /// full list. The trailing comma adds no element.
        /// </summary>
        private static List<string> GetAvdSessionHostSummaryColumns()
        {
            return new List<string>()
            {
                "sName",
                "SeverityLevel",
                "AzurePowerState",
                "AvdState",
                "AvdUserSessions",
                "AvdDrainMode",
                "AvdMachineHealthCheckPercentage",
                "AvdStatusTimeStamp",
                "AvdAgentVersion",
                "AvdHostPool",
                "AZVMResourceGroupName",
                "AvdAssignedUser",
                "AvdAgentLastUpdateResult",
            };
        }

        /// <summary>
        /// Builds a preset named DefaultPresetName using GetComputerDetailColumns. Seven builders
        /// in this file assign DefaultPresetName (this one plus Two to Seven), and each pairs it
        /// with a different column getter.
        /// </summary>
        private static ViewPresetConfiguration CreateDefaultPreset()
        {
            // PresetName is set inside the object initializer, so it already holds its value when
            // SetColumns runs two lines later.
            var preset = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            List<string> columns = GetComputerDetailColumns();
            // This method keeps no reference of its own to the list after passing it to
            // SetColumns. The getter also builds a new list per call, so no other preset shares
            // this instance through this method.
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateCitrixXenAppViewPreset()
        {
            // Uses the CitrixXenAppPresetName constant together with the server columns from
            // XenAppServerColumns.
            var preset = new ViewPresetConfiguration { PresetName = CitrixXenAppPresetName };
            List<string> columns = XenAppServerColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateCitrixXenDesktopViewPreset()
        {
            // The name here is a string literal, not a constant. The same literal is set by the
            // detail builder further down, which uses GetSessionPerformanceColumns, so the two
            // presets share a name and differ only in their columns.
            var preset = new ViewPresetConfiguration { PresetName = "Citrix XenDesktop" };
            List<string> columns = XenDesktopMachineColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateGeneralPurposeServersViewPreset()
        {
            // The pairing of GeneralPurposeServersName with HyperVMachineColumns exists only in
            // this call. To change which columns this preset shows, edit this line.
            var preset = new ViewPresetConfiguration { PresetName = GeneralPurposeServersName };
            List<string> columns = HyperVMachineColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDesktopsViewPreset()
        {
            // Pairs DesktopsName with PhysicalHostColumns. The constant and the getter are chosen
            // independently, so their names need not match.
            var preset = new ViewPresetConfiguration { PresetName = DesktopsName };
            List<string> columns = PhysicalHostColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDetailedCpuViewPreset()
        {
            // Pairs DetailedViewCPUName with HostCpuColumns. The memory and IO detailed presets
            // further down follow the same pattern, each with its own getter.
            var preset = new ViewPresetConfiguration { PresetName = DetailedViewCPUName };
            List<string> columns = HostCpuColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateVirtualMachinesViewPreset()
        {
            // Pairs VirtualMachinesName with VirtualMachineColumns.
            var preset = new ViewPresetConfiguration { PresetName = VirtualMachinesName };
            List<string> columns = VirtualMachineColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateNutanixAhvVmsViewPreset()
        {
            // Uses the Nutanix_AHV_VMs constant with VirtualMachineDiskIoColumns. A separate
            // builder near the end assigns the similar Nutanix_AHV constant with host columns, and
            // the two must not be swapped.
            var preset = new ViewPresetConfiguration { PresetName = Nutanix_AHV_VMs };
            List<string> columns = VirtualMachineDiskIoColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateHorizonMachinesViewPreset()
        {
            // Pairs Presets_HorizonMachines with HorizonDesktopVmColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_HorizonMachines };
            List<string> columns = HorizonDesktopVmColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateHorizonConnectionServersViewPreset()
        {
            // The name is a literal that the detail builder further down also uses. This one takes
            // HorizonConnectionServerColumns and that one takes HorizonPodColumns.
            var preset = new ViewPresetConfiguration { PresetName = "Horizon Connection Servers" };
            List<string> columns = HorizonConnectionServerColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateHorizonSessionsViewPreset()
        {
            // Pairs Presets_HorizonSessions with HorizonSessionColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_HorizonSessions };
            List<string> columns = HorizonSessionColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateClientMetricsViewPreset()
        {
            // Pairs Presets_ClientMetrics with ClientNetworkColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_ClientMetrics };
            List<string> columns = ClientNetworkColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateHorizonPodsViewPreset()
        {
            // Pairs Presets_HorizonPods with HorizonSiteColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_HorizonPods };
            List<string> columns = HorizonSiteColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateHorizonEnvironmentsViewPreset()
        {
            // Pairs Presets_HorizonEnvironments with HorizonPodSummaryColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_HorizonEnvironments };
            List<string> columns = HorizonPodSummaryColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateEucEnvironmentsViewPreset()
        {
            // Pairs Presets_EUCEnvironments with CitrixComputerGroupColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_EUCEnvironments };
            List<string> columns = CitrixComputerGroupColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdCloudConnectorsViewPreset()
        {
            // Presets_XD_CloudConnectors is also assigned by
            // CreateXdCloudConnectorsDetailViewPreset. This builder uses CloudConnectorSiteColumns
            // and that one uses CloudConnectorColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_CloudConnectors };
            List<string> columns = CloudConnectorSiteColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdCitrixDataCollectionHealthViewPreset()
        {
            // Pairs Presets_XD_CitrixDataCollectionHealth with CvadDataCollectionColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_CitrixDataCollectionHealth };
            List<string> columns = CvadDataCollectionColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateHorizonConnectionServersDetailViewPreset()
        {
            // Uses the same literal name as CreateHorizonConnectionServersViewPreset above, so the
            // column getter is the only difference between the two presets.
            var preset = new ViewPresetConfiguration { PresetName = "Horizon Connection Servers" };
            List<string> columns = HorizonPodColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateHorizonDesktopPoolsFolderViewPreset()
        {
            // Pairs Presets_HorizonDesktopPoolsFolder with HorizonDesktopPoolColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_HorizonDesktopPoolsFolder };
            List<string> columns = HorizonDesktopPoolColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDetailedMemoryViewPreset()
        {
            // Pairs DetailedViewMemoryName with ServerHostColumns.
            var preset = new ViewPresetConfiguration { PresetName = DetailedViewMemoryName };
            List<string> columns = ServerHostColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDetailedIoViewPreset()
        {
            var preset = new ViewPresetConfiguration { PresetName = DetailedViewIOName };
            // The detailed IO preset takes its columns from GetDefaultColumnNames rather than from
            // a list named for IO.
            List<string> columns = GetDefaultColumnNames();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateVmwareHorizonViewPreset()
        {
            var preset = new ViewPresetConfiguration { PresetName = VMwareHorizonView };
            // Pairs VMwareHorizonView with VirtualDesktopMachineColumns.
            List<string> columns = VirtualDesktopMachineColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDefaultPresetTwo()
        {
            // The second builder under DefaultPresetName, here with GetVirtualHostColumns. The
            // default builders differ only in their column getter, so a caller picks among them by
            // method, not by preset name.
            var preset = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            List<string> columns = GetVirtualHostColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDefaultPresetThree()
        {
            var preset = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            // The third DefaultPresetName builder, using UserSessionDetailColumns.
            List<string> columns = UserSessionDetailColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDefaultPresetFour()
        {
            var preset = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            // The fourth DefaultPresetName builder, using GetProcessDetailColumns.
            List<string> columns = GetProcessDetailColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDefaultPresetFive()
        {
            var preset = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            // The fifth DefaultPresetName builder, using GetClusterSummaryColumns.
            List<string> columns = GetClusterSummaryColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDefaultPresetSix()
        {
            var preset = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            // The sixth DefaultPresetName builder, using GetLogicalDiskColumns. Together with the
            // next two builders, it gives three presets over logical-disk column sets.
            List<string> columns = GetLogicalDiskColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDetailedActivityViewPreset()
        {
            // The name is the literal "Detailed Activity", paired with the logical-disk
            // performance columns.
            var preset = new ViewPresetConfiguration { PresetName = "Detailed Activity" };
            List<string> columns = GetLogicalDiskPerformanceColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateLogicalDiskInfoViewPreset()
        {
            // Pairs Presets_LogicalDisk_Info with the logical-disk space columns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_LogicalDisk_Info };
            List<string> columns = GetLogicalDiskSpaceColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDefaultPresetSeven()
        {
            var preset = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            // The seventh and last DefaultPresetName builder, using GetFsLogixDiskColumns.
            List<string> columns = GetFsLogixDiskColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateNetworkDrivesInfoViewPreset()
        {
            // Pairs Presets_NetworkDrives_Info with GetNetworkDriveColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_NetworkDrives_Info };
            List<string> columns = GetNetworkDriveColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdSessionsViewPreset()
        {
            // Pairs Presets_XD_Sessions with SessionLogonTimingColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_Sessions };
            List<string> columns = SessionLogonTimingColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdSiteViewPreset()
        {
            // Pairs Presets_XD_Site with DeliveryGroupFolderColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_Site };
            List<string> columns = DeliveryGroupFolderColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateCvadBrokersViewPreset()
        {
            // The name is a literal that CreateCvadBrokersDetailViewPreset also uses. This builder
            // takes BrokerSiteColumns, and that one takes SiteServiceHealthColumns.
            var preset = new ViewPresetConfiguration { PresetName = "CVAD Brokers" };
            List<string> columns = BrokerSiteColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdDeliveryGroupsViewPreset()
        {
            // Pairs Presets_XD_DG with DeliveryGroupColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_DG };
            List<string> columns = DeliveryGroupColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateCvadBrokersDetailViewPreset()
        {
            // Same literal name as CreateCvadBrokersViewPreset, so only the column getter tells
            // these two presets apart.
            var preset = new ViewPresetConfiguration { PresetName = "CVAD Brokers" };
            List<string> columns = SiteServiceHealthColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdCloudConnectorsDetailViewPreset()
        {
            // Shares Presets_XD_CloudConnectors with CreateXdCloudConnectorsViewPreset, but uses
            // the connector-level CloudConnectorColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_CloudConnectors };
            List<string> columns = CloudConnectorColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdVdaDesktopViewPreset()
        {
            // Pairs Presets_XD_VDA_Desktop with MachineAllocationColumns. The server and default
            // variants that follow each use a different machine column getter.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_VDA_Desktop };
            List<string> columns = MachineAllocationColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdVdaServerViewPreset()
        {
            // Pairs Presets_XD_VDA_Server with MachineStatusColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_VDA_Server };
            List<string> columns = MachineStatusColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateXdVdaDefaultViewPreset()
        {
            // Pairs Presets_XD_VDA_Default with MachineBlackholeColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_XD_VDA_Default };
            List<string> columns = MachineBlackholeColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateSessionDetailsViewPreset()
        {
            // Pairs Presets_Session_Details with GetConnectionTimingColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_Session_Details };
            List<string> columns = GetConnectionTimingColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateVmwareViewViewPreset()
        {
            // Pairs Presets_VMware_View with GetSessionResourceColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_VMware_View };
            List<string> columns = GetSessionResourceColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateCitrixXenDesktopDetailViewPreset()
        {
            // Uses the same literal name as CreateCitrixXenDesktopViewPreset, but with
            // GetSessionPerformanceColumns instead of XenDesktopMachineColumns.
            var preset = new ViewPresetConfiguration { PresetName = "Citrix XenDesktop" };
            List<string> columns = GetSessionPerformanceColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateDetailedLifecycleViewPreset()
        {
            // Pairs Presets_Detailed_Lifecycle with GetSessionLoadTimeColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_Detailed_Lifecycle };
            List<string> columns = GetSessionLoadTimeColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateSessionsScoresViewPreset()
        {
            // Pairs Presets_Sessions_Scores with GetUserScoreColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_Sessions_Scores };
            List<string> columns = GetUserScoreColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateUxScoreViewPreset()
        {
            // Pairs Presets_UX_Score with GetSessionUxDetailColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_UX_Score };
            List<string> columns = GetSessionUxDetailColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateResourceConsumptionScoreViewPreset()
        {
            // This builder uses the Preset_Resource_Consumption_Score constant, while the next
            // builder uses the literal "Resource Consumption". These are two separate names with
            // separate column sets.
            var preset = new ViewPresetConfiguration { PresetName = Preset_Resource_Consumption_Score };
            List<string> columns = GetSessionResourceUsageColumns();
            preset.SetColumns(columns);
            return preset;
        }

        private static ViewPresetConfiguration CreateResourceConsumptionViewPreset()
        {
            // The name is the literal "Resource Consumption", paired with
            // GetProcessSummaryColumns.
            var preset = new ViewPresetConfiguration { PresetName = "Resource Consumption" };
            List<string> columns = GetProcessSummaryColumns();
            preset.SetColumns(columns);
            return preset;
        }

        #region Presets_Process_Details
        /// <summary>
        /// Each of the remaining builders sits in its own region named after the constant it
        /// assigns. Regions only fold code in the editor and have no effect on compilation.
        /// </summary>
        private static ViewPresetConfiguration CreateProcessDetailsViewPreset()
        {
            var preset = new ViewPresetConfiguration { PresetName = Presets_Process_Details };
            List<string> columns = GetProcessExecutableColumns();
            preset.SetColumns(columns);
            return preset;
        }
        #endregion

        #region Presets_Process_GPU_Info
        private static ViewPresetConfiguration CreateProcessGpuInfoViewPreset()
        {
            // Pairs Presets_Process_GPU_Info with GetProcessGpuColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_Process_GPU_Info };
            List<string> columns = GetProcessGpuColumns();
            preset.SetColumns(columns);
            return preset;
        }
        #endregion

        #region Presets_Host_vSphere
        private static ViewPresetConfiguration CreateHostVsphereViewPreset()
        {
            // Pairs Presets_Host_vSphere with GetHostSummaryColumns. The three host builders that
            // follow each use a different host column getter.
            var preset = new ViewPresetConfiguration { PresetName = Presets_Host_vSphere };
            List<string> columns = GetHostSummaryColumns();
            preset.SetColumns(columns);
            return preset;
        }
        #endregion

        #region Presets_Nutanix_AHV
        private static ViewPresetConfiguration CreateNutanixAhvViewPreset()
        {
            // Uses Nutanix_AHV with GetHostBasicColumns. Do not confuse it with Nutanix_AHV_VMs,
            // which CreateNutanixAhvVmsViewPreset uses.
            var preset = new ViewPresetConfiguration { PresetName = Nutanix_AHV };
            List<string> columns = GetHostBasicColumns();
            preset.SetColumns(columns);
            return preset;
        }
        #endregion

        #region Presets_Host_XenServer
        private static ViewPresetConfiguration CreateHostXenServerViewPreset()
        {
            // Pairs Presets_Host_XenServer with GetHostCapacityColumns.
            var preset = new ViewPresetConfiguration { PresetName = Presets_Host_XenServer };
            List<string> columns = GetHostCapacityColumns();
            preset.SetColumns(columns);
            return preset;
        }
        #endregion

        #region Presets_Host_HyperV
        private static ViewPresetConfiguration CreateHostHyperVViewPreset()
        {
            // Pairs Presets_Host_HyperV with GetHostStorageColumns. This is the last builder
            // before both regions close.
            var preset = new ViewPresetConfiguration { PresetName = Presets_Host_HyperV };
            List<string> columns = GetHostStorageColumns();
            preset.SetColumns(columns);
            return preset;
        }
        #endregion
        #endregion
    }
}
