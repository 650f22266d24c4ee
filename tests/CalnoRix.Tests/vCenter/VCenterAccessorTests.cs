using System;
using System.Collections;
using System.Linq;
using vCenterAccessor;
using VCenterStandIn;
using Vim25Api;
using Xunit;

namespace CalnoRix.Tests.vCenter
{
    public class VCenterAccessorTests : IDisposable
    {
        private readonly VCenterHost _vcenter;

        public VCenterAccessorTests()
        {
            _vcenter = new VCenterHost(Inventory(), "administrator", "secret");
            _vcenter.Start();
        }

        public void Dispose() => _vcenter.Stop();

        private static ManagedObjectReference Ref(string type, string value) => new ManagedObjectReference { type = type, Value = value };

        private static ObjectContent Object(string type, string value, params object[] properties) => new ObjectContent
        {
            obj = Ref(type, value),
            propSet = Enumerable.Range(0, properties.Length / 2).Select(i => new DynamicProperty { name = (string)properties[2 * i], val = properties[2 * i + 1] }).ToArray(),
        };

        private static VCenterInventory Inventory(bool empty = false)
        {
            var inventory = new VCenterInventory
            {
                serviceContent = new ServiceContent
                {
                    about = new AboutInfo { apiType = "VirtualCenter", fullName = "vCenter stand-in" },
                    rootFolder = Ref("Folder", "group-d1"), propertyCollector = Ref("PropertyCollector", "propertyCollector"),
                    viewManager = Ref("ViewManager", "ViewManager"), sessionManager = Ref("SessionManager", "SessionManager"),
                    perfManager = Ref("PerformanceManager", "PerfMgr"),
                },
            };
            inventory.objects.Add(Object("Folder", "group-d1", "name", "Datacenters", "childEntity", empty ? new ManagedObjectReference[0] : new[] { Ref("Datacenter", "dc-1") }));
            inventory.objects.Add(Object("PerformanceManager", "PerfMgr", "perfCounter", new[] { new PerfCounterInfo { key = 2 }, new PerfCounterInfo { key = 6 } }));
            if (empty)
                return inventory;
            inventory.objects.Add(Object("Datacenter", "dc-1", "name", "DC", "parent", Ref("Folder", "group-d1"), "hostFolder", Ref("Folder", "group-h1"), "vmFolder", Ref("Folder", "group-v1")));
            inventory.objects.Add(Object("Folder", "group-h1", "name", "host", "parent", Ref("Datacenter", "dc-1"), "childEntity", new[] { Ref("ClusterComputeResource", "domain-c1") }));
            inventory.objects.Add(Object("Folder", "group-v1", "name", "vm", "parent", Ref("Datacenter", "dc-1"), "childEntity", new[] { Ref("VirtualMachine", "vm-1") }));
            inventory.objects.Add(Object("ClusterComputeResource", "domain-c1", "name", "Cluster", "parent", Ref("Folder", "group-h1"), "host", new[] { Ref("HostSystem", "host-1") },
                "configurationEx", new ClusterConfigInfoEx { vsanConfigInfo = new VsanClusterConfigInfo { enabled = true, defaultConfig = new VsanClusterConfigInfoHostDefaultInfo { uuid = "52b4c9f0-9d1e-4f3a-8c2d-6f1e2a3b4c5d" } } }));
            inventory.objects.Add(Object("HostSystem", "host-1", "name", "esx1", "parent", Ref("ClusterComputeResource", "domain-c1"), "vm", new[] { Ref("VirtualMachine", "vm-1") },
                "summary.hardware", new HostHardwareSummary { memorySize = 68719476736, cpuModel = "Xeon", numNics = 4 },
                "runtime", new HostRuntimeInfo { connectionState = HostSystemConnectionState.connected, bootTime = DateTime.UtcNow.AddHours(-1) }));
            inventory.objects.Add(Object("Datastore", "datastore-1", "name", "ds1", "parent", Ref("Datacenter", "dc-1"), "summary.type", "VMFS"));
            inventory.objects.Add(Object("VirtualMachine", "vm-1", "name", "web01", "parent", Ref("Folder", "group-v1"), "config.uuid", "4201-aa", "config.hardware.numCPU", 2,
                "summary.runtime.powerState", VirtualMachinePowerState.poweredOn, "runtime.host", Ref("HostSystem", "host-1"),
                "config.hardware.device", new VirtualDevice[]
                {
                    new VirtualSCSIController { key = 1000, busNumber = 0 },
                    new VirtualDisk { key = 2000, controllerKey = 1000, controllerKeySpecified = true, unitNumber = 1,
                        backing = new VirtualDeviceFileBackingInfo { fileName = "[ds1] web01/web01.vmdk", datastore = Ref("Datastore", "datastore-1") } },
                }));
            inventory.perf.Add(new PerfEntityMetric
            {
                entity = Ref("HostSystem", "host-1"),
                value = new PerfMetricSeries[]
                {
                    new PerfMetricIntSeries { id = new PerfMetricId { counterId = 2, instance = "" }, value = new long[] { 10, 20, 30, 40 } },
                    new PerfMetricIntSeries { id = new PerfMetricId { counterId = 6, instance = "" }, value = new long[] { 5 } },
                },
            });
            return inventory;
        }

