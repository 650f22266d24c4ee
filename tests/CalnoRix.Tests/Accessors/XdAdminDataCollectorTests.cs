using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Security;
using System.Text.RegularExpressions;
using CommonLibrary.CommonClass;
using Microsoft.Win32;
using XenDesktopAccessor;
using Xunit;

namespace CalnoRix.Tests.Accessors
{
    // The delivery site's admin collection through its snap-ins: this test assembly is registered
    // as each snap-in the collector imports, and its cmdlets below answer from the records the
    // test gives them.
    [Collection("Machine registry")]
    public class XdAdminDataCollectorTests : IDisposable
    {
        private const string SnapIns = @"SOFTWARE\Microsoft\PowerShell\1\PowerShellSnapIns\";
        private readonly List<string> registered = new List<string>();

        public void Dispose()
        {
            SiteCmdlet.Refused = false;
            SiteCmdlet.AdminAddresses.Clear();
            registered.ForEach(name => Registry.LocalMachine.DeleteSubKeyTree(SnapIns + name, false));
        }

        // Init names the first snap-in it misses; each is registered in turn until Init passes.
        private void RegisterAsAsked(Action init)
        {
            for (var tries = 0; ; tries++)
            {
                try { init(); return; }
                catch (PSArgumentException e) when (tries < 20)
                {
                    var name = Regex.Match(e.Message, "'(.+?)'").Groups[1].Value;
                    using (var key = Registry.LocalMachine.CreateSubKey(SnapIns + name))
                    {
                        key.SetValue("ModuleName", typeof(XdAdminDataCollectorTests).Assembly.Location);
                        key.SetValue("AssemblyName", typeof(XdAdminDataCollectorTests).Assembly.FullName);
                    }
                    registered.Add(name);
                }
            }
        }

        private static PSObject Record(params (string, object)[] values)
        {
            var record = new PSObject();
            foreach (var (name, value) in values)
                record.Properties.Add(new PSNoteProperty(name, value));
            return record;
        }

        [Fact]
        public void GetData_RunsTheSnapInCmdletsAndBuildsSiteGroupAndController()
        {
            var controller = Guid.NewGuid();
            SiteCmdlet.Answers["Get-BrokerSite"] = new[] { Record(("Name", "Main"), ("BrokerServiceGroupUid", Guid.NewGuid()), ("LicenseServerName", "lic01")) };
            SiteCmdlet.Answers["Get-BrokerDesktopGroup"] = new[] { Record(("Name", "Finance"), ("UUID", Guid.NewGuid()), ("TotalDesktops", 12), ("Sessions", 5)) };
            SiteCmdlet.Answers["Get-BrokerController"] = new[] { Record(("DNSName", "ddc1.corp.local"), ("UUID", controller), ("State", 2)) };
            var collector = new XdAdminDataCollectorAsync(new XDCollectingSettings { BrokerController = true });
            collector.ApplyConnectionParameters("ddc1.corp.local", "admin", "corp", new SecureString());
            RegisterAsAsked(collector.Init);

            var data = collector.GetData(true, false, true);

            Assert.Equal(8, registered.Count);
            Assert.Equal(new[] { "ddc1.corp.local" }, SiteCmdlet.AdminAddresses.Distinct());
            Assert.Equal(("Main", "lic01"), (data.Sites.Values.Single().Name, data.Sites.Values.Single().LicenseServerName));
            var group = data.DesktopGroups.Values.Single();
            Assert.Equal(("Finance", 12, 5), (group.Name, group.TotalDesktops, group.Sessions));
            var broker = data.Controllers[controller];
            Assert.Equal(("ddc1.corp.local", ControllerState.Active, LicensingServerState.None), (broker.DNSName, broker.State, broker.LicensingServerState));
        }

