using System;
using System.Linq;
using System.Management.Automation;
using Xunit;

namespace CalnoRix.Tests.PowerShell
{
    // Parameters the cmdlets declare or check are refused before any service is called.
    [Collection("PowerShell module")]
    public class ParameterValidationTests
    {
        [Theory]
        [InlineData("Add-CUSite", "Description", "no name")]
        [InlineData("Get-CURunningActions", "Take", 501)]
        [InlineData("Add-CUFolder", "Name", "Reports", "Owner", "x")]
        public void DeclaredParameterRulesStopTheCommand(string command, params object[] parameters)
        {
            var ps = ModuleHost.Command(command, parameters);

            Assert.ThrowsAny<ParameterBindingException>(() => ps.Invoke());
            Assert.Empty(ps.Streams.Debug);
        }

        [Fact]
        public void EventLogRuleChecksItsValuesBeforeCallingTheMonitor()
        {
            var ps = ModuleHost.Command("New-CUEventLogRule", "OrgId", Guid.NewGuid(), "Name", "Security", "LogName", "Security", "Levels", new[] { 4 });

            var error = Assert.ThrowsAny<RuntimeException>(() => ps.Invoke()).ErrorRecord;

            Assert.StartsWith("EventLogRule.InformationLevelRequiresFilter,", error.FullyQualifiedErrorId);
            Assert.Equal(ErrorCategory.InvalidData, error.CategoryInfo.Category);
            Assert.DoesNotContain(ps.Streams.Debug, d => d.Message.StartsWith("Creating channel"));
        }
    }
}
