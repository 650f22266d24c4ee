using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using ObviNex.API;
using ObviNex.API.MonitorData;
using ObviNex.API.Settings;
using ODataHost;
using Xunit;

namespace CalnoRix.Tests.Accessors
{
    // The cloud back end's accessor against the REST/OData stand-in: the ObviNexApi setting points
    // its sign-in, management and monitor clients at it. The accessor's Start reports through ETW
    // (System.Diagnostics.Eventing.EventProvider), which Mono's System.Core lacks, so the collection
    // test drives the collector that Login built (internal, reached by reflection) as Start does:
    // the scheduler's monitor collects, and the collector builds the snapshot from that sample.
    [Collection("Machine registry")]
    public class ObviNexAccessorTests : IDisposable
    {
        private const string SettingsKey = @"SOFTWARE\CalnoRix\ZalriVio\Agent\Citrix";
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly string Recent = DateTime.UtcNow.AddMinutes(-2).ToString("yyyy-MM-ddTHH:mm:ssZ");
        private const string Group = "11111111-1111-1111-1111-111111111111";
        private const string Catalog = "55555555-5555-5555-5555-555555555555";
        private const string MachineId = "22222222-2222-2222-2222-222222222222";
        private const string SessionKey = "33333333-3333-3333-3333-333333333333";
        private const string AppId = "44444444-4444-4444-4444-444444444444";

        private readonly ODataServer host = new ODataServer { Client = new NetworkCredential("client1", "secret") }.Start();
        private readonly ObviNex.API.Services.IObviNexAccessor accessor = new ObviNexAccessorFactory().CreateCloudAccessor("1.0", new ConnectionInfo(Guid.NewGuid(), "cloud"));

        public ObviNexAccessorTests()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                key.SetValue("ObviNexApi", host.BaseUrl);

            host.Answer = request =>
            {
                switch (request.Path)
                {
                    case "/cvad/manage/me": return new ODataReply(200, "{\"Customers\":[{\"Id\":\"other\",\"Sites\":[{\"Id\":\"site9\",\"Name\":\"Theirs\"}]},{\"Id\":\"CUST1\",\"Sites\":[{\"Id\":\"site1\",\"Name\":\"Main\"}]}]}");
                    case "/cvad/manage/DeliveryGroups": return new ODataReply(200, "{\"Items\":[{\"Id\":\"" + Group + "\",\"Name\":\"Finance\",\"SessionSupport\":\"SingleSession\"}]}");
                    case "/cvad/manage/MachineCatalogs": return new ODataReply(200, "{\"Items\":[{\"Id\":\"" + Catalog + "\",\"Name\":\"Pool\",\"Zone\":{\"Name\":\"East\"}}]}");
                    case "/resourcelocations": return new ODataReply(200, "{\"items\":[{\"id\":\"rl1\",\"name\":\"East\"}]}");
                    case "/connectors": return new ODataReply(200, "[{\"id\":\"cc1\",\"fqdn\":\"cc1.corp\",\"location\":\"rl1\"}]");
                    default: return null;
                }
            };
            Set("Machines", "{\"Id\":\"" + MachineId + "\",\"Name\":\"CORP\\\\VDA01\",\"DnsName\":\"vda01.corp\",\"LifecycleState\":0,\"MachineRole\":0,\"CurrentRegistrationState\":1,\"FaultState\":1," +
                "\"CatalogId\":\"" + Catalog + "\",\"DesktopGroupId\":\"" + Group + "\",\"CreatedDate\":\"" + Recent + "\",\"ModifiedDate\":\"" + Recent + "\"}");
            Set("Sessions", "{\"SessionKey\":\"" + SessionKey + "\",\"MachineId\":\"" + MachineId + "\",\"UserId\":9,\"ConnectionState\":5,\"SessionType\":0,\"LogOnDuration\":3000," +
                "\"ConnectionStateChangeDate\":\"" + Recent + "\",\"CreatedDate\":\"" + Recent + "\",\"ModifiedDate\":\"" + Recent + "\"}");
            Set("Users", "{\"Id\":9,\"Sid\":\"S-1-5-21-9\",\"Upn\":\"jdoe@corp\",\"CreatedDate\":\"" + Recent + "\",\"ModifiedDate\":\"" + Recent + "\"}");
            Set("Applications", "{\"Id\":\"" + AppId + "\",\"Name\":\"Calc\",\"LifecycleState\":0,\"CreatedDate\":\"" + Recent + "\",\"ModifiedDate\":\"" + Recent + "\",\"DesktopGroups\":[{\"Id\":\"" + Group + "\"}]}");
            Set("ApplicationInstances", "{\"Id\":12,\"ApplicationId\":\"" + AppId + "\",\"SessionKey\":\"" + SessionKey + "\",\"StartDate\":\"" + Recent + "\",\"CreatedDate\":\"" + Recent + "\",\"ModifiedDate\":\"" + Recent + "\"}");
            Set("Connections", "{\"Id\":1,\"SessionKey\":\"" + SessionKey + "\",\"EstablishmentDate\":\"" + Recent + "\",\"CreatedDate\":\"" + Recent + "\",\"ModifiedDate\":\"" + Recent + "\"}");
            Set("ConnectionFailureLogs");
            Set("Catalogs");
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                key.DeleteValue("ObviNexApi", false);
            host.Dispose();
        }

