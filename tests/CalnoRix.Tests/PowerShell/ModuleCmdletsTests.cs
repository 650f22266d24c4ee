using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Xunit;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.ApiToken;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.User;
using ZalriVio.PowerShell.User.Cmdlets;
using ZalriVio.PowerShell.User.Cmdlets.QueryMonitorService.Results;
using ZalriVio.PowerShell.User.Services.Proxies;

namespace CalnoRix.Tests.PowerShell
{
    // One cmdlet of each group, called by name as a user calls it. Local cmdlets give their
    // output; a cmdlet that needs the monitor calls the service its group belongs to and, with
    // no monitor, stops with its own SYSTEM_ERROR. The request it sends is read by a listener
    // that stands for the monitor.
    [Collection("PowerShell module")]
    public class ModuleCmdletsTests
    {
        [Fact]
        public void ApiTokenCmdletsSaveAProfileAndMakeItCurrent()
        {
            ModuleHost.Command("Set-CUAPIToken", "Token", "token-1", "Profile", "Lab").Invoke();

            Assert.Equal("Lab", ModuleHost.Command("Get-CUAPIProfile").Invoke().Single().BaseObject);
            Assert.Equal(false, ModuleHost.Command("Set-CUAPIProfile", "Profile", "Missing").Invoke().Single().BaseObject);
        }

        [Fact]
        public void PermissionCmdletsBuildARoleLocally()
        {
            var role = (PolicyRoleDescriptor)ModuleHost.Command("New-CUPolicyRoleDescription", "RoleName", "Auditors").Invoke().Single().BaseObject;

            ModuleHost.Command("New-CUPolicyRoleMember", "Role", role, "SecurityIdentifier", "S-1-5-32-544", "DisplayName", "Administrators").Invoke();

            Assert.Equal("Auditors", role.RoleName);
            Assert.Equal("Administrators", role.Members.Single().DisplayName);
        }

        [Fact]
        public void FolderCmdletQueuesItsRequestInABatchThatThePublishCmdletSends()
        {
            var batch = (BatchUpdate)ModuleHost.Command("New-CUBatchUpdate").Invoke().Single().BaseObject;

            ModuleHost.Command("Add-CUFolder", "Name", "Reports", "ParentPath", @"Org\Site", "ExcludeFromMonitor", true, "Batch", batch).Invoke();

            var folder = batch.GetRequest().AddFolders.Single();
            Assert.Equal(("Reports", @"Org\Site", (int)ExcludeFromMonitor.Exclude), (folder.Name, folder.ParentPath, folder.ExcludeOptions));
            AssertMonitorNotReached(ModuleHost.Command("Publish-CUUpdates", "Batch", batch), "ConfigurationService");
        }

        [Theory]
        [InlineData("ConfigurationService", "Get-CUSites")]
        [InlineData("ConfigurationService", "Convert-CuTriggerFilterToObject", "RecordType", "Machine", "Filter", "Cpu -gt 90")]
        [InlineData("TriggerService", "Get-CUObservableTriggerDetails", "Trigger", "High CPU")]
        [InlineData("ActionsManageService", "Get-CUAvailableActions", "Table", "Machines")]
        [InlineData("QueryMonitorService", "Invoke-CUQuery", "Table", "Machines", "Fields", "Name")]
        [InlineData("ConfigurationService", "Get-EUCConnections")]
        [InlineData("ConfigurationService", "Get-CUScheduledExportRules")]
        [InlineData("ConfigurationService", "Get-CUSystemCredentials")]
        [InlineData("PartitionsManageService", "Get-CUPartitions")]
        [InlineData("UmShadowAccountsService", "Get-CUUsersList")]
        [InlineData("ConfigurationService", "Get-ExtractLocal")]
        public void MonitorCmdletCallsItsServiceAndReportsWhenNothingAnswers(string service, string command, params string[] parameters)
        {
            AssertMonitorNotReached(ModuleHost.Command(command, parameters), service);
        }

