using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using HorizonRestStandIn;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Uag;

namespace CalnoRix.Tests.Horizon
{
    /// <summary>
    /// The REST data collector of 049, made by its factory and pointed at the connection server
    /// stand-in by its connection setting.
    /// </summary>
    public class HorizonDataCollectorTests : IDisposable
    {
        private readonly HorizonRestServer _server;

        public HorizonDataCollectorTests()
        {
            var inventory = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Horizon", "horizon-rest-inventory.json")));
            _server = new HorizonRestServer(inventory, "admin", "secret", "CORP");
            _server.Start();
        }

        public void Dispose() => _server.Stop();

        private class Configuration : IConfigurationProvider
        {
            // An hour between samples: no timer tick races the first sample of a slow run.
            public int PageSize = 1000;
            public int Interval = 3600;

            public DataCollectorConfiguration GetCollectorConfiguration() => new DataCollectorConfiguration { Interval = Interval, QueryCreatePageSize = PageSize };
        }

        /// <summary>
        /// The collector's pool keeps server names without their port, so the clients it is handed
        /// reach the stand-in's port and take its self-signed certificate.
        /// </summary>
        private class StandInClients : IHttpClientFactory
        {
            private readonly int _port;
            private readonly string _slowPath;
            private readonly string _failPath;

            public StandInClients(int port, string slowPath = null, string failPath = null)
            {
                _port = port;
                _slowPath = slowPath;
                _failPath = failPath;
            }

            public HttpClient CreateHttpClient(bool ignoreSslErrors, string server) => new HttpClient(new ToPort(_port, _slowPath, _failPath));

            private class ToPort : DelegatingHandler
            {
                private readonly int _port;
                private readonly string _slowPath;
                private readonly string _failPath;

                public ToPort(int port, string slowPath, string failPath) : base(new HttpClientHandler { ServerCertificateCustomValidationCallback = (m, c, ch, e) => true })
                {
                    _port = port;
                    _slowPath = slowPath;
                    _failPath = failPath;
                }

                protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
                {
                    request.RequestUri = new UriBuilder(request.RequestUri) { Port = _port }.Uri;
                    // A slow list: its answer comes after the other lists have been answered.
                    if (_slowPath != null && request.RequestUri.AbsolutePath.EndsWith(_slowPath))
                        await Task.Delay(1000, token);
                    // A failing list: the server answers it with 503.
                    if (_failPath != null && request.RequestUri.AbsolutePath.EndsWith(_failPath))
                        return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
                    return await base.SendAsync(request, token);
                }
            }
        }

        private IDataCollector Collector(string password = "secret", int pageSize = 1000, int interval = 3600, string slowPath = null, HorizonRestServer server = null, string failPath = null)
        {
            var setting = new ConnectionSetting
            {
                ConnectionServers = new Collection<string> { "127.0.0.1" },
                Credentials = new ConnectionCredentials { Domain = "CORP", Username = "admin", Password = password }
            };
            var port = int.Parse((server ?? _server).Address.Split(':')[1]);
            return new HorizonDataCollectorFactory().CreateHorizonDataCollector(new Configuration { PageSize = pageSize, Interval = interval }, setting, new StandInClients(port, slowPath, failPath));
        }

        [Fact]
        public async Task Start_SamplesMachinesSessionsAndServersJoinedWithTheirPools()
        {
            var collector = Collector();
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;

            Assert.True(await collector.Start());
            await collector.Stop();

            var computer = sample.ToAdd.OfType<Computer>().Single(c => c.Id == "m-1");
            Assert.Equal("Win10", computer.PoolName);
            Assert.Equal("CORP\\alice", computer.AssignedUser);
            Assert.Equal("Pod-East", computer.PodName);
            Assert.Equal("East", computer.SiteName);
            var session = sample.ToAdd.OfType<Session>().Single();
            Assert.Equal("win10-01.corp.local", session.MachineOrRDSServerDNS);
            Assert.Equal("Alice", session.UserAndDomainName);
            var pool = sample.ToAdd.OfType<Pool>().Single();
            Assert.Equal(2, pool.NumMachines);
            var server = sample.ToAdd.OfType<ConnectionServer>().Single();
            Assert.Equal("OK", server.ConnectionServerHealthStatus);
            Assert.Equal(50, server.MaxConnectionCount);
        }

