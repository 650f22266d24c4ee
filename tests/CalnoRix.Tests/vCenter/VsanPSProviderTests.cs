using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Microsoft.Win32;
using vCenterAccessor;
using Xunit;

namespace CalnoRix.Tests.vCenter
{
    // The vSAN collector runs PowerCLI scripts. No script engine runs here: the PowerShell stand-in
    // hands each script to the ScriptHost a test sets, which answers as PowerCLI would.
    [Collection("Machine registry")]
    public class VsanPSProviderTests : IDisposable
    {
        private readonly List<string> _scripts = new List<string>();

        public VsanPSProviderTests()
        {
            // What a machine with .NET Framework 4.5 or later holds, as the collector checks it.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full").Dispose();
        }

        public void Dispose() => ScriptHost(null);

        internal static void ScriptHost(Func<string, IEnumerable> host) =>
            typeof(System.Management.Automation.PowerShell).GetProperty("ScriptHost").SetValue(null, host);

        private static PSObject Metric(string name, object value)
        {
            var metric = new PSObject();
            metric.Properties.Add(new PSNoteProperty("Name", name));
            metric.Properties.Add(new PSNoteProperty("Value", value));
            return metric;
        }

        private IEnumerable PowerCli(string script)
        {
            _scripts.Add(script);
            if (script.Contains("$PSVersionTable"))
                return new[] { "5.1.19041" };
            if (script.Contains("Get-Module VMware.VimAutomation.Core"))
                return new[] { "@{Version=12.0.0}" };
            if (script.Contains("Get-VsanStat") && script.Contains("VMConsumption.*"))
                return new[] { Metric("VMConsumption.ReadIops", 120), Metric("VMConsumption.AverageReadLatency", "1.5") };
            return new object[0];
        }

        [Fact]
        public void GetDatastoreInfo_SendsPowerCliScriptsAndReadsTheirMetrics()
        {
            ScriptHost(PowerCli);
            var provider = VsanFactory.GetVsanProvider(DataType.PSProvider, "administrator", "secret", "corp");
            provider.ConnenctTovSAN("https://vc.corp.local/sdk");

            var info = provider.GetDatastoreInfo("Cluster", "esx1");

            Assert.True(provider.IsConnected);
            Assert.Contains("Connect-VIServer -Server \"vc.corp.local\" -user \"administrator\" -password \"secret\" -Force -NotDefault", _scripts);
            Assert.Contains(_scripts, s => s.Contains("Get-VsanStat -Server \"vc.corp.local\" -Entity \"Cluster\" -Name VMConsumption.*"));
            Assert.Equal(120f, info.ReadIOPS);
            Assert.Equal(1.5f, info.ReadLatency);
        }

        private static PSObject DiskGroup(string name, string host, string type)
        {
            var group = new PSObject();
            group.Properties.Add(new PSNoteProperty("Name", name));
            group.Properties.Add(new PSNoteProperty("VMHost", host));
            group.Properties.Add(new PSNoteProperty("DiskGroupType", type));
            return group;
        }

        [Fact]
        public void UpdatevSANDiskGroups_GivesAHostWithAHybridGroupAHybridConfigurationAndAnotherAllFlash()
        {
            ScriptHost(script => script.Contains("Get-VsanDiskGroup -Server \"vc.corp.local\"")
                ? new[] { DiskGroup("Disk group (0001)", "esx1", "AllFlash"), DiskGroup("Disk group (0002)", "esx1", "Hybrid"), DiskGroup("Disk group (0003)", "esx2", "AllFlash") }
                : PowerCli(script));
            var provider = VsanFactory.GetVsanProvider(DataType.PSProvider, "administrator", "secret", "corp");
            provider.ConnenctTovSAN("https://vc.corp.local/sdk");

            provider.UpdatevSANDiskGroups();

            Assert.Equal("Hybrid", provider.GetDatastoreInfo("Cluster", "esx1").DiskConfiguration);
            Assert.Equal("All Flash", provider.GetDatastoreInfo("Cluster", "esx2").DiskConfiguration);
            Assert.Equal("", provider.GetDatastoreInfo("Cluster", "esx3").DiskConfiguration);
        }

        private static vCenterAccessor.Records.vmClusterRecord Cluster(string id, string name) => new vCenterAccessor.Records.vmClusterRecord(new Vim25Api.ObjectContent
        {
            obj = new Vim25Api.ManagedObjectReference { type = "ClusterComputeResource", Value = id },
            propSet = new[] { new Vim25Api.DynamicProperty { name = "name", val = name } },
        });

