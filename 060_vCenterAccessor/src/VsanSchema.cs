/*
 * Holds the string constants for vSAN data collection: PowerShell and PowerCLI script templates,
 * plus the key names and labels used for their results. PSScripts entries are string.Format
 * templates, so literal PowerShell braces are written doubled and come out single after
 * formatting. Every template except GetEntityByName takes the vCenter server as {0}, and the
 * cluster scripts take the cluster name as {1}. The schema classes hold plain strings, some of
 * which differ from their field names.
 */
namespace vCenterAccessor
{
    public class VsanSchema
    {
        /// <summary>
        /// Per-datastore key names; the first ten values are repeated unchanged in DSHASchema.
        /// </summary>
        public class DatastoreSchema
        {
            // VirtualMachine Metrics
            public static string ReadIops = "ReadIops";
            public static string WriteIops = "WriteIops";
            public static string ReadThroughput = "ReadThroughput";
            public static string WriteThroughput = "WriteThroughput";
            public static string AverageReadLatency = "AverageReadLatency";
            public static string AverageWriteLatency = "AverageWriteLatency";
            public static string Congestion = "Congestion";
            public static string OutstandingIO = "OutstandingIO";
            public static string DedupEnabled = "DedupEnabled";
            public static string CompressionEnabled = "CompressionEnabled";

            // vSAN Metrics
            public static string vSANTotalUsedCapacity = "UsedB";
            /// <summary>
            /// These values are not their field names, so the value is the string to match:
            /// vSANTotalUsedCapacity holds "UsedB", and all five values end in B.
            /// </summary>
            public static string vSANTotalUsedPhysicallyWritten = "PhysicalUsedB";
            public static string vSANTotalUsedVMOverreserved = "OverReservedB";
            public static string vSANTotalSystemOverhead = "OverheadB";
            public static string vSANFreeCapacity = "FreeCapacityB";

            // vSAN Health Metrics
            public static string ClusterHealth = "Cluster";
            /// <summary>
            /// Values are labels with spaces and mixed case, as in "Physical disk" or "vSAN Build
            /// Recommendation", so any lookup by them depends on this exact text.
            /// </summary>
            public static string NetworkHealth = "Network";
            public static string PhysicalDisksHealth = "Physical disk";
            public static string DataHealth = "Data";
            public static string LimitsHealth = "Limits";
            public static string HCLHealth = "Hardware compatibility";
            public static string PerformanceServiceHealth = "Performance service";
            public static string BuildHealth = "vSAN Build Recommendation";
            public static string CloudHealth = "Online health";
        }

