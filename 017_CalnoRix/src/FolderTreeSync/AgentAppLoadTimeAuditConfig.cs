/*
 * Builds the audit configuration for application load time settings, auditing the
 * EnableMeasurement flag plus a custom "Rules" entry. BuildRulesDetails runs as the appender with
 * the old and new models. It flattens each model's Rules into one string via GetRules and passes
 * the two results to BuildProperty.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.Auditing.Models.AuditDetails;
using ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class AgentAppLoadTimeAuditConfig
    {
        public AuditDetailsBuilderConfig<AgentAppLoadTimeSettingsModel> BuildAuditDetailsConfig()
        {
            return new AuditDetailsBuilderConfig<AgentAppLoadTimeSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("App Load Time Settings")
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(model => model.EnableMeasurement, "Enable application load time measurement by Fabrikam Agent", false)
                .WithCustomAuditDetailsAppender(new CustomAuditDetailsAppender<AgentAppLoadTimeSettingsModel>(BuildRulesDetails));
        }

        private static IDictionary<string, object> BuildRulesDetails(AgentAppLoadTimeSettingsModel oldModel, AgentAppLoadTimeSettingsModel newModel, out bool ignoreDefaults)
        {
            // The out flag is set to true on every call, regardless of the models' contents.
            ignoreDefaults = true;

            return new Dictionary<string, object>
            {
                { "Rules", CalnoRix.ZalriVio.CoreComponents.Auditing.AuditDetailsBuilder.BuildProperty(
                    GetRules(oldModel.Rules),
                    GetRules(newModel.Rules)) }
            };
        }

        private static string GetRules(IEnumerable<AgentAppLoadTimeRule> rules)
        {
            // Both levels pass the same ", " separator. In the result, the boundary between two
            // rules' process names therefore looks the same as the boundary between names inside
            // one rule.
            return rules.Select(x => x.ProcessNames.ConcatToString(", ")).ConcatToString(", ");
        }
    }
}
