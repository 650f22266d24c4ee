using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using HorizonViewAccessor;
using HorizonViewAccessor.ViewApiService;
using HorizonViewStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalnoRix.Tests.Horizon
{
    /// <summary>
    /// The View API layer of 020 (ClientManager and the session's API wrappers) against the View
    /// API stand-in, whose address is the server it is given.
    /// </summary>
    public class HorizonViewApiTests : IDisposable
    {
        private readonly ViewApiServer _server;

        public HorizonViewApiTests()
        {
            var inventory = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Horizon", "horizon-view-inventory.json")));
            _server = new ViewApiServer(inventory, "admin", "secret", "CORP");
            _server.Start();
        }

        public void Dispose() => _server.Stop();

        private HorizonViewAccessor.Services Connect(string password = "secret")
        {
            var secure = new System.Security.SecureString();
            foreach (var c in password)
                secure.AppendChar(c);
            return ClientManager.ConnectViewServer(_server.Address, "admin", "CORP", secure);
        }

        [Fact]
        public void PodList_ReturnsThePodsWithTheirSitesAndEndpoints()
        {
            var pods = Connect().Pod.Pod_List();

            Assert.Equal(new[] { "pod-1", "pod-2" }, pods.Select(p => p.id.id));
            Assert.True(pods[0].localPod);
            Assert.Equal("site-2", pods[1].site.id);
            Assert.Equal("ep-1", pods[0].endpoints.Single().id);
        }

        [Fact]
        public void EnterMaintenanceMode_PutsTheMachineInMaintenanceOnTheServer()
        {
            Connect().Machine.Machine_EnterMaintenanceMode(new MachineId { id = "m-1" });

            Assert.Equal("MAINTENANCE", (string)_server.Inventory["Machine"][0]["base"]["basicState"]);
        }

        [Fact]
        public void MachineGetInfos_GivesTheMachinesCreationTime()
        {
            _server.Inventory["Machine"][0]["managedMachineData"] = JObject.Parse("{'createTime':'2023-11-14T22:13:20Z'}");

            var info = Connect().Machine.Machine_GetInfos(new[] { new MachineId { id = "m-1" } }).Single();

            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), info.managedMachineData.createTime.ToUniversalTime());
        }

        [Fact]
        public void Connect_WithWrongPassword_IsRefusedByTheServer()
        {
            var fault = Assert.Throws<FaultException>(() => Connect("wrong"));

            Assert.Equal("Invalid user name or password", fault.Message);
        }

        [Fact]
        public void PodList_WithNoPods_ReturnsNone()
        {
            _server.Inventory["Pod"] = new JArray();

            Assert.Empty(Connect().Pod.Pod_List() ?? new PodInfo[0]);
        }

        [Fact]
        public void PodList_WhenTheServerIsGone_Throws()
        {
            var services = Connect();
            _server.Stop();

            Assert.ThrowsAny<CommunicationException>(() => services.Pod.Pod_List());
        }
    }
}