        /// <summary>
        /// Templates with a try block set $ErrorActionPreference to Stop, which turns
        /// non-terminating cmdlet errors into terminating ones so that the catch runs; finally sets
        /// it back to Continue for later scripts in the same runspace.
        /// </summary>
        public class PSScripts
        {
            // vSAN PowerShell Scripts
            public static string dataEfficiencyScript = "try{{ $ErrorActionPreference = \"Stop\"; $cluster_view = (Get-Cluster -Server \"{0}\" -Name \"{1}\").ExtensionData.MoRef\r\n" +
                                                            "                           $t = Get-VsanView -Server \"{0}\" -id VsanVcClusterConfigSystem-vsan-cluster-config-system\r\n" +
                                                           "                            $t.VsanClusterGetConfig($cluster_view).DataEfficiencyConfig}} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            /// <summary>
            /// Emits only the SpaceOverview part of the cluster's space usage.
            /// </summary>
            public static string spaceOverviewScript = "try{{ $ErrorActionPreference = \"Stop\"; $x = Get-VsanView -Server \"{0}\" -id VsanSpaceReportSystem-vsan-cluster-space-report-system\r\n" +
                                                       "                                    $cluster_view = (Get-Cluster -Server \"{0}\" -Name \"{1}\").ExtensionData.MoRef\r\n" +
                                                       "                                        $x.VsanQuerySpaceUsage($cluster_view).SpaceOverview}} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            /// <summary>
            /// Same query as spaceOverviewScript, but it emits the whole space usage result rather
            /// than only SpaceOverview.
            /// </summary>
            public static string FreeCapacityScript = "try{{ $ErrorActionPreference = \"Stop\"; $x = Get-VsanView -Server \"{0}\" -id VsanSpaceReportSystem-vsan-cluster-space-report-system\r\n" +
                                                       "                                        $cluster_view = (Get-Cluster -Server \"{0}\" -Name \"{1}\").ExtensionData.MoRef\r\n" +
                                                       "                                            $x.VsanQuerySpaceUsage($cluster_view)}} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            /// <summary>
            /// The health summary arguments are passed by position, and only the summary's Groups
            /// are emitted.
            /// </summary>
            public static string ClusterHealthSystemScript = "try{{ $ErrorActionPreference = \"Stop\"; $x = Get-VsanView -Server \"{0}\" -id VsanVcClusterHealthSystem-vsan-cluster-health-system\r\n" +
                                                            "                                $cluster_view = (Get-Cluster -Server \"{0}\" -Name \"{1}\").ExtensionData.MoRef\r\n" +
                                                            "                                    $x.VsanQueryVcClusterHealthSummary($cluster_view, $null, $null, $true, $null, $true, \"defaultView\").Groups}} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            /// <summary>
            /// {2} and {3} are joined with a dot into the stat name, so "Performance" and
            /// "ReadCacheHitRate" give -name Performance.ReadCacheHitRate; {4} is the start time,
            /// and the stats cover all disk groups of cluster {1}.
            /// </summary>
            public static string GetVsanDisksGroup = "try {{ $ErrorActionPreference = \"Stop\"; $disks = Get-VsanDiskGroup -Server \"{0}\" -cluster \"{1}\"\r\n" +
                                                     "                                        Get-VsanStat -Server \"{0}\" -entity $disks -name {2}.{3} -StartTime \"{4}\" }} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            /// <summary>
            /// {1} is the entity, {2}.* requests the stats whose names match that prefix, and {3}
            /// is the start time.
            /// </summary>
            public static string GetMetrics = "try {{$ErrorActionPreference = \"Stop\"; Get-VsanStat -Server \"{0}\" -Entity \"{1}\" -Name {2}.* -StartTime \"{3}\"}} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            /// <summary>
            /// Keeps the cluster's disk groups on the host named {2} and emits one object with only
            /// Name and Value per stat, giving a flat list across all matching groups. The metric
            /// array is built before the try block, and its names share suffixes with DSHASchema
            /// values, as in Performance.ReadCacheHitRate and ReadCacheHitRate.
            /// </summary>
            public static string GetDiskGroupsMetrics = " $MetricsArray = @(\r\n" +
                                                        "                                                    \"Performance.ReadCacheReadLatency\",\r\n" +
                                                        "                                                    \"Performance.ReadCacheWriteLatency\",\r\n" +
                                                        "                                                    \"Performance.WriteBufferWriteLatency\",\r\n" +
                                                        "                                                    \"Performance.WriteBufferReadLatency\",\r\n" +
                                                        "                                                    \"Performance.ReadCacheHitRate\",\r\n" +
                                                        "                                                    \"Performance.WriteBufferFreePercentage\")\r\n\r\n" +
                                                        "                        try{{ $ErrorActionPreference = \"Stop\"; $Diskgroup = (Get-VsanDiskGroup -Server \"{0}\" -cluster \"{1}\").Where({{$_.VMHost.Name -eq \"{2}\" }})\r\n" +
                                                        "                        foreach ($dg in $Diskgroup) {{\r\n" +
                                                        "                            $VSANStat = Get-VsanStat -Server \"{0}\" -entity $dg -name $MetricsArray -startTime \"{3}\"\r\n" +
                                                        "                            $VSANStat | ForEach-Object {{\r\n" +
                                                        "                            $obj = New-Object -TypeName psobject -Property @{{Name=($_.Name);Value=($_.Value)}}\r\n" +
                                                        "                            $obj\r\n" +
                                                        "                                    }}\r\n" +
                                                        "                        }}\r\n" +
                                                        "                        }} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            /// <summary>
            /// {0} is a cmdlet noun, not a server: formatting with "Cluster" yields Get-Cluster,
            /// and here the server is {1}.
            /// </summary>
            public static string GetEntityByName = " try{{ $ErrorActionPreference = \"Stop\"; Get-{0} -Server \"{1}\"}} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            /// <summary>
            /// Has no placeholders or braces, so string.Format leaves it unchanged.
            /// </summary>
            public static string GetPowerCliModules = "Get-Module -ListAvailable -Name vmware.*";
            /// <summary>
            /// The password is placed into the script text as {2}, which is why runScript logs a
            /// fixed phrase for failing scripts that contain Connect-VIServer. -NotDefault keeps
            /// this connection out of the default server list, and every query template names its
            /// server with -Server.
            /// </summary>
            public static string ConnectViServer = "Connect-VIServer -Server \"{0}\" -user \"{1}\" -password \"{2}\" -Force -NotDefault";
            /// <summary>
            /// Imports the core module before reading its version, so the version is found even if
            /// the module is not yet loaded in the runspace.
            /// </summary>
            public static string GetPowerCLIVersion = "Import-Module -Name VMware.VimAutomation.Core; Get-Module VMware.VimAutomation.Core | select -Property Version";
            /// <summary>
            /// Same form as GetMetrics, but the stat is fixed to vmconsumption.readiops; {1} is the
            /// entity and {2} the start time.
            /// </summary>
            public static string GetStorageViewPrivilege = "try {{$ErrorActionPreference = \"Stop\"; Get-VsanStat -Server \"{0}\" -Entity \"{1}\" -Name vmconsumption.readiops -StartTime \"{2}\"}} catch {{  $_.Exception.Message -1 }} finally{{ $ErrorActionPreference = \"Continue\"; }}";
            public static string GetPowerShellVersion = "$PSVersionTable.PSVersion";
            /// <summary>
            /// -Confirm:$false suppresses the confirmation prompt, so the command runs without
            /// input.
            /// </summary>
            public static string DisconnectViServer = "Disconnect-VIServer -Server \"{0}\" -Force -Confirm:$false";
        }

