/*
 * Converts between a stored config element that keeps its settings as JSON text and the monitoring
 * config contract. Both directions force measurement off when the element is feature-disabled or
 * needs the user to re-enable it.
 */
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Store;

namespace CalnoRix.ZalriVio.Client
{
    public static class AppLoadTimeConfigExtensions
    {
        public static AppLoadTimeMonitoringConfig ToAppLoadTimeMonitoringConfig(this AppLoadTimeConfigElement config) 
        {
            var monitoringConfig = JsonConvert.DeserializeObject<AppLoadTimeMonitoringConfig>(config.ConfigJson);
            // Groups as (FeatureDisabled || RequireUserReenable) ? false : stored value. For
            // example, FeatureDisabled true with JSON enabling measurement yields false.
            monitoringConfig.EnableMeasurement = config.FeatureDisabled || config.RequireUserReenable ? false : monitoringConfig.EnableMeasurement;

            return monitoringConfig;
        }

        public static AppLoadTimeConfigElement FillFromAppLoadTimeMonitoringConfig(this AppLoadTimeConfigElement config, AppLoadTimeMonitoringConfig contract) 
        {
            // Writes the override into the caller's contract object before serializing it, then
            // returns the same element so calls can chain.
            contract.EnableMeasurement = config.FeatureDisabled || config.RequireUserReenable ? false : contract.EnableMeasurement;
            config.ConfigJson = JsonConvert.SerializeObject(contract);

            return config;
        }
    }
}