        private void Set(string entitySet, params string[] entities) => host.EntitySets[entitySet] = entities.ToList();

        private static object Member(object owner, string name) =>
            owner.GetType().GetField(name, Members)?.GetValue(owner) ?? owner.GetType().GetProperty(name, Members).GetValue(owner);

        [Fact]
        public void LoginAndSiteListReadTheCustomersSites()
        {
            accessor.Login("cust1", "client1", "secret").Wait();
            var sites = accessor.GetSitesInfo().Result;

            Assert.Equal(("site1", "Main"), (sites.Single().id, sites.Single().displayName));
            Assert.Contains(host.Requests, r => r.Path.EndsWith("/cust1/tokens/clients") && r.Body.Contains("client_secret=secret"));
        }

        // The snapshot of the monitor's first sample after Login, as Start collects it; with changes,
        // of the delta collection the monitor's next request makes after them.
        private ObviNexSnapshot Collect(Action changes = null)
        {
            accessor.PageSize = 100;
            accessor.Login("cust1", "client1", "secret").Wait();
            accessor.GetSitesInfo().Wait();
            var collector = Member(accessor, "_monitorDataCollector");
            var monitor = Member(Member(Member(collector, "lazyProviderMonitor"), "Value"), "_dataAggregator");
            DataCollectedEventArgs<MonitorSnapshot> sample = null;
            var collected = new ManualResetEventSlim();
            monitor.GetType().GetEvent("DataCollected").AddEventHandler(monitor, new EventHandler<DataCollectedEventArgs<MonitorSnapshot>>((s, e) => { sample = e; collected.Set(); }));
            monitor.GetType().GetMethod("Start").Invoke(monitor, null);
            Assert.True(collected.Wait(TimeSpan.FromSeconds(60)));
            if (changes != null)
            {
                changes();
                monitor.GetType().GetMethod("Collect").MakeGenericMethod(monitor.GetType().Assembly.GetType("Monitoring.MonitorRequest")).Invoke(monitor, null);
            }
            monitor.GetType().GetMethod("Stop").Invoke(monitor, null);
            return ((Task<ObviNexSnapshot>)collector.GetType().GetMethod("Snapshot").Invoke(collector, new object[] { sample })).Result;
        }