        /// <summary>
        /// Key names whose values mostly equal their field names; the first ten repeat
        /// DatastoreSchema's values.
        /// </summary>
        public class DSHASchema
        {
            // DSHAData
            public static string ReadIops = "ReadIops";
            public static string WriteIops = "WriteIops";
            public static string ReadThroughput = "ReadThroughput";
            public static string WriteThroughput = "WriteThroughput";
            public static string AverageReadLatency = "AverageReadLatency";
            public static string AverageWriteLatency = "AverageWriteLatency";
            public static string Congestion = "Congestion";
            public static string OutstandingIO = "OutstandingIO";
            public static string DedupEnabled = "DedupEnabled";
            public static string CompressionEnabled = "CompressionEnabled";
            public static string ClientCacheHitRate = "ClientCacheHitRate";
            /// <summary>
            /// Here the field name and value differ: ClientCacheHits holds "ClientCacheHitsIops".
            /// </summary>
            public static string ClientCacheHits = "ClientCacheHitsIops";

            // DGMetrics
            public static string ReadCacheReadLatency = "ReadCacheReadLatency";
            public static string ReadCacheWriteLatency = "ReadCacheWriteLatency";
            public static string WriteBufferWriteLatency = "WriteBufferWriteLatency";
            public static string WriteBufferReadLatency = "WriteBufferReadLatency";

            // NetWorkMetrics
            public static string NetworkInboundThroughput = "NetworkInboundThroughput";
            public static string NetworkInboundPacketsPerSecond = "NetworkInboundPacketsPerSecond";
            public static string NetworkInboundPacketsLossRate = "NetworkInboundPacketsLossRate";
            public static string NetworkOutboundThroughput = "NetworkOutboundThroughput";
            public static string NetworkOutboundPacketsPerSecond = "NetworkOutboundPacketsPerSecond";
            public static string NetworkOutboundPacketsLossRate = "NetworkOutboundPacketsLossRate";

            /// <summary>
            /// These two also match suffixes in GetDiskGroupsMetrics' array, though they sit
            /// outside the DGMetrics group above.
            /// </summary>
            public static string WriteBufferFreePercentage = "WriteBufferFreePercentage";
            public static string ReadCacheHitRate = "ReadCacheHitRate";
            public static string IsAllFlash = "IsAllFlash";
        }

        /// <summary>
        /// Names of disk-group properties; VMHost is the property whose Name GetDiskGroupsMetrics
        /// filters on.
        /// </summary>
        public class DisksGropus
        {
            public static string Name = "Name";
            public static string VMHost = "VMHost";
            public static string DiskGroupType = "DiskGroupType";
        }

    }
}
