using System;
using System.Linq;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // The active application settings component writes its model into the legacy app load time
    // section: the title rules are replaced as a whole, and the section's timestamp never moves back.
    public class AgentActiveAppSettingsTests
    {
        [Fact]
        public void AModelChangeReachesTheLegacySectionAndAnOlderOneKeepsItsTimestamp()
        {
            var element = AppLoadTimeConfigElement.Default;
            var newer = DateTime.SpecifyKind(DateTime.UtcNow.Date.AddDays(-10), DateTimeKind.Utc);
            element.FillFromAgentActiveAppSettingsModel(new AgentActiveAppSettingsModel(newer, true,
                new[] { new AgentActiveAppRule("*Outlook*", AgentActiveAppRuleType.Wildcard) }));

            var stored = element.ToAgentActiveAppSettingsModel();
            Assert.True(stored.EnableMonitoring);
            Assert.Equal(newer, stored.Timestamp);
            Assert.Equal(new AgentActiveAppRule("*Outlook*", AgentActiveAppRuleType.Wildcard), stored.TitleRules.Single());

            element.FillFromAgentActiveAppSettingsModel(stored.WithEnableMonitoring(false));
            element.FillFromAgentActiveAppSettingsModel(new AgentActiveAppSettingsModel(newer.AddDays(-1), true, Enumerable.Empty<AgentActiveAppRule>()));
            stored = element.ToAgentActiveAppSettingsModel();
            Assert.True(stored.EnableMonitoring);
            Assert.Empty(stored.TitleRules);
            Assert.True(stored.Timestamp > newer);
        }
    }
}