        [Fact]
        public void CollectionBuildsTheSnapshotRecords()
        {
            var snapshot = Collect();

            var machine = snapshot.Monitor.Machines[MachineId];
            Assert.Equal(("Finance", "Pool", 1, "Calc", (double?)3000, 1), (machine.DeliveryGroup.Name, machine.CatalogDescriptor.Name, machine.AppInstanceCount, string.Join(",", machine.NamesOfAppsInUse), machine.AvgLogonDuration, machine.ConnectionStatistics.Statistics5Min.SuccessfulConnections));
            var group = snapshot.Delivery.DeliveryGroups[Group];
            Assert.Equal((1, 1, 1, 0), (group.ComputerCount, group.DistinctCountPublishedApplications, group.UserSessions, group.AvaialableMachineCount));
            Assert.Equal((1, "Calc", "jdoe@corp"), (snapshot.Monitor.Applications[AppId].InstanceCount, snapshot.Monitor.Sessions[SessionKey].NamesOfAppInUse.Single(), snapshot.Monitor.Users["S-1-5-21-9"].Upn));
            Assert.Equal(("East", "East"), (snapshot.Location.CloudConnectors["cc1"].ResourceLocation.name, snapshot.Delivery.Catalogs[Catalog].ResourceLocation.name));
        }

        [Fact]
        public void DeliveryGroupKeepsItsDeliveryTypeAndSharingKindApart()
        {
            var answer = host.Answer;
            host.Answer = r => r.Path == "/cvad/manage/DeliveryGroups"
                ? new ODataReply(200, "{\"Items\":[{\"Id\":\"" + Group + "\",\"Name\":\"Finance\",\"DeliveryType\":\"DesktopsAndApps\",\"SharingKind\":\"Shared\"}]}") : answer(r);

            var group = Collect().Delivery.DeliveryGroups[Group];

            Assert.Equal(("DesktopsAndApps", "Shared"), (group.DeliveryKind, group.DesktopKind));
        }

        // The monitor data gives a machine without a fault FaultState 1 (None); 0 is Unknown.
        [Fact]
        public void MachineWithoutAFaultIsNotCountedFaulted()
        {
            Assert.Equal(0, Collect().Delivery.DeliveryGroups[Group].DesktopsFaulted);
        }

