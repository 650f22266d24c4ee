using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;
using Microsoft.Win32;
using ODataHost;
using XenDesktopAccessor;
using Xunit;

namespace CalnoRix.Tests.Accessors
{
    // The delivery site's monitor collection against the OData stand-in: the site's ODataPort and
    // ApiVersion settings point the provider at the stand-in's port and at the v4 API.
    [Collection("Machine registry")]
    public class XenDesktopMonitorTests : IDisposable
    {
        private const string SettingsKey = @"SOFTWARE\CalnoRix\ZalriVio\Agent\XenDesktop Data Collection";
        private static readonly Guid Unassigned = Guid.NewGuid();
        private static readonly string Now = DateTime.UtcNow.AddMinutes(-5).ToString("yyyy-MM-ddTHH:mm:ssZ");
        private const string Group = "11111111-1111-1111-1111-111111111111";
        private const string MachineId = "22222222-2222-2222-2222-222222222222";
        private const string SessionKey = "33333333-3333-3333-3333-333333333333";
        private const string AppId = "44444444-4444-4444-4444-444444444444";

        private readonly ODataServer host = new ODataServer { User = new NetworkCredential("admin", "secret") }.Start();

        public XenDesktopMonitorTests()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.SetValue("ODataPort", host.Port, RegistryValueKind.DWord);
                key.SetValue("ApiVersion", "4");
            }

