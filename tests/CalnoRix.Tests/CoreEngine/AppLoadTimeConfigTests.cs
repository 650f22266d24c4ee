using CalnoRix.ZalriVio.Client;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // The app load time section keeps its settings as JSON; a disabled feature, or one waiting for
    // the user to enable it again, never measures, whatever the stored or given settings say.
    public class AppLoadTimeConfigTests
    {
        [Fact]
        public void ADisabledFeatureForcesMeasurementOff()
        {
            var element = AppLoadTimeConfigElement.Default;
            var contract = element.ToAppLoadTimeMonitoringConfig();
            contract.EnableMeasurement = true;
            element.FillFromAppLoadTimeMonitoringConfig(contract);
            Assert.True(element.ToAppLoadTimeMonitoringConfig().EnableMeasurement);

            element.RequireUserReenable = true;
            Assert.False(element.ToAppLoadTimeMonitoringConfig().EnableMeasurement);
        }
    }
}
