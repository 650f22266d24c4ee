using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using HorizonRestProvider;
using HorizonRestStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalnoRix.Tests.Horizon
{
    /// <summary>
    /// The REST client of 039 with the HTTP client it is given (as the console's gateway list
    /// gives it one), aimed at the connection server stand-in.
    /// </summary>
    public class HorizonRestClientTests : IDisposable
    {
        private readonly HorizonRestServer _server;

        public HorizonRestClientTests()
        {
            var inventory = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Horizon", "horizon-rest-inventory.json")));
            _server = new HorizonRestServer(inventory, "admin", "secret", "CORP");
            _server.Start();
        }

        public void Dispose() => _server.Stop();

        private class FirstServer : IConnectionServerSelector
        {
            public string SelectConnectionServer(List<string> connectionServersList) => connectionServersList.First();
        }

        private RestHorizonClient Client()
        {
            var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (m, c, ch, e) => true };
            return new RestHorizonClient(new HttpClient(handler) { BaseAddress = new Uri("https://" + _server.Address) });
        }

        [Fact]
        public async Task UpdateHorizonData_GivesThePodsWithTheirEndpointAndSite()
        {
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();

            var manager = new PodsManager();
            var pods = await manager.GetPods(client, new FirstServer());

            var pod = pods.Data.Single();
            Assert.Equal("https://cs01.corp.local:443", pod.EndpointURL);
            Assert.Equal("East", pod.SiteName);
            Assert.Equal("pod-1", manager.LocalPodID);
            Assert.Equal(2, client.RestHorizonData.Machines.ObjectsList.Count);
        }

        [Fact]
        public async Task GetPods_WithAPodOfASiteTheSiteListLacks_StillGivesEveryPod()
        {
            ((JArray)_server.Inventory["/rest/federation/pods"]).Add(JObject.Parse("{'id':'pod-2','name':'Pod-West','site_id':'site-2','local_pod':false,'endpoints':['ep-2']}"));
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();

            var pods = await new PodsManager().GetPods(client, new FirstServer());

            Assert.True(pods.IsSuccess);
            Assert.Equal("East", pods.Data.Single(p => p.Id == "pod-1").SiteName);
            Assert.Null(pods.Data.Single(p => p.Id == "pod-2").SiteName);
        }

        [Fact]
        public async Task GetPods_WithAPodWhoseEndpointListLacksItsSelectedEndpoint_StillGivesEveryPod()
        {
            ((JArray)_server.Inventory["/rest/federation/pods"]).Add(JObject.Parse("{'id':'pod-2','name':'Pod-West','site_id':'site-1','local_pod':false,'endpoints':['ep-2']}"));
            _server.Inventory["/rest/federation/pods/pod-2/endpoints"] = JArray.Parse("[{'id':'ep-3','name':'CS03','enabled':true,'server_address':'https://cs03.corp.local:443'}]");
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();

            var pods = await new PodsManager().GetPods(client, new FirstServer());

            Assert.True(pods.IsSuccess);
            Assert.Equal("https://cs01.corp.local:443", pods.Data.Single(p => p.Id == "pod-1").EndpointURL);
            Assert.Null(pods.Data.Single(p => p.Id == "pod-2").EndpointURL);
        }

        [Fact]
        public async Task SetAdditionalDataRest_InAPodFederation_CountsTheAvailablePoolsOnTheLocalPod()
        {
            ((JArray)_server.Inventory["/rest/federation/pods"]).Insert(0, JObject.Parse("{'id':'pod-2','name':'Pod-West','site_id':'site-1','local_pod':false,'endpoints':['ep-1']}"));
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();
            var data = new RestViewData
            {
                Pods = (await new PodsManager().GetPods(client, new FirstServer())).Data.ToDictionary(p => p.Id),
                Pools = (await new PoolsManager().GetPools(client)).Data.ToDictionary(p => p.Id)
            };

            new HorizonRestLogic().SetAdditionalDataRest(data);

            Assert.Equal(1, data.Pods["pod-1"].AvailableDesktopPools);
        }

        [Fact]
        public async Task GetPools_GivesAPoolThePathsOfItsPendingImageSnapshotAndBaseVm()
        {
            _server.Inventory["/rest/inventory/desktop-pools"][0]["provisioning_status_data"] = JObject.Parse("{'instant_clone_pending_image_snapshot_id':'snap-2','instant_clone_pending_image_parent_vm_id':'vm-1'}");
            _server.Inventory["/rest/external/base-snapshots"] = JArray.Parse("[{'id':'snap-2','base_vm_id':'vm-1','vcenter_id':'vc-1','path':'/gold/s2'}]");
            _server.Inventory["/rest/external/base-vms"] = JArray.Parse("[{'id':'vm-1','vcenter_id':'vc-1','path':'/gold/vm1'}]");
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();

            var pools = await new PoolsManager().GetPools(client);

            Assert.Equal(("/gold/s2", "/gold/vm1"), (pools.Data.Single().PendingImageSnapshotPath, pools.Data.Single().PendingImageParentVmPath));
        }

        [Fact]
        public async Task GetVDIComputers_GivesTheMachinesCreationTimeFromItsEpochMilliseconds()
        {
            foreach (JObject machine in (JArray)_server.Inventory["/rest/inventory/machines"])
                machine["managed_machine_data"] = new JObject { ["virtual_center_id"] = "vc-1", ["create_time"] = 1700000000000 };
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();

            var computers = await new VDIComputersManager().GetVDIComputers(client);

            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), computers.Data.First().CreateTime.Value.ToUniversalTime());
        }

        [Fact]
        public async Task GetVDIComputers_GivesEachMachineTheSourceOfItsPool()
        {
            foreach (JObject machine in (JArray)_server.Inventory["/rest/inventory/machines"])
                machine["managed_machine_data"] = new JObject { ["virtual_center_id"] = "vc-1" };
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();

            var computers = await new VDIComputersManager().GetVDIComputers(client);

            Assert.All(computers.Data, c => Assert.Equal("INSTANT_CLONE", c.Source));
        }

        [Fact]
        public async Task GetVDIComputers_WithAMachineOfAVCenterTheMonitorDoesNotList_StillGivesEveryMachine()
        {
            _server.Inventory["/rest/inventory/machines"][0]["managed_machine_data"] = new JObject { ["virtual_center_id"] = "vc-1" };
            _server.Inventory["/rest/inventory/machines"][1]["managed_machine_data"] = new JObject { ["virtual_center_id"] = "vc-2" };
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();

            var computers = await new VDIComputersManager().GetVDIComputers(client);

            Assert.True(computers.IsSuccess);
            Assert.Equal("vcenter.corp.local", computers.Data.Single(c => c.Id == "m-1").VirtualCenter);
            Assert.Null(computers.Data.Single(c => c.Id == "m-2").VirtualCenter);
        }

        [Fact]
        public async Task GetSessions_WithoutAPodFederation_GivesTheSessionsWithoutPodOrSite()
        {
            _server.Inventory["/rest/federation/pods"] = new JArray();
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();

            var sessions = await new SessionsManager().GetSessions(client, new Dictionary<string, global::ZalriVio.Horizon.API.Application>());

            Assert.True(sessions.IsSuccess);
            Assert.Null(sessions.Data.Single().PodName);
        }

        [Fact]
        public async Task Login_WithWrongPassword_IsRefused()
        {
            Assert.False(await Client().Login("CORP", "admin", "wrong"));
        }

        [Fact]
        public async Task UpdateHorizonData_WhenTheServerDropsTheConnection_KeepsTheLastData()
        {
            var client = Client();
            Assert.True(await client.Login("CORP", "admin", "secret"));
            await client.UpdateHorizonData();
            var machines = client.RestHorizonData.Machines;
            _server.DropConnections = true;

            Assert.True(await client.UpdateHorizonData());

            Assert.Same(machines, client.RestHorizonData.Machines);
        }
    }
}