        [Fact]
        public async Task Start_InAPodFederation_SamplesTheLocalPod()
        {
            var collector = Collector();
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;
            Assert.True(await collector.Start());
            await collector.Stop();

            var pod = sample.ToAdd.OfType<Pod>().Single();
            Assert.True(pod.IsLocalPod);
            Assert.Equal("East", pod.SiteName);
        }

        [Fact]
        public async Task Start_GivesTheLocalPodTheTimeOfItsConnection()
        {
            var before = DateTime.UtcNow.Ticks;
            var collector = Collector();
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;
            Assert.True(await collector.Start());
            await collector.Stop();

            var state = sample.ToAdd.OfType<Pod>().Single().DataCollectionHorizonFaultsState;
            Assert.InRange(state.LastConnectHorizonTimestamp, before, DateTime.UtcNow.Ticks);
        }

        [Fact]
        public async Task Start_WithAListFailingFromTheFirstCycle_GivesTheLocalPodItsLastFreshTimeInUtc()
        {
            SampleEventArgs sample = null;
            var before = DateTime.UtcNow;
            using (new LocalZone("Asia/Tokyo"))
            {
                var collector = Collector(failPath: "/licenses/usage-metrics");
                collector.DataSampled += e => sample = e;
                Assert.True(await collector.Start());
                await collector.Stop();
            }

            var diagnostics = sample.ToAdd.OfType<Pod>().Single().HZCollectDiagnostics;
            Assert.True(diagnostics.HasLastCollectionUsedStale);
            Assert.InRange(diagnostics.LastNonStaleCollection.Value, before, DateTime.UtcNow);
        }

        [Fact]
        public async Task Sample_AMinuteAfterAListStartedFailing_GivesTheLocalPodTheMinutesSinceItsLastFreshCycle()
        {
            var collector = Collector(interval: 10);
            var fresh = DateTime.MinValue;
            var stale = new TaskCompletionSource<Pod>();
            collector.DataSampled += e =>
            {
                // After the first sample the sessions list is gone, so every later cycle fails it.
                if (fresh == DateTime.MinValue)
                {
                    fresh = DateTime.UtcNow;
                    ((JObject)_server.Inventory).Remove("/rest/inventory/sessions");
                }
                else if (DateTime.UtcNow - fresh > TimeSpan.FromSeconds(75))
                    stale.TrySetResult(e.ToUpdate.OfType<Pod>().Single());
            };
            Assert.True(await collector.Start());

            Assert.Same(stale.Task, await Task.WhenAny(stale.Task, Task.Delay(TimeSpan.FromMinutes(3))));
            await collector.Stop();

            var diagnostics = stale.Task.Result.HZCollectDiagnostics;
            Assert.True(diagnostics.HasLastCollectionUsedStale);
            Assert.True(diagnostics.TimeSinceLastNonStale >= 1);
        }

        [Fact]
        public async Task Start_WithMoreMachinesThanOnePage_SamplesTheMachinesOfEveryPage()
        {
            var machines = (JArray)_server.Inventory["/rest/inventory/machines"];
            for (int i = 3; i <= 12; i++)
                machines.Add(new JObject { ["id"] = "m-" + i, ["name"] = "win10-" + i, ["desktop_pool_id"] = "pool-1", ["state"] = "AVAILABLE" });
            var collector = Collector(pageSize: 11);
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;
            Assert.True(await collector.Start());
            await collector.Stop();
            Assert.Equal(12, sample.ToAdd.OfType<Computer>().Count());
        }

