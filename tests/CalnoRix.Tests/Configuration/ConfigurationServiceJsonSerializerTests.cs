using CalnoRix.ZalriVio.CoreAdapter;
using Xunit;
using ZalriVio.ConfigurationModels.Models.AuditSettings;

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
    }
}
