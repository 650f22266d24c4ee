using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using App;
using AzureCloud.API;
using AzureCloud.API.Http;
using AzureCloud.API.Extensions;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Services;
using AzureCloud.API.Settings;
using AzureStandIn;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalnoRix.Tests.Azure
{
    /// <summary>
    /// The Azure accessor's services against the Azure stand-in: the management API address
    /// setting points at it and the managed identity signs in at its token endpoint.
    /// </summary>
    [Collection("Machine registry")]
    public class AzureAccessorTests : IDisposable
    {
        private const string SettingsKey = @"Software\CalnoRix\ZalriVio\Agent\Azure Data Collection";
        private const string Scope = "https://management.azure.com/.default";
        private const string Groups = "/subscriptions/s1/resourcegroups";
        private const string Machine = "/subscriptions/s1/resourceGroups/rg1/providers/Microsoft.Compute/virtualMachines/vm1";

        // One server for all the tests: the sign-in library keeps its tokens between instances.
        private static readonly AzureServer Server = StartServer();

        private readonly SettingsAccessor settings = new SettingsAccessor(new Intervals(), new Intervals(), new CsvOptions(false));
        private readonly IHttpClientFactory httpClientFactory = new HttpClientFactoryBuilder().AddCoreHttpClients(new Increases()).Build();

        public AzureAccessorTests()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.SetValue("ManagementApiUrl", Server.BaseUrl);
            }

            Server.Lists.Clear();
            Server.RawAnswers.Clear();
            Server.PageSize = 100;
            while (Server.Requests.TryDequeue(out _))
            {
            }

            Server.Lists[Groups] = new[] { "rg1", "rg2", "rg3" }
                .Select(n => JObject.FromObject(new { id = Groups + "/" + n, name = n, location = "westeurope", type = "Microsoft.Resources/resourceGroups" }))
                .ToList();
            Server.Lists["/subscriptions/s1/providers/microsoft.compute/virtualmachines"] = new List<JObject>
            {
                JObject.FromObject(new { id = Machine, name = "vm1", properties = new { status = new { powerState = "PowerState/deallocated" } } }),
            };
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(SettingsKey, true))
            {
                key?.DeleteValue("ManagementApiUrl", false);
            }
        }

        [Fact]
        public async Task ResourceGroupsAreReadPageByPage()
        {
            Server.PageSize = 2;
            var item = new ResourceGroupsSourceItem("s1", "Subscription 1");

            var groups = await new ResourceHttpService(httpClientFactory, settings, ConnectionType.Commercial)
                .GetResourceGroups(await SignIn(), new ListOptions(item), CancellationToken.None);

            Assert.Equal(new[] { "rg1", "rg2", "rg3" }, groups.value.Select(g => g.Name));
            Assert.Equal("westeurope", groups.value[2].Location);
            Assert.Equal(HttpStatusCode.OK, groups.StatusCode);
            Assert.Equal(2, Server.Requests.Count(r => r.StartsWith("GET " + Groups + "?")));
        }

        [Fact]
        public async Task MachineIsStarted()
        {
            var balancer = new AuthServicePool(new[] { SystemIdentity() });

            var result = await new AzureManagementActionsApiService(settings, balancer, httpClientFactory, ConnectionType.Commercial).MachinePowerOn(Machine);

            Assert.Equal(ItemStatus.Valid, result.Status);
            Assert.Equal(HttpStatusCode.Accepted, result.StatusCode);
            Assert.Equal("PowerState/running", (string)Server.Find(Machine)["properties"]["status"]["powerState"]);
        }

        [Fact]
        public async Task UnknownIdentityIsRefused()
        {
            var balancer = new AuthServicePool(new[] { new ManagedIdentityAuthService(IdentityType.UserAssignedManagedIdentity, "unknown-client", Scope) });

            await Assert.ThrowsAsync<InvalidOperationException>(() =>
                new AzureManagementActionsApiService(settings, balancer, httpClientFactory, ConnectionType.Commercial).MachinePowerOn(Machine));
            Assert.Equal("PowerState/deallocated", (string)Server.Find(Machine)["properties"]["status"]["powerState"]);
        }

        [Fact]
        public async Task EmptyAnswerGivesNoGroups()
        {
            Server.RawAnswers[Groups] = string.Empty;

            var groups = await new ResourceHttpService(httpClientFactory, settings, ConnectionType.Commercial)
                .GetResourceGroups(await SignIn(), new ListOptions(new ResourceGroupsSourceItem("s1", "Subscription 1")), CancellationToken.None);

            Assert.Empty(groups.value);
        }

        [Fact]
        public async Task MalformedAnswerFails()
        {
            Server.RawAnswers[Groups] = "{\"value\": [{\"id\": ";

            await Assert.ThrowsAnyAsync<JsonException>(async () =>
                await new ResourceHttpService(httpClientFactory, settings, ConnectionType.Commercial)
                    .GetResourceGroups(await SignIn(), new ListOptions(new ResourceGroupsSourceItem("s1", "Subscription 1")), CancellationToken.None));
        }

        [Fact]
        public async Task SubscriptionAndItsGroupsAreCollected()
        {
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true, ExcludedResourceGroups = new[] { "rg2" } };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = true,
            };
            var added = new List<AzureBaseDataItem>();

            using (var accessor = new AzureCloudAccessorFactory().Create(connection))
            {
                accessor.ItemsReceived += (s, e) => { lock (added) added.AddRange(e.ToAdd); };
                await accessor.StartWithSnapshot();
            }

            Assert.Equal("Subscription 1", added.OfType<AzureCloud.API.Models.Subscriptions.Subscription>().Single().displayName);
            Assert.Equal(new[] { "rg1", "rg3" }, added.OfType<ResourceGroup>().Select(g => g.Name).OrderBy(n => n));
        }

        [Fact]
        public async Task AnIncludedPathCollectsItsGroupOutsideTheSelectedRegionsButNotAGroupNamedByItsTail()
        {
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            Server.Lists[Groups] = new[] { "rg2", "g2" }.Select(n => JObject.FromObject(new { id = Groups + "/" + n, name = n, location = "westeurope", type = "Microsoft.Resources/resourceGroups" })).ToList();
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = false, Regions = new[] { "eastus" }, IncludedResourceGroups = new[] { @"Azure\Subscription 1\rg2" } };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = true,
            };
            var added = new List<AzureBaseDataItem>();

            using (var accessor = new AzureCloudAccessorFactory().Create(connection))
            {
                accessor.ItemsReceived += (s, e) => { lock (added) added.AddRange(e.ToAdd); };
                await accessor.StartWithSnapshot();
            }

            Assert.Equal(new[] { "rg2" }, added.OfType<ResourceGroup>().Select(g => g.Name));
        }

        // With virtual desktop collection on, a resource group's application groups are walked to
        // their remote apps, each given the host pool, workspace and group it is published through.
        [Fact]
        public async Task AVirtualDesktopRemoteAppIsCollectedWithItsHostPoolWorkspaceAndApplicationGroup()
        {
            const string Avd = "/subscriptions/s1/resourceGroups/rg1/providers/Microsoft.DesktopVirtualization";
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            Server.Lists[Groups] = new List<JObject> { JObject.FromObject(new { id = Groups + "/rg1", name = "rg1", location = "westeurope", type = "Microsoft.Resources/resourceGroups" }) };
            Server.Lists[(Avd + "/applicationGroups").ToLowerInvariant()] = new List<JObject> { JObject.FromObject(new { id = Avd + "/applicationGroups/ag1", name = "ag1", location = "westeurope",
                properties = new { applicationGroupType = "RemoteApp", hostPoolArmPath = Avd + "/hostPools/hp1", workspaceArmPath = Avd + "/workspaces/ws1" } }) };
            Server.Lists[(Avd + "/applicationGroups/ag1/applications").ToLowerInvariant()] = new List<JObject> { JObject.FromObject(new { id = Avd + "/applicationGroups/ag1/applications/calc", name = "ag1/calc",
                properties = new { friendlyName = "Calculator", filePath = @"C:\Windows\calc.exe", showInPortal = true } }) };
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = false,
            };
            var added = new List<AzureBaseDataItem>();

            using (var accessor = new AzureCloudAccessorFactory().Create(connection))
            {
                accessor.ItemsReceived += (s, e) => { lock (added) added.AddRange(e.ToAdd); };
                await accessor.StartWithSnapshot();
            }

            var app = added.OfType<AzureCloud.API.Models.AzureApplications.AzureApplication>().Single();
            Assert.Equal(("hp1", "ws1", "ag1", Avd + "/applicationGroups/ag1", "rg1", "Subscription 1"),
                (app.HostPoolName, app.WorkspaceName, app.ApplicationGroupName, app.ApplicationGroupId, app.ResourceGroupName, app.SubscriptionName));
        }

        [Fact]
        public void GroupNamesInOtherCaseAreExcludedAndMatchedUnderATurkishCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true, ExcludedResourceGroups = new[] { @"Azure\Subscription 1\rg-infra" }, WildcardFilter = "*infra*" };
                var groups = new[] { "RG-INFRA", "INFRA-01", "rg1" }.Select(n => new ResourceGroup { Id = Groups + "/" + n, Name = n, Location = "westeurope" }).ToList();

                var split = new CollectingRules(new AzureCollectingRulesSettings { CollectingRules = new[] { rules } }).GetResourceGroupsSplittedByConnections(groups);

                Assert.Equal(new[] { "INFRA-01" }, split["c1"].Select(g => g.Name));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task GroupNamedByACostLineIsNotAlsoReportedAsUpdated()
        {
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            Server.RawAnswers["/subscriptions/s1/providers/Microsoft.CostManagement/query"] = JsonConvert.SerializeObject(new
            {
                id = "subscriptions/s1/providers/Microsoft.CostManagement/query/q1",
                properties = new { columns = new[] { new { name = "Cost" }, new { name = "ResourceId" }, new { name = "Currency" } }, rows = new[] { new object[] { 2.5m, "/subscriptions/s1/resourceGroups/RG1", "EUR" } } },
            });
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = true,
            };
            var added = new List<AzureBaseDataItem>();
            var updated = new List<AzureBaseDataItem>();

            using (var accessor = new AzureCloudAccessorFactory().Create(connection))
            {
                accessor.ItemsReceived += (s, e) => { lock (added) { added.AddRange(e.ToAdd); updated.AddRange(e.ToUpdate); } };
                await accessor.StartWithSnapshot();
            }

            Assert.Contains("rg1", added.OfType<ResourceGroup>().Select(g => g.Name));
            Assert.DoesNotContain("rg1", updated.OfType<ResourceGroup>().Select(g => g.Name));
        }

        [Fact]
        public async Task ASubscriptionReadBeforeItsCostInThePassCarriesThatCost()
        {
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            Server.RawAnswers["/subscriptions/s1/providers/Microsoft.CostManagement/query"] = JsonConvert.SerializeObject(new
            {
                id = "subscriptions/s1/providers/Microsoft.CostManagement/query/q1",
                properties = new { columns = new[] { new { name = "Cost" }, new { name = "ResourceId" }, new { name = "Currency" } }, rows = new[] { new object[] { 2.5m, Machine, "EUR" } } },
            });
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = true,
            };
            var added = new List<AzureBaseDataItem>();
            var updated = new List<AzureBaseDataItem>();

            using (var accessor = new AzureCloudAccessorFactory().Create(connection))
            {
                accessor.ItemsReceived += (s, e) => { lock (added) { added.AddRange(e.ToAdd); updated.AddRange(e.ToUpdate); } };
                await accessor.StartWithSnapshot();
            }

            var subscription = added.OfType<AzureCloud.API.Models.Subscriptions.Subscription>().Single();
            Assert.Equal(2.5m, subscription.ContainerCost.All.Cost);
            Assert.DoesNotContain(subscription, updated);
        }

        [Fact]
        public async Task AGroupReadBeforeTheCostOfItsMachineInThePassCarriesThatCost()
        {
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            Server.RawAnswers["/subscriptions/s1/providers/Microsoft.CostManagement/query"] = JsonConvert.SerializeObject(new
            {
                id = "subscriptions/s1/providers/Microsoft.CostManagement/query/q1",
                properties = new { columns = new[] { new { name = "Cost" }, new { name = "ResourceId" }, new { name = "Currency" } }, rows = new[] { new object[] { 2.5m, Machine, "EUR" } } },
            });
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = true,
            };
            var added = new List<AzureBaseDataItem>();

            using (var accessor = new AzureCloudAccessorFactory().Create(connection))
            {
                accessor.ItemsReceived += (s, e) => { lock (added) added.AddRange(e.ToAdd); };
                await accessor.StartWithSnapshot();
            }

            Assert.Equal(2.5m, added.OfType<ResourceGroup>().Single(g => g.Name == "rg1").ContainerCost.All.Cost);
        }

        [Fact]
        public void ALastMonthCostQueryNamesItsPeriodInInvariantFormUnderAThaiCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
            try
            {
                var month = DateTime.Now.AddMonths(-1);
                var body = new CostQueryOptions(new AzureCloud.API.Models.Costs.CostSourceItems.LastBillingMonthCostSourceItem("s1", default, default)).Body;

                Assert.Contains("\"from\":\"" + month.ToString("yyyy-MM", System.Globalization.CultureInfo.InvariantCulture) + "-01T00:00:00\"", body);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AMachinesNetworkCostAddsUpEveryMeterOfTheSameKind()
        {
            var program = typeof(AzureCloud.API.Models.Costs.Cost).Assembly;
            var builder = Activator.CreateInstance(program.GetType("App.NetworkCostReportBuilder"), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, new[] { Activator.CreateInstance(program.GetType("App.ResourceSummaries"), true) }, null);
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "report.csv"),
                "ResourceId,MeterCategory,MeterSubCategory,MeterRegion,CostInBillingCurrency,MeterId,BillingCurrencyCode,ConsumedService\n" +
                Machine + ",Bandwidth,Inter-Region,Zone 1,1.5," + Guid.NewGuid() + ",EUR,Microsoft.Compute\n" +
                Machine + ",Bandwidth,Inter-Region,Zone 2,4," + Guid.NewGuid() + ",EUR,Microsoft.Compute\n");
            try
            {
                var costs = (AzureCloud.API.Services.CostDetailsReport.Models.NetworkCostData)builder.GetType().GetMethod("GetNetworkCost").Invoke(builder, new object[] { folder });

                Assert.Equal(5.5m, costs.Machines.Single().InterRegionBandwidthCost);
            }
            finally
            {
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AMachinesNetworkCostLinesWithItsIdInAnotherCaseAddUp()
        {
            var program = typeof(AzureCloud.API.Models.Costs.Cost).Assembly;
            var builder = Activator.CreateInstance(program.GetType("App.NetworkCostReportBuilder"), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, new[] { Activator.CreateInstance(program.GetType("App.ResourceSummaries"), true) }, null);
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var meter = Guid.NewGuid();
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "report.csv"),
                "ResourceId,MeterCategory,MeterSubCategory,MeterRegion,CostInBillingCurrency,MeterId,BillingCurrencyCode,ConsumedService\n" +
                Machine + ",Bandwidth,Inter-Region,Zone 1,1.5," + meter + ",EUR,Microsoft.Compute\n" +
                Machine.ToLowerInvariant() + ",Bandwidth,Inter-Region,Zone 1,4," + meter + ",EUR,Microsoft.Compute\n");
            try
            {
                var costs = (AzureCloud.API.Services.CostDetailsReport.Models.NetworkCostData)builder.GetType().GetMethod("GetNetworkCost").Invoke(builder, new object[] { folder });

                Assert.Equal(5.5m, costs.Machines.Single().InterRegionBandwidthCost);
            }
            finally
            {
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task AListWithoutParentThatIsNotFoundRemovesNothingOnTheNextPass()
        {
            // The tenants list and the Resource Graph query (top-level, no parent) answer 404 here.
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = true,
            };
            var updated = new List<AzureBaseDataItem>();
            var removed = new List<AzureBaseDataItem>();
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.SetValue("DataCollectionInterval(sec)", "10,10,10");
            }

            try
            {
                using (var accessor = new AzureCloudAccessorFactory().Create(connection))
                {
                    accessor.ItemsReceived += (s, e) => { lock (updated) { updated.AddRange(e.ToUpdate); removed.AddRange(e.ToRemove); } };
                    await accessor.StartWithSnapshot();
                    Assert.True(SpinWait.SpinUntil(() => { lock (updated) return updated.Concat(removed).OfType<AzureCloud.API.Models.Subscriptions.Subscription>().Any(); }, 60000));
                }
            }
            finally
            {
                using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                {
                    key.DeleteValue("DataCollectionInterval(sec)", false);
                }
            }

            Assert.Empty(removed.OfType<AzureCloud.API.Models.Subscriptions.Subscription>());
        }

        [Fact]
        public async Task AListThatFailsInOneSubscriptionRemovesNothingWhileAnotherSubscriptionsListAnswers()
        {
            Server.Lists["/subscriptions"] = new[] { "s1", "s2" }.Select(s => JObject.FromObject(new { id = "/subscriptions/" + s, subscriptionId = s, displayName = s, tenantId = "t1" })).ToList();
            Server.Lists["/subscriptions/s2/resourcegroups"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s2/resourceGroups/rg4", name = "rg4", location = "westeurope", type = "Microsoft.Resources/resourceGroups" }) };
            foreach (var subscription in new[] { "/subscriptions/s1/", "/subscriptions/s2/" })
            {
                // Every other list of the subscriptions answers (a 404 would remove what lies under them).
                foreach (var list in new[] { "providers/Microsoft.Consumption/budgets", "providers/Microsoft.ResourceHealth/availabilityStatuses", "providers/Microsoft.Compute/virtualMachineScaleSets", "providers/Microsoft.Network/networkInterfaces", "locations" })
                    Server.Lists[subscription + list] = new List<JObject>();
                foreach (var query in new[] { "query", "forecast" })
                    Server.RawAnswers[subscription + "providers/Microsoft.CostManagement/" + query] = "{\"properties\":{\"columns\":[{\"name\":\"Cost\"},{\"name\":\"ResourceId\"},{\"name\":\"Currency\"}],\"rows\":[]}}";
                Server.RawAnswers[subscription + "providers/Microsoft.CostManagement/generateCostDetailsReport"] = "{}";
            }

            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = true,
            };
            var updated = new List<AzureBaseDataItem>();
            var removed = new List<AzureBaseDataItem>();
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.SetValue("DataCollectionInterval(sec)", "10,10,10");
            }

            try
            {
                using (var accessor = new AzureCloudAccessorFactory().Create(connection))
                {
                    accessor.ItemsReceived += (s, e) => { lock (updated) { updated.AddRange(e.ToUpdate); removed.AddRange(e.ToRemove); } };
                    await accessor.StartWithSnapshot();
                    Server.RawAnswers["/subscriptions/s2/resourcegroups"] = "{\"value\": [{\"id\": ";
                    Assert.True(SpinWait.SpinUntil(() => { lock (updated) return updated.OfType<ResourceGroup>().Any(); }, 60000));
                }
            }
            finally
            {
                using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                {
                    key.DeleteValue("DataCollectionInterval(sec)", false);
                }
            }

            Assert.Contains("rg1", updated.OfType<ResourceGroup>().Select(g => g.Name));
            Assert.Empty(removed.OfType<ResourceGroup>());
        }

        [Fact]
        public async Task ADiskAttachedSinceTheLastPassAndListedAfterItsMachineLetsThePassThrough()
        {
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            const string Graph = "/providers/Microsoft.ResourceGraph/resources";
            const string Disk = "/subscriptions/s1/resourceGroups/rg1/providers/Microsoft.Compute/disks/d1";
            Func<string, JObject> machine = size => JObject.FromObject(new
            {
                id = Machine, name = "vm1", type = "microsoft.compute/virtualmachines", location = "westeurope",
                properties = new { hardwareProfile = new { vmSize = size }, storageProfile = new { dataDisks = new[] { new { lun = 0, managedDisk = new { id = Disk } } } }, networkProfile = new { networkInterfaces = new object[0] } },
            });
            Func<string, JObject> disk = managedBy => JObject.FromObject(new { id = Disk, name = "d1", type = "microsoft.compute/disks", managedBy, sku = new { name = "Premium_LRS" }, properties = new { diskSizeGB = 64 } });
            Server.RawAnswers[Graph] = new JObject { ["data"] = new JArray(disk(null), machine("Standard_D2s_v3")) }.ToString();
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new Type[0],
                IsAvdCollectionDisabled = true,
            };
            var machines = new List<VirtualMachine>();
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.SetValue("DataCollectionInterval(sec)", "10,10,10");
            }

            try
            {
                using (var accessor = new AzureCloudAccessorFactory().Create(connection))
                {
                    accessor.ItemsReceived += (s, e) => { lock (machines) machines.AddRange(e.ToAdd.Concat(e.ToUpdate).OfType<VirtualMachine>()); };
                    await accessor.StartWithSnapshot();
                    Server.RawAnswers[Graph] = new JObject { ["data"] = new JArray(machine("Standard_D4s_v3"), disk(Machine)) }.ToString();
                    SpinWait.SpinUntil(() => { lock (machines) return machines.Any(m => m.Properties.HardwareProfile.VmSize == "Standard_D4s_v3"); }, 60000);
                }
            }
            finally
            {
                using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                {
                    key.DeleteValue("DataCollectionInterval(sec)", false);
                }
            }

            Assert.Contains("Standard_D4s_v3", machines.Select(m => m.Properties.HardwareProfile.VmSize));
        }

        [Fact]
        public async Task AQuotaListThatFailsInOneRegionRemovesNothingWhileAnotherRegionsListAnswers()
        {
            Server.Lists["/subscriptions"] = new List<JObject> { JObject.FromObject(new { id = "/subscriptions/s1", subscriptionId = "s1", displayName = "Subscription 1", tenantId = "t1" }) };
            Server.Lists["/subscriptions/s1/providers/Microsoft.Web/geoRegions"] = new[] { "westeurope", "eastus" }.Select(r => JObject.FromObject(new { id = "/subscriptions/s1/providers/Microsoft.Web/geoRegions/" + r, name = r })).ToList();
            foreach (var region in new[] { "westeurope", "eastus" })
                Server.Lists["/subscriptions/s1/providers/Microsoft.Compute/locations/" + region + "/usages"] = new List<JObject> { JObject.FromObject(new { name = new { value = "cores" }, currentValue = 4, limit = 10 }) };
            var rules = new AzureCollectingRulesSettingsItem { ConnectionId = "c1", PrimaryConnection = true, SelectedAllRegions = true };
            var connection = new AzureConnectionSettings
            {
                ConnectionId = "c1",
                IdentityType = IdentityType.SystemAssignedManagedIdentity,
                CollectingRulesSettings = new AzureCollectingRulesSettings { CollectingRules = new[] { rules } },
                AdditionalAzureSourceItems = new[] { typeof(AzureCloud.API.Models.GeoRegions.GeoRegionsSourceItem), typeof(AzureCloud.API.Models.Usages.UsagesSourceItem) },
                IsAvdCollectionDisabled = true,
            };
            var updated = new List<AzureBaseDataItem>();
            var removed = new List<AzureBaseDataItem>();
            using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.SetValue("DataCollectionInterval(sec)", "10,10,10");
            }

            try
            {
                using (var accessor = new AzureCloudAccessorFactory().Create(connection))
                {
                    accessor.ItemsReceived += (s, e) => { lock (updated) { updated.AddRange(e.ToUpdate); removed.AddRange(e.ToRemove); } };
                    await accessor.StartWithSnapshot();
                    Server.RawAnswers["/subscriptions/s1/providers/Microsoft.Compute/locations/eastus/usages"] = "{\"value\": [{\"id\": ";
                    Assert.True(SpinWait.SpinUntil(() => { lock (updated) return updated.OfType<AzureCloud.API.Models.Usages.Usage>().Any(); }, 60000));
                }
            }
            finally
            {
                using (var key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                {
                    key.DeleteValue("DataCollectionInterval(sec)", false);
                }
            }

            Assert.Equal(new[] { "s1/westeurope/cores" }, updated.OfType<AzureCloud.API.Models.Usages.Usage>().Select(u => u.Id));
            Assert.Empty(removed.OfType<AzureCloud.API.Models.Usages.Usage>());
        }

        [Fact]
        public void ALastMonthCostQueryKeptIntoANewMonthAsksForTheMonthBeforeIt()
        {
            var item = new LastBillingMonthCostSourceItem("s1", ExportType.ActualCost, TotalCostName.Cost);
            var lastMonth = QueryTimePeriod.LastMonth.from;

            // The query as the item built a month earlier holds it: it names the month before that one.
            typeof(BaseCostSourceItem).GetProperty("RequestBody").SetValue(item, new CostQueryOptions(item).Body.Replace(lastMonth, "2000-01-01T00:00:00"));

            Assert.Contains(lastMonth, new CostQueryOptions(item).Body);
        }

        [Fact]
        public void AnAnnualCostQueryKeptIntoANewMonthEndsAtTheCurrentMonth()
        {
            var item = new AnnualCostSourceItem("s1", ExportType.ActualCost, TotalCostName.Cost);
            var currentMonth = QueryTimePeriod.Annual.to;

            // The query as the item built a month earlier holds it: its window ends at that month.
            typeof(BaseCostSourceItem).GetProperty("RequestBody").SetValue(item, new CostQueryOptions(item).Body.Replace(currentMonth, "2000-01-01T00:00:00"));

            Assert.Contains(currentMonth, new CostQueryOptions(item).Body);
        }

        [Fact]
        public void ACostReportRequestKeptIntoANewMonthAsksForTheCurrentMonth()
        {
            var type = typeof(GenerateReportRequest).Assembly.GetType("App.ReportRequest");
            var item = Activator.CreateInstance(type, "s1");
            var month = QueryTimePeriod.CurrentMonth.from;
            Func<string> body = () => ((GenerateReportRequest)Activator.CreateInstance(typeof(GenerateReportRequest), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { item }, null)).Body;

            // The body as the item built a month earlier holds it, where the item keeps one.
            type.GetProperty("RequestBody").GetSetMethod(true)?.Invoke(item, new object[] { body().Replace(month, "2000-01-01T00:00:00") });

            Assert.Contains(month, body());
        }

        private static IAuthService SystemIdentity() => new ManagedIdentityAuthService(IdentityType.SystemAssignedManagedIdentity, null, Scope);

        private static Task<System.Net.Http.Headers.AuthenticationHeaderValue> SignIn() => SystemIdentity().GetAccessToken(CancellationToken.None);

        private static AzureServer StartServer()
        {
            var server = new AzureServer().Start();
            Environment.SetEnvironmentVariable("IDENTITY_ENDPOINT", server.IdentityEndpoint);
            Environment.SetEnvironmentVariable("IDENTITY_HEADER", server.IdentityHeader);
            return server;
        }

        private sealed class Increases : IIncreasable
        {
            public void Increase()
            {
            }
        }

        private sealed class Intervals : IPollingIntervalProvider, IApiVersionProvider
        {
            public IEnumerable<(Type AzureSourceItemType, TimeSpan PollingInterval)> GetPollingIntervals() => Enumerable.Empty<(Type, TimeSpan)>();

            public TimeSpan GetPollingInterval(Type azureSourceItemType) => TimeSpan.FromMinutes(5);

            public string GetApiVersion(string defaultVersion) => defaultVersion;
        }
    }
}