        private XdAdminDataCollectorAsync Collector(params (string Cmdlet, PSObject[] Records)[] answers)
        {
            foreach (var (cmdlet, records) in answers)
                SiteCmdlet.Answers[cmdlet] = records;
            var collector = new XdAdminDataCollectorAsync(new XDCollectingSettings { BrokerController = true });
            collector.ApplyConnectionParameters("ddc1.corp.local", "admin", "corp", new SecureString());
            RegisterAsAsked(collector.Init);
            return collector;
        }

        [Fact]
        public void GetData_AControllerTheSiteNoLongerLists_IsLeftOutOfTheNextRun()
        {
            Guid kept = Guid.NewGuid(), removed = Guid.NewGuid();
            var collector = Collector(("Get-BrokerSite", new PSObject[0]), ("Get-BrokerDesktopGroup", new PSObject[0]),
                ("Get-BrokerController", new[] { Record(("DNSName", "ddc1.corp.local"), ("UUID", kept), ("State", 2)), Record(("DNSName", "ddc2.corp.local"), ("UUID", removed), ("State", 2)) }));
            collector.GetData(true, false, true);
            SiteCmdlet.Answers["Get-BrokerController"] = new[] { Record(("DNSName", "ddc1.corp.local"), ("UUID", kept), ("State", 2)) };

            var data = collector.GetData(true, false, true);

            Assert.Equal(new[] { kept }, data.Controllers.Keys);
        }

        [Fact]
        public void GetData_AfterTheSiteAddressChanges_AsksTheNewAddressOnly()
        {
            var collector = Collector(("Get-BrokerSite", new PSObject[0]), ("Get-BrokerDesktopGroup", new PSObject[0]), ("Get-BrokerController", new PSObject[0]));
            collector.GetData(true, false, true);
            collector.ApplyConnectionParameters("ddc2.corp.local", "admin", "corp", new SecureString());
            SiteCmdlet.AdminAddresses.Clear();

            collector.GetData(true, false, true);

            Assert.Equal(new[] { "ddc2.corp.local" }, SiteCmdlet.AdminAddresses.Distinct());
        }

        [Fact]
        public void TestConnection_GivesTheSiteOfTheBrokerAtTheAdminAddressAndListsTheBrokers()
        {
            var site = Guid.NewGuid();
            var collector = Collector(("Get-BrokerSite", new[] { Record(("Name", "Main"), ("BrokerServiceGroupUid", site)) }), ("Get-BrokerDesktopGroup", new PSObject[0]),
                ("Get-BrokerController", new[] { Record(("DNSName", "ddc1.corp.local"), ("UUID", Guid.NewGuid()), ("State", 2)), Record(("DNSName", "ddc2.corp.local"), ("UUID", Guid.NewGuid()), ("State", 2)) }));

            Assert.True(collector.TestConnection(out var info, out var error, out var brokers));
            Assert.Equal((site.ToString(), "Main", ""), (info.UUID, info.Name, error));
            Assert.Equal(new[] { "ddc1.corp.local", "ddc2.corp.local" }, brokers.OrderBy(b => b));
        }

        [Fact]
        public void GetData_WithPublishedAppsOnASiteWithoutOData_ReadsTheAppsAndNamesEachInstanceAfterItsApp()
        {
            Guid app = Guid.NewGuid(), group = Guid.NewGuid(), session = Guid.NewGuid();
            var collector = Collector(("Get-BrokerSite", new PSObject[0]), ("Get-BrokerDesktopGroup", new PSObject[0]), ("Get-BrokerController", new PSObject[0]),
                ("Get-BrokerApplication", new[] { Record(("Name", "Calc"), ("PublishedName", "Calculator"), ("Enabled", true), ("UUID", app), ("AllAssociatedDesktopGroupUUIDs", new[] { group })) }),
                ("Get-BrokerApplicationInstance", new[] { Record(("ApplicationUUID", app), ("Uid", 12L), ("Instances", 1), ("SessionKey", session), ("MachineName", "CORP\\VDA01")) }));

            var data = collector.GetData(true, true, false);

            var published = data.Applications[app.ToString()];
            Assert.Equal(("Calculator", true, group.ToString()), (published.PublishedName, published.Enabled, published.DesktopGroups.Single()));
            var instance = data.ApplicationInstances[12];
            Assert.Equal(("Calc", "Calculator", session, "CORP\\VDA01"), (instance.Name, instance.PublishedName, instance.SessionKey, instance.MachineName));
        }

