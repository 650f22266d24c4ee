using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AwsAccessor.Collectors.Base;
using AwsAccessor.Collectors.Ec2;
using AwsCollector;
using AwsCollector.DataUnits;
using AwsCollector.Models;
using AwsCollector.Workspaces;
using AwsStandIn;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalnoRix.Tests.Aws
{
    public class AwsCollectorTests : IDisposable
    {
        private const string AccessKey = "AKIDCOLLECTOR";
        private const string SecretKey = "collector-secret";
        private readonly AwsServer _aws;

        public AwsCollectorTests()
        {
            var inventory = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Aws", "aws-inventory.json")));
            _aws = new AwsServer(inventory, AccessKey, SecretKey);
            _aws.Start();
        }

        public void Dispose() => _aws.Stop();

        private AwsCollectorProvider Provider() => new AwsCollectorProvider(AccessKey, SecretKey, "USEast1", _aws.BaseAddress, null);

        [Fact]
        public void GetData_BuildsTheInstancesOfTheAccountWithTheirAddressesVolumesAndAlarms()
        {
            var folder = new FolderUnit();
            var units = Provider().GetData(folder);

            Assert.Equal("123456789012", folder.AccountName);
            var web = units["i-0web"];
            Assert.Equal("web-01", web.Name);
            Assert.Equal("running", web.State);
            Assert.Equal("t3.micro", web.InstanceType);
            Assert.Equal("env = prod", web.Tags);
            Assert.Equal("54.1.2.3\r\n54.1.2.4", web.ElasticIp);
            Assert.Equal(0.005, web.ElasticIPCost, 6);
            Assert.Equal(30, web.RootDeviceSize);
            Assert.Equal("10.0.1.10", web.PrivateIP);
            Assert.Equal(1, web.alarmAlarm);
            Assert.Equal(1, web.alarmOk);
            Assert.Equal(AwsPlatforms.Windows, web.ImagePlatform);
            Assert.Equal("No name <i-0db>", units["i-0db"].Name);
            Assert.Equal("stopped", units["i-0db"].State);
        }

        [Fact]
        public void GetData_UnderATurkishCulture_StillCountsTheInstancesAlarms()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                var web = Provider().GetData(new FolderUnit())["i-0web"];

                Assert.Equal((1, 1), (web.alarmAlarm, web.alarmOk));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GetData_ThroughAProxyInAnotherRegion_StillCountsTheInstancesAlarms()
        {
            var proxy = new Proxy("127.0.0.1", new Uri(_aws.BaseAddress).Port, null, Proxy.ProxyType.Manual);
            var web = new AwsCollectorProvider(AccessKey, SecretKey, "EUWest1", "http://eu-west-1.amazonaws.com", proxy).GetData(new FolderUnit())["i-0web"];

            Assert.Equal((1, 1), (web.alarmAlarm, web.alarmOk));
        }

        [Fact]
        public void GetData_OnTheNextRunAfterAnAddressIsReleased_NoLongerChargesForIt()
        {
            var provider = Provider();
            provider.GetData(new FolderUnit());
            ((JArray)_aws.Inventory["ec2"]["addressesSet"]).RemoveAt(1);

            var web = provider.GetData(new FolderUnit())["i-0web"];

            Assert.Equal("54.1.2.3", web.ElasticIp);
            Assert.Equal(0, web.ElasticIPCost);
        }

        [Fact]
        public void GetData_OnTheNextRunAfterTheRootVolumeIsGone_NoLongerShowsItsSize()
        {
            var provider = Provider();
            provider.GetData(new FolderUnit());
            _aws.Inventory["ec2"]["volumeSet"] = new JArray();

            Assert.Equal(0, provider.GetData(new FolderUnit())["i-0web"].RootDeviceSize);
        }

        [Fact]
        public void GetData_WithAVolumeAttachedToTwoInstances_StillBuildsTheInstances()
        {
            ((JArray)_aws.Inventory["ec2"]["volumeSet"]).Add(JObject.Parse(@"{ ""volumeId"": ""vol-2"", ""size"": 20, ""volumeType"": ""io2"", ""attachmentSet"": [
                { ""instanceId"": ""i-0web"", ""device"": ""/dev/sdf"" }, { ""instanceId"": ""i-0db"", ""device"": ""/dev/sdf"" } ] }"));

            Assert.Equal(30, Provider().GetData(new FolderUnit())["i-0web"].RootDeviceSize);
        }

        [Fact]
        public void GetData_AddsTheInstancesAddressCostsToTheAccountFolder()
        {
            ((JArray)_aws.Inventory["ec2"]["addressesSet"]).Add(new JObject { ["publicIp"] = "54.1.2.5", ["instanceId"] = "i-0db", ["domain"] = "vpc" });
            ((JArray)_aws.Inventory["ec2"]["addressesSet"]).Add(new JObject { ["publicIp"] = "54.1.2.6", ["instanceId"] = "i-0db", ["domain"] = "vpc" });
            var folder = new FolderUnit();

            Provider().GetData(folder);

            Assert.Equal(0.01, folder.ElasticIPCost, 6);
        }

        [Fact]
        public void GetData_AddsTheSnapshotCostOfAStoppedInstanceToTheAccountFolder()
        {
            ((JArray)_aws.Inventory["ec2"]["volumeSet"]).Add(JObject.Parse(@"{ ""volumeId"": ""vol-2"", ""size"": 20, ""volumeType"": ""gp2"",
                ""attachmentSet"": [ { ""volumeId"": ""vol-2"", ""instanceId"": ""i-0db"", ""device"": ""/dev/sda1"", ""status"": ""attached"" } ] }"));
            _aws.Inventory["ec2"]["snapshotSet"] = JArray.Parse(@"[ { ""snapshotId"": ""snap-2"", ""volumeId"": ""vol-2"", ""volumeSize"": 20 } ]");
            var provider = Provider();
            provider.ChangeSettings(AccessKey, SecretKey, null, new CUExternalCatalogs { Snapshots = new List<SnapshotItem> { new SnapshotItem { Region = "USEast1", Price = 0.05m } } });
            var folder = new FolderUnit();

            var db = provider.GetData(folder)["i-0db"];

            Assert.True(db.SnapshotCost > 0);
            Assert.Equal(db.SnapshotCost, folder.SnapshotCost, 9);
        }

        [Fact]
        public void GetData_WithSeveralPricesOfTheRegionInTheCatalog_CostsTheSnapshotAtTheNewestPrice()
        {
            _aws.Inventory["ec2"]["snapshotSet"] = JArray.Parse(@"[ { ""snapshotId"": ""snap-1"", ""volumeId"": ""vol-1"", ""volumeSize"": 30 } ]");
            var provider = Provider();
            provider.ChangeSettings(AccessKey, SecretKey, null, new CUExternalCatalogs { Snapshots = new List<SnapshotItem> {
                new SnapshotItem { Region = "USEast1", Price = 0.01m, Updated = new DateTime(2024, 1, 1) },
                new SnapshotItem { Region = "USEast1", Price = 0.05m, Updated = new DateTime(2024, 3, 1) },
                new SnapshotItem { Region = "USEast1", Price = 0.02m, Updated = new DateTime(2024, 2, 1) } } });

            var web = provider.GetData(new FolderUnit())["i-0web"];

            Assert.Equal(0.05 * 30 / (24 * DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)), web.SnapshotCost, 9);
        }

        [Fact]
        public void GetData_WithAProviderBuiltInAnotherMonth_CostsTheSnapshotByTheHoursOfTheCurrentMonth()
        {
            var provider = Provider();
            provider.ChangeSettings(AccessKey, SecretKey, null, new CUExternalCatalogs { Snapshots = new List<SnapshotItem> { new SnapshotItem { Region = "USEast1", Price = 0.05m } } });
            _aws.Inventory["ec2"]["snapshotSet"] = JArray.Parse(@"[ { ""snapshotId"": ""snap-1"", ""volumeId"": ""vol-1"", ""volumeSize"": 30 } ]");
            var days = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);

            // The hours the provider took when built in a month of another length, where it keeps them.
            typeof(AwsCollectorProvider).GetField("HOURS_PER_MONTH", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.SetValue(provider, 24 * (days == 31 ? 30 : 31));

            Assert.Equal(0.05 * 30 / (24 * days), provider.GetData(new FolderUnit())["i-0web"].SnapshotCost, 9);
        }

        [Fact]
        public void GetData_PricesEveryInstanceOfAReservationAtItsUsagePricePlusItsRecurringCharge()
        {
            var db = (JObject)_aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"][1];
            db["instanceType"] = "t3.micro";
            db["instanceState"] = new JObject { ["code"] = 16, ["name"] = "running" };
            _aws.Inventory["ec2"]["reservedInstancesSet"] = JArray.Parse(@"[{ ""reservedInstancesId"": ""ri-1"", ""instanceType"": ""t3.micro"", ""instanceCount"": 2,
                ""usagePrice"": 0.004, ""fixedPrice"": 0, ""state"": ""active"", ""scope"": ""Region"", ""start"": ""2024-01-01T00:00:00Z"", ""end"": ""2099-01-01T00:00:00Z"",
                ""recurringCharges"": [ { ""frequency"": ""Hourly"", ""amount"": 0.002 } ] }]");

            var units = Provider().GetData(new FolderUnit());

            Assert.Equal(0.006, units["i-0web"].EC2Cost, 6);
            Assert.Equal(0.006, units["i-0db"].EC2Cost, 6);
        }

        [Fact]
        public void GetData_OnTheNextRunAfterAnInstanceStops_NoLongerChargesItsReservation()
        {
            _aws.Inventory["ec2"]["reservedInstancesSet"] = JArray.Parse(@"[{ ""reservedInstancesId"": ""ri-1"", ""instanceType"": ""t3.micro"", ""instanceCount"": 1,
                ""usagePrice"": 0.004, ""fixedPrice"": 87.6, ""state"": ""active"", ""scope"": ""Region"", ""start"": ""2024-01-01T00:00:00Z"", ""end"": ""2099-01-01T00:00:00Z"" }]");
            var provider = Provider();
            provider.GetData(new FolderUnit());
            provider.StopInstance(new List<string> { "i-0web" });

            var web = provider.GetData(new FolderUnit())["i-0web"];

            Assert.Equal("stopped", web.State);
            Assert.Equal((0d, 0d, 0), (web.EC2Cost, web.RICost, web.NumberOfDaysToExperation));
        }

        [Fact]
        public void GetData_AfterAnInstanceIsStartedAgain_GivesTheReservationToTheInstanceLaunchedBeforeIt()
        {
            _aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"][1]["instanceType"] = "t3.micro";
            _aws.Inventory["ec2"]["reservedInstancesSet"] = JArray.Parse(@"[{ ""reservedInstancesId"": ""ri-1"", ""instanceType"": ""t3.micro"", ""instanceCount"": 1,
                ""usagePrice"": 0.004, ""fixedPrice"": 0, ""state"": ""active"", ""scope"": ""Region"", ""start"": ""2024-01-01T00:00:00Z"", ""end"": ""2099-01-01T00:00:00Z"" }]");
            var provider = Provider();
            provider.StartInstance(new List<string> { "i-0db" });

            var units = provider.GetData(new FolderUnit());

            Assert.Equal(0.004, units["i-0web"].EC2Cost, 6);
            Assert.Equal(0, units["i-0db"].EC2Cost);
        }

        [Fact]
        public void GetData_UnderADaylightSavingZone_CountsTheWholeDaysLeftOfAReservation()
        {
            var end = DateTime.UtcNow.AddDays(1).AddMinutes(30).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture);
            _aws.Inventory["ec2"]["reservedInstancesSet"] = JArray.Parse(@"[{ ""reservedInstancesId"": ""ri-1"", ""instanceType"": ""t3.micro"", ""instanceCount"": 1,
                ""usagePrice"": 0.004, ""fixedPrice"": 87.6, ""state"": ""active"", ""scope"": ""Region"", ""start"": ""2024-01-01T00:00:00Z"", ""end"": """ + end + @""" }]");
            var folder = new FolderUnit();
            AwsUnit web;
            using (new LocalZone("Europe/Berlin"))
                web = Provider().GetData(folder)["i-0web"];

            Assert.Equal((1, 1), (web.NumberOfDaysToExperation, folder.DaysToExpiration));
        }

        [Fact]
        public void GetData_SecondsAfterTheLastRunWhenTheLocalClockMovedOnAnHour_ReusesTheReservationsItRead()
        {
            // Winter time, then summer time: the local clock skips an hour as at the spring change.
            using (var zone = new LocalZone("Etc/GMT-1"))
            {
                var provider = Provider();
                provider.GetData(new FolderUnit());
                zone.Set("Etc/GMT-2");
                var asked = _aws.Calls.Count(c => c == "DescribeReservedInstances");

                provider.GetData(new FolderUnit());

                // Reservations, images and snapshots are read at most once every 300 seconds.
                Assert.Equal(asked, _aws.Calls.Count(c => c == "DescribeReservedInstances"));
            }
        }

        [Fact]
        public void GetData_WithReservedUnitsLeftUnused_CostsThemAtTheirShareOfTheUpfrontPrice()
        {
            _aws.Inventory["ec2"]["reservedInstancesSet"] = JArray.Parse(@"[{ ""reservedInstancesId"": ""ri-1"", ""instanceType"": ""t3.micro"", ""instanceCount"": 3,
                ""usagePrice"": 0.004, ""fixedPrice"": 87.6, ""state"": ""active"", ""scope"": ""Region"", ""start"": ""2024-01-01T00:00:00Z"", ""end"": ""2099-01-01T00:00:00Z"" }]");
            var folder = new FolderUnit();

            Provider().GetData(folder);

            Assert.Equal(2, folder.NumOfUnUtilized);
            Assert.Equal(0.02, folder.CostOfUnUtilized, 6);
        }

        [Fact]
        public void GetData_OnTheNextRunAfterAScheduledEventIsGone_NoLongerShowsIt()
        {
            var status = JObject.Parse(@"{ ""instanceId"": ""i-0web"", ""systemStatus"": { ""status"": ""ok"" }, ""instanceStatus"": { ""status"": ""ok"" },
                ""eventsSet"": [ { ""code"": ""system-reboot"", ""description"": ""reboot soon"", ""notBefore"": ""2099-01-01T00:00:00Z"" } ] }");
            _aws.Inventory["ec2"]["instanceStatusSet"] = new JArray(status);
            var provider = Provider();
            Assert.Equal("system-reboot", provider.GetData(new FolderUnit())["i-0web"].ScheduledEventCode);
            status["eventsSet"] = new JArray();

            Assert.Null(provider.GetData(new FolderUnit())["i-0web"].ScheduledEventCode);
        }

        [Fact]
        public void GetData_OnTheNextRunAfterAnInstanceStops_NoLongerShowsItsStatusChecks()
        {
            _aws.Inventory["ec2"]["instanceStatusSet"] = JArray.Parse(@"[ { ""instanceId"": ""i-0web"", ""systemStatus"": { ""status"": ""ok"" }, ""instanceStatus"": { ""status"": ""ok"" } } ]");
            var provider = Provider();
            Assert.Equal("ok", provider.GetData(new FolderUnit())["i-0web"].SystemStatus);
            provider.StopInstance(new List<string> { "i-0web" });

            var web = provider.GetData(new FolderUnit())["i-0web"];

            Assert.Null(web.SystemStatus);
            Assert.Null(web.InstanceStatus);
        }

        [Fact]
        public void GetData_OnTheNextRunAfterTheInstanceProfileIsDetached_NoLongerShowsItsRole()
        {
            var instance = (JObject)_aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"][0];
            instance["iamInstanceProfile"] = new JObject { ["arn"] = "arn:aws:iam::123456789012:instance-profile/web", ["id"] = "AIPA1" };
            var provider = Provider();
            Assert.Equal("arn:aws:iam::123456789012:instance-profile/web", provider.GetData(new FolderUnit())["i-0web"].IAM_Role);
            instance.Remove("iamInstanceProfile");

            Assert.Null(provider.GetData(new FolderUnit())["i-0web"].IAM_Role);
        }

        [Fact]
        public void GetData_OnTheNextRunAfterTheInstanceIsResizedToATypeTheCatalogDoesNotMap_NoLongerShowsTheOldTypesSize()
        {
            var provider = Provider();
            provider.ChangeSettings(AccessKey, SecretKey, null, new CUExternalCatalogs { Typemapping = new List<TypeMappingItem> { new TypeMappingItem("t3.micro", 2, 1) } });
            Assert.Equal(2, provider.GetData(new FolderUnit())["i-0web"].Cpu);
            _aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"][0]["instanceType"] = "m7i.large";

            var web = provider.GetData(new FolderUnit())["i-0web"];

            Assert.Equal((0, 0d), (web.Cpu, web.Memory));
        }

        [Fact]
        public void GetData_WithAnInstanceOfANewImageBetweenRefreshes_ResolvesItsPlatformAtTheNextRefresh()
        {
            var provider = Provider();
            provider.GetData(new FolderUnit());
            var added = (JObject)_aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"][1].DeepClone();
            added["instanceId"] = "i-0new";
            added["imageId"] = "ami-rhel";
            ((JArray)_aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"]).Add(added);
            ((JArray)_aws.Inventory["ec2"]["imagesSet"]).Add(new JObject { ["imageId"] = "ami-rhel", ["name"] = "rhel-9" });
            provider.GetData(new FolderUnit());
            typeof(AwsCollectorProvider).GetField("_LastDescribeSanpshop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(provider, DateTime.MinValue);

            Assert.Equal(AwsPlatforms.RHEL, provider.GetData(new FolderUnit())["i-0new"].ImagePlatform);
        }

        [Fact]
        public void GetData_AfterTheImagesCouldNotBeDescribed_ResolvesThePlatformAtTheNextRefresh()
        {
            _aws.RawAnswers["DescribeImages"] = "<DescribeImagesResponse><imagesSet><item>";
            var provider = Provider();
            provider.GetData(new FolderUnit());
            _aws.RawAnswers.TryRemove("DescribeImages", out _);
            typeof(AwsCollectorProvider).GetField("_LastDescribeSanpshop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(provider, DateTime.MinValue);

            Assert.Equal(AwsPlatforms.Windows, provider.GetData(new FolderUnit())["i-0web"].ImagePlatform);
        }

        [Fact]
        public void Ec2Collector_Start_ReportsTheInstancesAsAddedLeavingOutTerminatedOnes()
        {
            var instances = (JArray)_aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"];
            instances.Add(new JObject { ["instanceId"] = "i-0old", ["instanceState"] = new JObject { ["code"] = 48, ["name"] = "terminated" } });
            var collector = new AwsEc2DataCollector(new AwsDataCollectorCreationParams(AccessKey, SecretKey, "USEast1", _aws.BaseAddress, false));
            AwsRepositoryRefreshEventArgs<AwsEc2ItemWrapper, AwsEc2FolderWrapper> refreshed = null;
            collector.RepositoryRefreshed += (s, e) => refreshed = e;
            try
            {
                collector.Start();
            }
            finally
            {
                collector.Stop();
            }

            Assert.Equal(new[] { "i-0db", "i-0web" }, refreshed.CollectionChanges.Select(c => c.Data.InstanceId).OrderBy(i => i));
            Assert.All(refreshed.CollectionChanges, c => Assert.Equal(AwsChangesType.Add, c.Type));
            var web = refreshed.CollectionChanges.Single(c => c.Data.InstanceId == "i-0web").Data;
            Assert.Equal(("web-01", "t3.micro"), (web.Name, web.InstanceType));
            Assert.NotEqual(Guid.Empty, web.CreatedGUID);
        }

        [Fact]
        public void StopInstance_StopsTheInstanceOnTheAccount()
        {
            var provider = Provider();
            provider.StopInstance(new List<string> { "i-0web" });

            Assert.Equal("stopped", provider.GetData(new FolderUnit())["i-0web"].State);
            Assert.Throws<Amazon.EC2.AmazonEC2Exception>(() => provider.RebootInstance(new List<string> { "i-missing" }));
        }

        [Fact]
        public void CheckConnection_WithAWrongSecret_IsRefusedWithTheServiceMessage()
        {
            bool connected = Provider().CheckConnection(AccessKey, "wrong", out string message, out string account, null, _aws.BaseAddress);

            Assert.False(connected);
            Assert.Equal("The security token included in the request is invalid.", message);
            Assert.True(Provider().CheckConnection(AccessKey, SecretKey, out message, out account, null, _aws.BaseAddress));
            Assert.Equal("Connection OK 123456789012", message);
        }

        [Fact]
        public void ChangeSettings_BackToTheFirstKeysAfterOthers_CollectsWithTheFirstKeysAgain()
        {
            var provider = Provider();
            provider.ChangeSettings(AccessKey, "wrong", null, null);
            Assert.Throws<InstancesNotRetrivedException>(() => provider.GetData(new FolderUnit()));

            provider.ChangeSettings(AccessKey, SecretKey, null, null);

            Assert.Equal(new[] { "i-0db", "i-0web" }, provider.GetData(new FolderUnit()).Keys.OrderBy(k => k));
        }

        [Fact]
        public void GetData_WhenTheInstancesCannotBeListed_KeepsTheServiceErrorAsTheCause()
        {
            var provider = Provider();
            provider.ChangeSettings(AccessKey, "wrong", null, null);

            var error = Assert.Throws<InstancesNotRetrivedException>(() => provider.GetData(new FolderUnit()));

            Assert.Equal("AuthFailure", Assert.IsType<Amazon.EC2.AmazonEC2Exception>(error.InnerException).ErrorCode);
        }

        [Fact]
        public void ChangeSettings_ToOtherKeys_ReadsTheInstancesMetricsWithTheOtherKeys()
        {
            _aws.Inventory["metrics"] = JObject.Parse(@"{ ""i-0web"": { ""CPUUtilization"": 42 } }");
            var previous = new AwsServer(_aws.Inventory, "AKIDPREVIOUS", SecretKey);
            previous.Start();
            var provider = new AwsCollectorProvider("AKIDPREVIOUS", SecretKey, "USEast1", previous.BaseAddress, null, 60, 300);
            previous.Stop();
            var current = new AwsServer(_aws.Inventory, AccessKey, SecretKey);
            current.Start(new Uri(previous.BaseAddress).Port);
            try
            {
                provider.ChangeSettings(AccessKey, SecretKey, null, null);
                provider.GetData(new FolderUnit());
                provider.Start();
                double cpu = 0;
                for (int i = 0; i < 100 && cpu == 0; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    cpu = provider.GetData(new FolderUnit())["i-0web"].CPUUtilization;
                }

                Assert.Equal(42, cpu);
            }
            finally
            {
                current.Stop();
            }
        }

        [Fact]
        public void GetData_WithAVolumeThatHasNoReadings_TotalsTheReadOpsOfTheOtherVolume()
        {
            ((JArray)_aws.Inventory["ec2"]["volumeSet"]).Add(JObject.Parse(@"{ ""volumeId"": ""vol-2"", ""size"": 20, ""attachmentSet"": [ { ""instanceId"": ""i-0web"", ""device"": ""/dev/sdf"" } ] }"));
            _aws.Inventory["metrics"] = JObject.Parse(@"{ ""vol-1"": { ""VolumeReadOps"": 40 } }");
            var provider = new AwsCollectorProvider(AccessKey, SecretKey, "USEast1", _aws.BaseAddress, null, 60, 300);
            provider.GetData(new FolderUnit());
            provider.Start();
            double reads = 0;
            for (int i = 0; i < 100 && reads == 0; i++)
            {
                System.Threading.Thread.Sleep(100);
                reads = provider.GetData(new FolderUnit())["i-0web"].VolumeReadOps;
            }

            Assert.Equal(40, reads);
        }

        [Fact]
        public void GetData_WithoutInstanceStoreReadings_GivesTheVolumesReadOpsAsTheDiskReadOps()
        {
            _aws.Inventory["metrics"] = JObject.Parse(@"{ ""vol-1"": { ""VolumeReadOps"": 40 } }");
            var provider = new AwsCollectorProvider(AccessKey, SecretKey, "USEast1", _aws.BaseAddress, null, 60, 300);
            provider.GetData(new FolderUnit());
            provider.Start();
            AwsUnit unit = null;
            for (int i = 0; i < 100 && (unit == null || unit.VolumeReadOps == 0); i++)
            {
                System.Threading.Thread.Sleep(100);
                unit = provider.GetData(new FolderUnit())["i-0web"];
            }

            Assert.Equal(40, unit.DiskReadOps);
        }

        [Fact]
        public void GetData_WithNoInstances_ReturnsNoUnits()
        {
            _aws.Inventory["ec2"]["reservationSet"] = new JArray();

            Assert.Empty(Provider().GetData(new FolderUnit()));
        }

        [Fact]
        public void GetData_WhenAddressesNameInstancesNotInTheList_StillBuildsTheListedInstances()
        {
            for (int i = 0; i < 16; i++)
                ((JArray)_aws.Inventory["ec2"]["addressesSet"]).Add(new JObject { ["publicIp"] = "54.1.3." + i, ["instanceId"] = "i-0new" + i, ["domain"] = "vpc" });

            Assert.Equal(new[] { "i-0db", "i-0web" }, Provider().GetData(new FolderUnit()).Keys.OrderBy(k => k));
        }

        [Fact]
        public void GetData_OnTheNextRunAfterAnInstanceLeavesTheListWhileAnAddressStillNamesIt_NoLongerReturnsIt()
        {
            var provider = Provider();
            provider.GetData(new FolderUnit());
            ((JArray)_aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"]).RemoveAt(0);

            Assert.Equal(new[] { "i-0db" }, provider.GetData(new FolderUnit()).Keys);
        }

        [Fact]
        public void GetData_WithAMalformedInstanceList_ReportsThatNoInstancesWereRetrieved()
        {
            _aws.RawAnswers["DescribeInstances"] = "<DescribeInstancesResponse><reservationSet><item>";

            Assert.Throws<InstancesNotRetrivedException>(() => Provider().GetData(new FolderUnit()));
        }

        [Fact]
        public async Task GetDataAsync_JoinsWorkspacesWithTheirBundleStatusTagsDirectoryAliasesAndSubnets()
        {
            var interval = new AWSWorkspacesCollectorConfiguration(TimeSpan.FromMinutes(5));
            var provider = new AwsWorkspaceCollectorProvider(new AwsEntitiesStateProvider(), new AWSClientConfig(AccessKey, SecretKey, _aws.BaseAddress),
                new AWSWorkspacesCollectorProviderConfig(interval, interval));
            await provider.UpdateWorkspacesFullState();
            await provider.ForceUpdateDirectoriesState();
            await provider.ForceUpdateConnectionAliases();
            await provider.ForceUpdateTagsState();

            var workspace = (await provider.GetDataAsync(new WorkspaceFolderUnit()))["ws-1"];

            Assert.Equal("alice", workspace.UserName);
            Assert.Equal("Standard with Windows 10", workspace.Bundle.Name);
            Assert.Equal("STANDARD", workspace.Bundle.ComputeType);
            Assert.Equal("CONNECTED", workspace.ConnectionStatus.ConnectionState);
            Assert.Equal("finance", workspace.Tags.Single(t => t.Key == "team").Value);
            Assert.Equal("PERSONAL", workspace.WorkspaceDirectory.WorkspaceType);
            Assert.Equal("desktop.example.com", workspace.WorkspaceDirectory.ConnectionAliases.Single().ConnectionString);
            Assert.Equal("CORP", workspace.DirectoryDescription.ShortName);
            Assert.Equal("10.0.1.0/24", workspace.DirectoryDescription.Subnets.Single().CidrBlock);
        }

        private AwsWorkspaceCollectorProvider WorkspaceProvider() =>
            new AwsWorkspaceCollectorProvider(new AwsEntitiesStateProvider(), new AWSClientConfig(AccessKey, SecretKey, _aws.BaseAddress), new AWSWorkspacesCollectorProviderConfig(null, null));

        [Fact]
        public async Task GetDataAsync_WithNoWorkspaces_ReturnsNoWorkspaces()
        {
            _aws.Inventory["workspaces"] = new JArray();

            Assert.Empty(await WorkspaceProvider().GetDataAsync(new WorkspaceFolderUnit()));
        }

        [Fact]
        public async Task BackgroundUpdates_BeforeAnyWorkspaceIsKnown_EndWithoutFailing()
        {
            var provider = WorkspaceProvider();

            Assert.Null(await Record.ExceptionAsync(() => Task.WhenAll(provider.ForceUpdateTagsState(), provider.ForceUpdateConnectionAliases())));
        }

        [Fact]
        public async Task GetDataAsync_WithAMalformedWorkspaceList_KeepsTheWorkspacesCollectedBefore()
        {
            var provider = WorkspaceProvider();
            await provider.UpdateWorkspacesFullState();
            await provider.ForceUpdateDirectoriesState();
            await provider.ForceUpdateConnectionAliases();
            await provider.ForceUpdateTagsState();
            _aws.RawAnswers["DescribeWorkspaces"] = "{\"Workspaces\": [{\"WorkspaceId\": ";

            Assert.Equal(new[] { "ws-1" }, (await provider.GetDataAsync(new WorkspaceFolderUnit())).Keys);
        }

        [Fact]
        public async Task GetDataAsync_WithAWorkspaceOfADirectoryNotCollectedYet_StillGivesEveryWorkspace()
        {
            var provider = WorkspaceProvider();
            await provider.UpdateWorkspacesFullState();
            await provider.ForceUpdateDirectoriesState();
            await provider.ForceUpdateConnectionAliases();
            ((JArray)_aws.Inventory["workspaces"]).Add(JObject.Parse("{ \"WorkspaceId\": \"ws-2\", \"DirectoryId\": \"d-2\", \"UserName\": \"bob\", \"BundleId\": \"wsb-1\", \"State\": \"AVAILABLE\" }"));

            var workspaces = await provider.GetDataAsync(new WorkspaceFolderUnit());

            Assert.Equal(new[] { "ws-1", "ws-2" }, workspaces.Keys.OrderBy(k => k));
            Assert.Equal("10.0.1.0/24", workspaces["ws-1"].DirectoryDescription.Subnets.Single().CidrBlock);
            Assert.Equal("bob", workspaces["ws-2"].UserName);
            Assert.Null(workspaces["ws-2"].WorkspaceDirectory);
        }

        [Fact]
        public async Task GetDataAsync_WithADirectorySubnetThatEc2DoesNotList_StillGivesTheWorkspaceWithItsOtherSubnets()
        {
            ((JArray)_aws.Inventory["workspaceDirectories"][0]["SubnetIds"]).Add("subnet-2");
            var provider = WorkspaceProvider();
            await provider.UpdateWorkspacesFullState();
            await provider.ForceUpdateDirectoriesState();

            var workspace = (await provider.GetDataAsync(new WorkspaceFolderUnit()))["ws-1"];

            Assert.Equal("CORP", workspace.DirectoryDescription.ShortName);
            Assert.Equal("subnet-1", workspace.DirectoryDescription.Subnets.Single().SubnetId);
        }

        [Fact]
        public void CheckConnection_OfWorkspaces_WithAWrongKey_IsRefused()
        {
            var provider = new AwsWorkspaceCollectorProvider(new AwsEntitiesStateProvider(), new AWSClientConfig("AKIDOTHER", SecretKey, _aws.BaseAddress),
                new AWSWorkspacesCollectorProviderConfig(null, null));

            Assert.False(provider.CheckConnection(null, null, out string message, out string account, null, null));
            Assert.Equal("The security token included in the request is invalid.", message);
        }

        // The data collector's cycle: the first run at Start reports the account's instances as
        // added; the next, on the collector's timer (5 seconds here), reports an instance gone from
        // the account as deleted under the id it was added with.
        [Fact]
        public void DataCollector_ReportsAnInstanceGoneFromTheAccountAsDeletedUnderTheIdItWasAddedWith()
        {
            const string IntervalKey = @"SOFTWARE\CalnoRix\ZalriVio\Agent\AWS\AWS Metadata Data Collection";
            using (var key = Registry.LocalMachine.CreateSubKey(IntervalKey))
                key.SetValue("Data Collection Interval (seconds)", 5);
            var cycles = new BlockingCollection<AWSAccessor.AWSRepositoryRefreshEventArgs>();
            var collector = new AWSAccessor.AwsDataCollector(new AWSAccessor.AwsDataCollectorCreationParams(AccessKey, SecretKey, "USEast1", _aws.BaseAddress, false));
            collector.RepositoryRefreshed += (sender, e) => cycles.Add(e);
            try
            {
                collector.Start();
                var added = cycles.Take().CollectionChanges.Single(c => c.Data.InstanceId == "i-0db");
                ((JArray)_aws.Inventory["ec2"]["reservationSet"][0]["instancesSet"]).RemoveAt(1);

                Assert.True(cycles.TryTake(out var next, TimeSpan.FromSeconds(30)));
                Assert.Equal(AWSAccessor.EnumClass.AWSChangesType.Add, added.Type);
                var deleted = next.CollectionChanges.Single(c => c.Data.InstanceId == "i-0db");
                Assert.Equal((AWSAccessor.EnumClass.AWSChangesType.Delete, added.Data.GUID), (deleted.Type, deleted.Data.GUID));
                Assert.Equal(AWSAccessor.EnumClass.AWSChangesType.Update, next.CollectionChanges.Single(c => c.Data.InstanceId == "i-0web").Type);
            }
            finally
            {
                collector.Stop();
                Registry.LocalMachine.DeleteSubKey(IntervalKey, false);
            }
        }
    }
}
