/*
 * Fills the aggMap expression registry with one delegate per named statistic, so each metric can
 * be reached by its string key and evaluated against a session-stat object. Most entries are
 * lambdas that cast the incoming object to one specific aggregation-bearing stat type and read the
 * value stored in its AggResult under the same string as the registry key. The cost entries are
 * bound to method groups of this class instead. Registration only stores delegates: no cast or
 * lookup runs until an entry is invoked, so passing the wrong object type fails at evaluation
 * time, not here. aggMap must already exist before RegisterExpressions runs.
 */
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.FilteringModels;
using ZalriVio.Core.Menu;
using ZalriVio.ConfigurationModels.GeneralModels;
using ZalriVio.ConfigurationModels.JsonExtensions;
using ZalriVio.Core.Agent;
using log4net;
using Newtonsoft.Json;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Instructions.Instructions.AgentsManagement;
using CalnoRix.ZalriVio.Instructions.Instructions.AgentsManagement.GetStatsImplementations;
using CalnoRix.ZalriVio.Store.StatsData;
using CalnoRix.ZalriVio.Instructions;
using ZalriVio.Core.ClientServerWebApiProxy;
using ZalriVio.WebSocket.Common;
using CalnoRix.Configuration.Lib.Interfaces;
using CalnoRix.Configuration.Lib;
using System.Security.Policy;
using CalnoRix.ZalriVio.Client.Stats;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats

{
    public partial class AggMapAccessor
    {
        /// <summary>
        /// Straight-line assignments into aggMap.Expressions with no branching and no return value;
        /// the registry contents are its only effect. aggMap is dereferenced on every line, so
        /// calling this while aggMap is null throws a NullReferenceException on the first
        /// assignment and registers nothing. The key strings are the contract for anything that
        /// reads the registry, and their prefixes are deliberately varied (AZ, Az, Azure, Hz, HZ,
        /// xd, XD). A lookup has to use the spelling registered here.
        /// </summary>
        private void RegisterExpressions()
        {
            // This is the only entry without a cast, because AvgCPU is read directly from the
            // parameter's own type. It therefore works for any stat object, while every other
            // lambda below demands a specific derived type.
            aggMap.Expressions["CPU"] = (ssd) => ssd.AvgCPU;
            // This line sets the pattern for the lambdas that follow: an explicit cast, then
            // AggResult indexed by the same string as the registry key. The cast is checked only
            // when the delegate is invoked. An object that is not this type, or derived from it,
            // throws InvalidCastException. A null argument casts to null and then fails on
            // AggResult with a NullReferenceException. A new metric needs one line here with
            // matching strings, and its value exists only if AggResult holds that key.
            aggMap.Expressions["DisconnectedComputers"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["DisconnectedComputers"];
            aggMap.Expressions["Machines"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["Machines"];
            // Sessions and TotalSessions are two separate stored values read independently, and no
            // relation between them is enforced in this registry.
            aggMap.Expressions["Sessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["Sessions"];
            aggMap.Expressions["TotalSessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["TotalSessions"];
            // Computers get four stress buckets (Low, Mid, High, Critical), each its own AggResult
            // lookup. No total across levels is computed here, so any sum has to be built from the
            // separate entries.
            aggMap.Expressions["LowStressedComputers"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["LowStressedComputers"];
            aggMap.Expressions["MidStressedComputers"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedComputers"];
            aggMap.Expressions["HighStressedComputers"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedComputers"];
            aggMap.Expressions["CriticalStressedComputers"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["CriticalStressedComputers"];
            aggMap.Expressions["LowStressedSessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["LowStressedSessions"];
            aggMap.Expressions["MidStressedSessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedSessions"];
            aggMap.Expressions["HighStressedSessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedSessions"];
            aggMap.Expressions["CriticalStressedSessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["CriticalStressedSessions"];
            // Client sessions register only No, Mid and High buckets. Asking the registry for
            // LowStressedClientSessions or CriticalStressedClientSessions finds no entry from this
            // method.
            aggMap.Expressions["NoStressedClientSessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["NoStressedClientSessions"];
            aggMap.Expressions["MidStressedClientSessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedClientSessions"];
            aggMap.Expressions["HighStressedClientSessions"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedClientSessions"];
            aggMap.Expressions["LowStressedProcesses"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["LowStressedProcesses"];
            aggMap.Expressions["MidStressedProcesses"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedProcesses"];
            aggMap.Expressions["HighStressedProcesses"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedProcesses"];
            aggMap.Expressions["CriticalStressedProcesses"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["CriticalStressedProcesses"];
            aggMap.Expressions["ConnectedSources"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["ConnectedSources"];
            // Hosts, Gpus, VMs, LogicalDisks and ResourceGroups repeat the four-level pattern on
            // the same stat type as the lines above, so one object of that type can answer all of
            // these keys.
            aggMap.Expressions["LowStressedHosts"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["LowStressedHosts"];
            aggMap.Expressions["MidStressedHosts"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedHosts"];
            aggMap.Expressions["HighStressedHosts"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedHosts"];
            aggMap.Expressions["CriticalStressedHosts"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["CriticalStressedHosts"];
            aggMap.Expressions["LowStressedGpus"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["LowStressedGpus"];
            aggMap.Expressions["MidStressedGpus"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedGpus"];
            aggMap.Expressions["HighStressedGpus"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedGpus"];
            aggMap.Expressions["CriticalStressedGpus"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["CriticalStressedGpus"];
            aggMap.Expressions["LowStressedVMs"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["LowStressedVMs"];
            aggMap.Expressions["MidStressedVMs"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedVMs"];
            aggMap.Expressions["HighStressedVMs"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedVMs"];
            aggMap.Expressions["CriticalStressedVMs"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["CriticalStressedVMs"];
            aggMap.Expressions["LowStressedLogicalDisks"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["LowStressedLogicalDisks"];
            aggMap.Expressions["MidStressedLogicalDisks"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedLogicalDisks"];
            aggMap.Expressions["HighStressedLogicalDisks"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedLogicalDisks"];
            aggMap.Expressions["CriticalStressedLogicalDisks"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["CriticalStressedLogicalDisks"];
            aggMap.Expressions["LowStressedResourceGroups"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["LowStressedResourceGroups"];
            aggMap.Expressions["MidStressedResourceGroups"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["MidStressedResourceGroups"];
            aggMap.Expressions["HighStressedResourceGroups"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["HighStressedResourceGroups"];
            aggMap.Expressions["CriticalStressedResourceGroups"] = (ssd) => ((AgumentSearchLiveDatagridSessionStatWithAggregations)ssd).AggResult["CriticalStressedResourceGroups"];
            // These three read from a different stat type than the live-datagrid entries above.
            // The registry therefore mixes entries that need different runtime types, and only the
            // key decides which type the caller has to supply.
            aggMap.Expressions["AvgHostCPU"] = (ssd) => ((AgumentVirtualDesktopKPISessionStatWithAggregations)ssd).AggResult["AvgHostCPU"];
            aggMap.Expressions["AvgHostMem"] = (ssd) => ((AgumentVirtualDesktopKPISessionStatWithAggregations)ssd).AggResult["AvgHostMem"];
            aggMap.Expressions["AwsAvgCpuUtilzation"] = (ssd) => ((AgumentVirtualDesktopKPISessionStatWithAggregations)ssd).AggResult["AwsAvgCpuUtilzation"];
            // From here the cast target changes from line to line, and keys with a shared prefix
            // do not share a type. For example, xdComputers and xdHealthyBrokers cast to different
            // stat types. Check each line's cast before passing an object rather than inferring
            // the type from the key.
            aggMap.Expressions["xdComputers"] = (ssd) => ((AgumentCitrixXaDesktopInventorySessionStatWithAggregations)ssd).AggResult["xdComputers"];
            aggMap.Expressions["vdaMachines"] = (ssd) => ((AgumentHzDesktopsInventorySessionStatWithAggregations)ssd).AggResult["vdaMachines"];
            aggMap.Expressions["hzMachineCount"] = (ssd) => ((AgumentVmwareHorizonPodsSessionStatWithAggregations)ssd).AggResult["hzMachineCount"];
            aggMap.Expressions["HzMachinesWithoutConnectionServersCount"] = (ssd) => ((AgumentVmwareHorizonPodsSessionStatWithAggregations)ssd).AggResult["HzMachinesWithoutConnectionServersCount"];
            aggMap.Expressions["xdHealthyBrokers"] = (ssd) => ((AgumentCitrixXenAppKPISessionStatWithAggregations)ssd).AggResult["xdHealthyBrokers"];
            aggMap.Expressions["xdMachinesAvailable"] = (ssd) => ((AgumentCitrixXaDesktopInventorySessionStatWithAggregations)ssd).AggResult["xdMachinesAvailable"];

            aggMap.Expressions["NetScalerApplianceswithUnsavedConfig"] = (ssd) => ((AgumentNetscalerApplianceStatusSessionStatWithAggregations)ssd).AggResult["NetScalerApplianceswithUnsavedConfig"];
            // XDFolderInUsePublishedRatio and ConnectedCloudConnectors further down cast to the
            // same stat type even though they sit apart in this list.
            aggMap.Expressions["XDFolderInUsePublishedRatio"] = (ssd) => ((AgumentObviNexInventorySessionStatWithAggregations)ssd).AggResult["XDFolderInUsePublishedRatio"];
            aggMap.Expressions["xdPercentageofDesktopsAvailable"] = (ssd) => ((AgumentCitrixXaDesktopInventorySessionStatWithAggregations)ssd).AggResult["xdPercentageofDesktopsAvailable"];
            aggMap.Expressions["xdPublishedApplications"] = (ssd) => ((AgumentCitrixXaWorkerGroupsInventorySessionStatWithAggregations)ssd).AggResult["xdPublishedApplications"];
            aggMap.Expressions["xdDeliveryGroupsAvailable"] = (ssd) => ((AgumentCitrixXaWorkerGroupsInventorySessionStatWithAggregations)ssd).AggResult["xdDeliveryGroupsAvailable"];
            aggMap.Expressions["xdUnmanagedComputers"] = (ssd) => ((AgumentCitrixXaDesktopInventorySessionStatWithAggregations)ssd).AggResult["xdUnmanagedComputers"];
            // The Hz…Percent keys return stored values and no ratio is computed here. Their scale,
            // whether a fraction or 0 to 100, is whatever the producing object put into AggResult.
            aggMap.Expressions["HzAvailableMachinesPercent"] = (ssd) => ((AgumentVmwareHorizonPodsSessionStatWithAggregations)ssd).AggResult["HzAvailableMachinesPercent"];
            aggMap.Expressions["HzHealthyConnectionServersPercent"] = (ssd) => ((AgumentVmwareHorizonPodsSessionStatWithAggregations)ssd).AggResult["HzHealthyConnectionServersPercent"];
            aggMap.Expressions["HzAvailableDesktopPoolsPercent"] = (ssd) => ((AgumentVmwareHorizonPodsSessionStatWithAggregations)ssd).AggResult["HzAvailableDesktopPoolsPercent"];
            aggMap.Expressions["HzAvailableFarmsPercent"] = (ssd) => ((AgumentVmwareHorizonPodsSessionStatWithAggregations)ssd).AggResult["HzAvailableFarmsPercent"];
            aggMap.Expressions["ConnectedCloudConnectors"] = (ssd) => ((AgumentObviNexInventorySessionStatWithAggregations)ssd).AggResult["ConnectedCloudConnectors"];
            aggMap.Expressions["HzDisconnectedSessions"] = (ssd) => ((AgumentCitrixXaDesktopInventorySessionStatWithAggregations)ssd).AggResult["HzDisconnectedSessions"];
            aggMap.Expressions["HZPreparingMachinesPercent"] = (ssd) => ((AgumentVmwareHorizonPodsSessionStatWithAggregations)ssd).AggResult["HZPreparingMachinesPercent"];
            // The 5min and 15min failure rates are distinct keys on the same KPI type. The time
            // window is fixed by the key, not passed as a parameter, so another window would need
            // its own AggResult entry and its own registration line.
            aggMap.Expressions["CVADLaunchAttemptsFailureRate5min"] = (ssd) => ((AgumentVirtualDesktopKPISessionStatWithAggregations)ssd).AggResult["CVADLaunchAttemptsFailureRate5min"];
            aggMap.Expressions["CVADLaunchAttemptsFailureRate15min"] = (ssd) => ((AgumentVirtualDesktopKPISessionStatWithAggregations)ssd).AggResult["CVADLaunchAttemptsFailureRate15min"];
            aggMap.Expressions["CVADImpactedVdaPercent15min"] = (ssd) => ((AgumentVirtualDesktopKPISessionStatWithAggregations)ssd).AggResult["CVADImpactedVdaPercent15min"];
            aggMap.Expressions["HzUagCpuLoadAvg"] = (ssd) => ((AgumentCitrixCVADUnmanagedAgentsKPISessionStatWithAggregations)ssd).AggResult["HzUagCpuLoadAvg"];
            aggMap.Expressions["HzUagUsedDiskSpaceAvg"] = (ssd) => ((AgumentCitrixCVADUnmanagedAgentsKPISessionStatWithAggregations)ssd).AggResult["HzUagUsedDiskSpaceAvg"];
            aggMap.Expressions["HzUagMemoryUtilizationPercentAvg"] = (ssd) => ((AgumentCitrixCVADUnmanagedAgentsKPISessionStatWithAggregations)ssd).AggResult["HzUagMemoryUtilizationPercentAvg"];
            aggMap.Expressions["HzUagBlastSessionCapacityAvg"] = (ssd) => ((AgumentCitrixCVADUnmanagedAgentsKPISessionStatWithAggregations)ssd).AggResult["HzUagBlastSessionCapacityAvg"];
            aggMap.Expressions["HzUagPCoIPSessionCapacityAvg"] = (ssd) => ((AgumentCitrixCVADUnmanagedAgentsKPISessionStatWithAggregations)ssd).AggResult["HzUagPCoIPSessionCapacityAvg"];
            // CloudMachines, CloudRunningMachines, CloudStoppedMachines and AwsEc2Instances all
            // cast to one stat type, so a single object of that type serves all four lookups.
            aggMap.Expressions["CloudMachines"] = (ssd) => ((AgumentAWSClientNodeInventorySessionStatWithAggregations)ssd).AggResult["CloudMachines"];
            aggMap.Expressions["CloudRunningMachines"] = (ssd) => ((AgumentAWSClientNodeInventorySessionStatWithAggregations)ssd).AggResult["CloudRunningMachines"];
            
            aggMap.Expressions["CloudStoppedMachines"] = (ssd) => ((AgumentAWSClientNodeInventorySessionStatWithAggregations)ssd).AggResult["CloudStoppedMachines"];

            
            aggMap.Expressions["AwsEc2Instances"] = (ssd) => ((AgumentAWSClientNodeInventorySessionStatWithAggregations)ssd).AggResult["AwsEc2Instances"];


            // From here the cost keys are bound to method groups rather than lambdas. Each named
            // method must match the delegate signature of Expressions, taking the stat object and
            // returning the value, or the assignment does not compile. Which stat type they expect
            // and how they read it is decided inside those methods, so these lines reveal nothing
            // about it.
            aggMap.Expressions["AzureTotalComputeCost"] = GetAzureTotalComputeCost;
            aggMap.Expressions["AzureTotalNetworkCost"] = GetAzureTotalNetworkCost;
            aggMap.Expressions["AzureTotalSnapshotCost"] = GetAzureTotalSnapshotCost;
            aggMap.Expressions["AzureTotalMachineCost"] = GetAzureTotalMachineCost;
            aggMap.Expressions["AzureTotalScaleSetCost"] = GetAzureTotalScaleSetCost;
            aggMap.Expressions["AzureTotalDiskCost"] = GetAzureTotalDiskCost;
            aggMap.Expressions["AZInterContinentalBandwidthCost"] = GetAZInterContinentalBandwidthCost;
            aggMap.Expressions["AZInterRegionBandwidthCost"] = GetAZInterRegionBandwidthCost;
            aggMap.Expressions["AZGlobalNetworkRoutingBandwidthIngressCost"] = GetAZGlobalNetworkRoutingBandwidthIngressCost;
            aggMap.Expressions["AZGlobalNetworkRoutingBandwidthEgressCost"] = GetAZGlobalNetworkRoutingBandwidthEgressCost;
            aggMap.Expressions["AZTotalBandwidthCost"] = GetAZTotalBandwidthCost;
            aggMap.Expressions["AzureTotalStorageAccountCost"] = GetAzureTotalStorageAccountCost;
            aggMap.Expressions["AzureStoppedMachinesCost"] = GetAzureStoppedMachinesCost;
            aggMap.Expressions["AzurePublicIpCost"] = GetAzurePublicIpCost;
            aggMap.Expressions["AzureNetworkSecurityGroupsCost"] = GetAzureNetworkSecurityGroupsCost;
            aggMap.Expressions["AzureNetworkWatcherCost"] = GetAzureNetworkWatcherCost;
            aggMap.Expressions["AzureApplicationInsightsCost"] = GetAzureApplicationInsightsCost;
            aggMap.Expressions["AzureLogAnalyticsCost"] = GetAzureLogAnalyticsCost;
            aggMap.Expressions["AzureEventHubCost"] = GetAzureEventHubCost;
            aggMap.Expressions["AzureAutomationAccountCost"] = GetAzureAutomationAccountCost;
            aggMap.Expressions["AzureSqlServerCost"] = GetAzureSqlServerCost;
            aggMap.Expressions["AzureKeyVaultCost"] = GetAzureKeyVaultCost;
            aggMap.Expressions["AzureAppServiceCost"] = GetAzureAppServiceCost;
            aggMap.Expressions["AzureAppServicePlanCost"] = GetAzureAppServicePlanCost;
            aggMap.Expressions["AzureComputeGalleryCost"] = GetAzureComputeGalleryCost;
            aggMap.Expressions["AzureDDoSProtectionPlanCost"] = GetAzureDDoSProtectionPlanCost;
            aggMap.Expressions["AzureComputeImagesCost"] = GetAzureComputeImagesCost;
            aggMap.Expressions["AzureNetAppFilesCost"] = GetAzureNetAppFilesCost;
            aggMap.Expressions["AzureBastionCost"] = GetAzureBastionCost;
            aggMap.Expressions["AZNetworkGatewayCost"] = GetAZNetworkGatewayCost;

            // cost data last month ***********************
            aggMap.Expressions["AZComputeCostLastMonth"] = GetAZComputeCostLastMonth;
            // Key names and method names diverge in this block. The keys carry an AZ prefix and a
            // LastMonth suffix, while several bound methods do not; for example
            // AZStorageAccountsCostLastMonth is bound to GetAzStorageAccountsCost. Lookups go by
            // the key string, so renaming a method changes nothing for readers of the registry,
            // but renaming a key does.
            aggMap.Expressions["AZNetworkCostLastMonth"] = GetAZNetworkCostLastMonth;
            aggMap.Expressions["AZSnapshotCostLastMonth"] = GetAZSnapshotCostLastMonth;
            aggMap.Expressions["AZMachineCostLastMonth"] = GetAZMachineCostLastMonth;
            aggMap.Expressions["AZScaleSetCostLastMonth"] = GetAZScaleSetCostLastMonth;
            aggMap.Expressions["AZDiskCostLastMonth"] = GetAZDiskCostLastMonth;
            aggMap.Expressions["AZStorageAccountsCostLastMonth"] = GetAzStorageAccountsCost;
            aggMap.Expressions["AZLastMonthStoppedMachinesCost"] = GetAzStoppedMachinesCost;
            aggMap.Expressions["AZPublicIpCostLastMonth"] = GetAzPublicIpCost;
            aggMap.Expressions["AZNetworkSecurityGroupsCostLastMonth"] = GetAzNetworkSecurityGroupsCost;
            aggMap.Expressions["AZNetworkWatcherCostLastMonth"] = GetAzNetworkWatcherCost;
            aggMap.Expressions["AZApplicationInsightsCostLastMonth"] = GetAzApplicationInsightsCost;
            aggMap.Expressions["AZLogAnalyticsCostLastMonth"] = GetAzLogAnalyticsCost;
            aggMap.Expressions["AZEventHubCostLastMonth"] = GetAzEventHubCost;
            aggMap.Expressions["AZAutomationAccountCostLastMonth"] = GetAzAutomationAccountCost;
            aggMap.Expressions["AZSqlServerCostLastMonth"] = GetAzSqlServerCost;
            aggMap.Expressions["AZKeyVaultCostLastMonth"] = GetAzKeyVaultCost;
            aggMap.Expressions["AZAppServiceCostLastMonth"] = GetAzAppServiceCost;
            aggMap.Expressions["AZAppServicePlanCostLastMonth"] = GetAzAppServicePlanCost;
            aggMap.Expressions["AZComputeGalleryCostLastMonth"] = GetAzComputeGalleryCost;
            aggMap.Expressions["AZDDoSProtectionPlanCostLastMonth"] = GetAzDdosProtectionPlanCost;
            aggMap.Expressions["AZComputeImagesCostLastMonth"] = GetAzComputeImagesCost;
            aggMap.Expressions["AZNetAppFilesCostLastMonth"] = GetAzNetAppFilesCost;
            aggMap.Expressions["AZBastionCostLastMonth"] = GetAzBastionCost;
            aggMap.Expressions["AZNetworkGatewayCostLastMonth"] = GetAzNetworkGatewayCost;
            // This key has no LastMonth suffix and is bound to a method group like the rest of the
            // block. Nothing on this line ties it to last-month data beyond its position.
            aggMap.Expressions["AZForecastCost"] = GetAzForecastCost;



            // The four Avd cost entries are method groups, while the Avd stress entries below are
            // lambdas. Cost and stress values for the same area therefore go through different
            // evaluation paths.
            aggMap.Expressions["AvdMachineCost"] = GetAvdMachineCost;
            aggMap.Expressions["AvdTotalDiskCost"] = GetAvdTotalDiskCost;
            aggMap.Expressions["AvdOsDiskCost"] = GetAvdOsDiskCost;
            aggMap.Expressions["AvdDataDiskCost"] = GetAvdDataDiskCost;


            // Stress buckets for three session families (Avd, Hz, Xd) all cast to one stat type.
            // They use Med rather than the Mid spelling of the earlier keys, so a request for
            // AvdMidStressedSessions finds no entry.
            aggMap.Expressions["AvdLowStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["AvdLowStressedSessions"];

            aggMap.Expressions["AvdMedStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["AvdMedStressedSessions"];
            aggMap.Expressions["AvdHighStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["AvdHighStressedSessions"];
            aggMap.Expressions["AvdCriticalStressedSessions"]=(ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["AvdCriticalStressedSessions"];
            aggMap.Expressions["HzLowStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["HzLowStressedSessions"];
            aggMap.Expressions["HzMedStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["HzMedStressedSessions"];
            aggMap.Expressions["HzHighStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["HzHighStressedSessions"];
            aggMap.Expressions["HzCriticalStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["HzCriticalStressedSessions"];
            aggMap.Expressions["XdLowStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["XdLowStressedSessions"];
            aggMap.Expressions["XdMedStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["XdMedStressedSessions"];
            aggMap.Expressions["XdHighStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["XdHighStressedSessions"];
            aggMap.Expressions["XdCriticalStressedSessions"] = (ssd) => ((WVDCostSessionStatWithAggregations)ssd).AggResult["XdCriticalStressedSessions"];

            // Managed-user buckets are one set of four on this stat type. The only difference from
            // the plain user keys below is the word Managed, so LowStressedUserSessions and
            // LowStressedManagedUserSessions read different AggResult entries.
            aggMap.Expressions["LowStressedManagedUserSessions"] = (ssd) => ((UniversalConsoleSessionStatWithAggregations)ssd).AggResult["LowStressedManagedUserSessions"];
            aggMap.Expressions["MedStressedManagedUserSessions"] = (ssd) => ((UniversalConsoleSessionStatWithAggregations)ssd).AggResult["MedStressedManagedUserSessions"];
            aggMap.Expressions["HighStressedManagedUserSessions"] = (ssd) => ((UniversalConsoleSessionStatWithAggregations)ssd).AggResult["HighStressedManagedUserSessions"];
            aggMap.Expressions["CriticalStressedManagedUserSessions"] = (ssd) => ((UniversalConsoleSessionStatWithAggregations)ssd).AggResult["CriticalStressedManagedUserSessions"];

            aggMap.Expressions["LowStressedUserSessions"] = (ssd) => ((UniversalConsoleSessionStatWithAggregations)ssd).AggResult["LowStressedUserSessions"];
            aggMap.Expressions["MedStressedUserSessions"] = (ssd) => ((UniversalConsoleSessionStatWithAggregations)ssd).AggResult["MedStressedUserSessions"];
            aggMap.Expressions["HighStressedUserSessions"] = (ssd) => ((UniversalConsoleSessionStatWithAggregations)ssd).AggResult["HighStressedUserSessions"];
            aggMap.Expressions["CriticalStressedUserSessions"] = (ssd) => ((UniversalConsoleSessionStatWithAggregations)ssd).AggResult["CriticalStressedUserSessions"];

            // The short-path session count and percentage are fetched under two independent keys.
            // Neither is derived from the other here, and nothing in this method keeps them
            // consistent.
            aggMap.Expressions["AvdAvailableMachinePercentage"] = (ssd) => ((WVDAvdHostpoolOverviewSessionStatWithAggregations)ssd).AggResult["AvdAvailableMachinePercentage"];
            aggMap.Expressions["AvdShortPathSessionsCount"] = (ssd) => ((WVDAvdHostpoolOverviewSessionStatWithAggregations)ssd).AggResult["AvdShortPathSessionsCount"];
            aggMap.Expressions["AvdShortPathSessionsPercentage"] = (ssd) => ((WVDAvdHostpoolOverviewSessionStatWithAggregations)ssd).AggResult["AvdShortPathSessionsPercentage"];



            // These three read stored percentages from the same hostpool overview type as the
            // three entries above, so one object of that type serves all six keys.
            aggMap.Expressions["AvdAppGroupSrvLimitPercent"] = (ssd) => ((WVDAvdHostpoolOverviewSessionStatWithAggregations)ssd).AggResult["AvdAppGroupSrvLimitPercent"];
            aggMap.Expressions["AvdHostPoolSrvLimitPercent"] = (ssd) => ((WVDAvdHostpoolOverviewSessionStatWithAggregations)ssd).AggResult["AvdHostPoolSrvLimitPercent"];
            aggMap.Expressions["AvdWorkspaceSrvLimitPercent"] = (ssd) => ((WVDAvdHostpoolOverviewSessionStatWithAggregations)ssd).AggResult["AvdWorkspaceSrvLimitPercent"];


            // This is the only entry cast to this monitor type. Passing any other stat object to
            // AzRateLimitUsagePercentage throws when the delegate is invoked.
            aggMap.Expressions["AzRateLimitUsagePercentage"] = (ssd) => ((AzureMonitorSessionStatWithAggregations)ssd).AggResult["AzRateLimitUsagePercentage"];

            // Both entries share one observer stat type. AzRetriesPastHour returns whatever value
            // the producer stored, with no time window applied in this lambda.
            aggMap.Expressions["AzureAipVariancePercentage"] = (ssd) => ((AgumentAzureComputeObserverSessionStatWithAggregations)ssd).AggResult["AzureAipVariancePercentage"];
            aggMap.Expressions["AzRetriesPastHour"] = (ssd) => ((AgumentAzureComputeObserverSessionStatWithAggregations)ssd).AggResult["AzRetriesPastHour"];

            // The five budget keys sit on one governance stat type. Like every lambda in this
            // method, AzBudgetState is returned as stored, with no conversion.
            aggMap.Expressions["AzBudgetState"] = (ssd) => ((UniversalConsoleGovernanceSessionStatWithAggregations)ssd).AggResult["AzBudgetState"];
            aggMap.Expressions["AzBudgetCount"] = (ssd) => ((UniversalConsoleGovernanceSessionStatWithAggregations)ssd).AggResult["AzBudgetCount"];
            aggMap.Expressions["AzBudgetPercentRemaining"] = (ssd) => ((UniversalConsoleGovernanceSessionStatWithAggregations)ssd).AggResult["AzBudgetPercentRemaining"];
            aggMap.Expressions["AzBudgetDaysToExpiration"] = (ssd) => ((UniversalConsoleGovernanceSessionStatWithAggregations)ssd).AggResult["AzBudgetDaysToExpiration"];
            aggMap.Expressions["AzBudgetPercentOfSubscriptions"] = (ssd) => ((UniversalConsoleGovernanceSessionStatWithAggregations)ssd).AggResult["AzBudgetPercentOfSubscriptions"];

            // The four percentage keys share one stat type, and none of them is recomputed here
            // from counts.
            aggMap.Expressions["FsLogixPercentageHealthyProfileContainers"] = (ssd) => ((WVDFsLogixSessionStatWithAggregations)ssd).AggResult["FsLogixPercentageHealthyProfileContainers"];
            aggMap.Expressions["FsLogixPercentageHealthyOfficeContainers"] = (ssd) => ((WVDFsLogixSessionStatWithAggregations)ssd).AggResult["FsLogixPercentageHealthyOfficeContainers"];
            aggMap.Expressions["FsLogixPercentSuccessfulDiskCompactionEvents"] = (ssd) => ((WVDFsLogixSessionStatWithAggregations)ssd).AggResult["FsLogixPercentSuccessfulDiskCompactionEvents"];
            aggMap.Expressions["FsLogixPercentageEnforcedAppMaskingRules"] = (ssd) => ((WVDFsLogixSessionStatWithAggregations)ssd).AggResult["FsLogixPercentageEnforcedAppMaskingRules"];

            // This is the only key registered for this overview stat type; invoking it with any
            // other object throws InvalidCastException.
            aggMap.Expressions["LogicalDisksFreeSpacePercentage"] = (ssd) => ((StatisticsOverviewSessionStatWithAggregations)ssd).AggResult["LogicalDisksFreeSpacePercentage"];

            aggMap.Expressions["CitrixLicenseServersCount"] = (ssd) => ((HealthCenterSessionStatWithAggregations)ssd).AggResult["CitrixLicenseServersCount"];
            // AzureTotalCost and AZCostLastMonth are read directly from AggResult on the cost-KPI
            // grid type. They are not summed here from the per-service cost entries registered
            // above.
            aggMap.Expressions["AzureTotalCost"] = (ssd) => ((GetAzureCostKPIsForGridsSessionStatWithAggregations)ssd).AggResult["AzureTotalCost"];

            aggMap.Expressions["AZCostLastMonth"] = (ssd) => ((GetAzureCostKPIsForGridsSessionStatWithAggregations)ssd).AggResult["AZCostLastMonth"];
            // This entry is bound to a method group instead of an AggResult lookup. Nothing in
            // this method constrains its result beyond the shared delegate signature.
            aggMap.Expressions["AZRegionsCostMonthToDate"] = BuildAzRegionsCostJson;

            aggMap.Expressions["AzAnnualCost"] = BuildAzAnnualCostJson;
            // This is the final registration, and the method ends without any validation. A key
            // not listed in this method is simply not added by it.
            aggMap.Expressions["AzTotalAnnualCost"] = GetAzTotalAnnualCost;

        }
    }
}