        [Fact]
        public void UnderAFinnishCultureTheQueryDatesKeepTheirIsoTimes()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // Finnish writes times as 21.02.59.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
            try
            {
                Collect(() => { });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            var dates = host.Requests.Select(r => r.Query["$filter"]).Where(f => f != null)
                .SelectMany(f => System.Text.RegularExpressions.Regex.Matches(f, @"Date g[et] ([^ )]+)").Cast<System.Text.RegularExpressions.Match>()).Select(m => m.Groups[1].Value).ToList();
            Assert.NotEmpty(dates);
            Assert.All(dates, d => Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d(\.\d+)?Z$", d));
        }

        // The scheduler that Start runs: after its first collection, its incremental job asks the
        // monitor again on its interval, and that sample carries the change made since.
        [Fact]
        public void SchedulerCollectsAgainOnItsIncrementalIntervalWithTheChangeSince()
        {
            accessor.PageSize = 100;
            accessor.DataSchedulerConfig.IncrementalUpdateIntervalInSec = 1;
            accessor.Login("cust1", "client1", "secret").Wait();
            accessor.GetSitesInfo().Wait();
            var scheduler = Member(Member(Member(accessor, "_monitorDataCollector"), "lazyProviderMonitor"), "Value");
            var samples = new System.Collections.Concurrent.BlockingCollection<DataCollectedEventArgs<MonitorSnapshot>>();
            scheduler.GetType().GetEvent("SampleCollected").AddEventHandler(scheduler, new EventHandler<DataCollectedEventArgs<MonitorSnapshot>>((s, e) => samples.Add(e)));
            scheduler.GetType().GetMethod("Start").Invoke(scheduler, null);
            DataCollectedEventArgs<MonitorSnapshot> first, next;
            try
            {
                Assert.True(samples.TryTake(out first, TimeSpan.FromSeconds(60)));
                Set("Sessions", host.EntitySets["Sessions"].Single().Replace("\"ConnectionState\":5", "\"ConnectionState\":2"));
                // Samples of requests made before the change are passed over.
                var deadline = DateTime.UtcNow.AddSeconds(30);
                do
                    Assert.True(samples.TryTake(out next, TimeSpan.FromSeconds(30)));
                while (next.Snapshot.Sessions[SessionKey].ConnectionState != 2 && DateTime.UtcNow < deadline);
            }
            finally
            {
                scheduler.GetType().GetMethod("Stop").Invoke(scheduler, null);
            }

            Assert.Equal((true, 5), (first.IsFullReload, first.Snapshot.Sessions[SessionKey].ConnectionState));
            Assert.Equal((true, false, 2), (next.IsLastSnapshotSuccessful, next.IsFullReload, next.Snapshot.Sessions[SessionKey].ConnectionState));
        }

        // With UseODataPagination 0 the monitor reads by offset, each page of 100 starting 5 items
        // back so that its first items overlap the page before.
        [Fact]
        public void OffsetPagingReadsEveryMachineAcrossOverlappingPages()
        {
            var machine = host.EntitySets["Machines"].Single();
            Set("Machines", Enumerable.Range(0, 120).Select(i => i == 0 ? machine : machine.Replace(MachineId, "22222222-2222-2222-2222-" + i.ToString("D12")).Replace("VDA01", "VDA" + i.ToString("D3"))).ToArray());
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                key.SetValue("UseODataPagination", 0, RegistryValueKind.DWord);
            ObviNexSnapshot snapshot;
            try
            {
                snapshot = Collect();
            }
            finally
            {
                using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                    key.DeleteValue("UseODataPagination", false);
            }

            Assert.Equal(120, snapshot.Monitor.Machines.Count);
            Assert.Equal(new[] { null, "95" }, host.Requests.Where(r => r.Path.EndsWith("/Machines")).Select(r => r.Query["$skip"]).Distinct());
        }

        [Fact]
        public void DeltaCollectionLinksAnUnchangedSessionToItsChangedMachine()
        {
            var snapshot = Collect(() =>
            {
                Set("Machines", host.EntitySets["Machines"].Single().Replace("VDA01\"", "VDA02\""));
                Set("Sessions");
            });

            Assert.Equal("CORP\\VDA02", snapshot.Monitor.Sessions[SessionKey].Machine.Name);
        }

        // In a delivery group breakdown the changed session is judged by its machine's group,
        // which the delta answer does not carry.
        [Fact]
        public void DeltaCollectionInAGroupBreakdownTakesAChangedSession()
        {
            accessor.BreakdownSettings = new BreakdownSettings
            {
                FilterSubject = BreakdownFilterSubject.DeliveryGroups,
                ConnectionBreakdowns = new[]
                {
                    new ConnectionBreakdownSettings { ConnectionId = "finance", InclusionFilter = new BreakdownFilterSettings { FilterType = BreakdownFilterType.Wildcard, Filter = "Fin*" } },
                    new ConnectionBreakdownSettings { ConnectionId = "others" },
                },
                CurrentConnectionId = "finance",
            };

            var snapshot = Collect(() => Set("Sessions", host.EntitySets["Sessions"].Single().Replace("\"ConnectionState\":5", "\"ConnectionState\":2")));

            Assert.Equal(2, snapshot.Monitor.Sessions[SessionKey].ConnectionState);
        }

        // A breakdown other than the first reads the connectors through the collector's lookup,
        // which its first snapshot fills.
        [Fact]
        public void SecondBreakdownCollectsTheCloudConnectors()
        {
            accessor.BreakdownSettings = new BreakdownSettings
            {
                FilterSubject = BreakdownFilterSubject.DeliveryGroups,
                ConnectionBreakdowns = new[] { new ConnectionBreakdownSettings { ConnectionId = "first" }, new ConnectionBreakdownSettings { ConnectionId = "second" } },
                CurrentConnectionId = "second",
            };

            var snapshot = Collect();

            Assert.Equal("cc1.corp", snapshot.Location.CloudConnectors.Values.Single().fqdn);
        }

        // The last success is the local clock's time (UTC+2 here); the delta filter carries it in UTC.
        [Fact]
        public void DeltaCollectionWritesTheCutoffInUtc()
        {
            Collect(() =>
            {
                var monitor = Member(Member(Member(Member(accessor, "_monitorDataCollector"), "lazyProviderMonitor"), "Value"), "_dataAggregator");
                monitor.GetType().GetField("lastSuccess", Members).SetValue(monitor, (DateTimeOffset?)new DateTimeOffset(2026, 1, 1, 12, 0, 0, TimeSpan.FromHours(2)));
            });

            Assert.Contains(host.Requests, r => r.Path.EndsWith("/Machines") && (r.Query["$filter"] ?? "").Contains("ge 2026-01-01T10:00:00Z"));
        }

        [Fact]
        public void MachineMaintenanceModeIsSetOnItsSite()
        {
            var answer = host.Answer;
            host.Answer = r => r.Method == "PATCH" ? new ODataReply(204, "") : answer(r);
            Collect();

            accessor.ToggleMachineMaintenanceMode("vda01", true).Wait();

            var patch = host.Requests.Single(r => r.Method == "PATCH");
            // Under Mono the escaped backslash of CORP\VDA01 reaches the host as a path separator.
            Assert.Equal("/cvad/manage/Machines/CORP/VDA01", Uri.UnescapeDataString(patch.Path).Replace('\\', '/'));
            Assert.Equal("{\"InMaintenanceMode\":true}", patch.Body);
        }

        [Fact]
        public void DeliveryGroupIsDisabledOnItsSite()
        {
            var answer = host.Answer;
            host.Answer = r => r.Method == "PATCH" ? new ODataReply(204, "") : answer(r);
            Collect();

            accessor.EnableDisableDesktopGroup("Finance", false).Wait();

            var patch = host.Requests.Single(r => r.Method == "PATCH");
            Assert.Equal(("/cvad/manage/DeliveryGroups/" + Group, "{\"Enabled\":false}"), (patch.Path, patch.Body));
        }

        [Fact]
        public void ApplicationIsDisabledOnTheSiteOfItsDeliveryGroup()
        {
            var answer = host.Answer;
            host.Answer = r => r.Method == "PATCH" ? new ODataReply(204, "") : answer(r);
            Set("Applications", host.EntitySets["Applications"].Single().Replace("\"Name\":\"Calc\"", "\"Name\":\"Calc\",\"PublishedName\":\"Calculator\""));
            Collect();

            accessor.EnableDisableApplication("Calculator", false).Wait();

            var patch = host.Requests.Single(r => r.Method == "PATCH");
            Assert.Equal(("/cvad/manage/Applications/" + AppId, "{\"Enabled\":false}"), (patch.Path, patch.Body));
        }

        // Under Mono the refusal is logged through ETW, which fails in its turn (see above), so the
        // test holds to what the refusal leaves: no collector, so no site can be read.
        [Fact]
        public void RefusedLoginLeavesNoCollector()
        {
            Assert.ThrowsAny<Exception>(() => accessor.Login("cust1", "client1", "wrong").Wait());

            var e = Assert.Throws<AggregateException>(() => accessor.GetSitesInfo().Wait());
            Assert.Equal("Failed to gather site info. Login info is missing.", e.InnerException.Message);
            Assert.DoesNotContain(host.Requests, r => r.Path == "/cvad/manage/me");
        }

        [Fact]
        public void MalformedSiteListFailsTheSiteRead()
        {
            var answer = host.Answer;
            host.Answer = r => r.Path == "/cvad/manage/me" ? new ODataReply(200, "{\"Customers\":[{\"Id\":") : answer(r);
            accessor.Login("cust1", "client1", "secret").Wait();

            var e = Assert.Throws<AggregateException>(() => accessor.GetSitesInfo().Wait());
            Assert.IsAssignableFrom<Newtonsoft.Json.JsonException>(e.InnerException);
        }
    }
}