        [Theory]
        [InlineData(typeof(ConfigurationServiceProxy), "ISitesService/GetSites", "Get-CUSites")]
        [InlineData(typeof(ConfigurationServiceProxy), "IIncidentTriggerService/ConvertCuTriggerFilterToObject", "Convert-CuTriggerFilterToObject", "RecordType", "Machine", "Filter", "Cpu -gt 90")]
        [InlineData(typeof(ObservableTriggerServiceProxy), "IObservableTriggerService/GetObservableTrigger", "Get-CUObservableTriggerDetails", "Trigger", "High CPU")]
        [InlineData(typeof(ActionsManageServiceProxy), "IActionsManageService/GetAvailableActions", "Get-CUAvailableActions", "Table", "Machines")]
        [InlineData(typeof(QueryMonitorServiceProxy), "IQueryMonitorService/ExecuteQuery", "Invoke-CUQuery", "Table", "Machines", "Fields", "Name")]
        [InlineData(typeof(ConfigurationServiceProxy), "IEucConnectionService/GetEucConnections", "Get-EUCConnections")]
        [InlineData(typeof(ConfigurationServiceProxy), "IExportRuleService/GetFilteredExportRules", "Get-CUScheduledExportRules")]
        [InlineData(typeof(ConfigurationServiceProxy), "ISharedCredentialaService/ListCredentials", "Get-CUSystemCredentials")]
        [InlineData(typeof(ManagePartitionsServiceProxy), "IManagePartitionsService/GetPartitionToRecord", "Get-CUPartitions")]
        [InlineData(typeof(UmShadowAccountsServiceProxy), "IUmShadowAccountsService/ListAccounts", "Get-CUUsersList")]
        [InlineData(typeof(ConfigurationServiceProxy), "IConfigurationService/GetAgentDeploymentSettings", "Get-ExtractLocal")]
        public void MonitorCmdletSendsItsGroupsOperationOverItsOwnClient(Type proxy, string operation, string command, params string[] parameters)
        {
            using (var monitor = new MonitorServiceListener(proxy))
            {
                Assert.ThrowsAny<RuntimeException>(() => ModuleHost.Command(command, parameters).Invoke());
                Assert.True(monitor.Request.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal($"\"http://tempuri.org/{operation}\"", monitor.Request.Result.Action);
                for (var i = 1; i < parameters.Length; i += 2)
                {
                    Assert.Contains(parameters[i], monitor.Request.Result.Body);
                }
            }
        }

        [Fact]
        public void SiteUpdateSendsAGlobalSwitchGivenAsFalse()
        {
            using (var monitor = new MonitorServiceListener(typeof(ConfigurationServiceProxy)))
            {
                Assert.ThrowsAny<RuntimeException>(() => ModuleHost.Command("Update-CUSite", "SiteId", "s1", "IsGlobal", false).Invoke());
                Assert.True(monitor.Request.Wait(TimeSpan.FromSeconds(30)));
                Assert.Contains("IsGlobal>false</", monitor.Request.Result.Body);
            }
        }

        [Fact]
        public void ObservableTriggerDumpQueriesTheTriggersTableAndFields()
        {
            const string trigger = "<GetObservableTriggerResponse xmlns=\"http://tempuri.org/\"><GetObservableTriggerResult xmlns:a=\"http://schemas.datacontract.org/2004/07/ZalriVio.PowerShell.Common.Contract.ObservableTriggerService\" xmlns:b=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\">"
                + "<a:Filters><b:string>CpuUsage</b:string></a:Filters><a:Folders><b:string>Site</b:string></a:Folders><a:Table>Machines</a:Table></GetObservableTriggerResult></GetObservableTriggerResponse>";
            using (new MonitorServiceListener(typeof(ObservableTriggerServiceProxy), trigger))
            using (var query = new MonitorServiceListener(typeof(QueryMonitorServiceProxy)))
            {
                Assert.ThrowsAny<RuntimeException>(() => ModuleHost.Command("Get-CUObservableTriggerDump", "Trigger", "High CPU").Invoke());
                Assert.True(query.Request.Wait(TimeSpan.FromSeconds(30)));
                Assert.Contains("Machines", query.Request.Result.Body);
                Assert.Contains("CpuUsage", query.Request.Result.Body);
            }
        }

        [Fact]
        public void VendorVmsGiveEachMachinesFolderBelowTheTargetFolder()
        {
            Func<string, string> answer = data => "<ExecuteQueryResponse xmlns=\"http://tempuri.org/\"><ExecuteQueryResult xmlns:a=\"http://schemas.datacontract.org/2004/07/ZalriVio.PowerShell.Common\">"
                + $"<a:Data>{System.Security.SecurityElement.Escape(data)}</a:Data><a:Returned>1</a:Returned><a:Success>true</a:Success><a:Total>1</a:Total></ExecuteQueryResult></ExecuteQueryResponse>";
            var folder = answer("[{\"IsConnected\":true,\"EntityType\":8}]");
            var machines = answer("[{\"sName\":\"vm1\",\"hFolderPath\":\"Lab\\\\Lab Hosts\\\\Rack2\"}]");
            using (new MonitorServiceListener(typeof(QueryMonitorServiceProxy), folder, machines))
            {
                var output = ModuleHost.Command("Get-CUVendorVMs", "FolderPath", "Lab").Invoke().Single().BaseObject;

                var machine = ((System.Collections.IEnumerable)output.GetType().GetProperty("Data").GetValue(output)).Cast<object>().Single();
                Assert.Equal(@"Lab Hosts\Rack2", machine.GetType().GetProperty("folderPath").GetValue(machine));
            }
        }

        [Fact]
        public void ExportedQueryFileIsMovedFromTheMonitorsFolderIntoTheOutputFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "calnorix-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var written = Path.Combine(Path.GetTempPath(), "Machines-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(written, "sName\npc1\n");
            var result = "<ExecuteQueryResponse xmlns=\"http://tempuri.org/\"><ExecuteQueryResult xmlns:a=\"http://schemas.datacontract.org/2004/07/ZalriVio.PowerShell.Common\">"
                + $"<a:DataFilePath>{written}</a:DataFilePath><a:Returned>1</a:Returned><a:Success>true</a:Success><a:Total>1</a:Total></ExecuteQueryResult></ExecuteQueryResponse>";
            try
            {
                using (var monitor = new MonitorServiceListener(typeof(QueryMonitorServiceProxy), result))
                {
                    var output = (ExportQueryResult)ModuleHost.Command("Export-CUQuery", "Table", "Machines", "Fields", new[] { "sName" }, "OutputFolder", folder, "FileFormat", FormatType.Csv).Invoke().Single().BaseObject;

                    Assert.Contains("TakeAll>true<", monitor.Request.Result.Body);
                    Assert.Equal(Path.Combine(folder, Path.GetFileName(written)), output.FullFilePath);
                    Assert.Equal("sName\npc1\n", File.ReadAllText(output.FullFilePath));
                    Assert.False(File.Exists(written));
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AChangeRefusedForANameNotFoundStopsWithTheNameNotFoundCode()
        {
            const string result = "<ChangeConfigurationResponse xmlns=\"http://tempuri.org/\"><ChangeConfigurationResult xmlns:a=\"http://schemas.datacontract.org/2004/07/ZalriVio.PowerShell.Configuration\"><a:IsSuccess>true</a:IsSuccess><a:Items><a:ItemResult>"
                + "<a:ActionName>Remove</a:ActionName><a:ErrorCode>3</a:ErrorCode><a:ErrorDescription>Computer pc-77 was not found</a:ErrorDescription><a:IsSuccess>false</a:IsSuccess><a:Subject>pc-77</a:Subject></a:ItemResult></a:Items></ChangeConfigurationResult></ChangeConfigurationResponse>";
            using (new MonitorServiceListener(typeof(ConfigurationServiceProxy), result))
            {
                var error = Assert.ThrowsAny<RuntimeException>(() => ModuleHost.Command("Remove-CUComputer", "Name", "pc-77", "Force", true).Invoke()).ErrorRecord;

                Assert.Equal("Computer pc-77 was not found", error.Exception.Message);
                Assert.StartsWith("NameNotFound,", error.FullyQualifiedErrorId);
            }
        }

        [Fact]
        public void SecuredCmdletSendsTheCurrentApiTokenWithItsRequests()
        {
            AssertMonitorNotReached(ModuleHost.Command("Get-CUSites"), "ConfigurationService");
            Assert.True(ConfigurationServiceProxy.Instance.Endpoint.EndpointBehaviors.Contains(typeof(TokenAuthenticationBehavior)));
        }

        private static void AssertMonitorNotReached(System.Management.Automation.PowerShell ps, string service)
        {
            var error = Assert.ThrowsAny<RuntimeException>(() => ps.Invoke()).ErrorRecord;

            // The cmdlet's own client got as far as opening the channel: the failure is the pipe's.
            Assert.IsNotType<NotImplementedException>(error.Exception);
            Assert.StartsWith("SYSTEM_ERROR,", error.FullyQualifiedErrorId);
            Assert.Equal(ErrorCategory.ConnectionError, error.CategoryInfo.Category);
            Assert.Contains(ps.Streams.Debug, d => d.Message == $"Creating channel to net.pipe://localhost/ZalriVio/{service} ...");
        }
    }
}