        [Fact]
        public async Task Sample_AfterTheServerDropsTheConnection_JoinsEveryMachineToItsPoolFromTheLastData()
        {
            // The shortest interval: the second timed sample comes after the first data expired.
            var collector = Collector(interval: 10);
            var samples = 0;
            var stale = new TaskCompletionSource<SampleEventArgs>();
            collector.DataSampled += e =>
            {
                // The first timed sample still finds the first data fresh; the next one asks again.
                if (Interlocked.Increment(ref samples) == 2)
                    _server.DropConnections = true;
                else if (samples == 3)
                    stale.TrySetResult(e);
            };
            Assert.True(await collector.Start());

            Assert.Same(stale.Task, await Task.WhenAny(stale.Task, Task.Delay(TimeSpan.FromMinutes(2))));
            var sample = stale.Task.Result;
            await collector.Stop();

            var computers = sample.ToUpdate.OfType<Computer>().ToList();
            Assert.Equal(2, computers.Count);
            Assert.All(computers, c => Assert.Equal("Win10", c.PoolName));
        }

        [Fact]
        public async Task Start_CountsTheSessionsOfEachApplicationItsSessionsName()
        {
            _server.Inventory["/rest/inventory/application-pools"] = JArray.Parse("[{'id':'app-1','name':'calc','display_name':'Calculator','desktop_pool_id':'pool-1','enabled':true}]");
            _server.Inventory["/rest/inventory/sessions"][0]["application_names"] = new JArray("calc");
            var collector = Collector();
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;
            Assert.True(await collector.Start());
            await collector.Stop();
            var application = sample.ToAdd.OfType<Application>().Single();
            Assert.Equal(1, application.SessionActive);
            Assert.Equal(1, application.UsersTotal);
        }

        [Fact]
        public async Task Start_GivesAnApplicationItsAvailabilityOverTheServersOfItsFarm()
        {
            _server.Inventory["/rest/inventory/application-pools"] = JArray.Parse("[{'id':'app-1','name':'calc','display_name':'Calculator','farm_id':'farm-1','enabled':true}]");
            _server.Inventory["/rest/inventory/rds-servers"] = JArray.Parse("[{'id':'rds-1','name':'rds01','farm_id':'farm-1','state':'AVAILABLE'},{'id':'rds-2','name':'rds02','farm_id':'farm-1','state':'CONNECTED'}]");
            var collector = Collector();
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;
            Assert.True(await collector.Start());
            await collector.Stop();
            Assert.Equal(50f, sample.ToAdd.OfType<Application>().Single().Availability);
        }

        [Fact]
        public async Task Start_GivesAnRdsServerThePoolOfItsFarm()
        {
            _server.Inventory["/rest/inventory/farms"] = JArray.Parse("[{'id':'farm-1','name':'F1','enabled':true,'desktop_pool_id':'pool-1'}]");
            _server.Inventory["/rest/inventory/rds-servers"] = JArray.Parse("[{'id':'rds-1','name':'rds01','farm_id':'farm-1','state':'AVAILABLE'}]");
            var collector = Collector(slowPath: "/farms");
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;
            Assert.True(await collector.Start());
            await collector.Stop();
            Assert.Equal("Win10", sample.ToAdd.OfType<RDSComputer>().Single().PoolName);
        }

        [Fact]
        public async Task Start_CountsAPoolsMachinesByTheStatesTheRestInterfaceNames()
        {
            _server.Inventory["/rest/inventory/machines"][0]["state"] = "AGENT_ERROR_INVALID_IP";
            _server.Inventory["/rest/inventory/machines"][1]["state"] = "WAITING_FOR_AGENT";
            var collector = Collector();
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;
            Assert.True(await collector.Start());
            await collector.Stop();
            var pool = sample.ToAdd.OfType<Pool>().Single();
            Assert.Equal(1, pool.ProblematicMachines);
            Assert.Equal(1, pool.HZPreparingMachines);
        }

