using System;
using System.IO;
using System.Linq;
using System.Security;
using Newtonsoft.Json.Linq;
using XenServerAccessor;
using XenServerStandIn;
using Xunit;

namespace CalnoRix.Tests.XenServer
{
    public class XenServerAccessorTests : IDisposable
    {
        private readonly XenServerHost _xen;

        public XenServerAccessorTests()
        {
            var inventory = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XenServer", "xenserver-inventory.json")));
            _xen = new XenServerHost(inventory, "root", "secret");
            _xen.Start();
            inventory["host"]["OpaqueRef:h1"]["address"] = _xen.BaseAddress;
        }

        public void Dispose() => _xen.Stop();

        private xaDataCollector Collector(string password = "secret")
        {
            var collector = new xaDataCollector { Interval = 0, PerformanceDataInterval = 60, PoolId = "pool-1" };
            var secure = new SecureString();
            foreach (char c in password)
                secure.AppendChar(c);
            collector.ApplyConnectionParameters(_xen.BaseAddress, "root", secure);
            return collector;
        }

        [Fact]
        public void Start_CollectsThePoolAndReadsPerformanceSamples()
        {
            var collector = Collector();
            XenServerRepositoryRefreshEventArgs refreshed = null;
            XenServerRRDUpdatesEventArgs sampled = null;
            collector.RepositoryRefreshed += (s, e) => refreshed = e;
            collector.RRDUpdatesSampled += (s, e) => sampled = e;
            collector.Start();
            collector.Stop();

            Assert.Equal(new[] { "Host", "PBD", "Pool", "SR", "VBD", "VM", "VM" },
                refreshed.SyncResult.NewItems.Select(i => i.TypeName).OrderBy(n => n));
            Assert.Equal(new[] { "vm-1", "vm-2" }, refreshed.SyncResult.NewItems.Where(i => i.TypeName == "VM").Select(i => i.UUID).OrderBy(u => u));
            Assert.Null(sampled.Exception);
            Assert.True(sampled.RRDUpdates.Single().SamplesCount > 0);
            Assert.True(collector.IsPoolHost(_xen.BaseAddress));
        }

        [Fact]
        public void Start_Again_GivesARunningVmTheUptimeSinceItsStartTime()
        {
            var collector = Collector();
            XenServerRepositoryRefreshEventArgs refreshed = null;
            collector.RepositoryRefreshed += (s, e) => refreshed = e;
            collector.Start();
            collector.Stop();
            System.Threading.Thread.Sleep(2100);
            collector.Start();
            collector.Stop();

            var web = refreshed.SyncResult.ExistingItems.OfType<xaVMWrapper>().Single(v => v.UUID == "vm-1");
            double sinceStart = (DateTime.UtcNow - new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            Assert.InRange(web.UptimeInSeconds.Value, sinceStart - 1, sinceStart);
        }

        [Fact]
        public void Start_UnderADaylightSavingZone_GivesAVmStartedInTheOtherSeasonItsUptimeSinceItsStartTime()
        {
            xaVMWrapper web;
            DateTime started;
            using (new LocalZone("Europe/Berlin"))
            {
                // A start in summer if now is winter time, in winter if now is summer time.
                started = TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.UtcNow)
                    ? new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                    : new DateTime(2024, 7, 1, 0, 0, 0, DateTimeKind.Utc);
                _xen.Inventory["VM_metrics"]["OpaqueRef:vmm1"]["start_time"] = started.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
                var collector = Collector();
                XenServerRepositoryRefreshEventArgs refreshed = null;
                collector.RepositoryRefreshed += (s, e) => refreshed = e;
                collector.Start();
                collector.Stop();
                web = refreshed.SyncResult.NewItems.OfType<xaVMWrapper>().Single(v => v.UUID == "vm-1");
                Assert.NotNull(web.LastBoot);
            }

            double sinceStart = (DateTime.UtcNow - started).TotalSeconds;
            Assert.InRange(web.UptimeInSeconds.Value, sinceStart - 60, sinceStart);
        }

        [Fact]
        public void Start_ReadsAStartTimeInXenAPIsBasicFormUnderACultureWithAnotherCalendar()
        {
            _xen.Inventory["VM_metrics"]["OpaqueRef:vmm1"]["start_time"] = "20240101T00:00:00Z";
            var collector = Collector();
            XenServerRepositoryRefreshEventArgs refreshed = null;
            collector.RepositoryRefreshed += (s, e) => refreshed = e;
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try
            {
                collector.Start();
                collector.Stop();
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            var web = refreshed.SyncResult.NewItems.OfType<xaVMWrapper>().Single(v => v.UUID == "vm-1");
            Assert.Equal(new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc), web.LastBoot.Value.ToUniversalTime());
        }

