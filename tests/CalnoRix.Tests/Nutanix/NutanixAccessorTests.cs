using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NutanixAccessor;
using NutanixDomain;
using PrismStandIn;
using Xunit;

namespace CalnoRix.Tests.Nutanix
{
    public class NutanixAccessorTests : IDisposable
    {
        private readonly PrismServer _prism;

        public NutanixAccessorTests()
        {
            var inventory = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Nutanix", "prism-inventory.json")));
            _prism = new PrismServer(inventory, "admin", "secret");
            _prism.Start();
        }

        public void Dispose() => _prism.Stop();

        private NutanixDataCollector Collector(string password = "secret")
        {
            var collector = new NutanixDataCollector("admin", password, _prism.BaseAddress);
            collector.CollectionError += (s, e) => throw e.GetException();
            return collector;
        }

        [Fact]
        public void Start_CollectsTheInventoryAndJoinsHostsDisksAndSnapshots()
        {
            var collector = Collector();
            NutanixRepositoryRefreshEventArgs refreshed = null;
            collector.RepositoryRefreshed += (s, e) => refreshed = e;
            collector.Start();
            collector.Stop();

            var web = collector.GetAllVMs().Single(v => v.Uuid == "v1");
            Assert.Equal("web-01", web.VMName);
            Assert.Equal("Xeon", web.CPUModel);
            Assert.Equal(100, web.VdiskReadIOPS);
            Assert.Equal(60, web.VDiskReadKBps);
            Assert.True(web.VMSnapshotExists);
            Assert.Equal(4, web.CPUCores);
            Assert.Equal(PowerState.OFF, collector.GetAllVMs().Single(v => v.Uuid == "v2").VMpowerState);
            Assert.Equal(new[] { "ntp1" }, collector.GetHostByUUID("h1").NTPServers);
            Assert.Equal("default-container", collector.GetAllDataStores().Single().Name);
            Assert.Equal(7, refreshed.CollectionModifications.Count);
            Assert.All(refreshed.CollectionModifications, c => Assert.Equal(NutanixChangesType.Add, c.ChangeType));
        }

        [Fact]
        public void Start_WithMoreVirtualMachinesThanOnePage_ReadsTheNicsOfTheLaterPages()
        {
            var vms = (JArray)_prism.Inventory["vms"];
            for (int i = 3; i <= 1001; i++)
            {
                var vm = (JObject)vms[1].DeepClone();
                vm["uuid"] = "v" + i;
                vm["vm_nics"] = new JArray(new JObject { ["ip_address"] = "10.0.0." + (i % 250) });
                vms.Add(vm);
            }
            var collector = Collector();
            collector.RepositoryRefreshed += (s, e) => { };
            collector.Start();
            collector.Stop();

            Assert.Equal("10.0.0.1", collector.GetAllVMs().Single(v => v.Uuid == "v1001").VmNics.Single().IPAddress);
        }

        [Fact]
        public void Start_AfterStop_CollectsAgain()
        {
            var collector = Collector();
            collector.RepositoryRefreshed += (s, e) => { };
            collector.Start();
            collector.Stop();
            _prism.Inventory["vms"][0]["name"] = "web-02";

            collector.Start();
            collector.Stop();

            Assert.Equal("web-02", collector.GetAllVMs().Single(v => v.Uuid == "v1").VMName);
        }

        [Fact]
        public void Start_AfterTheLocalClockWentBackAnHour_CollectsTheChangedInventory()
        {
            var collector = Collector();
            collector.RepositoryRefreshed += (s, e) => { };
            // Summer time, then winter time: the local clock goes back an hour as at the autumn change.
            using (var zone = new LocalZone("Etc/GMT-2"))
            {
                collector.Start();
                collector.Stop();
                _prism.Inventory["vms"][0]["name"] = "web-02";
                zone.Set("Etc/GMT-1");

                collector.Start();
                collector.Stop();
            }

            Assert.Equal("web-02", collector.GetAllVMs().Single(v => v.Uuid == "v1").VMName);
        }

        // With the controller-VM filter the older list names only controller VMs; the others come
        // from the newer list alone and still join their host.
        [Fact]
        public void Start_WithTheControllerVmFilter_JoinsAVmToItsHost()
        {
            const string settings = @"SOFTWARE\CalnoRix\ZalriVio\Agent\Nutanix";
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(settings))
                key.SetValue("EnableFilterByCVM", 1);
            try
            {
                var collector = Collector();
                collector.RepositoryRefreshed += (s, e) => { };
                collector.Start();
                collector.Stop();

                Assert.Equal("Xeon", collector.GetAllVMs().Single(v => v.Uuid == "v1").CPUModel);
            }
            finally
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(settings))
                    key.DeleteValue("EnableFilterByCVM", false);
            }
        }

        [Fact]
        public void PostData_PowersOnAVmOnTheAppliance()
        {
            var collector = Collector();
            var status = collector.PostData("vms", "v2", NutanixAccessor.Records.Enums.Action.PowerOnVM, "", "", "");

            Assert.Equal(NutanixEnums.StatusCode.Created, status);
            Assert.Equal("on", (string)_prism.Inventory["vms"][1]["power_state"]);
            Assert.Equal(NutanixEnums.StatusCode.BadRequest,
                collector.PostData("vms", "v2", NutanixAccessor.Records.Enums.Action.PowerOnVM, "", "", ""));
        }

        [Fact]
        public void Start_WithWrongPassword_ReportsBadCredentials()
        {
            var ex = Assert.Throws<Exception>(() => Collector("wrong").Start());
            Assert.Equal("User name or password is incorrect", ex.Message);
        }

        [Fact]
        public void Start_WithNoVirtualMachines_CollectsAnEmptyList()
        {
            foreach (string list in new[] { "vms", "virtual_disks", "snapshots" })
                _prism.Inventory[list] = new JArray();
            var collector = Collector();
            collector.RepositoryRefreshed += (s, e) => { };
            collector.Start();
            collector.Stop();

            Assert.Empty(collector.GetAllVMs());
            Assert.Single(collector.GetAllDataStores());
        }

        [Fact]
        public void Start_WhenTheApplianceIsGone_ReportsTheAddress()
        {
            var collector = Collector();
            _prism.Stop();

            var ex = Assert.Throws<Exception>(() => collector.Start());
            Assert.Equal("There was an error accessing the service at the supplied address.", ex.Message);
        }
    }
}
