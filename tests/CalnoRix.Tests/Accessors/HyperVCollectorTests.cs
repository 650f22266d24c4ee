using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using HyperVCollector;
using Xunit;

namespace CalnoRix.Tests.Accessors
{
    // The Hyper-V host's collection and VM power action through WMI, answered by the System.Management
    // stand-in from the repository that WMI_REPOSITORY names (written here from the host's VMs).
    public class HyperVCollectorTests : IDisposable
    {
        private const string Web = "5E1A0C21-7B3D-4E61-9A0B-1C2D3E4F5A61", Db = "7F2B1D32-8C4E-4F72-AB1C-2D3E4F5A6B72";
        private readonly List<string> files = new List<string>();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", null);
            files.ForEach(File.Delete);
        }

        // The host row, two VMs and a replica (mode 2), which the collection leaves out.
        private const string Vms = @"
{""Name"": ""HV01"", ""ElementName"": ""HV01"", ""Caption"": ""Hosting Computer System"", ""ReplicationMode"": 0, ""EnabledState"": 2},
{""Name"": """ + Web + @""", ""ElementName"": ""web01"", ""Caption"": ""Virtual Machine"", ""ReplicationMode"": 0, ""EnabledState"": 2},
{""Name"": """ + Db + @""", ""ElementName"": ""db01"", ""Caption"": ""Virtual Machine"", ""ReplicationMode"": 1, ""EnabledState"": 3},
{""Name"": ""9A3C2E43-9D5F-4083-BC2D-3E4F5A6B7C83"", ""ElementName"": ""web01-replica"", ""Caption"": ""Virtual Machine"", ""ReplicationMode"": 2, ""EnabledState"": 3}";