        [Fact]
        public async Task Start_UnderATurkishCulture_GivesAServerThePodItsClusterNameIsDescribedIn()
        {
            _server.Inventory["/rest/config/connection-servers"][0]["cluster_name"] = "Cluster-MAIN";
            _server.Inventory["/rest/federation/pods"][0]["description"] = "Pod of MAIN";
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            SampleEventArgs sample = null;
            try
            {
                var collector = Collector();
                collector.DataSampled += e => sample = e;
                Assert.True(await collector.Start());
                await collector.Stop();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            Assert.Equal("Pod-East", sample.ToAdd.OfType<ConnectionServer>().Single().PodName);
        }

        [Fact]
        public async Task EnterMaintenanceMode_PutsTheMachineInMaintenanceOnTheServer()
        {
            var response = await Collector().EnterMaintenanceMode("m-2");

            Assert.False(response.Failed);
            Assert.Equal("MAINTENANCE", (string)_server.Inventory["/rest/inventory/machines"][1]["state"]);
        }

        [Fact]
        public async Task Init_WithWrongPassword_FailsWithUnauthorized()
        {
            var response = await Collector("wrong").Init();

            Assert.True(response.Failed);
            Assert.Equal(401, response.ErrorCode);
        }

        [Fact]
        public async Task Start_AfterTheSettingsCorrectARefusedPassword_Connects()
        {
            var collector = Collector("wrong");
            Assert.True((await collector.Init()).Failed);

            await collector.UpdateConnectionSettings(new ConnectionSetting
            {
                ConnectionServers = new Collection<string> { "127.0.0.1" },
                Credentials = new ConnectionCredentials { Domain = "CORP", Username = "admin", Password = "secret" }
            });

            Assert.True(await collector.Start());
            await collector.Stop();
        }

        [Fact]
        public async Task Start_AfterTheSettingsChangeTheSharpSOfAPasswordToSs_SignsInWithTheNewPassword()
        {
            var server = new HorizonRestServer(_server.Inventory, "admin", "Strasse", "CORP");
            server.Start();
            try
            {
                var collector = Collector("Stra\u00dfe", server: server);
                Assert.True((await collector.Init()).Failed);

                await collector.UpdateConnectionSettings(new ConnectionSetting
                {
                    ConnectionServers = new Collection<string> { "127.0.0.1" },
                    Credentials = new ConnectionCredentials { Domain = "CORP", Username = "admin", Password = "Strasse" }
                });

                Assert.True(await collector.Start());
                await collector.Stop();
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public async Task UpdateConnectionSettings_WithTheSameCredentialsAndNoExcludedServers_KeepsTheConnection()
        {
            var collector = Collector();
            Assert.False((await collector.Init()).Failed);

            await collector.UpdateConnectionSettings(new ConnectionSetting
            {
                ConnectionServers = new Collection<string> { "127.0.0.1" },
                Credentials = new ConnectionCredentials { Domain = "CORP", Username = "admin", Password = "secret" }
            });

            Assert.True((await collector.TestConnection()).IsConnected);
        }

        [Fact]
        public async Task Start_AfterAStartTheServerDropped_ConnectsOnTheNextStart()
        {
            var collector = Collector();
            _server.DropConnections = true;
            Assert.False(await collector.Start());

            _server.DropConnections = false;
            Assert.True(await collector.Start());
            await collector.Stop();
        }

        [Fact]
        public async Task Start_WithAnEmptyInventory_SamplesNoRecords()
        {
            foreach (var list in _server.Inventory.Properties().Where(p => p.Value is JArray && p.Name != "/rest/monitor/connection-servers").ToList())
                list.Value = new JArray();
            var collector = Collector();
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;

            Assert.True(await collector.Start());
            await collector.Stop();

            Assert.Empty(sample.ToAdd);
        }

        [Fact]
        public async Task TestConnection_InAPodFederation_ListsThePodsWithTheirNameAndConnectionServers()
        {
            var info = await Collector().TestConnection();

            Assert.True(info.IsConnected);
            var pod = info.PodList.Single();
            Assert.Equal("Pod-East", pod.Name);
            Assert.Equal(new[] { "https://cs01.corp.local:443" }, pod.ConnectionServers);
        }

        [Fact]
        public async Task TestConnection_WhenTheServerDropsTheConnection_ReportsNotConnected()
        {
            _server.DropConnections = true;

            var info = await Collector().TestConnection();

            Assert.False(info.IsConnected);
            Assert.NotEqual(401, info.ErrorCode);
        }

        private class Recording : IHttpClientFactory
        {
            public readonly System.Collections.Generic.List<string> Servers = new System.Collections.Generic.List<string>();
            public IHttpClientFactory Inner;
            public HttpClient CreateHttpClient(bool ignoreSslErrors, string server) { Servers.Add(server); return Inner.CreateHttpClient(ignoreSslErrors, server); }
        }

        // Excluded servers are written as the servers are, port and all.
        [Fact]
        public async Task Start_LeavesOutAnExcludedServerWrittenWithItsPort()
        {
            var clients = new Recording { Inner = new StandInClients(int.Parse(_server.Address.Split(':')[1])) };
            var setting = new ConnectionSetting
            {
                ConnectionServers = new Collection<string> { "127.0.0.1:443", "localhost:443" },
                ExcludedConnectionServers = new Collection<string> { "localhost:443" },
                Credentials = new ConnectionCredentials { Domain = "CORP", Username = "admin", Password = "secret" }
            };
            var collector = new HorizonDataCollectorFactory().CreateHorizonDataCollector(new Configuration(), setting, clients);

            Assert.True(await collector.Start());
            await collector.Stop();

            Assert.Contains("127.0.0.1", clients.Servers);
            Assert.DoesNotContain("localhost", clients.Servers);
        }

        /// <summary>
        /// The gateway's own REST interface for the gateway named uag1, signed in with basic
        /// credentials; the connection server's requests go on to the stand-in.
        /// </summary>
        private class GatewayClients : IHttpClientFactory
        {
            private readonly StandInClients _connectionServer;

            public GatewayClients(StandInClients connectionServer) => _connectionServer = connectionServer;

            public HttpClient CreateHttpClient(bool ignoreSslErrors, string server) =>
                server.StartsWith("uag1") ? new HttpClient(new Gateway()) : _connectionServer.CreateHttpClient(ignoreSslErrors, server);

            private class Gateway : HttpMessageHandler
            {
                protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
                {
                    if (request.Headers.Authorization?.ToString() != "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("uagadmin:uagpw")))
                        return Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.Unauthorized));
                    var stats = request.RequestUri.AbsolutePath == "/rest/v1/monitor/stats";
                    var body = stats ? "<accessPointStatusAndStats><sessionCount>3</sessionCount><uagVersion>23.12</uagVersion></accessPointStatusAndStats>"
                        : request.RequestUri.AbsolutePath == "/rest/v1/config/nic" ? "{'nicSettingsList':[{'nic':'eth0','ipv4Address':'10.0.0.5'}]}"
                        : "{}";
                    return Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.OK) { Content = new StringContent(body, System.Text.Encoding.UTF8, stats ? "application/xml" : "application/json") });
                }
            }
        }