        private vCenterSession Connect(string password = "secret")
        {
            var session = new vCenterSession(_vcenter.Url);
            session.Connect("administrator", password);
            return session;
        }

        [Fact]
        public void QueryContainerView_CollectsTheInventoryIntoRecords()
        {
            using (var session = Connect())
            {
                var contents = session.QueryContainerView(new[] { vCenterFactory.HostSpec, vCenterFactory.VMSpec, vCenterFactory.DatastoreSpec, vCenterFactory.ClusterSpec });
                session.DestroyView();

                var records = vCenterFactory.CreateRecords(contents, null, out var vsanClusters);
                var host = (vmHostRecord)records["host-1"];
                var vm = (vmVirtualMachineRecord)records["vm-1"];
                Assert.Equal(new[] { "4201-aa@scsi0:1", "datastore-1", "domain-c1", "host-1", "vm-1" }, records.Keys.OrderBy(k => k));
                Assert.Equal("esx1", host.Name);
                Assert.Equal(68719476736, host.MemorySize);
                Assert.True(host.IsConnected);
                Assert.True(vm.IsRunning);
                Assert.Equal("host-1", vm.HostRefValue);
                Assert.Equal(2, host.GetGuestStats(new vmDataCollector(records)).SumOfCPU);
                Assert.Equal("domain-c1", vsanClusters.Values.OfType<vCenterAccessor.Records.VsanEntities.VsanClusterFolder>().Single().ParentKey);
            }
        }