        [Fact]
        public void ValidateSnapIns_ListsTheRegisteredSnapIns()
        {
            var collector = new XdAdminDataCollectorAsync(new XDCollectingSettings());
            Assert.False(collector.ValidateSnapIns());
            collector.ApplyConnectionParameters("ddc1.corp.local", "admin", "corp", new SecureString());
            RegisterAsAsked(collector.Init);

            Assert.True(collector.ValidateSnapIns());
        }

        [Fact]
        public void RunActionForPublishedApp_DisablesTheApplicationOnTheSite()
        {
            var collector = Collector();

            Assert.True(collector.RunActionForPublishedApp("Calc", false, "admin", "corp", new SecureString()));
            Assert.Contains(("Calc", false, "ddc1.corp.local"), SetBrokerApplicationCommand.Changes);
        }

        [Fact]
        public void GetData_WhenTheSiteRefusesTheLogin_FailsWithTheRefusal()
        {
            var collector = Collector(("Get-BrokerSite", new PSObject[0]), ("Get-BrokerDesktopGroup", new PSObject[0]), ("Get-BrokerController", new PSObject[0]));
            SiteCmdlet.Refused = true;

            var e = Assert.ThrowsAny<Exception>(() => collector.GetData(true, false, true));

            Assert.IsType<System.ServiceModel.Security.SecurityNegotiationException>(e.InnerException);
        }

        [Fact]
        public void GetData_WithAMalformedGroupRecord_FailsTheCollection()
        {
            var collector = Collector(("Get-BrokerSite", new PSObject[0]), ("Get-BrokerController", new PSObject[0]),
                ("Get-BrokerDesktopGroup", new[] { Record(("Name", "Finance"), ("UUID", "not-a-guid")) }));

            Assert.Throws<InvalidCastException>(() => collector.GetData(true, false, true));
        }

        // The snap-in gives a group's minimum functional level as a value of its own enum.
        public enum FunctionalLevel { L5, L7, L7_9 }

        [Fact]
        public void GetData_AGroupsMinimumFunctionalLevel_IsKeptByItsName()
        {
            var collector = Collector(("Get-BrokerSite", new PSObject[0]), ("Get-BrokerController", new PSObject[0]),
                ("Get-BrokerDesktopGroup", new[] { Record(("Name", "Finance"), ("UUID", Guid.NewGuid()), ("MinimumFunctionalLevel", FunctionalLevel.L7_9)) }));

            Assert.Equal("L7_9", collector.GetData(true, false, true).DesktopGroups.Values.Single().MinimumFunctionalLevel);
        }