            Set("Machines", "{\"Id\":\"" + MachineId + "\",\"Name\":\"CORP\\\\VDA01\",\"DnsName\":\"vda01.corp\",\"HostedMachineName\":\"vda01\",\"LifecycleState\":0,\"MachineRole\":0," +
                "\"CurrentRegistrationState\":1,\"CatalogId\":\"55555555-5555-5555-5555-555555555555\",\"DesktopGroupId\":\"" + Group + "\",\"CreatedDate\":\"" + Now + "\",\"ModifiedDate\":\"" + Now + "\"," +
                "\"CurrentLoadIndex\":{\"Id\":7,\"EffectiveLoadIndex\":2500},\"Catalog\":{\"Id\":\"55555555-5555-5555-5555-555555555555\",\"Name\":\"Pool\",\"SessionSupport\":2}," +
                "\"DesktopGroup\":{\"Id\":\"" + Group + "\",\"Name\":\"Finance\",\"DeliveryType\":2}}");
            Set("Sessions", "{\"SessionKey\":\"" + SessionKey + "\",\"MachineId\":\"" + MachineId + "\",\"ConnectionState\":5,\"SessionType\":1,\"UserId\":9,\"StartDate\":\"" + Now + "\"," +
                "\"ConnectionStateChangeDate\":\"" + Now + "\",\"CreatedDate\":\"" + Now + "\",\"ModifiedDate\":\"" + Now + "\",\"CurrentConnection\":{\"Id\":1,\"ClientName\":\"LAPTOP7\",\"Protocol\":\"HDX\"}," +
                "\"User\":{\"Id\":9,\"UserName\":\"jdoe\",\"Domain\":\"CORP\",\"Upn\":\"jdoe@corp\"}}");
            Set("Connections", "{\"Id\":1,\"SessionKey\":\"" + SessionKey + "\",\"ClientName\":\"LAPTOP7\",\"EstablishmentDate\":\"" + Now + "\",\"CreatedDate\":\"" + Now + "\",\"ModifiedDate\":\"" + Now + "\"," +
                "\"Session\":{\"SessionKey\":\"" + SessionKey + "\",\"MachineId\":\"" + MachineId + "\",\"Machine\":{\"Id\":\"" + MachineId + "\",\"DesktopGroupId\":\"" + Group + "\"}}}");
            Set("ConnectionFailureLogs", "{\"Id\":3,\"SessionKey\":\"" + SessionKey + "\",\"MachineId\":\"" + MachineId + "\",\"ConnectionFailureEnumValue\":4,\"FailureDate\":\"" + Now + "\",\"CreatedDate\":\"" + Now + "\",\"ModifiedDate\":\"" + Now + "\"}");
            Set("Applications", "{\"Id\":\"" + AppId + "\",\"Name\":\"Calc\",\"PublishedName\":\"Calculator\",\"ApplicationType\":0,\"Enabled\":true,\"CreatedDate\":\"" + Now + "\",\"ModifiedDate\":\"" + Now + "\",\"DesktopGroups\":[{\"Id\":\"" + Group + "\"}]}");
            Set("ApplicationInstances", "{\"Id\":12,\"ApplicationId\":\"" + AppId + "\",\"SessionKey\":\"" + SessionKey + "\",\"StartDate\":\"" + Now + "\",\"CreatedDate\":\"" + Now + "\",\"ModifiedDate\":\"" + Now + "\"}");
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKey(SettingsKey, false);
            host.Dispose();
        }

        private void Set(string entitySet, params string[] entities) => host.EntitySets[entitySet] = entities.ToList();

        private static XdMonitorDataCollector Collector(string password)
        {
            var secret = new SecureString();
            foreach (char c in password)
                secret.AppendChar(c);
            var collector = new XdMonitorDataCollector(new XDCollectingSettings());
            collector.ApplyConnectionParameters("127.0.0.1", "admin", "", secret, Unassigned);
            return collector;
        }

        [Fact]
        public void CollectionBuildsMachineSessionAndApplicationRecords()
        {
            var data = Collector("secret").GetData(null, getPublishedApps: true);

            var machine = data.Machines[MachineId];
            Assert.Equal(("CORP\\VDA01", "Finance", Group, 2500, "Pool"), (machine.Name, machine.DesktopGroupName, machine.DesktopGroupID, machine.CurrentLoadIndexEffectiveLoadIndex, machine.CatalogName));
            Assert.Equal((1, 1, "Calc"), (machine.PublishedApplicationsCount, machine.PublishedApplicationInstancesCount, string.Join(",", machine.NamesOfPublishedApplicationInUse)));
            var session = data.Sessions[SessionKey];
            Assert.Equal(("jdoe", "CORP\\VDA01", "Finance", "LAPTOP7", "Calc"), (session.UserUserName, session.MachineName, session.DeliveryGroup, session.CurrentConnectionClientName, session.ApplicationsInUse));
            var instance = data.ApplicationInstances["12"];
            Assert.Equal(("Calc", "CORP\\jdoe", "Finance", "vda01"), (instance.Name, instance.UPN, instance.DeliveryGroupName, instance.MachineName));
            Assert.Equal(1, data.PublishedApps[AppId].PublishedOnMachinesCount);
            Assert.Equal(new[] { "Calc" }, data.Accounts["CORP\\jdoe"].Applications);
            Assert.Equal(1, data.SessionsFailuresCount[Group]);
            Assert.Equal(4, data.ConnectionFailureLogs["3"].ConnectionFailureEnumValue);
            Assert.Equal(1, data.DeliveryGroupConnectionStatistics[Group].Statistics15Min.SuccessfulConnections);
        }

        // Without OData instances the admin snap-ins' applications and instances are handed in; each
        // instance is joined to the monitor's session, and one gone by the next cycle is reported ended.
        [Fact]
        public void WithTheSnapInsAppsTheInstancesJoinTheirSessionsAndAClosedOneIsReportedEnded()
        {
            var collector = Collector("secret");
            var apps = new List<PSApplication> { new PSApplication
                { ApplicationId = new Guid(AppId), Name = "Calc", PublishedName = "Calculator", Enabled = true, DesktopGroups = new List<string> { Group } } };
            var instance = new PSApplicationInstance
                { ApplicationId = new Guid(AppId), InstanceId = 12, Instances = 1, SessionKey = new Guid(SessionKey), MachineName = "CORP\\VDA01", Name = "Calc", PublishedName = "Calculator" };

            var first = collector.GetData(new PSClasses { Applications = apps, ApplicationInstances = new List<PSApplicationInstance> { instance } }, getPublishedApps: true);
            var joined = first.ApplicationInstances.Values.Single();
            Assert.Equal(("Calc", MachineId, "Finance", (long?)9, (DateTime?)null), (joined.Name, joined.MachineId, joined.DeliveryGroupName, joined.UserId, joined.EndDate));
            Assert.Equal(1, first.PublishedApps[AppId].InstancesCount);

            var next = collector.GetData(new PSClasses { Applications = apps, ApplicationInstances = new List<PSApplicationInstance>() }, getPublishedApps: true);

            Assert.Equal(("12", true), (next.ApplicationInstances.Keys.Single(), next.ApplicationInstances.Values.Single().EndDate.HasValue));
        }

        // A site whose connections have no failure log property refuses that expansion; the
        // connections are asked again without it and still counted.
        [Fact]
        public void ASiteWithoutTheConnectionsFailureLogGivesTheConnectionsWithoutIt()
        {
            host.EntitySets.TryRemove("Connections", out var connections);
            host.Answer = r => !r.Path.EndsWith("/Connections") ? null
                : (r.Query["$expand"] ?? "").Contains("ConnectionFailureLog")
                ? new ODataReply(400, "{\"error\":{\"code\":\"\",\"message\":\"Could not find a property named 'ConnectionFailureLog' on type 'Citrix.Monitor.Repository.V2.Model.Connection'.\"}}")
                : new ODataReply(200, "{\"@odata.count\":1,\"value\":[" + ((r.Query["$skip"] ?? "0") == "0" ? connections.Single() : "") + "]}");

            var data = Collector("secret").GetData(null, getPublishedApps: true);

            Assert.Equal(1, data.DeliveryGroupConnectionStatistics[Group].Statistics15Min.SuccessfulConnections);
            Assert.Equal("Session($expand=Machine,User)", host.Requests.Last(r => r.Path.EndsWith("/Connections")).Query["$expand"]);
        }

        // A site that cannot expand a failure's session refuses the failure logs' expansion; they are
        // asked again unexpanded and still counted for the machine's delivery group.
        [Fact]
        public void ASiteThatCannotExpandTheFailuresSessionGivesTheFailureLogsUnexpanded()
        {
            host.EntitySets.TryRemove("ConnectionFailureLogs", out var failures);
            host.Answer = r => !r.Path.EndsWith("/ConnectionFailureLogs") ? null
                : r.Query["$expand"] != null
                ? new ODataReply(400, "{\"error\":{\"code\":\"\",\"message\":\"Could not find a property named 'CurrentConnection' on type 'Citrix.Monitor.Model.Session'.\"}}")
                : new ODataReply(200, "{\"@odata.count\":1,\"value\":[" + ((r.Query["$skip"] ?? "0") == "0" ? failures.Single() : "") + "]}");

            var data = Collector("secret").GetData(null, getPublishedApps: true);

            Assert.Equal(4, data.ConnectionFailureLogs["3"].ConnectionFailureEnumValue);
            Assert.Equal(1, data.SessionsFailuresCount[Group]);
            Assert.Null(host.Requests.Last(r => r.Path.EndsWith("/ConnectionFailureLogs")).Query["$expand"]);
        }

        // An application closed in a session that goes on comes back with its EndDate.
        [Fact]
        public void AnEndedInstanceIsNotInUse()
        {
            host.EntitySets["ApplicationInstances"].Add("{\"Id\":13,\"ApplicationId\":\"" + AppId + "\",\"SessionKey\":\"" + SessionKey + "\",\"StartDate\":\"" + Now + "\",\"EndDate\":\"" + Now + "\",\"CreatedDate\":\"" + Now + "\",\"ModifiedDate\":\"" + Now + "\"}");

            var data = Collector("secret").GetData(null, getPublishedApps: true);

            Assert.Equal((1, 1), (data.Machines[MachineId].PublishedApplicationInstancesCount, data.PublishedApps[AppId].InstancesCount));
            Assert.NotNull(data.ApplicationInstances["13"].EndDate);
        }

        // A site on the v3 API answers Atom feeds; the application closed in the session comes back with its EndDate.
        [Fact]
        public void OnAV3SiteAnEndedInstanceIsNotRunningOnItsSession()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                key.SetValue("ApiVersion", "3");
            string Entry(string properties, string links = "") => "<entry><id>http://e/" + Guid.NewGuid() + "</id><title/><updated>" + Now + "</updated><author><name/></author>" + links +
                "<content type=\"application/xml\"><m:properties>" + properties + "</m:properties></content></entry>";
            string Key(string name, string value) => "<d:" + name + " m:type=\"Edm.Guid\">" + value + "</d:" + name + ">";
            var feeds = new Dictionary<string, string>
            {
                ["Machines()"] = Entry(Key("Id", MachineId) + "<d:Name>CORP\\VDA01</d:Name>"),
                ["Sessions()"] = Entry(Key("SessionKey", SessionKey) + Key("MachineId", MachineId)),
                ["ApplicationInstances()"] = Entry("<d:Id m:type=\"Edm.Int64\">13</d:Id>" + Key("SessionKey", SessionKey) + "<d:EndDate m:type=\"Edm.DateTime\">" + Now + "</d:EndDate>",
                    "<link rel=\"http://schemas.microsoft.com/ado/2007/08/dataservices/related/Application\" type=\"application/atom+xml;type=entry\" title=\"Application\" href=\"http://e/a\"><m:inline>" + Entry("<d:Name>Word</d:Name>") + "</m:inline></link>")
            };
            host.Answer = r => new ODataReply(200, r.Path.EndsWith("$count") ? "1" : "<feed xmlns=\"http://www.w3.org/2005/Atom\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\" " +
                "xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\"><id>http://f</id><title/><updated>" + Now + "</updated>" + (feeds.TryGetValue(r.Path.Split('/').Last(), out var feed) ? feed : "") + "</feed>");

            var session = Collector("secret").GetData(null, getPublishedApps: true).Sessions[SessionKey];

            Assert.Null(session.ApplicationsInUse);
            Assert.Null(session.InstancesRunningOnSession);
        }

        // A site on the v1 API (forced by ApiVersion 1) answers Atom feeds; a machine created anew
        // under its old name comes back twice, and only the record created last is kept.
        [Fact]
        public void OnAV1SiteAMachineListedTwiceUnderItsNameKeepsItsNewestRecord()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                key.SetValue("ApiVersion", "1");
            const string Recreated = "66666666-6666-6666-6666-666666666666";
            string Machine(string id, string created) => "<entry><id>http://e/" + id + "</id><title/><updated>" + Now + "</updated><author><name/></author>" +
                "<link rel=\"http://schemas.microsoft.com/ado/2007/08/dataservices/related/DesktopGroup\" type=\"application/atom+xml;type=entry\" title=\"DesktopGroup\" href=\"http://e/g\"><m:inline>" +
                "<entry><id>http://e/g</id><title/><updated>" + Now + "</updated><author><name/></author><content type=\"application/xml\"><m:properties><d:Id m:type=\"Edm.Guid\">" + Group + "</d:Id><d:Name>Finance</d:Name></m:properties></content></entry></m:inline></link>" +
                "<content type=\"application/xml\"><m:properties><d:Id m:type=\"Edm.Guid\">" + id + "</d:Id><d:Name>CORP\\VDA01</d:Name><d:DnsName>vda01.corp</d:DnsName>" +
                "<d:CreatedDate m:type=\"Edm.DateTime\">" + created + "</d:CreatedDate></m:properties></content></entry>";
            host.Answer = r => new ODataReply(200, r.Path.EndsWith("$count") ? "2" : "<feed xmlns=\"http://www.w3.org/2005/Atom\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\" " +
                "xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\"><id>http://f</id><title/><updated>" + Now + "</updated>" +
                (r.Path.EndsWith("/Machines()") ? Machine(MachineId, "2024-01-01T00:00:00Z") + Machine(Recreated, "2024-03-01T00:00:00Z") : "") + "</feed>");
            var collector = Collector("secret");
            collector.CollectionSettingsCollector.GetMachines = true;

            var machine = collector.GetData(null).Machines.Values.Single();

            Assert.Equal((Recreated, "CORP\\VDA01", "Finance", Group), (machine.Id, machine.Name, machine.DesktopGroupName, machine.DesktopGroupID));
            Assert.StartsWith("/Citrix/Monitor/OData/v1/Data/", host.Requests.Last().Path);
        }

        [Fact]
        public void UnderAFinnishCultureTheDateFiltersKeepTheirIsoTimes()
        {
            var collector = Collector("secret");
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // Finnish writes times as 21.02.59.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("fi-FI");
            try
            {
                collector.GetData(null, getPublishedApps: true);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            var filters = host.Requests.Select(r => r.Query["$filter"]).Where(f => f != null && f.Contains("Date")).ToList();
            Assert.Equal(4, filters.Distinct().Count());
            Assert.All(filters, f => Assert.Matches(@"Date g[et] \d{4}-\d\d-\d\dT\d\d:\d\d:\d\dZ", f));
        }

        // The site serves its monitor data under /Citrix/Monitor/OData/v{n}/Data on its host.
        [Theory]
        [InlineData("4")]
        [InlineData("3")]
        public void TheSiteIsAskedOnItsMonitorODataPath(string version)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                key.SetValue("ApiVersion", version);

            Collector("secret").TestConnection();

            Assert.StartsWith("/Citrix/Monitor/OData/v" + version + "/Data/", host.Requests.First().Path);
        }

        [Fact]
        public void RefusedLoginFailsTheConnectionTest()
        {
            Assert.False(Collector("wrong").TestConnection());
        }

        [Fact]
        public void EmptyAnswersGiveEmptyTables()
        {
            foreach (var set in host.EntitySets.Keys.ToList())
                Set(set);

            var data = Collector("secret").GetData(null, getPublishedApps: true);

            Assert.Empty(data.Machines);
            Assert.Empty(data.Sessions);
            Assert.Empty(data.ConnectionFailureLogs);
        }

        [Fact]
        public void MalformedAnswerFailsTheCollection()
        {
            var collector = Collector("secret");
            Set("Sessions", "{\"SessionKey\":");

            Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => collector.GetData(null, getPublishedApps: true));
        }
    }
}
