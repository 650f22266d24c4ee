/*
 * Derives one aggregate metric per call from the named performance counters in a
 * ZalriVioRecordData record: shares of stressed items, broker and delivery availability ratios,
 * per-unit averages and plain totals. Each method fetches counters with Perf by string key and
 * combines them through chained Percent, Devide, Add, Substract and ChangeNAToZero calls,
 * returning the result as object. The methods keep no state and read only the record passed in, so
 * they can be called in any order. Keys are passed exactly as spelled and cased here and must
 * match counter names held in the record.
 */
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class AggMapAccessor
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// %MidStressedComputers
            /// </summary>
            internal object MidStressedComputersShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedComputers").Percent(aggRecord.Perf("OnlineMachines"));

            /// <summary>
            /// %HighStressedComputers
            /// </summary>
            internal object HighStressedComputersShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedComputers").Percent(aggRecord.Perf("OnlineMachines"));

            /// <summary>
            /// %CriticalStressedComputers
            /// </summary>
            internal object CriticalStressedComputersShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("CriticalStressedComputers").Percent(aggRecord.Perf("OnlineMachines"));

            /// <summary>
            /// %LowStressedSessions
            /// </summary>
            internal object LowStressedSessionsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("LowStressedSessions").Percent(aggRecord.Perf("Sessions"));

            /// <summary>
            /// %MidStressedSessions
            /// </summary>
            internal object MidStressedSessionsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedSessions").Percent(aggRecord.Perf("Sessions"));

            /// <summary>
            /// %HighStressedSessions
            /// </summary>
            internal object HighStressedSessionsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedSessions").Percent(aggRecord.Perf("Sessions"));

            /// <summary>
            /// %CriticalStressedSessions
            /// </summary>
            internal object CriticalStressedSessionsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("CriticalStressedSessions").Percent(aggRecord.Perf("Sessions"));

            /// <summary>
            /// %NoStressedClientSessions
            /// </summary>
            internal object NoStressedClientSessionsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("NoStressedClientSessions").Percent(aggRecord.Perf("ClientSessionsCount"));

            /// <summary>
            /// %MidStressedClientSessions
            /// </summary>
            internal object MidStressedClientSessionsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedClientSessions").Percent(aggRecord.Perf("ClientSessionsCount"));

            /// <summary>
            /// %HighStressedClientSessions
            /// </summary>
            internal object HighStressedClientSessionsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedClientSessions").Percent(aggRecord.Perf("ClientSessionsCount"));

            /// <summary>
            /// %LowStressedProcesses
            /// </summary>
            internal object LowStressedProcessesShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("LowStressedProcesses").Percent(aggRecord.Perf("Processes"));

            /// <summary>
            /// %MidStressedProcesses
            /// </summary>
            internal object MidStressedProcessesShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedProcesses").Percent(aggRecord.Perf("Processes"));

            /// <summary>
            /// %HighStressedProcesses
            /// </summary>
            internal object HighStressedProcessesShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedProcesses").Percent(aggRecord.Perf("Processes"));

            /// <summary>
            /// %CriticalStressedProcesses
            /// </summary>
            internal object CriticalStressedProcessesShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("CriticalStressedProcesses").Percent(aggRecord.Perf("Processes"));

            /// <summary>
            /// ConnectedAgents
            /// </summary>
            internal object ConnectedEndpointsTotal(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("ConnectedExtensions").Add(aggRecord.Perf("ConnectedAgentSources")).Add(aggRecord.Perf("ConnectedNetScalers"));

            /// <summary>
            /// %LowStressedHosts
            /// </summary>
            internal object LowStressedHostsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("LowStressedHostsCount").Percent(aggRecord.Perf("HostCount"));

            /// <summary>
            /// %MidStressedHosts
            /// </summary>
            internal object MidStressedHostsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedHostsCount").Percent(aggRecord.Perf("HostCount"));

            /// <summary>
            /// %HighStressedHosts
            /// </summary>
            internal object HighStressedHostsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedHostsCount").Percent(aggRecord.Perf("HostCount"));

            /// <summary>
            /// %CriticalStressedHosts
            /// </summary>
            internal object CriticalStressedHostsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("CriticalStressedHostsCount").Percent(aggRecord.Perf("HostCount"));

            /// <summary>
            /// %LowStressedGPUs
            /// </summary>
            internal object LowStressedGpusShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("LowStressedGpusCount").Percent(aggRecord.Perf("GPUs"));

            /// <summary>
            /// %MidStressedGPUs
            /// </summary>
            internal object MidStressedGpusShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedGpusCount").Percent(aggRecord.Perf("GPUs"));

            /// <summary>
            /// %HighStressedGPUs
            /// </summary>
            internal object HighStressedGpusShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedGpusCount").Percent(aggRecord.Perf("GPUs"));

            /// <summary>
            /// %CriticalStressedGPUs
            /// </summary>
            internal object CriticalStressedGpusShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("CriticalStressedGpusCount").Percent(aggRecord.Perf("GPUs"));

            /// <summary>
            /// %LowStressedVMs
            /// </summary>
            internal object LowStressedVmsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("LowStressedVMs").Percent(aggRecord.Perf("VMHostCount"));

            /// <summary>
            /// %MidStressedVMs
            /// </summary>
            internal object MidStressedVmsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedVMs").Percent(aggRecord.Perf("VMHostCount"));

            /// <summary>
            /// %HighStressedVMs
            /// </summary>
            internal object HighStressedVmsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedVMs").Percent(aggRecord.Perf("VMHostCount"));

            /// <summary>
            /// %CriticalStressedVMs
            /// </summary>
            internal object CriticalStressedVmsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("CriticalStressedVMs").Percent(aggRecord.Perf("VMHostCount"));
            /// <summary>
            /// %LowStressedLogicalDisks
            /// </summary>
            internal object LowStressedLogicalDisksShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("LowStressedLogicalDisks").Percent(aggRecord.Perf("LogicalDisksCount"));

            /// <summary>
            /// %MidStressedLogicalDisks
            /// </summary>
            internal object MidStressedLogicalDisksShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedLogicalDisks").Percent(aggRecord.Perf("LogicalDisksCount"));

            /// <summary>
            /// %HighStressedLogicalDisks
            /// </summary>
            internal object HighStressedLogicalDisksShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedLogicalDisks").Percent(aggRecord.Perf("LogicalDisksCount"));

            /// <summary>
            /// %CriticalStressedLogicalDisks
            /// </summary>
            internal object CriticalStressedLogicalDisksShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("CriticalStressedLogicalDisks").Percent(aggRecord.Perf("LogicalDisksCount"));


            /// <summary>
            /// %LowStressedAzureResourceGroup
            /// </summary>
            internal object LowStressedResourceGroupsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("LowStressedResourceGroupCount").Percent(aggRecord.Perf("AzureResourceGroups"));

            /// <summary>
            /// %MidStressedAzureResourceGroup
            /// </summary>
            internal object MidStressedResourceGroupsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("MidStressedResourceGroupCount").Percent(aggRecord.Perf("AzureResourceGroups"));

            /// <summary>
            /// %HighStressedAzureResourceGroup
            /// </summary>
            internal object HighStressedResourceGroupsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("HighStressedResourceGroupCount").Percent(aggRecord.Perf("AzureResourceGroups"));

            /// <summary>
            /// %AzureCriticalStressedResourceGroup
            /// </summary>
            internal object CriticalStressedResourceGroupsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("CriticalStressedResourceGroupCount").Percent(aggRecord.Perf("AzureResourceGroups"));

            /// <summary>
            /// Passes HostCount to Devide as the divisor of the AvgHostCPU counter. HostCount is
            /// also the denominator of the host stress shares above, so changing how hosts are
            /// counted moves both kinds of figure together.
            /// </summary>
            internal object AverageHostCpu(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("AvgHostCPU").Devide(aggRecord.Perf("HostCount"));

            /// <summary>
            /// Same pattern as AverageHostCpu, with AvgHostMem in place of AvgHostCPU. Keeping both
            /// on one denominator keeps the CPU and memory averages for a record on the same basis.
            /// </summary>
            internal object AverageHostMemory(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("AvgHostMem").Devide(aggRecord.Perf("HostCount"));

            /// <summary>
            /// The AWS average divides by AwsRunningInstances, not by AwsInstances, which
            /// AzureAndAwsMachinesTotal reads, so the two AWS figures rest on different counters.
            /// The key AwsAvgCpuUtilzation is passed exactly as written, and it must stay that way
            /// to find the same counter.
            /// </summary>
            internal object AwsAverageCpuUtilization(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("AwsAvgCpuUtilzation").Devide(aggRecord.Perf("AwsRunningInstances"));

            /// <summary>
            /// Chains left to right: BrokersCount is joined to xdComputers through Add, then
            /// BrokersWithVDACount is applied through Substract. ChangeNAToZero, with default as
            /// its argument, is called last, so it acts on the result of the whole chain rather
            /// than on any single counter.
            /// </summary>
            internal object XdComputersWithoutVdaBrokers(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("xdComputers").Add(aggRecord.Perf("BrokersCount"))
                           .Substract(aggRecord.Perf("BrokersWithVDACount")).ChangeNAToZero(default);

            /// <summary>
            /// Reads only xdComputers and ends with the same ChangeNAToZero(default) call as
            /// XdComputersWithoutVdaBrokers, so the two differ only by the broker terms. The other
            /// methods that read xdComputers, XdAvailableDesktopsShare and
            /// CvadImpactedVdaShare15Min, use the raw counter without this step.
            /// </summary>
            internal object XdComputersSafe(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("xdComputers").ChangeNAToZero(default);

            /// <summary>
            /// Horizon counterpart of the chain above: hzMachineCount with HzConnectionServers
            /// added, then BrokersWithVDACount subtracted, and no ChangeNAToZero at the end. The
            /// same expression is written out again as the denominator of HzAvailableMachinesShare
            /// and HzPreparingMachinesShare. An edit here must be repeated there to keep the totals
            /// and the shares consistent.
            /// </summary>
            internal object HzMachinesMinusVdaBrokers(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("hzMachineCount").Add(aggRecord.Perf("HzConnectionServers")).Substract(aggRecord.Perf("BrokersWithVDACount"));

            /// <summary>
            /// Unlike HzMachinesMinusVdaBrokers, this leaves out HzConnectionServers and applies
            /// BrokersWithVDACount directly to hzMachineCount.
            /// </summary>
            internal object HzMachineCountExcludingVda(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("hzMachineCount").Substract(aggRecord.Perf("BrokersWithVDACount"));

            /// <summary>
            /// Total_Sites_Healthy (%) 
            /// </summary>
            internal object XdHealthyBrokersShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("xdHealthyBrokers").Percent(aggRecord.Perf("xdBrokersCount"));

            /// <summary>
            /// Total_Available_Machines (%) 
            /// </summary>
            internal object XdAvailableDesktopsShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("xdDesktopsAvailable").Percent(aggRecord.Perf("xdComputers"));

            /// <summary>
            /// Share of appliances with unsaved configuration. As in every Percent call in this
            /// class, the receiver is the part and the argument is the whole.
            /// </summary>
            internal object NetScalerUnsavedConfigShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("NetScalerApplianceswithUnsavedConfig").Percent(aggRecord.Perf("NetScalerAppliances"));

            /// <summary>
            /// Takes XDFolderPublishedAppsInUse as a share of xdPublishedApplications alone.
            /// XdPublishedAppsTotal adds XdpublishedAppForSite to that same counter, but that
            /// larger total is not the denominator here.
            /// </summary>
            internal object XdPublishedAppsInUseShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("XDFolderPublishedAppsInUse").Percent(aggRecord.Perf("xdPublishedApplications"));

            /// <summary>
            /// PD_Free_Desktops(%) =xd.Available.Machines% — [Desktops are available for connection].
            /// </summary>
            internal object XdAvailableDesktopsOfTotalShare(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("xdDesktopsAvailable").Percent(aggRecord.Perf("xdTotalDesktops"));

            /// <summary>
            /// PA_Available_XA_Apps = xd.Publishedenabled + Xd.PublishedPresentinFolders,.
            /// </summary>
            internal object XdPublishedAppsTotal(ZalriVioRecordData aggRecord)
            => aggRecord.Perf("xdPublishedApplications").Add(aggRecord.Perf("XdpublishedAppForSite"));

            /// <summary>
            /// Ratio of available delivery groups to all delivery groups, both read from the same
            /// record.
            /// </summary>
            internal object XdDeliveryGroupsAvailableShare(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("xdDeliveryGroupsAvailable").Percent(aggRecord.Perf("xdDeliveryGroups"));

            /// <summary>
            /// Returns the UnmanagedXDComputers counter as Perf yields it, with no arithmetic or
            /// ChangeNAToZero step.
            /// </summary>
            internal object UnmanagedXdComputers(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("UnmanagedXDComputers");

            /// <summary>
            /// Divides HzAvailableMachines by the same machine total that HzMachinesMinusVdaBrokers
            /// computes, rebuilt inline. Unlike the xd methods above, ChangeNAToZero receives the
            /// numerator's own reading as its argument rather than default.
            /// HzPreparingMachinesShare has the same shape, using HZPreparingMachines.
            /// </summary>
            internal object HzAvailableMachinesShare(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzAvailableMachines").Percent(
                                            aggRecord.Perf("hzMachineCount")
                                            .Add(aggRecord.Perf("HzConnectionServers"))
                                            .Substract(aggRecord.Perf("BrokersWithVDACount")))
                                            .ChangeNAToZero(aggRecord.Perf("HzAvailableMachines"));

            /// <summary>
            /// Healthy connection servers over all connection servers. HzConnectionServers is also
            /// one of the terms added into the Horizon machine total used by the two machine
            /// shares, so a change to that counter affects all three.
            /// </summary>
            internal object HzHealthyConnectionServersShare(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzHealthyConnectionServers").Percent(aggRecord.Perf("HzConnectionServers"));

            /// <summary>
            /// Has no ChangeNAToZero step, unlike HzAvailableFarmsShare just below, so whatever
            /// Percent returns for this pair is passed on unchanged.
            /// </summary>
            internal object HzAvailableDesktopPoolsShare(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzAvailableDesktopPools").Percent(aggRecord.Perf("HzDesktopPools"));

            /// <summary>
            /// Ends with ChangeNAToZero taking HzAvailableFarms as its argument. This is the same
            /// numerator-as-argument form used by HzAvailableMachinesShare and
            /// HzPreparingMachinesShare.
            /// </summary>
            internal object HzAvailableFarmsShare(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzAvailableFarms").Percent(aggRecord.Perf("HzFarms")).ChangeNAToZero(aggRecord.Perf("HzAvailableFarms"));

            /// <summary>
            /// Connected cloud connectors as a share of ConnectorCount, with no final
            /// ChangeNAToZero step.
            /// </summary>
            internal object ConnectedCloudConnectorsShare(ZalriVioRecordData aggRecord)
               => aggRecord.Perf("ConnectedCloudConnectors").Percent(aggRecord.Perf("ConnectorCount"));

            /// <summary>
            /// Written as a block body rather than an expression, but it performs a single Add of
            /// two counters and has no other effects.
            /// </summary>
            internal object HzDisconnectedSessionsTotal(ZalriVioRecordData aggRecord)
            {
                // Counter covering desktop pools only; it is paired with the farms-only counter
                // read next, and neither is counted in the other.
                var poolDesktops = aggRecord.Perf("HzDisconnectedSessionsPoolsOnly");
                var farmDesktops = aggRecord.Perf("HzDisconnectedSessionsFarmsOnly");
                // The pool value is the receiver of Add and the farm value its argument. No
                // ChangeNAToZero follows, so the sum is returned exactly as Add produces it.
                var sum = poolDesktops.Add(farmDesktops);
                return sum;

            }
            /// <summary>
            /// Uses the same denominator as HzAvailableMachinesShare, the third time this
            /// machine-total expression appears after HzMachinesMinusVdaBrokers. The key
            /// HZPreparingMachines is cased differently from the other Hz keys and is passed as
            /// shown. It serves both as the numerator and as the ChangeNAToZero argument, so both
            /// uses must change together.
            /// </summary>
            internal object HzPreparingMachinesShare(ZalriVioRecordData aggRecord)
                  => aggRecord.Perf("HZPreparingMachines")
                              .Percent(
                                            aggRecord.Perf("hzMachineCount")
                                            .Add(aggRecord.Perf("HzConnectionServers"))
                                            .Substract(aggRecord.Perf("BrokersWithVDACount")))
                                            .ChangeNAToZero(aggRecord.Perf("HZPreparingMachines"));

            /// <summary>
            /// (%) Launch Failure Ratio(5 min)
            /// </summary>
            internal object CvadFailedLaunchAttempts5MinShare(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("CVADFailedLaunchAttempts5min").Percent(aggRecord.Perf("CVADLaunchAttempts5min"));

            /// <summary>
            /// (%) Launch Failure Ratio(15 min) 
            /// </summary>
            internal object CvadFailedLaunchAttempts15MinShare(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("CVADFailedLaunchAttempts15min").Percent(aggRecord.Perf("CVADLaunchAttempts15min"));

            /// <summary>
            /// CVADimpacted VDA’s Ratio(15 min) 
            /// </summary>
            internal object CvadImpactedVdaShare15Min(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("CVADImpactedVdaCount15min").Percent(aggRecord.Perf("xdComputers"));

            /// <summary>
            /// Each of the five UAG averages that follow divides its own counter by HzUagCount
            /// through Devide. Changing how HzUagCount is filled shifts all five at once.
            /// </summary>
            internal object HzUagCpuLoadAverage(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzUagCpuLoadAvg").Devide(aggRecord.Perf("HzUagCount"));
            /// <summary>
            /// Used-disk-space counter over the same HzUagCount divisor as the CPU load average.
            /// </summary>
            internal object HzUagUsedDiskSpaceAverage(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzUagUsedDiskSpaceAvg").Devide(aggRecord.Perf("HzUagCount"));
            /// <summary>
            /// The memory counter read here is HzUagMemoryUtilizationPercentAvg, and it is divided
            /// by HzUagCount just like the others.
            /// </summary>
            internal object HzUagMemoryUtilizationAverage(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzUagMemoryUtilizationPercentAvg").Devide(aggRecord.Perf("HzUagCount"));
            /// <summary>
            /// Blast session capacity counter over HzUagCount.
            /// </summary>
            internal object HzUagBlastSessionCapacityAverage(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzUagBlastSessionCapacityAvg").Devide(aggRecord.Perf("HzUagCount"));
            /// <summary>
            /// PCoIP session capacity counter over HzUagCount. Its key keeps the mixed casing
            /// shown, which differs from the method name.
            /// </summary>
            internal object HzUagPcoipSessionCapacityAverage(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("HzUagPCoIPSessionCapacityAvg").Devide(aggRecord.Perf("HzUagCount"));
            /// <summary>
            /// Adds AzureMachines and AwsInstances into one total. AwsInstances is a different
            /// counter from AwsRunningInstances, the divisor of AwsAverageCpuUtilization, so this
            /// total and that average may count different sets of AWS machines.
            /// </summary>
            internal object AzureAndAwsMachinesTotal(ZalriVioRecordData aggRecord)
                => aggRecord.Perf("AzureMachines").Add(aggRecord.Perf("AwsInstances"));
        }
    }
}