        [Fact]
        public void ShouldTryOData_UnderAGermanCulture_ReadsTheSiteVersionAsDecimal()
        {
            var collector = Collector(("Get-ConfigSite", new[] { Record(("SiteGuid", Guid.NewGuid()), ("SiteName", "Main"), ("ProductVersion", "7.12")) }));
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // 7.12 is below 7.13 and the edition is not PLT: the site takes no OData.
                Assert.False(collector.ShouldTryOData(out var version, out _));
                Assert.Equal(7.12f, version);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GetData_ABrokerWithAnUnconfiguredDatabase_ReportsTheSiteDatabaseUnconfigured()
        {
            var uuid = Guid.NewGuid();
            var collector = Collector(("Get-BrokerSite", new PSObject[0]), ("Get-BrokerDesktopGroup", new PSObject[0]),
                ("Get-BrokerController", new[] { Record(("DNSName", "ddc1.corp.local"), ("UUID", uuid), ("State", 2)) }),
                ("Get-BrokerServiceStatus", new[] { Record(("ServiceStatus", ServiceStatus.DBUnconfigured)) }));

            var broker = collector.GetData(false, false, true).Controllers[uuid];

            // The broker's health is filled in on the thread pool after GetData returns.
            System.Threading.SpinWait.SpinUntil(() => broker.BrokerServiceStatus == ServiceStatus.OK && broker.SiteDatabaseState != ServiceStatus.Unknown, 10000);
            Assert.Equal((ServiceStatus.OK, ServiceStatus.DBUnconfigured), (broker.BrokerServiceStatus, broker.SiteDatabaseState));
        }

        [Fact]
        public void Init_WithoutTheAdminSnapIns_StopsAtTheFirstMissingOne()
        {
            var collector = new XdAdminDataCollectorAsync(new XDCollectingSettings());

            var e = Assert.Throws<PSArgumentException>(() => collector.Init());

            Assert.Matches("snap-in '.+' is not installed", e.Message);
        }
    }

    public abstract class SiteCmdlet : Cmdlet
    {
        internal static readonly Dictionary<string, PSObject[]> Answers = new Dictionary<string, PSObject[]>();
        internal static readonly List<string> AdminAddresses = new List<string>();
        // A refused login, as the site's services give it: the channel's security negotiation fails.
        internal static bool Refused;

        [Parameter]
        public string AdminAddress { get; set; }

        [Parameter]
        public int MaxRecordCount { get; set; }

        protected override void ProcessRecord()
        {
            lock (AdminAddresses)
                AdminAddresses.Add(AdminAddress);
            if (Refused)
            {
                WriteError(new ErrorRecord(new InvalidOperationException("Access denied.", new System.ServiceModel.Security.SecurityNegotiationException("The server has rejected the client credentials.")),
                    "SecurityNegotiation", ErrorCategory.AuthenticationError, null));
                return;
            }
            var cmdlet = (CmdletAttribute)Attribute.GetCustomAttribute(GetType(), typeof(CmdletAttribute));
            WriteObject(Answers[cmdlet.VerbName + "-" + cmdlet.NounName], true);
        }
    }

    [Cmdlet(VerbsCommon.Get, "BrokerSite")]
    public class GetBrokerSiteCommand : SiteCmdlet { }

    [Cmdlet(VerbsCommon.Get, "BrokerDesktopGroup")]
    public class GetBrokerDesktopGroupCommand : SiteCmdlet { }

    [Cmdlet(VerbsCommon.Get, "BrokerController")]
    public class GetBrokerControllerCommand : SiteCmdlet { }

    [Cmdlet(VerbsCommon.Get, "BrokerServiceStatus")]
    public class GetBrokerServiceStatusCommand : SiteCmdlet { }

    [Cmdlet(VerbsCommon.Get, "BrokerApplication")]
    public class GetBrokerApplicationCommand : SiteCmdlet { }

    [Cmdlet(VerbsCommon.Get, "BrokerApplicationInstance")]
    public class GetBrokerApplicationInstanceCommand : SiteCmdlet { }

    [Cmdlet(VerbsCommon.Get, "ConfigSite")]
    public class GetConfigSiteCommand : SiteCmdlet { }

    [Cmdlet(VerbsCommon.Set, "BrokerApplication")]
    public class SetBrokerApplicationCommand : SiteCmdlet
    {
        internal static readonly List<(string, bool, string)> Changes = new List<(string, bool, string)>();

        [Parameter]
        public string Name { get; set; }

        [Parameter]
        public bool Enabled { get; set; }

        protected override void ProcessRecord()
        {
            lock (Changes)
                Changes.Add((Name, Enabled, AdminAddress));
        }
    }
}