        [Fact]
        public void Start_WithAnInterval_RefreshesThePoolOnItsTimerAndReportsAVmGoneSince()
        {
            var collector = Collector();
            collector.Interval = 1;
            var deleted = new System.Threading.ManualResetEventSlim();
            XenServerRepositoryRefreshEventArgs refreshed = null;
            collector.RepositoryRefreshed += (s, e) =>
            {
                if (e.SyncResult.DeletedItems.Count > 0)
                {
                    refreshed = e;
                    deleted.Set();
                }
            };
            collector.Start();
            ((JObject)_xen.Inventory["VM"]).Remove("OpaqueRef:vm2");
            bool seen = deleted.Wait(TimeSpan.FromSeconds(10));
            collector.Stop();

            Assert.True(seen);
            Assert.Equal("vm-2", refreshed.SyncResult.DeletedItems.OfType<xaVMWrapper>().Single().UUID);
        }

        [Fact]
        public void Poweron_StartsAHaltedVmAndRefusesARunningOne()
        {
            var collector = Collector();
            collector.Poweron("vm-2", "", "");

            Assert.Equal("Running", (string)_xen.Inventory["VM"]["OpaqueRef:vm2"]["power_state"]);
            Assert.Throws<InvalidOperationException>(() => collector.Poweron("vm-1", "", ""));
        }

        [Fact]
        public void ShutdownVM_StopsARunningVmWhoseOperationsTheStubDoesNotName()
        {
            Collector().ShutdownVM("vm-1", "", "");

            Assert.Equal("Halted", (string)_xen.Inventory["VM"]["OpaqueRef:vm1"]["power_state"]);
        }

        [Fact]
        public void TestConnection_NamesAPoolWithoutANameAfterItsMaster()
        {
            _xen.Inventory["pool"]["OpaqueRef:p1"]["name_label"] = "";

            var info = Collector().TestConnection();

            Assert.Equal("pool-1", info.UUID);
            Assert.Equal("xen-1", info.Name);
            Assert.Equal("OpaqueRef:h1", info.Master);
        }

        [Fact]
        public void Disable_TakesTheHostOutOfServiceAndEnableBringsItBack()
        {
            var collector = Collector();
            collector.Disable("host-1", "", "");
            bool disabled = !(bool)_xen.Inventory["host"]["OpaqueRef:h1"]["enabled"];
            collector.Enable("host-1", "", "");

            Assert.True(disabled);
            Assert.True((bool)_xen.Inventory["host"]["OpaqueRef:h1"]["enabled"]);
        }

        [Fact]
        public void TestConcurrentSessions_ReadsThePoolIntoANewRepository()
        {
            var repository = Collector().TestConcurrentSessions();

            Assert.Equal("pool-1", repository.GetCollection<XenAPI.Pool>().Single().uuid);
            Assert.Equal(new[] { "vm-1", "vm-2" }, repository.GetCollection<XenAPI.VM>().Select(v => v.uuid).OrderBy(u => u));
            Assert.Equal("xen-1", repository.GetCollection<XenAPI.Host>().Single().name_label);
        }

        [Fact]
        public void Start_WithWrongPassword_FailsAtLogin()
        {
            var ex = Assert.Throws<XenServerDataCollectionException>(() => Collector("wrong").Start());
            Assert.Equal(XenServerErrorType.Login, ex.ErrorType);
        }

        [Fact]
        public void Start_OnAnEmptyPool_FindsNoPoolRecord()
        {
            foreach (var cls in _xen.Inventory.Properties().ToList())
                cls.Value = new JObject();

            var ex = Assert.Throws<XenServerDataCollectionException>(() => Collector().Start());
            Assert.Equal("Failed to find pool record", ex.Message);
        }

        [Fact]
        public void Start_WhenTheHostIsGone_ReportsTheAddress()
        {
            var collector = Collector();
            _xen.Stop();

            var ex = Assert.Throws<XenServerDataCollectionException>(() => collector.Start());
            Assert.Equal(XenServerErrorType.Url, ex.ErrorType);
            Assert.Equal("Failed to establish connection to 127.0.0.1", ex.Message);
        }
    }
}