        [Fact]
        public async Task Start_WithGateways_SamplesEachGatewayWithItsStatusStatsAndInterfaces()
        {
            _server.Inventory["/rest/monitor/gateways"] = JArray.Parse("[{'id':'gw-1','name':'uag1','status':'OK','details':{'type':'UAG','address':'uag1.corp.local'}}]");
            var setting = new ConnectionSetting
            {
                ConnectionServers = new Collection<string> { "127.0.0.1" },
                Credentials = new ConnectionCredentials { Domain = "CORP", Username = "admin", Password = "secret" },
                UagSettings = new UagSettings
                {
                    Credentials = new ConnectionCredentials { Username = "uagadmin", Password = "uagpw" },
                    Gateways = new[] { new GatewaySettings { Id = "g-1", Name = "UAG1", Address = "uag1.corp.local" } }
                }
            };
            var clients = new GatewayClients(new StandInClients(int.Parse(_server.Address.Split(':')[1])));
            var collector = new HorizonDataCollectorFactory().CreateHorizonDataCollector(new Configuration(), setting, clients);
            SampleEventArgs sample = null;
            collector.DataSampled += e => sample = e;

            Assert.True(await collector.Start());
            await collector.Stop();

            var gateway = sample.ToAdd.OfType<UagRecord>().Single();
            Assert.Equal("OK", gateway.MonitorGatewayData.MonitorGatewayInfo.Status);
            Assert.Equal(3, gateway.Stats.SessionCount);
            var nic = sample.ToAdd.OfType<UagNicRecord>().Single();
            Assert.Equal(("g-1-eth0", "10.0.0.5"), (nic.Id, nic.NicData.IpV4Address));
        }

