/*
 * Builds named column layouts for many table views and gathers them into a preset repository. Each
 * private factory creates a new ViewPresetConfiguration on every call, sets its PresetName through
 * an object initializer and then hands it the list from one column helper. Names repeat across
 * factories (DefaultPresetName, "CPU Score", "IOPS Detailed View", "AWS Default" and others), so a
 * name alone does not identify a layout; the column helper does. GetDefaultPresetsRepository walks
 * the shared schema's table names and registers the collection that GetDefaultTableCollection
 * builds for each one. GetDefaultTableDescriptor builds one such collection and keeps only its
 * Deafult member.
 */
namespace CalnoRix.ZalriVio.Schema
{
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Presets;
    using System.Collections.Generic;

    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Host hardware layout. The label comes from the Presets_Host_Detailed_Info constant
        /// rather than a literal, so editing that constant renames this preset while its columns
        /// stay those of GetHostHardwareColumns.
        /// </summary>
        private static ViewPresetConfiguration HostDetailedInfoPreset()
        {
            // The initializer names the configuration before SetColumns runs, so the object is
            // already labelled when its columns are attached; every factory below keeps this same
            // two-step order.
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Host_Detailed_Info };
            configuration.SetColumns(GetHostHardwareColumns());
            return configuration;
        }

        /// <summary>
        /// Pairs the overall-score columns with the Presets_Host_Hosts_Scores constant; the four
        /// per-metric score presets that follow use string literals instead of constants.
        /// </summary>
        private static ViewPresetConfiguration HostHostsScoresPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Host_Hosts_Scores };
            configuration.SetColumns(GetHostOverallScoreColumns());
            return configuration;
        }

        /// <summary>
        /// First of four literal-named score presets, each mapping one metric label to a
        /// GetHost...Columns helper. CpuScorePresetB and its siblings further down reuse these
        /// exact four labels with different helpers, so "CPU Score" alone names two distinct
        /// layouts.
        /// </summary>
        private static ViewPresetConfiguration CpuScorePreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "CPU Score" };
            configuration.SetColumns(GetHostCpuColumns());
            return configuration;
        }

        /// <summary>
        /// Memory counterpart. RamScorePresetB carries the same "RAM Score" label but is filled
        /// from HostMemoryColumns, not GetHostMemoryColumns; the two helpers are separate, and
        /// changing one leaves the other layout unchanged.
        /// </summary>
        private static ViewPresetConfiguration RamScorePreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "RAM Score" };
            configuration.SetColumns(GetHostMemoryColumns());
            return configuration;

        }

        /// <summary>
        /// Disk counterpart, filled from GetHostDiskColumns. DiskScorePresetB shares the label but
        /// uses HostDiskColumns.
        /// </summary>
        private static ViewPresetConfiguration DiskScorePreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Disk Score" };
            configuration.SetColumns(GetHostDiskColumns());
            return configuration;
        }

        /// <summary>
        /// Network counterpart, filled from GetHostNetworkColumns. NetworkScorePresetB shares the
        /// label but uses HostNetworkColumns.
        /// </summary>
        private static ViewPresetConfiguration NetworkScorePreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Network Score" };
            configuration.SetColumns(GetHostNetworkColumns());
            return configuration;
        }

        /// <summary>
        /// DefaultPresetConfigA through DefaultPresetConfigT, twenty factories in all, each carry
        /// the same DefaultPresetName label and differ only in their column helper. This one uses
        /// the account application usage columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigA()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(AccountAppUsageColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout built from ApplicationInstanceColumns; it differs from A only in
        /// its column source.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(ApplicationInstanceColumns());
            return configuration;
        }

        /// <summary>
        /// Published application columns under the XenDesktopApplications constant, which is a
        /// preset-name field like the Presets_ constants, not a literal.
        /// </summary>
        private static ViewPresetConfiguration XenDesktopApplicationsPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = XenDesktopApplications };
            configuration.SetColumns(PublishedApplicationColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the event log entry columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigC()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(EventLogEntryColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the license usage columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigD()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(LicenseUsageColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the general datastore columns. Its detailed siblings come
        /// next, in two groups.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigE()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(GetDatastoreColumns());
            return configuration;
        }

        /// <summary>
        /// IopsDetailedViewPresetA and IopsDetailedViewPresetB share the literal "IOPS Detailed
        /// View". A draws GetDatastoreIopsColumns and B draws DatastoreIopsPathColumns. The same
        /// A/B split holds for the latency, detailed datastore info and vSAN performance presets
        /// below, so a change to one helper affects only the variant that calls it.
        /// </summary>
        private static ViewPresetConfiguration IopsDetailedViewPresetA()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "IOPS Detailed View" };
            configuration.SetColumns(GetDatastoreIopsColumns());
            return configuration;
        }

        /// <summary>
        /// Latency variant A, filled from GetDatastoreLatencyColumns. Its B twin uses
        /// DatastoreLatencyColumns under the same literal.
        /// </summary>
        private static ViewPresetConfiguration LatencyDetailedViewPresetA()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Latency Detailed View" };
            configuration.SetColumns(GetDatastoreLatencyColumns());
            return configuration;
        }

        /// <summary>
        /// Detailed info variant A, filled from the capacity columns. Variant B uses
        /// DatastoreMaintenanceColumns under the identical label.
        /// </summary>
        private static ViewPresetConfiguration DetailedDatastoreInfoPresetA()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Detailed Datastore Info" };
            configuration.SetColumns(GetDatastoreCapacityColumns());
            return configuration;
        }

        /// <summary>
        /// Health layout named by the Vsan_Health constant; no other factory here calls
        /// GetVsanHealthColumns.
        /// </summary>
        private static ViewPresetConfiguration VsanHealthPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Vsan_Health };
            configuration.SetColumns(GetVsanHealthColumns());
            return configuration;
        }

        /// <summary>
        /// Performance variant A, filled from DatastoreVsanColumns. VsanPerformancePresetB shares
        /// the literal and uses DatastoreVsanCacheColumns.
        /// </summary>
        private static ViewPresetConfiguration VsanPerformancePresetA()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "vSAN Performance" };
            configuration.SetColumns(DatastoreVsanColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over datastore host performance columns. It sits between the A and
        /// B groups but belongs to neither.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigF()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(DatastoreHostPerformanceColumns());
            return configuration;
        }

        /// <summary>
        /// IOPS variant B; see IopsDetailedViewPresetA for the label it shares.
        /// </summary>
        private static ViewPresetConfiguration IopsDetailedViewPresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "IOPS Detailed View" };
            configuration.SetColumns(DatastoreIopsPathColumns());
            return configuration;
        }

        /// <summary>
        /// Latency variant B, same literal as variant A but a separate column helper.
        /// </summary>
        private static ViewPresetConfiguration LatencyDetailedViewPresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Latency Detailed View" };
            configuration.SetColumns(DatastoreLatencyColumns());
            return configuration;
        }

        /// <summary>
        /// Detailed info variant B, filled from the maintenance column helper rather than the
        /// capacity one.
        /// </summary>
        private static ViewPresetConfiguration DetailedDatastoreInfoPresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Detailed Datastore Info" };
            configuration.SetColumns(DatastoreMaintenanceColumns());
            return configuration;
        }

        /// <summary>
        /// Host network layout named by the Vsan_Host_Network constant, filled from
        /// DatastoreVsanNetworkColumns.
        /// </summary>
        private static ViewPresetConfiguration VsanHostNetworkPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Vsan_Host_Network };
            configuration.SetColumns(DatastoreVsanNetworkColumns());
            return configuration;
        }

        /// <summary>
        /// Performance variant B; the cache helper replaces the one variant A uses.
        /// </summary>
        private static ViewPresetConfiguration VsanPerformancePresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "vSAN Performance" };
            configuration.SetColumns(DatastoreVsanCacheColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the virtual disk performance columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigG()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(VirtualDiskPerformanceColumns());
            return configuration;
        }

        /// <summary>
        /// Literal-named "Detailed Activity" layout built from VirtualDiskSeekColumns.
        /// </summary>
        private static ViewPresetConfiguration DetailedActivityPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Detailed Activity" };
            configuration.SetColumns(VirtualDiskSeekColumns());
            return configuration;
        }

        /// <summary>
        /// Virtual disk configuration columns under the Presets_VDisk_Info constant.
        /// </summary>
        private static ViewPresetConfiguration VDiskInfoPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_VDisk_Info };
            configuration.SetColumns(VirtualDiskConfigColumns());
            return configuration;
        }

        /// <summary>
        /// Uses VirtualDiskPowerColumns. The Hyper-V default below uses the separate
        /// VirtualDiskPowerBasicColumns, so the two default layouts can diverge.
        /// </summary>
        private static ViewPresetConfiguration VDiskXenServerDefaultPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_VDisk_XenServer_Default };
            configuration.SetColumns(VirtualDiskPowerColumns());
            return configuration;
        }

        /// <summary>
        /// Basic power columns under Presets_VDisk_HyperV_Default. Editing VirtualDiskPowerColumns
        /// does not reach this layout.
        /// </summary>
        private static ViewPresetConfiguration VDiskHyperVDefaultPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_VDisk_HyperV_Default };
            configuration.SetColumns(VirtualDiskPowerBasicColumns());
            return configuration;
        }

        /// <summary>
        /// Flash columns under the Nutanix_AHV_Default constant; the AHV cluster layout is built
        /// further down from a different helper.
        /// </summary>
        private static ViewPresetConfiguration NutanixAhvDefaultPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Nutanix_AHV_Default };
            configuration.SetColumns(VirtualDiskFlashColumns());
            return configuration;
        }

        /// <summary>
        /// Cloud summary columns labelled by Preset_Cloud_Connections. That constant has a singular
        /// Preset_ prefix, unlike the Presets_ fields around it.
        /// </summary>
        private static ViewPresetConfiguration CloudConnectionsPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Preset_Cloud_Connections };
            configuration.SetColumns(CloudSummaryColumns());
            return configuration;
        }

        /// <summary>
        /// Disk columns under the Presets_Azure_Disk constant.
        /// </summary>
        private static ViewPresetConfiguration AzureDiskPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Azure_Disk };
            configuration.SetColumns(AzureDiskColumns());
            return configuration;
        }

        /// <summary>
        /// Subscription layout filled from the full subscription helper, while the resource group
        /// layout below takes the summary helper.
        /// </summary>
        private static ViewPresetConfiguration AzureSubscriptionPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Azure_Subscription };
            configuration.SetColumns(AzureSubscriptionFullColumns());
            return configuration;
        }

        /// <summary>
        /// Resource group layout built from AzureSubscriptionSummaryColumns. Editing that helper
        /// changes this layout and leaves the subscription one untouched.
        /// </summary>
        private static ViewPresetConfiguration AzureResourceGroupPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Azure_Resource_Group };
            configuration.SetColumns(AzureSubscriptionSummaryColumns());
            return configuration;
        }

        private static ViewPresetConfiguration DefaultPresetConfigH()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(AvdHostPoolColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the workspace columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigI()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(AvdWorkspaceColumns());
            return configuration;
        }

        /// <summary>
        /// Session columns under Presets_AVD_User_Session; unlike its neighbours, it carries its
        /// own constant name.
        /// </summary>
        private static ViewPresetConfiguration AvdUserSessionPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_AVD_User_Session };
            configuration.SetColumns(AvdSessionColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the application group columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigJ()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(AvdApplicationGroupColumns());
            return configuration;
        }

        /// <summary>
        /// Virtual machine columns under Presets_Azure_Machine.
        /// </summary>
        private static ViewPresetConfiguration AzureMachinePreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Azure_Machine };
            configuration.SetColumns(AzureVirtualMachineColumns());
            return configuration;
        }

        /// <summary>
        /// "AWS Default" is a literal shared by AwsDefaultPresetA (instance summary) and
        /// AwsDefaultPresetB (folder summary). "AWS Detailed Cost" likewise pairs instance price
        /// and folder cost helpers.
        /// </summary>
        private static ViewPresetConfiguration AwsDefaultPresetA()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "AWS Default" };
            configuration.SetColumns(AwsInstanceSummaryColumns());
            return configuration;
        }

        /// <summary>
        /// Instance detail columns under the Presets_AWS_Info constant.
        /// </summary>
        private static ViewPresetConfiguration AwsInfoPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_AWS_Info };
            configuration.SetColumns(AwsInstanceDetailColumns());
            return configuration;
        }

        /// <summary>
        /// Network columns under Presets_AWS_Networking.
        /// </summary>
        private static ViewPresetConfiguration AwsNetworkingPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_AWS_Networking };
            configuration.SetColumns(AwsNetworkColumns());
            return configuration;
        }

        /// <summary>
        /// The label says performance, but the columns come from AwsInstanceStatusColumns; the
        /// helper, not the label, decides what is shown.
        /// </summary>
        private static ViewPresetConfiguration AwsPerformancePreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_AWS_Performance };
            configuration.SetColumns(AwsInstanceStatusColumns());
            return configuration;
        }

        /// <summary>
        /// Cost variant A over instance price columns; variant B reuses the literal with folder
        /// cost columns.
        /// </summary>
        private static ViewPresetConfiguration AwsDetailedCostPresetA()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "AWS Detailed Cost" };
            configuration.SetColumns(AwsInstancePriceColumns());
            return configuration;
        }

        /// <summary>
        /// Default variant B, built from folder summary columns rather than instance ones.
        /// </summary>
        private static ViewPresetConfiguration AwsDefaultPresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "AWS Default" };
            configuration.SetColumns(AwsFolderSummaryColumns());
            return configuration;
        }

        /// <summary>
        /// Cost variant B over folder cost columns.
        /// </summary>
        private static ViewPresetConfiguration AwsDetailedCostPresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "AWS Detailed Cost" };
            configuration.SetColumns(AwsFolderCostColumns());
            return configuration;
        }

        /// <summary>
        /// Cluster layout with the HA/DRS columns under Presets_Folder_vSphereCluster. The three
        /// cluster presets after it each take a different cluster helper.
        /// </summary>
        private static ViewPresetConfiguration FolderVSphereClusterPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Folder_vSphereCluster };
            configuration.SetColumns(ClusterHaDrsColumns());
            return configuration;
        }

        /// <summary>
        /// Full cluster columns under Presets_Folder_Hypervisors_Default.
        /// </summary>
        private static ViewPresetConfiguration FolderHypervisorsDefaultPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Folder_Hypervisors_Default };
            configuration.SetColumns(ClusterFullColumns());
            return configuration;
        }

        /// <summary>
        /// Summary cluster columns under Nutanix_AHV_Clusters.
        /// </summary>
        private static ViewPresetConfiguration NutanixAhvClustersPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Nutanix_AHV_Clusters };
            configuration.SetColumns(ClusterSummaryColumns());
            return configuration;
        }

        /// <summary>
        /// Cluster columns from ClusterVsanColumns under the Vsan_Cluster constant.
        /// </summary>
        private static ViewPresetConfiguration VsanClusterPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Vsan_Cluster };
            configuration.SetColumns(ClusterVsanColumns());
            return configuration;
        }

        /// <summary>
        /// Literal "LDC Default" label over ComputerFolderColumns.
        /// </summary>
        private static ViewPresetConfiguration LdcDefaultPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "LDC Default" };
            configuration.SetColumns(ComputerFolderColumns());
            return configuration;
        }

        /// <summary>
        /// Uses GpuColumns. DefaultPresetConfigS uses the similarly named but separate
        /// GetGpuColumns, so the two GPU layouts come from different helpers.
        /// </summary>
        private static ViewPresetConfiguration GpuDetailedViewPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DetailedViewGPUName };
            configuration.SetColumns(GpuColumns());
            return configuration;
        }

        /// <summary>
        /// ComputersScoresPreset and MachineScoresPreset call the same HostScoreColumns helper
        /// under different constant names. Any change to that helper alters both layouts at once.
        /// </summary>
        private static ViewPresetConfiguration ComputersScoresPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Computers_Scores };
            configuration.SetColumns(HostScoreColumns());
            return configuration;
        }

        /// <summary>
        /// Second user of HostScoreColumns; only its label differs from ComputersScoresPreset.
        /// </summary>
        private static ViewPresetConfiguration MachineScoresPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Machine_Scores };
            configuration.SetColumns(HostScoreColumns());
            return configuration;
        }

        /// <summary>
        /// Score variant B for CPU. It is filled from HostFullColumns rather than a CPU-specific
        /// helper, so it gets whatever that full list holds.
        /// </summary>
        private static ViewPresetConfiguration CpuScorePresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "CPU Score" };
            configuration.SetColumns(HostFullColumns());
            return configuration;
        }

        /// <summary>
        /// Memory variant B over HostMemoryColumns.
        /// </summary>
        private static ViewPresetConfiguration RamScorePresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "RAM Score" };
            configuration.SetColumns(HostMemoryColumns());
            return configuration;
        }

        /// <summary>
        /// Disk variant B over HostDiskColumns.
        /// </summary>
        private static ViewPresetConfiguration DiskScorePresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Disk Score" };
            configuration.SetColumns(HostDiskColumns());
            return configuration;
        }

        /// <summary>
        /// Network variant B over HostNetworkColumns, closing the B score group.
        /// </summary>
        private static ViewPresetConfiguration NetworkScorePresetB()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = "Network Score" };
            configuration.SetColumns(HostNetworkColumns());
            return configuration;
        }

        /// <summary>
        /// User experience columns under the Presets_UX_Score constant.
        /// </summary>
        private static ViewPresetConfiguration UxScorePreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_UX_Score };
            configuration.SetColumns(HostUserExperienceColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over NetScalerColumns. K through N are the default-named group for
        /// this area.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigK()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(NetScalerColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the load balancer columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigL()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(NetScalerLoadBalancerColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the service group columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigM()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(NetScalerServiceGroupColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout over the load balancer service columns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigN()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(GetLoadBalancerServiceColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout from GetHdxSessionColumns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigO()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(GetHdxSessionColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout from GetGatewayColumns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigP()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(GetGatewayColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout from GetStaColumns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigQ()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(GetStaColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout from GetNicColumns.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigR()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(GetNicColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout from GetGpuColumns, distinct from the GpuColumns helper used by the
        /// detailed GPU view.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigS()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(GetGpuColumns());
            return configuration;
        }

        /// <summary>
        /// Default-named layout from GetVgpuColumns. This is the last of the twenty default-named
        /// factories.
        /// </summary>
        private static ViewPresetConfiguration DefaultPresetConfigT()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = DefaultPresetName };
            configuration.SetColumns(GetVgpuColumns());
            return configuration;
        }

        /// <summary>
        /// Holds the helper's result in a local List&lt;string&gt; before passing it on; the
        /// outcome matches the inline calls elsewhere. The constant is used with its spelling as it
        /// stands.
        /// </summary>
        private static ViewPresetConfiguration HorizonRdsServersPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Machine_HorizonRDSSerevers };
            List<string> columns = GetRdsServerColumns();
            configuration.SetColumns(columns);
            return configuration;
        }

        /// <summary>
        /// Desktop pool columns under Presets_Folder_HorizonRDSPools, again passed through a local
        /// list.
        /// </summary>
        private static ViewPresetConfiguration HorizonRdsPoolsFolderPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Folder_HorizonRDSPools };
            List<string> columns = GetDesktopPoolColumns();
            configuration.SetColumns(columns);
            return configuration;
        }

        /// <summary>
        /// Farm columns under Presets_Folder_HorizonFarms, following the same local-list form.
        /// </summary>
        private static ViewPresetConfiguration HorizonFarmsFolderPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Folder_HorizonFarms };
            List<string> columns = GetFarmColumns();
            configuration.SetColumns(columns);
            return configuration;
        }

        /// <summary>
        /// Published app columns under Presets_Applications_HorizonApplications, passed inline.
        /// </summary>
        private static ViewPresetConfiguration HorizonApplicationsPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_Applications_HorizonApplications };
            configuration.SetColumns(GetPublishedAppColumns());
            return configuration;
        }

        /// <summary>
        /// Application columns under Presets_AVD_Remote_App.
        /// </summary>
        private static ViewPresetConfiguration AvdRemoteAppPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_AVD_Remote_App };
            configuration.SetColumns(GetAvdApplicationColumns());
            return configuration;
        }

        /// <summary>
        /// Target columns from GetPvsTargetColumns under the Presets_XD_PVS_Device constant.
        /// </summary>
        private static ViewPresetConfiguration XdPvsDevicePreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_XD_PVS_Device };
            configuration.SetColumns(GetPvsTargetColumns());
            return configuration;
        }

        /// <summary>
        /// Session host columns under Presets_AVD_Machines.
        /// </summary>
        private static ViewPresetConfiguration AvdMachinesPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_AVD_Machines };
            configuration.SetColumns(GetAvdSessionHostColumns());
            return configuration;
        }

        /// <summary>
        /// No-agent machines get the summary helper instead of the full session host helper, so the
        /// two machine layouts can differ in width.
        /// </summary>
        private static ViewPresetConfiguration AvdMachinesNoAgentPreset()
        {
            ViewPresetConfiguration configuration = new ViewPresetConfiguration { PresetName = Presets_AVD_Machines_No_Agent};
            configuration.SetColumns(GetAvdSessionHostSummaryColumns());
            return configuration;
        }

        /// <summary>
        /// Returns a new repository on every call, with one entry per name in the schema's
        /// TableNames, added in enumeration order. If TableNames is empty, the result is an empty
        /// repository. GetDefaultTableCollection runs once per table on every call, so callers that
        /// need the repository repeatedly pay that cost each time.
        /// </summary>
        public static ZalriVioPresetRepository GetDefaultPresetsRepository()
        {
            ZalriVioPresetRepository repository = new ZalriVioPresetRepository();
            // Schema is read through the base ZalriVioSchemaFactory type, so the table list is the
            // one the base class holds, not one kept by this partial class.
            foreach (string tableName in ZalriVioSchemaFactory.Schema.TableNames)
            {
                // Each table name is passed both as the key and as the argument that selects its
                // default collection, which keeps key and contents matched.
                repository.AddTable(tableName, GetDefaultTableCollection(tableName));
            }
            return repository;
        }

        /// <summary>
        /// Builds the full collection for tableName and returns only its Deafult member, discarding
        /// the rest. It calls GetDefaultTableCollection directly instead of reading a repository,
        /// so changes made to a repository instance never show up here, and each call rebuilds the
        /// collection from scratch.
        /// </summary>
        public static TableLayoutDescriptor GetDefaultTableDescriptor(string tableName)
        {
            return GetDefaultTableCollection(tableName).Deafult;
        }
    }
}
