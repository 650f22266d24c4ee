using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using NetScaler;
using Microsoft.Win32;
using NetScalerStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalnoRix.Tests.NetScaler
{
    public class NetScalerAccessorTests : IDisposable
    {
        private readonly NitroHost _appliance;

        public NetScalerAccessorTests()
        {
            var inventory = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NetScaler", "netscaler-inventory.json")));
            _appliance = new NitroHost(inventory, "nsroot", "secret");
            _appliance.Start();
        }

        public void Dispose() => _appliance.Stop();

        private NetScalerCollectorProvider LoggedIn(string password = "secret")
        {
            var provider = new NetScalerCollectorProvider("ns-1", _appliance.Address, "http", "nsroot", password);
            provider.LoginService(out NetScalerErrorType errorType);
            Assert.Equal(NetScalerErrorType.Connected, errorType);
            return provider;
        }

        [Fact]
        public void GetFirstData_CollectsTheApplianceItsLoadBalancersGatewaysAndNics()
        {
            var appliance = LoggedIn().GetFirstData();

            Assert.Equal("hostid-1", appliance.HostId);
            Assert.Equal(3, appliance.DaysSinceLastSave);
            Assert.False(appliance.SavedConfig);
            Assert.Equal(12.5, appliance.PacketCPU);
            Assert.Equal("Primary", appliance.HACurrentNodeState);
            Assert.Equal(80, appliance.LoadBalancers.Single().PrimaryPort);
            Assert.Equal(100, appliance.PercentageOfGwsUp);
            Assert.Equal("0/1", appliance.NICs.Single().RecordName);
            Assert.Equal(800, appliance.BytesIn);
        }

        [Fact]
        public void DataCollectorStart_ReportsTheApplianceUnderItsOwnName()
        {
            var collector = new NetScalerDataCollector("ns-1", _appliance.Address, "http", "nsroot", "secret");
            nsSmapleEventArgs sample = null;
            collector.DataSampled += e => sample = e;

            Assert.True(collector.Start(out _));
            collector.Stop();

            var appliance = sample.ToAdd.OfType<NetScalerAppliance>().Single();
            Assert.Equal("ns-1", appliance.RecordName);
        }

        [Fact]
        public void DataCollectorStart_ReportsTheLoadBalancerWithItsManagementAddress()
        {
            var collector = new NetScalerDataCollector("ns-1", _appliance.Address, "http", "nsroot", "secret");
            nsSmapleEventArgs sample = null;
            collector.DataSampled += e => sample = e;

            Assert.True(collector.Start(out _));
            collector.Stop();

            Assert.Equal(_appliance.Address, sample.ToAdd.OfType<LoadBalancer>().Single().ManagementIP);
        }

        [Fact]
        public void GetOnlyAdvancedData_ReadsTheExpiryOfAGatewayCertificateDueOnASingleDigitDay()
        {
            var config = (JObject)_appliance.Inventory["config"];
            config["sslvserver_sslcertkey_binding"] = JArray.Parse(@"[{ ""vservername"": ""gw-1"", ""certkeyname"": ""gw-cert"" }]");
            config["sslcertkey"] = JArray.Parse(@"[{ ""certkey"": ""gw-cert"", ""clientcertnotafter"": ""Jan  5 12:00:00 2027 GMT"", ""daystoexpiration"": 30 }]");

            var gateway = LoggedIn().GetOnlyAdvancedData().Gateways.Single();

            Assert.Equal("gw-cert", gateway.CertificateName);
            Assert.Equal(new DateTime(2027, 1, 5, 12, 0, 0), gateway.CertificateExpirationDate.ToUniversalTime());
        }

        [Fact]
        public void GetOnlyAdvancedData_TakesTheGatewaySessionSettingsFromItsFirstPriorityPolicy()
        {
            var config = (JObject)_appliance.Inventory["config"];
            config["vpnvserver_vpnsessionpolicy_binding"] = JArray.Parse(@"[{ ""name"": ""gw-1"", ""policy"": ""pol-all"", ""priority"": 100 },
                { ""name"": ""gw-1"", ""policy"": ""pol-receiver"", ""priority"": 10 }]");
            config["vpnsessionpolicy"] = JArray.Parse(@"[{ ""name"": ""pol-all"", ""action"": ""act-all"" }, { ""name"": ""pol-receiver"", ""action"": ""act-receiver"" }]");
            config["vpnsessionaction"] = JArray.Parse(@"[{ ""name"": ""act-all"", ""wihome"": ""https://sf-old.corp.example/Citrix/StoreWeb"", ""ntdomain"": ""OLD"", ""icaproxy"": ""OFF"" },
                { ""name"": ""act-receiver"", ""wihome"": ""https://sf.corp.example/Citrix/StoreWeb"", ""ntdomain"": ""CORP"", ""icaproxy"": ""ON"" }]");

            var gateway = LoggedIn().GetOnlyAdvancedData().Gateways.Single();

            Assert.Equal(("pol-receiver", "https://sf.corp.example/Citrix/StoreWeb", "CORP", "ON"), (gateway.PolicyName, gateway.StoreFrontAddress, gateway.SSODomain, gateway.ICAProxy));
        }

        [Fact]
        public void GetOnlyAdvancedData_ReadsTheApplianceVersionUpToItsBuild()
        {
            _appliance.Inventory["config"]["nsversion"] = JObject.Parse(@"{ ""version"": ""NetScaler NS13.1: Build 49.15.nc, Date: Jul 10 2023, 09:34:52   (64-bit)"" }");

            Assert.Equal("NetScaler NS13.1: Build 49.15.nc", LoggedIn().GetOnlyAdvancedData().Version);
        }

        [Fact]
        public void GetOnlyAdvancedData_UnderAnArabicCulture_StillReadsTheLicenceExpiry()
        {
            var license = "INCREMENT CNS_V1000_SERVER CITRIX 2024.0101 15-aug-2027 1 \\\n\tHOSTID=hostid-1 SIGN=\"0\"\n";
            var config = (JObject)_appliance.Inventory["config"];
            config["systemfile"] = JArray.FromObject(new[] { new { filename = "ns.lic", filelocation = "/nsconfig/license", filecontent = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(license)) } });
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ar-SA");
            try
            {
                var appliance = LoggedIn().GetOnlyAdvancedData();

                Assert.Equal(new DateTime(2027, 8, 15), appliance.LicenseExpirationDate);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DisableLoadBalancer_TakesItOutOfService()
        {
            var provider = LoggedIn();
            provider.DisableLoadBalancer("lb-web", "", "");

            var stats = provider.GetOnlyStatsData();
            Assert.Equal("OUT OF SERVICE", stats.LoadBalancers.Single().State);
            Assert.Equal(0, stats.PercentageOfLBsUp);
        }

        [Fact]
        public void DisableLBService_TakesItOutOfServiceOnItsLoadBalancer()
        {
            var config = (JObject)_appliance.Inventory["config"];
            config["lbvserver_service_binding"] = JArray.Parse(@"[{ ""name"": ""lb-web"", ""servicename"": ""svc-1"", ""curstate"": ""UP"" }]");
            var provider = LoggedIn();
            provider.DisableLBService("svc-1", "", "");

            Assert.Equal("OUT OF SERVICE", provider.GetOnlyAdvancedData().LoadBalancers.Single().LBServices.Single().State);
        }

        [Fact]
        public void DisableLBServiceGroup_TakesItsMembersOutOfService()
        {
            var config = (JObject)_appliance.Inventory["config"];
            config["lbvserver_servicegroup_binding"] = JArray.Parse(@"[{ ""name"": ""lb-web"", ""servicename"": ""sg-1"", ""servicegroupname"": ""sg-1"" }]");
            config["servicegroup"] = JArray.Parse(@"[{ ""servicegroupname"": ""sg-1"", ""state"": ""ENABLED"" }]");
            config["lbvserver_servicegroupmember_binding"] = JArray.Parse(@"[{ ""name"": ""lb-web"", ""servicegroupname"": ""sg-1"", ""ipv46"": ""10.0.0.1"", ""port"": 80, ""curstate"": ""UP"" },
                { ""name"": ""lb-web"", ""servicegroupname"": ""sg-1"", ""ipv46"": ""10.0.0.2"", ""port"": 80, ""curstate"": ""UP"" }]");
            var provider = LoggedIn();
            provider.DisableLBServiceGroup("sg-1", "", "");

            var group = provider.GetOnlyAdvancedData().LoadBalancers.Single().LBServiceGroups.Single();
            Assert.Equal("DISABLED", group.State);
            Assert.Equal(0, group.ServicesUpTotal);
        }

        [Fact]
        public void KillICASession_EndsTheUsersHdxSessionOnly()
        {
            var config = (JObject)_appliance.Inventory["config"];
            config["vpnicaconnection"] = JArray.Parse(@"[{ ""username"": ""alice"", ""domain"": ""corp"", ""srcip"": ""192.168.1.5"", ""srcport"": 50001, ""destip"": ""10.0.1.7"", ""destport"": 1494 },
                { ""username"": ""bob"", ""domain"": ""corp"", ""srcip"": ""192.168.1.6"", ""srcport"": 50002, ""destip"": ""10.0.1.8"", ""destport"": 2598 }]");
            var provider = LoggedIn();
            provider.KillICASession("alice", "", "");

            var stats = provider.GetOnlyStatsData();
            Assert.Equal(("bob", "10.0.1.8", (int?)1), (stats.HDXSessions.Single().RecordName, stats.HDXSessions.Single().DestinationIP, stats.HDXSessionsNumber));
        }

        [Fact]
        public void GetOnlyStatsData_AfterTheSessionExpires_LogsInAgain()
        {
            var provider = LoggedIn();
            _appliance.ExpireSessions();

            Assert.Equal(7, provider.GetOnlyStatsData().LBConnections);
        }

        [Fact]
        public void LoginService_WithAWrongPassword_ReportsTheCredentials()
        {
            var provider = new NetScalerCollectorProvider("ns-1", _appliance.Address, "http", "nsroot", "wrong");

            Assert.False(provider.LoginService(out NetScalerErrorType errorType));
            Assert.Equal(NetScalerErrorType.Crendentials, errorType);
        }

        [Fact]
        public void GetFirstData_OnAnEmptyAppliance_GivesEmptyLists()
        {
            foreach (var kind in _appliance.Inventory.Properties())
                kind.Value = new JObject();

            var appliance = LoggedIn().GetFirstData();

            Assert.Empty(appliance.LoadBalancers);
            Assert.Empty(appliance.NICs);
            Assert.Null(appliance.PercentageOfGwsUp);
        }

        [Fact]
        public void LoginService_WhenTheApplianceIsGone_ReportsTheAddress()
        {
            _appliance.Stop();
            var provider = new NetScalerCollectorProvider("ns-1", _appliance.Address, "http", "nsroot", "secret");

            Assert.False(provider.LoginService(out NetScalerErrorType errorType));
            Assert.Equal(NetScalerErrorType.Url, errorType);
        }

        private const string IntervalsKey = @"SOFTWARE\CalnoRix\ZalriVio\Agent\NetScaler Data Collection";

        // Starts a collector whose named timer comes round every 5 seconds (the others keep their
        // 10, 30 and 60 seconds), hands its first sample and the cycles after it to the test, and
        // stops it.
        private void Cycle(string interval, Action<nsSmapleEventArgs, BlockingCollection<nsSmapleEventArgs>> test)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(IntervalsKey))
                key.SetValue(interval, 5);
            var collector = new NetScalerDataCollector("ns-1", _appliance.Address, "http", "nsroot", "secret");
            var cycles = new BlockingCollection<nsSmapleEventArgs>();
            collector.DataSampled += cycles.Add;
            try
            {
                Assert.True(collector.Start(out _));
                test(cycles.Take(), cycles);
            }
            finally
            {
                collector.Stop();
                Registry.LocalMachine.DeleteSubKey(IntervalsKey, false);
            }
        }

        [Fact]
        public void ConsumptionCycle_ReportsANewNicAndTheApplianceTrafficWithIt()
        {
            Cycle("Resources Consumption Interval (seconds)", (first, cycles) =>
            {
                ((JArray)_appliance.Inventory["stat"]["Interface"]).Add(JObject.Parse(@"{ ""id"": ""1/1"", ""rxbytesrate"": 200, ""txbytesrate"": 100 }"));

                Assert.True(cycles.TryTake(out var next, TimeSpan.FromSeconds(30)));
                Assert.Equal("1/1", next.ToAdd.OfType<NIC>().Single().RecordName);
                var appliance = next.ToUpdate.OfType<NetScalerAppliance>().Single();
                Assert.Equal(((long?)2400, (long?)1200), (appliance.BytesIn, appliance.BytesOut));
            });
        }

        [Fact]
        public void StatisticsCycle_ReportsANewHdxSessionAndTheLoadBalancerConnections()
        {
            Cycle("General Info and Statistics Interval (seconds)", (first, cycles) =>
            {
                _appliance.Inventory["config"]["vpnicaconnection"] = JArray.Parse(@"[{ ""username"": ""alice"", ""domain"": ""corp"", ""srcip"": ""192.168.1.5"", ""srcport"": 50001, ""destip"": ""10.0.1.7"", ""destport"": 1494 }]");
                _appliance.Inventory["stat"]["lbvserver"][0]["curclntconnections"] = 9;

                Assert.True(cycles.TryTake(out var next, TimeSpan.FromSeconds(30)));
                var session = next.ToAdd.OfType<HDXSession>().Single();
                Assert.Equal(("alice", first.ToAdd.OfType<NetScalerAppliance>().Single().GetGuidString()), (session.RecordName, session.ParentGuid));
                Assert.Equal(9, next.ToUpdate.OfType<LoadBalancer>().Single().Connections);
                Assert.Equal(1, next.ToUpdate.OfType<NetScalerAppliance>().Single().HDXSessionsNumber);
            });
        }

        [Fact]
        public void AdvancedCycle_ReportsAServiceBoundToTheLoadBalancerUnderIt()
        {
            Cycle("Advanced data Interval (seconds)", (first, cycles) =>
            {
                _appliance.Inventory["config"]["lbvserver_service_binding"] = JArray.Parse(@"[{ ""name"": ""lb-web"", ""servicename"": ""svc-1"", ""curstate"": ""UP"" }]");

                Assert.True(cycles.TryTake(out var next, TimeSpan.FromSeconds(30)));
                var service = next.ToAdd.OfType<LBService>().Single();
                Assert.Equal(("svc-1", "UP"), (service.RecordName, service.State));
                Assert.Equal(first.ToAdd.OfType<LoadBalancer>().Single().GetGuidString(), service.ParentGuid);
            });
        }

        [Fact]
        public void DisableGateway_TakesItOutOfService()
        {
            var provider = LoggedIn();
            provider.DisableGateway("gw-1", "", "");

            var stats = provider.GetOnlyStatsData();
            Assert.Equal("OUT OF SERVICE", stats.Gateways.Single().State);
            Assert.Equal(0, stats.PercentageOfGwsUp);
        }

        [Fact]
        public void DataCollectorTestConnection_LogsInAndGivesTheManagementAddress()
        {
            var collector = new NetScalerDataCollector("ns-1", _appliance.Address, "http", "nsroot", "secret");

            Assert.True(collector.TestConnection(out NetScalerErrorType errorType, out string ip));
            Assert.Equal((NetScalerErrorType.Connected, _appliance.Address), (errorType, ip));
        }
    }
}
