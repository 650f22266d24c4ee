/*
 * Holds the console's built-in view presets, keyed first by table name and then by preset name,
 * and answers lookups against them. InitializePresets creates and fills the static
 * s_ConsoleDefaultPresets map and the PresetsSupported set by calling one factory per preset; the
 * lookup methods read that map, so it has to run first. GetDefaultPresetsForTable copies every
 * preset stored for a table into a fresh collection, and GetDefaultPresets returns a single preset
 * or null. GetDefaultPresetsNames builds its name list from its own hard-coded switch rather than
 * from the map, so its names and the map's keys are kept in step by hand.
 */
using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns DefaultPresetName and CustomPresetName always as the first 2 items
        /// </summary>
        public static List<string> GetDefaultPresetsNames(string tableName)
        {
            // Seeds the result with the default and custom names so they lead the list for every
            // input. A new list is built on each call, so a caller can change the returned list
            // without affecting later calls.
            List<string> defaultPresets = new List<string>(new List<string> { DefaultPresetName, CustomPresetName });
            // A null table name skips the switch and returns just the two leading names. Any name
            // without a case below does the same.
            if (tableName != null)
            {
                // Case labels match exactly and case-sensitively, so "computers" or "Datastores on
                // hosts" fall through to default. Each name listed in a case must equal a key that
                // InitializePresets stores for that same table. If it doesn't, GetDefaultPresets
                // returns null for it.
                switch (tableName)
                {
                    // Mixes constants with string literals such as "Citrix XenDesktop" and "AWS
                    // Default". Each literal must be spelled exactly like the matching key in the
                    // Computers region of InitializePresets. That region stores these same names
                    // plus the default and custom entries.
                    case "Computers":
                        defaultPresets.AddMany(new List<string> {
                        CitrixXenAppPresetName,
                        "Citrix XenDesktop", GeneralPurposeServersName, DesktopsName, VirtualMachinesName, DetailedViewCPUName, DetailedViewMemoryName, DetailedViewIOName,
                        VMwareHorizonView, "CVAD Brokers", Presets_XD_CloudConnectors, Presets_XD_VDA_Desktop, Presets_XD_VDA_Server, Presets_XD_VDA_Default, "AWS Default",
                        Presets_AWS_Info, Presets_AWS_Networking, Presets_AWS_Performance, "AWS Detailed Cost", DetailedViewGPUName, Presets_Computers_Scores,
                        Presets_Machine_Scores, "CPU Score", "RAM Score", "Disk Score", "Network Score", Presets_UX_Score,
                        Nutanix_AHV_VMs,
                        Presets_HorizonMachines, "Horizon Connection Servers", Presets_Machine_HorizonRDSSerevers, Presets_Azure_Machine,
                        Presets_XD_PVS_Device, Presets_AVD_Machines, Presets_AVD_Machines_No_Agent
                    });
                        break;
                    // Presets_UX_Score and "Citrix XenDesktop" also appear under Computers, but a
                    // name resolves per table. For example, "Citrix XenDesktop" comes from
                    // CreateCitrixXenDesktopDetailViewPreset for Sessions and from
                    // CreateCitrixXenDesktopViewPreset for Computers.
                    case "Sessions":
                        defaultPresets.AddMany(new List<string>
                    {
                        Presets_XD_Sessions, Presets_Sessions_Scores ,Presets_UX_Score , Preset_Resource_Consumption_Score, Presets_Session_Details, Presets_VMware_View,
                        "Citrix XenDesktop", Presets_Detailed_Lifecycle, Presets_HorizonSessions, Presets_ClientMetrics, Presets_AVD_User_Session
                    });
                        break;
                    // Folders shares "CVAD Brokers", Presets_XD_CloudConnectors, "AWS Default" and
                    // "AWS Detailed Cost" with Computers. InitializePresets still builds each of
                    // these from a separate factory per table.
                    case "Folders":
                        defaultPresets.AddMany(new List<string> {
                        Presets_XD_Site, Presets_XD_DG, "CVAD Brokers", Presets_XD_CloudConnectors, Presets_XD_CitrixDataCollectionHealth, "AWS Default", "AWS Detailed Cost", Presets_Folder_vSphereCluster,
                        Presets_Folder_Hypervisors_Default, Nutanix_AHV_Clusters, Vsan_Cluster, "LDC Default", Presets_HorizonPods, "Horizon Connection Servers",
                        Presets_HorizonDesktopPoolsFolder, Presets_HorizonEnvironments, Presets_EUCEnvironments,Presets_Folder_HorizonRDSPools, Presets_Folder_HorizonFarms,
                        Presets_Azure_Subscription, Presets_Azure_Resource_Group, Preset_Cloud_Connections
                    });
                        break;
                    // The four score literals repeat the Computers ones. Under Hosts they map to
                    // CpuScorePreset and its unsuffixed siblings rather than the B variants.
                    case "Hosts":
                        defaultPresets.AddMany(new List<string>
                    {
                        Presets_Host_HyperV, Presets_Host_vSphere, Presets_Host_XenServer, Presets_Host_Detailed_Info, Presets_Host_Hosts_Scores, "CPU Score", "RAM Score", "Disk Score", "Network Score", Nutanix_AHV
                    });
                        break;
                    // Datastores and Datastores on Hosts share "IOPS Detailed View", "Latency
                    // Detailed View", "Detailed Datastore Info" and "vSAN Performance". They
                    // differ only in one entry: Vsan_Health here and Vsan_Host_Network in the next
                    // case.
                    case "Datastores":
                        defaultPresets.AddMany(new List<string>
                    {
                        "IOPS Detailed View", "Latency Detailed View", "Detailed Datastore Info", Vsan_Health, "vSAN Performance"
                    });
                        break;
                    case "Datastores on Hosts":
                        defaultPresets.AddMany(new List<string>
                    {
                        "IOPS Detailed View", "Latency Detailed View", "Detailed Datastore Info", Vsan_Host_Network, "vSAN Performance"
                    });
                        break;
                    // vDisks and LogicalDisks both list "Detailed Activity". InitializePresets
                    // builds it with DetailedActivityPreset for vDisks and
                    // CreateDetailedActivityViewPreset for LogicalDisks.
                    case "vDisks":
                        defaultPresets.AddMany(new List<string>
                    {
                        "Detailed Activity", Presets_VDisk_Info, Presets_VDisk_XenServer_Default, Presets_VDisk_HyperV_Default, Nutanix_AHV_Default , Presets_Azure_Disk
                    });
                        break;
                    case "LogicalDisks":
                        defaultPresets.AddMany(new List<string>
                    {
                        "Detailed Activity", Presets_LogicalDisk_Info, Presets_NetworkDrives_Info
                    });
                        break;
                    // These three names match the non-default, non-custom keys of the
                    // ProcessGroups region in InitializePresets.
                    case "ProcessGroups":
                        defaultPresets.AddMany(new List<string>
                    {
                        XenDesktopApplications, Presets_Applications_HorizonApplications, Presets_AVD_Remote_App
                    });
                        break;
                    // Any other table, such as Events, GPUs or Processes, adds nothing and keeps
                    // only the two leading names.
                    default:
                        break;
                }
            }
            return defaultPresets;
        }

        /// <summary>
        /// Copies all presets stored for a table into a new KeyedConfigurationCollection. An
        /// unknown table gives an empty collection rather than null. A null tableName makes
        /// Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public static KeyedConfigurationCollection<ViewPresetConfiguration> GetDefaultPresetsForTable(string tableName)
        {
            KeyedConfigurationCollection<ViewPresetConfiguration> presets = new KeyedConfigurationCollection<ViewPresetConfiguration>();
            Dictionary<string, ViewPresetConfiguration> dcitPresets = null;
            // On a miss, TryGetValue leaves dcitPresets null and the loop is skipped.
            if (s_ConsoleDefaultPresets.TryGetValue(tableName, out dcitPresets))
            {
                // Order follows Dictionary.Values enumeration, which the framework does not
                // promise to match insertion order, so position in the result carries no meaning.
                // For example, "Processes" yields the five presets of that region and "Events"
                // yields one.
                foreach (ViewPresetConfiguration cfg in dcitPresets.Values)
                {
                    presets.Add(cfg);
                }
            }
            // The returned collection is new on every call, so adding to or removing from it does
            // not change s_ConsoleDefaultPresets.
            return presets;
        }

        /// <summary>
        /// Returns the preset stored under presetName for tableName, or null when either the table
        /// or the preset is missing. Both arguments must be non-null, because each TryGetValue
        /// throws ArgumentNullException on a null key. For example, ("Hosts", "CPU Score") returns
        /// the CpuScorePreset result, while ("Computers", "CPU Score") returns the CpuScorePresetB
        /// one.
        /// </summary>
        public static ViewPresetConfiguration GetDefaultPresets(string tableName, string presetName)
        {
            ViewPresetConfiguration preset = null;
            KeyedConfigurationCollection<ViewPresetConfiguration> presets = new KeyedConfigurationCollection<ViewPresetConfiguration>();
            Dictionary<string, ViewPresetConfiguration> dcitPresets = null;
            if (s_ConsoleDefaultPresets.TryGetValue(tableName, out dcitPresets))
            {
                // When the name is absent, TryGetValue sets preset to null, and that null is what
                // the caller receives.
                dcitPresets.TryGetValue(presetName, out preset);
            }
            return preset;
        }

        /// <summary>
        /// Builds every table's presets eagerly, calling each factory once per call of this method.
        /// Each table gets its own inner dictionary filled by indexer assignment. With the indexer,
        /// a repeated key silently overwrites the earlier entry instead of throwing.
        /// </summary>
        private static void InitializePresets()
        {
            // Assigns new instances rather than clearing the old ones, so a second call rebuilds
            // everything from the factories instead of adding to the previous contents.
            s_ConsoleDefaultPresets = new Dictionary<string, Dictionary<string, ViewPresetConfiguration>>();
            // PresetsSupported is filled only at the end, after every table has been stored.
            PresetsSupported = new HashSet<string>();
            Dictionary<string, ViewPresetConfiguration> tablePresets;

            #region Computers
            // Computers registers the same identifiers that the Computers case of
            // GetDefaultPresetsNames lists, plus the default and custom entries.
            // Presets_Azure_Machine sits at a different position here, which does not matter for
            // keyed lookup.
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            // Each table's DefaultPresetName entry comes from its own factory, such as
            // CreateDefaultPreset here, CreateDefaultPresetTwo for Hosts and DefaultPresetConfigA
            // for Accounts. Asking for DefaultPresetName therefore returns a per-table
            // configuration.
            tablePresets[DefaultPresetName] = CreateDefaultPreset();
            tablePresets[CitrixXenAppPresetName] = CreateCitrixXenAppViewPreset();
            tablePresets["Citrix XenDesktop"] = CreateCitrixXenDesktopViewPreset();
            tablePresets[GeneralPurposeServersName] = CreateGeneralPurposeServersViewPreset();
            tablePresets[DesktopsName] = CreateDesktopsViewPreset();
            tablePresets[VirtualMachinesName] = CreateVirtualMachinesViewPreset();
            tablePresets[DetailedViewCPUName] = CreateDetailedCpuViewPreset();
            tablePresets[DetailedViewMemoryName] = CreateDetailedMemoryViewPreset();
            tablePresets[DetailedViewIOName] = CreateDetailedIoViewPreset();
            tablePresets[VMwareHorizonView] = CreateVmwareHorizonViewPreset();
            tablePresets["CVAD Brokers"] = CreateCvadBrokersDetailViewPreset();
            tablePresets[Presets_XD_CloudConnectors] = CreateXdCloudConnectorsDetailViewPreset();
            tablePresets[Presets_XD_VDA_Desktop] = CreateXdVdaDesktopViewPreset();
            tablePresets[Presets_XD_VDA_Server] = CreateXdVdaServerViewPreset();
            tablePresets[Presets_XD_VDA_Default] = CreateXdVdaDefaultViewPreset();
            tablePresets[Presets_Azure_Machine] = AzureMachinePreset();
            tablePresets["AWS Default"] = AwsDefaultPresetA();
            tablePresets[Presets_AWS_Info] = AwsInfoPreset();
            tablePresets[Presets_AWS_Networking] = AwsNetworkingPreset();
            tablePresets[Presets_AWS_Performance] = AwsPerformancePreset();
            tablePresets["AWS Detailed Cost"] = AwsDetailedCostPresetA();
            tablePresets[DetailedViewGPUName] = GpuDetailedViewPreset();
            tablePresets[Presets_Computers_Scores] = ComputersScoresPreset();
            tablePresets[Presets_Machine_Scores] = MachineScoresPreset();
            // The B score factories serve Computers only. Hosts stores the same four literal names
            // from CpuScorePreset, RamScorePreset, DiskScorePreset and NetworkScorePreset.
            tablePresets["CPU Score"] = CpuScorePresetB();
            tablePresets["RAM Score"] = RamScorePresetB();
            tablePresets["Disk Score"] = DiskScorePresetB();
            tablePresets["Network Score"] = NetworkScorePresetB();
            tablePresets[Presets_UX_Score] = UxScorePreset();
            tablePresets[Nutanix_AHV_VMs] = CreateNutanixAhvVmsViewPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            tablePresets[Presets_HorizonMachines] = CreateHorizonMachinesViewPreset();
            tablePresets["Horizon Connection Servers"] = CreateHorizonConnectionServersViewPreset();
            tablePresets[Presets_Machine_HorizonRDSSerevers] = HorizonRdsServersPreset();
            tablePresets[Presets_XD_PVS_Device] = XdPvsDevicePreset();
            tablePresets[Presets_AVD_Machines] = AvdMachinesPreset();
            tablePresets[Presets_AVD_Machines_No_Agent] = AvdMachinesNoAgentPreset();
            // This key is the exact string callers pass as tableName. Lookups use the default
            // string comparer, which is ordinal and case-sensitive.
            s_ConsoleDefaultPresets["Computers"] = tablePresets;
            #endregion

            #region Hosts
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = CreateDefaultPresetTwo();
            tablePresets[Presets_Host_HyperV] = CreateHostHyperVViewPreset();
            tablePresets[Presets_Host_vSphere] = CreateHostVsphereViewPreset();
            tablePresets[Presets_Host_XenServer] = CreateHostXenServerViewPreset();
            tablePresets[Presets_Host_Detailed_Info] = HostDetailedInfoPreset();
            tablePresets[Presets_Host_Hosts_Scores] = HostHostsScoresPreset();
            tablePresets["CPU Score"] = CpuScorePreset();
            tablePresets["RAM Score"] = RamScorePreset();
            tablePresets["Disk Score"] = DiskScorePreset();
            tablePresets["Network Score"] = NetworkScorePreset();
            tablePresets[Nutanix_AHV] = CreateNutanixAhvViewPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["Hosts"] = tablePresets;
            #endregion

            #region Sessions
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = CreateDefaultPresetThree();
            tablePresets[Presets_XD_Sessions] = CreateXdSessionsViewPreset();
            tablePresets[Presets_Session_Details] = CreateSessionDetailsViewPreset();
            tablePresets[Presets_VMware_View] = CreateVmwareViewViewPreset();
            // This is the same literal key as in Computers but a different factory, so Sessions
            // holds its own configuration under that name.
            tablePresets["Citrix XenDesktop"] = CreateCitrixXenDesktopDetailViewPreset();
            tablePresets[Presets_Detailed_Lifecycle] = CreateDetailedLifecycleViewPreset();
            tablePresets[Presets_Sessions_Scores] = CreateSessionsScoresViewPreset();
            tablePresets[Presets_UX_Score] = CreateUxScoreViewPreset();
            tablePresets[Preset_Resource_Consumption_Score] = CreateResourceConsumptionScoreViewPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            tablePresets[Presets_HorizonSessions] = CreateHorizonSessionsViewPreset();
            tablePresets[Presets_ClientMetrics] = CreateClientMetricsViewPreset();
            tablePresets[Presets_AVD_User_Session] = AvdUserSessionPreset();
            s_ConsoleDefaultPresets["Sessions"] = tablePresets;
            #endregion

            #region Processes
            // Processes has no case in GetDefaultPresetsNames. These extra presets are reached
            // through GetDefaultPresetsForTable and GetDefaultPresets.
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = CreateDefaultPresetFour();
            tablePresets["Resource Consumption"] = CreateResourceConsumptionViewPreset();
            tablePresets[Presets_Process_Details] = CreateProcessDetailsViewPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            tablePresets[Presets_Process_GPU_Info] = CreateProcessGpuInfoViewPreset();
            s_ConsoleDefaultPresets["Processes"] = tablePresets;
            #endregion

            #region Folders
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = CreateDefaultPresetFive();
            tablePresets[Presets_XD_Site] = CreateXdSiteViewPreset();
            tablePresets[Presets_XD_DG] = CreateXdDeliveryGroupsViewPreset();
            // Folders reuses display names from Computers, but each entry comes from a
            // folder-level factory. For example, it uses CreateCvadBrokersViewPreset instead of
            // CreateCvadBrokersDetailViewPreset, and CreateXdCloudConnectorsViewPreset for
            // Presets_XD_CloudConnectors.
            tablePresets["CVAD Brokers"] = CreateCvadBrokersViewPreset();
            tablePresets[Preset_Cloud_Connections] = CloudConnectionsPreset();
            tablePresets[Presets_Azure_Subscription] = AzureSubscriptionPreset();
            tablePresets[Presets_Azure_Resource_Group] = AzureResourceGroupPreset();
            tablePresets["AWS Default"] = AwsDefaultPresetB();
            tablePresets["AWS Detailed Cost"] = AwsDetailedCostPresetB();
            tablePresets[Presets_Folder_vSphereCluster] = FolderVSphereClusterPreset();
            tablePresets[Presets_Folder_Hypervisors_Default] = FolderHypervisorsDefaultPreset();
            tablePresets[Nutanix_AHV_Clusters] = NutanixAhvClustersPreset();
            tablePresets[Vsan_Cluster] = VsanClusterPreset();
            tablePresets["LDC Default"] = LdcDefaultPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            tablePresets["Horizon Connection Servers"] = CreateHorizonConnectionServersDetailViewPreset();
            tablePresets[Presets_HorizonPods] = CreateHorizonPodsViewPreset();
            tablePresets[Presets_HorizonDesktopPoolsFolder] = CreateHorizonDesktopPoolsFolderViewPreset();
            tablePresets[Presets_HorizonEnvironments] = CreateHorizonEnvironmentsViewPreset();
            tablePresets[Presets_EUCEnvironments] = CreateEucEnvironmentsViewPreset();
            tablePresets[Presets_Folder_HorizonRDSPools] = HorizonRdsPoolsFolderPreset();
            tablePresets[Presets_Folder_HorizonFarms] = HorizonFarmsFolderPreset();
            tablePresets[Presets_XD_CloudConnectors] = CreateXdCloudConnectorsViewPreset();
            tablePresets[Presets_XD_CitrixDataCollectionHealth] = CreateXdCitrixDataCollectionHealthViewPreset();
            s_ConsoleDefaultPresets["Folders"] = tablePresets;
            #endregion

            #region Accounts
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigA();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["Accounts"] = tablePresets;
            #endregion

            #region ProcessGroups
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigB();
            tablePresets[XenDesktopApplications] = XenDesktopApplicationsPreset();
            tablePresets[Presets_Applications_HorizonApplications] = HorizonApplicationsPreset();
            tablePresets[Presets_AVD_Remote_App] = AvdRemoteAppPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["ProcessGroups"] = tablePresets;
            #endregion

            #region Events
            // Events, Citrix Licenses and FsLogixDisks each store only a default preset and no
            // custom entry. GetDefaultPresets therefore returns null for CustomPresetName on these
            // three tables.
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigC();
            s_ConsoleDefaultPresets["Events"] = tablePresets;
            #endregion

            #region Citrix Licenses
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigD();
            s_ConsoleDefaultPresets["Citrix Licenses"] = tablePresets;
            #endregion

            #region Datastores
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigE();
            tablePresets["IOPS Detailed View"] = IopsDetailedViewPresetA();
            tablePresets["Latency Detailed View"] = LatencyDetailedViewPresetA();
            tablePresets["Detailed Datastore Info"] = DetailedDatastoreInfoPresetA();
            tablePresets[Vsan_Health] = VsanHealthPreset();
            tablePresets["vSAN Performance"] = VsanPerformancePresetA();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["Datastores"] = tablePresets;
            #endregion

            #region Datastores on hosts
            // The region title says "hosts", but the stored key is "Datastores on Hosts" with a
            // capital H. That is the spelling the switch and PresetsSupported use.
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigF();
            tablePresets["IOPS Detailed View"] = IopsDetailedViewPresetB();
            tablePresets["Latency Detailed View"] = LatencyDetailedViewPresetB();
            tablePresets["Detailed Datastore Info"] = DetailedDatastoreInfoPresetB();
            tablePresets["vSAN Performance"] = VsanPerformancePresetB();
            tablePresets[Vsan_Host_Network] = VsanHostNetworkPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["Datastores on Hosts"] = tablePresets;
            #endregion

            #region vDisks
            // Nutanix_AHV_Default here and Nutanix_AHV under Hosts are different constants with
            // different factories.
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigG();
            tablePresets["Detailed Activity"] = DetailedActivityPreset();
            tablePresets[Presets_VDisk_Info] = VDiskInfoPreset();
            tablePresets[Presets_VDisk_XenServer_Default] = VDiskXenServerDefaultPreset();
            tablePresets[Presets_VDisk_HyperV_Default] = VDiskHyperVDefaultPreset();
            tablePresets[Nutanix_AHV_Default] = NutanixAhvDefaultPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            tablePresets[Presets_Azure_Disk] = AzureDiskPreset();
            s_ConsoleDefaultPresets["vDisks"] = tablePresets;
            #endregion

            #region LogicalDisks
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = CreateDefaultPresetSix();
            tablePresets["Detailed Activity"] = CreateDetailedActivityViewPreset();
            tablePresets[Presets_LogicalDisk_Info] = CreateLogicalDiskInfoViewPreset();
            tablePresets[Presets_NetworkDrives_Info] = CreateNetworkDrivesInfoViewPreset();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["LogicalDisks"] = tablePresets;
            #endregion

            #region FsLogixDisks
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = CreateDefaultPresetSeven();
            s_ConsoleDefaultPresets["FsLogixDisks"] = tablePresets;
            #endregion

            #region NetScaler Environments
            // Region titles are not the keys: this table is stored as "NetScalers", and the load
            // balancer region below fills three separate tables.
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigK();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["NetScalers"] = tablePresets;
            #endregion

            #region LoadBalancer Environments
            // The tablePresets variable is reused three times. Each dictionary is stored in
            // s_ConsoleDefaultPresets before the variable is pointed at a new one, so
            // LoadBalancers, LBServiceGroups and LBServices each keep their own dictionary.
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigL();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["LoadBalancers"] = tablePresets;
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigM();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["LBServiceGroups"] = tablePresets;
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigN();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["LBServices"] = tablePresets;
            #endregion

            #region XD HDX Sessions
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigO();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["HDXSessions"] = tablePresets;
            #endregion

            #region XD Gateways
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigP();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["Gateways"] = tablePresets;
            #endregion

            #region XD STAs
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigQ();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["STAs"] = tablePresets;
            #endregion

            #region NICs
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigR();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["NICs"] = tablePresets;
            #endregion

            #region GPUs
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigS();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["GPUs"] = tablePresets;
            #endregion

            #region vGPUs
            tablePresets = new Dictionary<string, ViewPresetConfiguration>();
            tablePresets[DefaultPresetName] = DefaultPresetConfigT();
            tablePresets[CustomPresetName] = CreateCustomPreset();
            s_ConsoleDefaultPresets["vGPUs"] = tablePresets;
            #endregion
            
            #region AVD Workspaces
            // The AVD tables use collection initializers instead of the indexer. These call Add,
            // which throws ArgumentException on a duplicate key, unlike the overwriting indexer
            // form above.
            s_ConsoleDefaultPresets["AvdWorkspaces"] = new Dictionary<string, ViewPresetConfiguration>()
            {
                { DefaultPresetName, DefaultPresetConfigI() },
                { CustomPresetName, CreateCustomPreset() },
            };
            #endregion
            
            #region AVD Application Groups
            s_ConsoleDefaultPresets["AvdApplicationGroups"] = new Dictionary<string, ViewPresetConfiguration>()
            {
                { DefaultPresetName, DefaultPresetConfigJ() },
                { CustomPresetName, CreateCustomPreset() },
            };
            #endregion
            
            #region AVD Host Pools
            s_ConsoleDefaultPresets["AvdHostPools"] = new Dictionary<string, ViewPresetConfiguration>()
            {
                { DefaultPresetName, DefaultPresetConfigH() },
                { CustomPresetName, CreateCustomPreset() },
            };
            #endregion

            // PresetsSupported receives every table key stored above except Events, which has an
            // entry in s_ConsoleDefaultPresets but is not added here. HashSet.Add returns false
            // and keeps one copy if a name is added twice.
            PresetsSupported.Add("Computers");
            PresetsSupported.Add("Sessions");
            PresetsSupported.Add("Processes");
            PresetsSupported.Add("Folders");
            PresetsSupported.Add("Hosts");
            PresetsSupported.Add("Datastores");
            PresetsSupported.Add("Datastores on Hosts");
            PresetsSupported.Add("vDisks");
            PresetsSupported.Add("LogicalDisks");
            PresetsSupported.Add("FsLogixDisks");
            PresetsSupported.Add("Citrix Licenses");
            PresetsSupported.Add("Accounts");
            PresetsSupported.Add("ProcessGroups");
            PresetsSupported.Add("NetScalers");
            PresetsSupported.Add("LoadBalancers");
            PresetsSupported.Add("LBServiceGroups");
            PresetsSupported.Add("LBServices");
            PresetsSupported.Add("HDXSessions");
            PresetsSupported.Add("Gateways");
            PresetsSupported.Add("STAs");
            PresetsSupported.Add("NICs");
            PresetsSupported.Add("AvdWorkspaces");
            PresetsSupported.Add("AvdApplicationGroups");
            PresetsSupported.Add("AvdHostPools");
            PresetsSupported.Add("GPUs");
            PresetsSupported.Add("vGPUs");
        }

        /// <summary>
        /// Builds an empty custom preset named CustomPresetName and flagged IsCustomPreset. A new
        /// instance is made per call, so each table's custom entry is a separate object and changes
        /// to one do not reach another.
        /// </summary>
        private static ViewPresetConfiguration CreateCustomPreset()
        {
            ViewPresetConfiguration preset = new ViewPresetConfiguration() { PresetName = CustomPresetName, IsCustomPreset = true };
            // Passes a new empty list, so the custom preset starts with zero columns and shares no
            // list with any other preset.
            preset.SetColumns(new List<string>());
            return preset;
        }
        /// <summary>
        /// Returns a fresh list of 21 column names on each call, starting with sName and Status. A
        /// caller may add or remove entries without changing what the next caller receives.
        /// </summary>
        private static List<string> GetDefaultColumnNames()
        {
            return new List<string> { "sName",
                    "Status",
                    "sOSCaption",
                    "HostName", 
                    "SeverityLevel",
                    "AvgDiskQueue",
                    "AvgDiskReadPerSec",
                    "AvgDiskWritePerSec",
                    "vDiskReadLatency",
                    "vDiskWriteLatency",
                    "DiskReadsPerSec",
                    "DiskWritesPerSec",
                    "vDiskReadPerSec",
                    "vDiskWritePerSec",
                    "vDiskReadOpsPerSec",
                    "vDiskWriteOpsPerSec",
                    "DiskTime",
                    "SystemDriveFreeSpace",
                    "MinSpaceDrive",
                    "DiskTransfersPerSec",
                    "TotalProcesses"};
        }
    }
}