        [Fact]
        public void QueryContainerView_ReadsTheDeviceAndBackingTypesAVCenterNames()
        {
            const string devices = "<val xmlns=\"urn:vim25\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                "<VirtualDevice xsi:type=\"ParaVirtualSCSIController\"><key>1000</key><busNumber>0</busNumber></VirtualDevice><VirtualDevice xsi:type=\"VirtualKeyboard\"><key>600</key></VirtualDevice>" +
                "<VirtualDevice xsi:type=\"VirtualDisk\"><key>2000</key><backing xsi:type=\"VirtualDiskFlatVer2BackingInfo\"><fileName>[ds1] web01/web01.vmdk</fileName></backing>" +
                "<controllerKey>1000</controllerKey><unitNumber>1</unitNumber></VirtualDevice></val>";
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(VirtualDevice[]), new System.Xml.Serialization.XmlRootAttribute("val") { Namespace = "urn:vim25" });
            _vcenter.Inventory.SetProperty(_vcenter.Inventory.Find(Ref("VirtualMachine", "vm-1")), "config.hardware.device", serializer.Deserialize(new System.IO.StringReader(devices)));
            using (var session = Connect())
            {
                var records = vCenterFactory.CreateRecords(session.QueryContainerView(new[] { vCenterFactory.VMSpec }), null, out var vsanClusters);

                Assert.Equal(new[] { "4201-aa@scsi0:1", "vm-1" }, records.Keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void CreateRecords_WithADatastoreFilter_LeavesOutTheDatastoreAndItsVirtualDisksUnlessItIsVsan()
        {
            using (var session = Connect())
            {
                var filtered = vCenterFactory.CreateRecords(session.QueryContainerView(new[] { vCenterFactory.VMSpec, vCenterFactory.DatastoreSpec }), new DataStoreVDiskFilter(new[] { "DS1" }, null), out var vsanClusters);
                session.DestroyView();
                _vcenter.Inventory.SetProperty(_vcenter.Inventory.Find(Ref("Datastore", "datastore-1")), "summary.type", "vsan");
                var onVsan = vCenterFactory.CreateRecords(session.QueryContainerView(new[] { vCenterFactory.VMSpec, vCenterFactory.DatastoreSpec }), new DataStoreVDiskFilter(new[] { "DS1" }, null), out vsanClusters);
                session.DestroyView();

                Assert.Equal(new[] { "vm-1" }, filtered.Keys);
                Assert.Equal(new[] { "4201-aa@scsi0:1", "datastore-1", "vm-1" }, onVsan.Keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void CollectObjectMetrics_ReadsTheLatestSamplesOfTheCountersLookedUp()
        {
            using (var session = Connect())
            {
                var host = Ref("HostSystem", "host-1");
                Assert.Equal(new[] { 2, 6 }, session.GetPerformaceCounters().Keys.OrderBy(k => k));
                Assert.Equal(20, session.GetPerformaceProviderSummary(host).refreshRate);

                var metrics = session.GetObjectMetrics(host, 20, new Hashtable { { 2, "cpu.usage" } });
                var samples = session.CollectObjectMetrics(host, metrics.Values.ToArray(), 2, 20);

                Assert.Equal(new long[] { 30, 40 }, ((PerfMetricIntSeries)samples.Single().value.Single()).value);
            }
        }

        [Fact]
        public void GetContentsRecursively_FollowsTheFullTraversalAcrossPages()
        {
            using (var session = Connect())
            {
                var contents = session.GetContentsRecursively(null, new[] { vCenterFactory.HostSpec, vCenterFactory.VMSpec, vCenterFactory.ClusterSpec, vCenterFactory.DatacenterSpec }, true, 1);

                Assert.Equal(new[] { "dc-1", "domain-c1", "host-1", "vm-1" }, contents.Select(c => c.obj.Value).OrderBy(v => v));
            }
        }

        [Fact]
        public void Connect_WithAWrongPassword_FailsAtLogin()
        {
            var error = Assert.Throws<VCenterConnectionException>(() => Connect("wrong"));
            Assert.Equal(VCenterConnectionErrorType.Login, error.ErrorType);
        }

        [Fact]
        public void QueryContainerView_OnAnEmptyInventory_GivesNoRecords()
        {
            var empty = new VCenterHost(Inventory(empty: true), "administrator", "secret");
            empty.Start();
            try
            {
                using (var session = new vCenterSession(empty.Url))
                {
                    session.Connect("administrator", "secret");
                    var contents = session.QueryContainerView(new[] { vCenterFactory.HostSpec, vCenterFactory.VMSpec });

                    Assert.Empty(contents);
                    Assert.Empty(vCenterFactory.CreateRecords(contents, null, out var vsanClusters));
                }
            }
            finally
            {
                empty.Stop();
            }
        }

        [Fact]
        public void GetPerformaceCounters_AfterTheServerDropsTheConnection_ReportsThePerformanceManager()
        {
            // Disposed within the test: a session left to its finalizer logs out while the process
            // ends, and under Mono that request waits out the ten-minute SOAP timeout.
            using (var session = Connect())
            {
                _vcenter.Stop();

                var error = Assert.Throws<VCenterConnectionException>(() => session.GetPerformaceCounters());
                Assert.Equal(VCenterConnectionErrorType.QueryPerfManager, error.ErrorType);
            }
        }
    }
}
