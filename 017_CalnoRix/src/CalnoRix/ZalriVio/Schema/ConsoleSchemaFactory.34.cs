/*
 * Builds console table layouts from a preset name for folders, logical disks, FSLogix disks,
 * events, hosts, datastores, datastores on hosts, vDisks, NetScalers, load balancers, service
 * groups, services and HDX sessions. Every method takes the same path: it creates a
 * TableLayoutDescriptor labelled with the preset, picks one column list for that preset, adds
 * those columns in the order the list gives, then passes a fixed table key, the preset and the
 * layout to ApplyTableColumns and returns the layout. An unknown preset name throws a plain
 * Exception that names it. Each method maps names on its own, so the same preset text can select
 * different columns in different tables.
 */
using System;
using System.Collections.Generic;

using CalnoRix.ZalriVio.Client.Console;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Schema
{
  public partial class ConsoleSchemaFactory: ZalriVioSchemaFactory
  {
    /// <summary>
    /// Folder layouts accept 23 presets. Shared constants and literal strings such as "AWS Default"
    /// and "LDC Default" sit side by side in this switch.
    /// </summary>
    private static TableLayoutDescriptor CreateFoldersLayout(string presetName)
    {
      // The layout is created before the preset is checked. If the name is rejected, the exception
      // abandons this object before any column is added or applied.
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      // The null is only a placeholder. Every case that does not throw assigns a list from a
      // column helper, so the loop below never starts from this null.
      List<string> tableColumns = null;

      // A C# string switch matches exactly and is case-sensitive, so "aws default" reaches the
      // default branch and throws. The compiler also requires distinct case values, so each
      // accepted name picks exactly one list.
      switch (presetName)
      {
        case DefaultPresetName:
          tableColumns = GetClusterSummaryColumns();
          break;
        case Presets_XD_Site:
          tableColumns = DeliveryGroupFolderColumns();
          break;

        case Presets_XD_DG:
          tableColumns = DeliveryGroupColumns();
          break;

        // Literal cases must match the caller's text character for character. Unlike the named
        // constants, they are not tied to a shared symbol.
        case "CVAD Brokers":
          tableColumns = BrokerSiteColumns();
          break;
        case Preset_Cloud_Connections:
          tableColumns = CloudSummaryColumns();
          break;

        case "AWS Default":
          tableColumns = AwsFolderSummaryColumns();
          break;
        case "AWS Detailed Cost":
          tableColumns = AwsFolderCostColumns();
          break;
        case Presets_Azure_Subscription:
          tableColumns = AzureSubscriptionFullColumns();
          break;
        case Presets_Azure_Resource_Group:
          tableColumns = AzureSubscriptionSummaryColumns();
          break;
        case Presets_Folder_vSphereCluster:
          tableColumns = ClusterHaDrsColumns();
          break;
        case Presets_Folder_Hypervisors_Default:
          tableColumns = ClusterFullColumns();
          break;
        case Nutanix_AHV_Clusters:
          tableColumns = ClusterSummaryColumns();
          break;
        case Vsan_Cluster:
          tableColumns = ClusterVsanColumns();
          break;
        case "LDC Default":
          tableColumns = ComputerFolderColumns();
          break;
        case Presets_HorizonDesktopPoolsFolder:
          tableColumns = HorizonDesktopPoolColumns();
          break;
        case Presets_HorizonPods: //"Horizon Pods":
          tableColumns = HorizonSiteColumns();
          break;
        case "Horizon Connection Servers":
          tableColumns = HorizonPodColumns();
          break;
        case Presets_EUCEnvironments: //"EUC Environments":
          tableColumns = CitrixComputerGroupColumns();
          break;
        case Presets_HorizonEnvironments: //"Horizon Environments":
          tableColumns = HorizonPodSummaryColumns();
          break;
        case Presets_Folder_HorizonRDSPools:
          tableColumns = GetDesktopPoolColumns();
          break;
        case Presets_Folder_HorizonFarms:
          tableColumns = GetFarmColumns();
          break;
        case Presets_XD_CloudConnectors:
          tableColumns = CloudConnectorSiteColumns();
          break;
        case Presets_XD_CitrixDataCollectionHealth:
          tableColumns = CvadDataCollectionColumns();
          break;
        // Any unlisted name ends here. For example, "Foo" produces the message "There is no such
        // preset with the name 'Foo'", and nothing has been applied yet.
        default:
          throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      // Columns are added one at a time in the helper's order. That order is the order in which
      // AddColumn receives them.
      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }

      // This runs only after every column is in place. "Folders" is the table key that pairs with
      // this preset.
      ApplyTableColumns("Folders", presetName, layout);

      return layout;
    }

    /// <summary>
    /// Logical disk layouts accept four presets. "Detailed Activity" also appears in
    /// CreateVDisksLayout, but there it selects a different helper list.
    /// </summary>
    private static TableLayoutDescriptor CreateLogicalDisksLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      switch (presetName)
      {
        case DefaultPresetName:
          tableColumns = GetLogicalDiskColumns();
          break;
        case "Detailed Activity":
          tableColumns = GetLogicalDiskPerformanceColumns();
          break;
        case Presets_LogicalDisk_Info:
          tableColumns = GetLogicalDiskSpaceColumns();
          break;
        case Presets_NetworkDrives_Info:
          tableColumns = GetNetworkDriveColumns();
          break;        
        default:
          throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }

      // The key "LogicalDisks" is written without spaces. It is passed together with the caller's
      // preset, exactly as given.
      ApplyTableColumns("LogicalDisks", presetName, layout);

      return layout;
    }

    /// <summary>
    /// FSLogix disks accept only the default preset. The switch has a single case, so every other
    /// name throws.
    /// </summary>
    private static TableLayoutDescriptor CreateFsLogixDisksLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      switch (presetName)
      {
        case DefaultPresetName:
          tableColumns = GetFsLogixDiskColumns();
          break;
        default:
          throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }

      ApplyTableColumns("FsLogixDisks", presetName, layout);

      return layout;
    }

    /// <summary>
    /// Events also accept only the default preset, and any other name throws before a column is
    /// added.
    /// </summary>
    private static TableLayoutDescriptor CreateEventsLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      switch (presetName)
      {
        case DefaultPresetName:
          tableColumns = EventLogEntryColumns();
          break;
        default:
          throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }

      // DefaultPresetName is passed here instead of presetName. The switch rejects every other
      // name, so both hold the same value whenever this line runs.
      ApplyTableColumns("Events", DefaultPresetName, layout);

      return layout;
    }



    /// <summary>
    /// Host layouts accept 11 presets. The score views "CPU Score", "RAM Score", "Network Score"
    /// and "Disk Score" are chosen by literal text, while the overall score view uses a constant.
    /// </summary>
    private static TableLayoutDescriptor CreateHostsLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      switch (presetName)
      {
        case DefaultPresetName:
          tableColumns = GetVirtualHostColumns();
          break;
        case Presets_Host_Detailed_Info:
          tableColumns = GetHostHardwareColumns();
          break;
        case Presets_Host_XenServer:
          tableColumns = GetHostCapacityColumns();
          break;
        case Presets_Host_vSphere:
          tableColumns = GetHostSummaryColumns();
          break;
        case Presets_Host_HyperV:
          tableColumns = GetHostStorageColumns();
          break;
        case "CPU Score":
          tableColumns = GetHostCpuColumns();
          break;
        case "RAM Score":
          tableColumns = GetHostMemoryColumns();
          break;
        case "Network Score":
          tableColumns = GetHostNetworkColumns();
          break;
        case Presets_Host_Hosts_Scores:
          tableColumns = GetHostOverallScoreColumns();
          break;
        case "Disk Score":
          tableColumns = GetHostDiskColumns();
          break;
        case Nutanix_AHV:
          tableColumns = GetHostBasicColumns();
          break;
        default:
          throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }
      // "Hosts" is applied with the caller's preset once the chosen host columns are in the
      // layout.
      ApplyTableColumns("Hosts", presetName, layout);

      return layout;
    }

    /// <summary>
    /// Datastore layouts accept six presets. The default and the literals "IOPS Detailed View",
    /// "Latency Detailed View", "Detailed Datastore Info" and "vSAN Performance" also appear in
    /// CreateDatastoresOnHostsLayout, where each selects a different helper list. The same preset
    /// therefore gives two distinct layouts for the two tables.
    /// </summary>
    private static TableLayoutDescriptor CreateDatastoresLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      switch (presetName)
      {
        case DefaultPresetName:
          tableColumns = GetDatastoreColumns();
          break;
        case "IOPS Detailed View":
          tableColumns = GetDatastoreIopsColumns();
          break;
        case "Latency Detailed View":
          tableColumns = GetDatastoreLatencyColumns();
          break;
        case "Detailed Datastore Info":
          tableColumns = GetDatastoreCapacityColumns();
          break;
        case Vsan_Health:
          tableColumns = GetVsanHealthColumns();
          break;
        case "vSAN Performance":
          tableColumns = DatastoreVsanColumns();
          break;
        
        default:
          throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }
      // "Datastores" is the key for the per-datastore table. The per-host variant below uses its
      // own key.
      ApplyTableColumns("Datastores", presetName, layout);

      return layout;
    }

    /// <summary>
    /// This shares five preset names with CreateDatastoresLayout, but its vSAN network case uses a
    /// separate constant, Vsan_Host_Network, rather than Vsan_Health.
    /// </summary>
    private static TableLayoutDescriptor CreateDatastoresOnHostsLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      switch (presetName)
      {
        case DefaultPresetName:
          tableColumns = DatastoreHostPerformanceColumns();
          break;
        case "IOPS Detailed View":
          tableColumns = DatastoreIopsPathColumns();
          break;
        case "Latency Detailed View":
          tableColumns = DatastoreLatencyColumns();
          break;
        case "Detailed Datastore Info":
          tableColumns = DatastoreMaintenanceColumns();
          break;
        case Vsan_Host_Network:
          tableColumns = DatastoreVsanNetworkColumns();
          break;
        case "vSAN Performance":
          tableColumns = DatastoreVsanCacheColumns();
          break;
        default:
          throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }
      // The key "Datastores on Hosts" contains spaces, unlike the other keys in this file, and is
      // passed exactly as written.
      ApplyTableColumns("Datastores on Hosts", presetName, layout);

      return layout;
    }

    /// <summary>
    /// Virtual disk layouts accept seven presets. Several are hypervisor-specific defaults, and one
    /// is an Azure disk preset, each with its own helper.
    /// </summary>
    private static TableLayoutDescriptor CreateVDisksLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      switch (presetName)
      {
        case DefaultPresetName:
          tableColumns = VirtualDiskPerformanceColumns();
          break;
        case "Detailed Activity":
          tableColumns = VirtualDiskSeekColumns();
          break;
        
        case Presets_VDisk_Info:
          tableColumns = VirtualDiskConfigColumns();
          break;
        case Presets_VDisk_XenServer_Default:
          tableColumns = VirtualDiskPowerColumns();
          break;
        case Presets_VDisk_HyperV_Default:
          tableColumns = VirtualDiskPowerBasicColumns();
          break;
        case Nutanix_AHV_Default:
          tableColumns = VirtualDiskFlashColumns();
          break;
        case Presets_Azure_Disk:
          tableColumns = AzureDiskColumns();
          break;
        default:
          throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }
      // "vDisks" keeps its lowercase first letter. The key text is passed to ApplyTableColumns
      // unchanged.
      ApplyTableColumns("vDisks", presetName, layout);

      return layout;
    }

    /// <summary>
    /// This method and the four below use an equality test instead of a switch. C# string ==
    /// compares values, so only text equal to DefaultPresetName gets past it.
    /// </summary>
    private static TableLayoutDescriptor CreateNetScalersLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      // Only the default name passes. Any other text, whatever its case, reaches the throw below.
      if (presetName == DefaultPresetName)
      {
        tableColumns = NetScalerColumns();
      }
      else
      {
        throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }
      // "NetScalers" is applied after the NetScaler columns are in place.
      ApplyTableColumns("NetScalers", presetName, layout);

      return layout;
    }

    /// <summary>
    /// Load balancers accept only the default preset, which selects the NetScaler load balancer
    /// column list.
    /// </summary>
    private static TableLayoutDescriptor CreateLoadBalancersLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      if (presetName == DefaultPresetName)
      {
        tableColumns = NetScalerLoadBalancerColumns();
      }
      else
      {
        throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }

      // The key "LoadBalancers" is paired with the validated default preset.
      ApplyTableColumns("LoadBalancers", presetName, layout);

      return layout;
    }

    /// <summary>
    /// Service groups accept only the default preset and use their own NetScaler column helper.
    /// </summary>
    private static TableLayoutDescriptor CreateLBServiceGroupsLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      if (presetName == DefaultPresetName)
      {
        tableColumns = NetScalerServiceGroupColumns();
      }
      else
      {
        throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }

      // "LBServiceGroups" is passed once the service group columns have all been added.
      ApplyTableColumns("LBServiceGroups", presetName, layout);

      return layout;
    }

    /// <summary>
    /// Load balancer services accept only the default preset. Their columns come from a helper
    /// separate from the service group list.
    /// </summary>
    private static TableLayoutDescriptor CreateLBServicesLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      if (presetName == DefaultPresetName)
      {
        tableColumns = GetLoadBalancerServiceColumns();
      }
      else
      {
        throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }

      // "LBServices" is a separate key from "LBServiceGroups", even though the two tables are
      // built the same way.
      ApplyTableColumns("LBServices", presetName, layout);

      return layout;
    }

    /// <summary>
    /// HDX sessions accept only the default preset. As elsewhere, any other name throws before any
    /// column is added.
    /// </summary>
    private static TableLayoutDescriptor CreateHDXSessionsLayout(string presetName)
    {
      TableLayoutDescriptor layout = new TableLayoutDescriptor(presetName);
      List<string> tableColumns = null;
      if (presetName == DefaultPresetName)
      {
        tableColumns = GetHdxSessionColumns();
      }
      else
      {
        throw new Exception(string.Format("There is no such preset with the name '{0}'", presetName));
      }

      foreach (string columnName in tableColumns)
      {
        layout.AddColumn(columnName);
      }
      // "HDXSessions" is the last table key in this file. Its call completes the layout that is
      // returned.
      ApplyTableColumns("HDXSessions", presetName, layout);

      return layout;
    }
  }
}