        // The collectors run at once, so their failed requests report their servers at once.
        [Fact]
        public void StateManager_ServersFailingAtOnce_CountsEveryServersErrors()
        {
            var state = new StateManager();
            for (var cycle = 0; cycle < 200; cycle++)
            {
                state.StartCycle();
                using (var go = new ManualResetEventSlim())
                {
                    var requests = Enumerable.Range(0, 8).Select(i => Task.Factory.StartNew(() =>
                    {
                        go.Wait();
                        state.ConnectionError(typeof(Computer), i % 2 == 0 ? "cs01:443" : "cs02:443", new Response { ErrorCode = 503, Error = "Service Unavailable" });
                    }, TaskCreationOptions.LongRunning)).ToArray();
                    go.Set();
                    Task.WaitAll(requests);
                }
                Assert.Equal(4, state.GetFaultState("cs01").ConnectionErrors);
                Assert.Equal(4, state.GetFaultState("cs02").ConnectionErrors);
            }
        }

        /// <summary>
        /// A connection server whose answers the test sets.
        /// </summary>
        private class Answers : IConnection
        {
            public int Code;
            public Task<ConnectionResult> Connect(CancellationToken token) => Task.FromResult(new ConnectionResult());
            public Task<DataResponse<T>> GetData<T>(DataRequest request) => Task.FromResult(new DataResponse<T> { ErrorCode = Code, Error = "Service Unavailable" });
            public Task<QueryResponse<T>> QueryData<T>(DataRequest request, QueryOptions<T> options) => throw new NotSupportedException();
            public Task<DataResponse<T>> SendData<T>(DataRequest request, object data) => throw new NotSupportedException();
            public bool IsFaulty() => false;
            public void Disconnect() { }
            public void Dispose() { }
        }

        [Fact]
        public async Task ScoredConnection_AFailureAGoodAnswerCleared_DoesNotShortenTheLaterFailuresDelay()
        {
            var server = new Answers { Code = 503 };
            var scored = new global::ZalriVio.Horizon.API.DaevreMex.ScoredConnection(server, 3, TimeSpan.FromSeconds(2));
            await scored.GetData<string>(new DataRequest("q"));
            server.Code = 0;
            await scored.GetData<string>(new DataRequest("q"));
            await Task.Delay(1000);
            server.Code = 503;
            for (var i = 0; i < 3; i++)
                await scored.GetData<string>(new DataRequest("q"));

            // The first failure's delay is over, the last three's are not.
            await Task.Delay(1400);
            Assert.True(scored.IsFaulty());
        }

        [Fact]
        public async Task ScoredConnection_FailuresAfterTheLocalClockWentBackAnHour_StillExpireAfterTheirDelay()
        {
            // Summer time, then winter time: the local clock goes back an hour as at the autumn change.
            using (var zone = new LocalZone("Etc/GMT-2"))
            {
                var server = new Answers { Code = 0 };
                var scored = new global::ZalriVio.Horizon.API.DaevreMex.ScoredConnection(server, 3, TimeSpan.FromSeconds(1));
                await scored.GetData<string>(new DataRequest("q"));
                zone.Set("Etc/GMT-1");
                server.Code = 503;
                for (var i = 0; i < 3; i++)
                    await scored.GetData<string>(new DataRequest("q"));
                Assert.True(scored.IsFaulty());

                await Task.Delay(2500);
                Assert.False(scored.IsFaulty());
            }
        }
    }
}