        [Fact]
        public void checkStorageViewPrivilege_IsRefusedForAClusterWhoseVsanStatsTheUserMayNotView()
        {
            ScriptHost(script => script.Contains("-Entity \"Restricted\" -Name vmconsumption.readiops")
                ? throw new InvalidOperationException("Permission to perform this operation was denied. Required privilege 'StorageProfile.View' on managed object with id 'ClusterComputeResource-domain-c9'.")
                : PowerCli(script));
            var provider = VsanFactory.GetVsanProvider(DataType.PSProvider, "administrator", "secret", "corp");
            provider.ConnenctTovSAN("https://vc.corp.local/sdk");

            Assert.False(provider.checkStorageViewPrivilege(Cluster("domain-c9", "Restricted")));
            Assert.True(provider.checkStorageViewPrivilege(Cluster("domain-c8", "Cluster")));
            Assert.Contains(_scripts, s => s.Contains("Get-VsanStat -Server \"vc.corp.local\" -Entity \"Cluster\" -Name vmconsumption.readiops"));
        }

        [Fact]
        public void GetVsanDSHAInfo_ADiskGroupWithoutAReading_KeepsTheOtherGroupsLatency()
        {
            ScriptHost(script => script.Contains("foreach ($dg in $Diskgroup)")
                ? new[] { Metric("Performance.ReadCacheReadLatency", 9), Metric("Performance.ReadCacheReadLatency", null) }
                : PowerCli(script));
            var provider = VsanFactory.GetVsanProvider(DataType.PSProvider, "administrator", "secret", "corp");
            provider.ConnenctTovSAN("https://vc.corp.local/sdk");

            Assert.Equal(9f, provider.GetVsanDSHAInfo("esx1", "Cluster").LatencyRcRead);
        }

        [Fact]
        public void GetVsanDSHAInfo_DiskGroupReadingsWithFractions_GiveTheBusiestGroupsLatency()
        {
            // Get-VsanStat gives each reading's Value as a Double.
            ScriptHost(script => script.Contains("foreach ($dg in $Diskgroup)")
                ? new[] { Metric("Performance.ReadCacheReadLatency", 0.4), Metric("Performance.ReadCacheReadLatency", 9.0) }
                : PowerCli(script));
            var provider = VsanFactory.GetVsanProvider(DataType.PSProvider, "administrator", "secret", "corp");
            provider.ConnenctTovSAN("https://vc.corp.local/sdk");

            Assert.Equal(9f, provider.GetVsanDSHAInfo("esx1", "Cluster").LatencyRcRead);
        }

        [Fact]
        public void ConnenctTovSAN_PasswordWithDollarAndQuote_IsNotExpandedInTheDoubleQuotedArgument()
        {
            ScriptHost(PowerCli);
            var provider = VsanFactory.GetVsanProvider(DataType.PSProvider, "administrator", "Pa$$w0rd\"1", "corp");
            provider.ConnenctTovSAN("https://vc.corp.local/sdk");

            Assert.Contains(_scripts, s => s.StartsWith("Connect-VIServer") && s.Contains("-password \"Pa`$`$w0rd`\"1\" -Force"));
        }

        [Fact]
        public void ConnenctTovSAN_WhenConnectViServerRefusesTheLogin_IsNotConnected()
        {
            ScriptHost(script => script.StartsWith("Connect-VIServer") ? throw new InvalidOperationException("incorrect user name or password") : PowerCli(script));
            var provider = VsanFactory.GetVsanProvider(DataType.PSProvider, "administrator", "wrong", "corp");
            provider.ConnenctTovSAN("https://vc.corp.local/sdk");

            Assert.False(provider.IsConnected);
            Assert.Equal("Problem with vSAN data collection", provider.ErrorMsg);
        }

        [Fact]
        public void ConnenctTovSAN_WithoutAScriptEngine_ReportsTheMissingPowerShell()
        {
            var provider = VsanFactory.GetVsanProvider(DataType.PSProvider, "administrator", "secret", "corp");
            provider.ConnenctTovSAN("https://vc.corp.local/sdk");

            Assert.False(provider.IsConnected);
            Assert.Equal("PowerShell version 5.0 or higher should be installed", provider.ErrorMsg);
        }
    }
}
