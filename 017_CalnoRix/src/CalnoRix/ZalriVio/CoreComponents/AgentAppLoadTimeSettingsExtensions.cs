/*
 * Converts in both directions between the legacy AppLoadTimeConfigElement and
 * AppLoadTimeMonitoringConfig types and the core AgentAppLoadTimeSettingsModel. Reading takes the
 * element's monitoring contract plus its two flags and builds the model. Writing sets the flags,
 * fills a contract taken from the element and writes that contract back into the element.
 */
using System.Linq;
using ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class AgentAppLoadTimeSettingsExtensions
    {
        /// <summary>
        /// Rebuilt from AppLoadTimeConfigElement.Default on each access, so callers get a new model
        /// each time rather than a shared instance.
        /// </summary>
        public static AgentAppLoadTimeSettingsModel DefaultModel => 
            AppLoadTimeConfigElement.Default.ToAgentAppLoadTimeSettingsModel();

        public static AgentAppLoadTimeSettingsModel ToAgentAppLoadTimeSettingsModel(
            this AppLoadTimeConfigElement config)
        {
            return config.ToAppLoadTimeMonitoringConfig().ToAgentAppLoadTimeSettingsModel(config.FeatureDisabled,config.RequireUserReenable);
        }

        public static AppLoadTimeConfigElement FillFromAgentAppLoadTimeSettingsModel(
            this AppLoadTimeConfigElement config, AgentAppLoadTimeSettingsModel model)
        {
            config.FeatureDisabled = model.FeatureDisabled;
            config.RequireUserReenable = model.RequireUserReenable;
            // Round trip: the element's current contract is updated from the model and then copied
            // back into the element, so any contract fields not set from the model keep their
            // present values.
            config.FillFromAppLoadTimeMonitoringConfig(
                config.ToAppLoadTimeMonitoringConfig().FillFromAgentAppLoadTimeSettingsModel(model));
            return config;
        }

        public static AgentAppLoadTimeSettingsModel ToAgentAppLoadTimeSettingsModel(
            this AppLoadTimeMonitoringConfig contract, bool featureDisabled,
            bool requireUserReenable) =>
            new AgentAppLoadTimeSettingsModel(featureDisabled, requireUserReenable,
                contract.Timestamp,
                contract.EnableMeasurement,
                contract.Rules.Select(c => c.ToAgentAppLoadTimeRule()));

        private static AgentAppLoadTimeRule ToAgentAppLoadTimeRule(this AppLoadTimeRule raw) =>
            new AgentAppLoadTimeRule(raw.FirstEvaluationTimeSec, raw.EvaluationTimeoutSec,
                raw.AttenuationThresholdPercentage, raw.DiscretizationPeriodMs, raw.MonitorIO, raw.ProcessNames);

        public static AppLoadTimeMonitoringConfig FillFromAgentAppLoadTimeSettingsModel(
            this AppLoadTimeMonitoringConfig contract, AgentAppLoadTimeSettingsModel model)
        {
            // The timestamp never moves backward: with a contract at 12, a model at 10 leaves it
            // at 12, and a model at 15 sets it to 15.
            contract.Timestamp = model.Timestamp > contract.Timestamp ? model.Timestamp : contract.Timestamp;
            contract.EnableMeasurement = model.EnableMeasurement;
            // Rules are replaced as a whole with new AppLoadTimeRule objects, and ToList gives the
            // contract a concrete list rather than a lazy query over the model.
            contract.Rules = model.Rules.Select(c => new AppLoadTimeRule().FillFromAgentAppLoadTimeRule(c)).ToList();
            return contract;
        }

        private static AppLoadTimeRule FillFromAgentAppLoadTimeRule(
            this AppLoadTimeRule raw, AgentAppLoadTimeRule rule)
        {
            raw.FirstEvaluationTimeSec = rule.FirstEvaluationTimeSec;
            raw.EvaluationTimeoutSec = rule.EvaluationTimeoutSec;
            raw.AttenuationThresholdPercentage = rule.AttenuationThresholdPercentage;
            raw.DiscretizationPeriodMs = rule.DiscretizationPeriodMs;
            // The property is spelled MonitorIO on the legacy rule and MonitorIo on the core rule.
            raw.MonitorIO = rule.MonitorIo;
            // ToList copies the names, so the legacy rule does not share the model's sequence.
            raw.ProcessNames = rule.ProcessNames.ToList();
            return raw;
        }
    }
}