        private void Host(string vms = Vms, bool denied = false, string v2Classes = "", string namespaces = "")
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            files.Add(path);
            File.WriteAllText(path, @"{""namespaces"": {
""root\\virtualization\\v2"": {""denied"": " + (denied ? "true" : "false") + @", ""classes"": {""Msvm_ComputerSystem"": {
  ""types"": {""ReplicationMode"": ""uint16"", ""EnabledState"": ""uint16"", ""CreationClassName"": ""string"", ""LastReplicationTime"": ""datetime""},
  ""instances"": [" + vms.Replace(@"""Caption""", @"""CreationClassName"": ""Msvm_ComputerSystem"", ""Caption""") + @"]}" + v2Classes + @"}},
""root\\cimv2"": {""classes"": {""Win32_ComputerSystem"": {""types"": {""TotalPhysicalMemory"": ""uint64""},
  ""instances"": [{""TotalPhysicalMemory"": 34359738368, ""Manufacturer"": ""Contoso""}]},
""Win32_Processor"": {""types"": {""NumberOfCores"": ""uint32"", ""NumberOfLogicalProcessors"": ""uint32""},
  ""instances"": [{""NumberOfCores"": 8, ""NumberOfLogicalProcessors"": 16}, {""NumberOfCores"": 8, ""NumberOfLogicalProcessors"": 16}]}}}" + namespaces + "}}");
            Environment.SetEnvironmentVariable("WMI_REPOSITORY", path);
        }

        private static VMState? State(CollectionResult result, string vm) =>
            result.VMValues.TryGetValue(new VMMetric(vm, "vmPowerState"), out var state) ? (VMState?)state : null;

        [Fact]
        public void Collect_ListsTheHostsVMsWithTheirStateAndTheHostsValues()
        {
            Host();

            var result = new Collector(null, e => { }).Collect(false);

            Assert.Equal(new[] { (Web, "web01"), (Db, "db01") }, result.VMs.Select(vm => (vm.Key, vm.Value)));
            Assert.Equal(((VMState?)VMState.Running, (VMState?)VMState.Off), (State(result, Web), State(result, Db)));
            Assert.Equal((34359738368UL, "Contoso"), ((ulong)result.HostValues["PhysicalMem"], (string)result.HostValues["ServerVendor"]));
            Assert.Null(result.DatastoreValues);
        }

        [Fact]
        public void Collect_OnATwoSocketHost_CountsTheCoresAndLogicalProcessorsOfBothSockets()
        {
            Host();

            var result = new Collector(null, e => { }).Collect(false);

            Assert.Equal((16, 32), ((int)result.HostValues["CPUTotalCores"], (int)result.HostValues["CPULogicalProcessors"]));
        }

        [Fact]
        public void Collect_OnAClusteredHost_PutsEachDiskOnTheSharedVolumeItsPathIsOn()
        {
            Host(v2Classes: @", ""Msvm_StorageAllocationSettingData"": {""instances"": [
{""InstanceID"": ""Microsoft:" + Web + @"\\D1"", ""Caption"": ""Hard Disk Image"", ""HostResource"": [""C:\\ClusterStorage\\Volume10\\web01.vhdx""]}]}",
                namespaces: @", ""root\\MSCluster"": {""classes"": {""MSCluster_Resource"": {""types"": {""IsClusterSharedVolume"": ""boolean""}, ""instances"": [
{""Id"": ""csv-1"", ""Name"": ""Cluster Disk 1"", ""IsClusterSharedVolume"": true}, {""Id"": ""csv-10"", ""Name"": ""Cluster Disk 10"", ""IsClusterSharedVolume"": true}]},
""MSCluster_ClusterSharedVolumeToResource"": {""instances"": [
{""GroupComponent"": ""MSCluster_ClusterSharedVolume.Name=\""C:\\\\ClusterStorage\\\\Volume1\"""", ""PartComponent"": ""MSCluster_Resource.Name=\""Cluster Disk 1\""""},
{""GroupComponent"": ""MSCluster_ClusterSharedVolume.Name=\""C:\\\\ClusterStorage\\\\Volume10\"""", ""PartComponent"": ""MSCluster_Resource.Name=\""Cluster Disk 10\""""}]}}}");

            var result = new Collector(null, e => { }).Collect(true);

            var disk = result.VDisks.Single().Key;
            Assert.Equal(("Cluster Disk 10", "csv-10"), ((string)result.VDiskValues[new VDiskMetric(disk, "DatastoreName")], (string)result.VDiskValues[new VDiskMetric(disk, "DatastoreGuid")]));
        }

        [Fact]
        public void Collect_UnderATurkishCulture_PutsADiskOnItsSharedVolumeWhateverTheCaseOfItsPath()
        {
            Host(v2Classes: @", ""Msvm_StorageAllocationSettingData"": {""instances"": [
{""InstanceID"": ""Microsoft:" + Web + @"\\D1"", ""Caption"": ""Hard Disk Image"", ""HostResource"": [""C:\\ClusterStorage\\vdi\\web01.vhdx""]}]}",
                namespaces: @", ""root\\MSCluster"": {""classes"": {""MSCluster_Resource"": {""types"": {""IsClusterSharedVolume"": ""boolean""}, ""instances"": [
{""Id"": ""csv-1"", ""Name"": ""Cluster Disk 1"", ""IsClusterSharedVolume"": true}]},
""MSCluster_ClusterSharedVolumeToResource"": {""instances"": [
{""GroupComponent"": ""MSCluster_ClusterSharedVolume.Name=\""C:\\\\ClusterStorage\\\\VDI\"""", ""PartComponent"": ""MSCluster_Resource.Name=\""Cluster Disk 1\""""}]}}}");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The readers run in parallel; in Turkish, I and i are not the same letter in two cases.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            CollectionResult result;
            try
            {
                result = new Collector(null, e => { }).Collect(true);
            }
            finally
            {
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = null;
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            Assert.Equal<object>("Cluster Disk 1", result.VDiskValues[new VDiskMetric(result.VDisks.Single().Key, "DatastoreName")]);
        }

        [Fact]
        public void Collect_WithTwoVMsNamedAlikeButForCase_KeepsBothVMsAndTheirStates()
        {
            Host(Vms.Replace(@"""db01""", @"""WEB01"""));

            var result = new Collector(null, e => { }).Collect(false);

            Assert.Equal(new[] { (Web, "web01"), (Db, "WEB01") }, result.VMs.Select(vm => (vm.Key, vm.Value)));
            Assert.Equal(((VMState?)VMState.Running, (VMState?)VMState.Off), (State(result, Web), State(result, Db)));
        }

        [Fact]
        public void PowerOff_TurnsTheVMOffAndARepeatIsRefusedByTheHost()
        {
            Host();

            Operations.PowerOff(Web, @"HV01\admin", "secret");

            Assert.Equal(VMState.Off, State(new Collector(null, e => { }).Collect(false), Web));
            var e = Assert.Throws<Exception>(() => Operations.PowerOff(Web, @"HV01\admin", "secret"));
            Assert.Equal("An error occurred while changing VM state: InvalidStateForThisOperation", e.Message);
        }

        [Fact]
        public void Collect_WhenTheHostRefusesAccess_Throws()
        {
            Host(denied: true);

            var e = Assert.Throws<ManagementException>(() => new Collector(null, x => { }).Collect(false));

            Assert.Equal(ManagementStatus.AccessDenied, e.ErrorCode);
        }

        [Fact]
        public void Collect_OnAHostWithoutVMs_GivesNoVMsButTheHostsValues()
        {
            Host(Vms.Split('\n')[1].TrimEnd(',', '\r'));

            var result = new Collector(null, e => { }).Collect(false);

            Assert.Empty(result.VMs);
            Assert.Empty(result.VMValues);
            Assert.Equal<object>("Contoso", result.HostValues["ServerVendor"]);
        }

        [Fact]
        public void Collect_WithAVMLackingItsState_ReportsTheReaderAndKeepsTheVMs()
        {
            Host(Vms.Replace(@", ""EnabledState"": 3}", "}"));
            var errors = new ConcurrentQueue<Exception>();

            var result = new Collector(null, errors.Enqueue).Collect(false);

            Assert.Equal(2, result.VMs.Count);
            Assert.Contains(errors, e => e.Message == "An error occurred while reading vmPowerState");
            Assert.Null(State(result, Web));
        }
    }

    // The host's maintenance mode: its cluster cmdlets run as a script, handed to the ScriptHost
    // that the PowerShell stand-in gives scripts to (shared with the vSAN tests, hence their collection).
    [Collection("Machine registry")]
    public class HyperVOperationsTests
    {
        [Fact]
        public void HostMaintainenceMode_RunsTheClusterNodeScripts()
        {
            var scripts = new List<string>();
            vCenter.VsanPSProviderTests.ScriptHost(script => { scripts.Add(script); return new object[0]; });
            try
            {
                Operations.EnableHostMaintainenceMode();
                Operations.DisableHostMaintainenceMode();
            }
            finally
            {
                vCenter.VsanPSProviderTests.ScriptHost(null);
            }

            Assert.Equal(new[] { "PowerShell {Suspend-ClusterNode -Drain}", "PowerShell {Resume-ClusterNode -Failback Immediate}" }, scripts);
        }
    }
}
