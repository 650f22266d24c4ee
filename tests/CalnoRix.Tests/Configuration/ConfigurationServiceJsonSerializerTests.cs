using CalnoRix.ZalriVio.CoreAdapter;
using Xunit;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using ZalriVio.ConfigurationModels.Models.DrillDownConfiguration;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;

namespace CalnoRix.Tests.Configuration
{
    // Models are stored in the configuration service as JSON and rebuilt from it.
    public class ConfigurationServiceJsonSerializerTests
    {
        [Fact]
        public void AModelIsRebuiltFromItsJsonThroughItsConstructor()
        {
            var serializer = new ConfigurationServiceJsonSerializer();
            var model = new AuditSettingsModel(true, false, true, "127.0.0.1", 514, default, 250);

            string json = serializer.SerializeToJson(model);
            var readBack = serializer.DeserializeFromJson<AuditSettingsModel>(json);

            Assert.Contains("\"SysLogPort\":514", json);
            Assert.Equal(model, readBack);
        }

        [Fact]
        public void ADrillDownRuleSetIsRebuiltWithItsRules()
        {
            var serializer = new ConfigurationServiceJsonSerializer();
            var rule = new DrilldownRuleConfigModel(3, new DrillDownCellModel("Computers", "CPU", "Computers"),
                new DrillDownToCellModel("Processes", "Expand CPU", (int)ExpandType.Score, "Processes"));
            var model = new DrilldownConfigurationRuleModel(DrilldownConfigurationType.Expand, "Computers").WithRule(rule);

            var readBack = serializer.DeserializeFromJson<DrilldownConfigurationRuleModel>(serializer.SerializeToJson(model));

            Assert.Equal(model, readBack);
        }
    }
}
