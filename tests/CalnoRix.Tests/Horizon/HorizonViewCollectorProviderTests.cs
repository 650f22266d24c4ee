using System;
using System.IO;
using System.Linq;
using HorizonViewAccessor;
using HorizonViewAccessor.ViewApiService;
using HorizonViewStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalnoRix.Tests.Horizon
{
    /// <summary>
    /// The View accessor's public entry, HorizonViewCollectorProvider, against the View API stand-in.
    /// </summary>
    public class HorizonViewCollectorProviderTests : IDisposable
    {
        private readonly ViewApiServer _server;

        public HorizonViewCollectorProviderTests()
        {
            var inventory = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Horizon", "horizon-view-inventory.json")));
            inventory["PodEndpoint"] = JArray.Parse("[{'id':{'id':'ep-1'},'serverAddress':'https://cs1.corp.local:443'},{'id':{'id':'ep-2'},'serverAddress':'https://cs2.corp.local:443'}]");
            inventory["ConnectionServer"] = JArray.Parse("[{'id':{'id':'ConnectionServer/Y2x1c3Rlcg/Y3Mx'},'general':{'name':'CS1','fqhn':'cs1.corp.local','serverAddress':'https://cs1.corp.local:443'}}]");
            _server = new ViewApiServer(inventory, "admin", "secret", "CORP");
            _server.Start();
        }

        public void Dispose() => _server.Stop();

        private HorizonViewCollectorProvider Provider(string password = "secret")
        {
            var secure = new System.Security.SecureString();
            foreach (var c in password)
                secure.AppendChar(c);
            var provider = new HorizonViewCollectorProvider();
            provider.Init(_server.Address, "CORP", "admin", secure, null, true);
            return provider;
        }

        [Fact]
        public void QueryServiceObjects_CollectsTheEntitiesOfTheQueriedType()
        {
            _server.Inventory["MachineNamesView"] = _server.Inventory["Machine"];
            var provider = Provider();
            provider.Start();

            var machines = provider.QueryServiceObjects("MachineNamesView", out var isTimeout).Cast<MachineNamesView>().ToList();

            Assert.False(isTimeout);
            Assert.Equal("win10-01", machines.Single().@base.name);
        }

        [Fact]
        public void QueryServiceObjects_WithNoEntities_CollectsNone()
        {
            _server.Inventory["MachineNamesView"] = new JArray();
            var provider = Provider();
            provider.Start();

            Assert.Empty(provider.QueryServiceObjects("MachineNamesView", out var isTimeout));
            Assert.False(isTimeout);
            Assert.Equal(0, provider._dataErrorCollector.TotalErrors);
        }

        [Fact]
        public void QueryServiceObjects_WhenTheServerIsGone_ServesTheLastObjectsAsStaleData()
        {
            _server.Inventory["MachineNamesView"] = _server.Inventory["Machine"];
            var provider = Provider();
            provider.Start();
            provider.QueryServiceObjects("MachineNamesView", out _);
            _server.Stop();

            var machines = provider.QueryServiceObjects("MachineNamesView", out _).Cast<MachineNamesView>();

            Assert.Equal("win10-01", machines.Single().@base.name);
            Assert.Equal(1, provider._dataErrorCollector.CurrentCollectionErrors["Stale data, error on QueryCreateMachineNamesView"]);
        }

        [Fact]
        public void QueryServiceObjects_WhenTheServerIsGoneJustAfterTheLocalClockMovedOnAnHour_ServesTheLastObjectsAsStaleData()
        {
            _server.Inventory["MachineNamesView"] = _server.Inventory["Machine"];
            // Winter time, then summer time: the local clock skips an hour as at the spring change.
            using (var zone = new LocalZone("Etc/GMT-1"))
            {
                var provider = Provider();
                provider.Start();
                provider.QueryServiceObjects("MachineNamesView", out _);
                _server.Stop();
                zone.Set("Etc/GMT-2");

                var machines = provider.QueryServiceObjects("MachineNamesView", out _).Cast<MachineNamesView>();

                Assert.Equal("win10-01", machines.Single().@base.name);
            }
        }

        [Fact]
        public void Start_UnderATurkishCulture_TrustsTheCertificateOfTheServerGivenInCapitals()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                var provider = new HorizonViewCollectorProvider();
                provider.Init("HORIZON-CS.INVALID", "CORP", "admin", new System.Security.SecureString(), null, true);
                Assert.ThrowsAny<Exception>(() => provider.Start());

                // What the runtime asks about the server's self-signed certificate.
                var request = System.Net.WebRequest.Create("https://horizon-cs.invalid/view-vlsi/sdk");
                Assert.True(System.Net.ServicePointManager.ServerCertificateValidationCallback(request, null, null, System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void TestConnection_InAPodFederation_ListsThePodsWithTheirConnectionServers()
        {
            Assert.True(Provider().TestConnection(null, out var pods, out var servers, out _, out _));

            Assert.Equal(new[] { "cs1.corp.local", "cs2.corp.local" }, pods.SelectMany(p => p.ConnectionServers));
            Assert.Empty(servers);
        }

        [Fact]
        public void TestConnection_InAPodFederation_SkipsAnEndpointTheServerDoesNotKnow()
        {
            _server.Inventory["PodEndpoint"] = JArray.Parse("[{'id':{'id':'ep-2'},'serverAddress':'https://cs2.corp.local:443'}]");

            Assert.True(Provider().TestConnection(null, out var pods, out _, out _, out _));

            Assert.Equal(new[] { "cs2.corp.local" }, pods.SelectMany(p => p.ConnectionServers));
        }

        [Fact]
        public void TestConnection_WithoutPods_ListsTheConnectionServersAndTheirHorizonId()
        {
            _server.Inventory["Pod"] = new JArray();

            Assert.True(Provider().TestConnection(null, out var pods, out var servers, out _, out var horizonId));

            Assert.Empty(pods);
            Assert.Equal("cs1.corp.local", servers.Single());
            Assert.NotEqual(Guid.Empty, horizonId);
        }

        [Fact]
        public void TestConnection_WithWrongPassword_FailsWithTheServersMessage()
        {
            Assert.False(Provider("wrong").TestConnection(null, out _, out _, out var error, out _));

            Assert.Equal("Invalid user name or password", error);
        }
    }
}
