/*
 * Builds the audit configuration for app load time settings. It registers the measurement flag as
 * a custom property and adds an appender for the load time rules. The appender turns the old and
 * new Rules into strings with StringifyRules and passes both to AuditDetailsBuilder.BuildProperty
 * under the key "Rules".
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace paClient.Core.Auditing
{
    internal class AppLoadTimeSettingsAuditConfig
    {
        public AuditDetailsBuilderConfig<AgentAppLoadTimeSettingsModel> GetAuditConfig()
        {
            return new AuditDetailsBuilderConfig<AgentAppLoadTimeSettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("App Load Time Settings")
                .WithUpdateActivityPrefix("Edit")
                .WithCustomAuditProperty(model => model.EnableMeasurement, "Enable application load time measurement by ZalriVio Agent", addInDiff: false)
                .WithCustomAuditDetailsAppender(CustomAuditDetailsAppenderFunction)
                ;
        }

        private IDictionary<string, object> CustomAuditDetailsAppenderFunction(
           AgentAppLoadTimeSettingsModel oldModel, 
           AgentAppLoadTimeSettingsModel newModel,
           out bool doneAppending
           )
        {
            doneAppending = true;

            return new Dictionary<string, object>
            {
                { "Rules", AuditDetailsBuilder.BuildProperty(
                   StringifyRules(oldModel.Rules),
                   StringifyRules(newModel.Rules)) },
            };
        }

        /// <summary>
        /// Calls ConcatToString at two levels, both with ", ". The inner call runs on each rule's
        /// ProcessNames, and the outer call runs on the resulting per-rule strings.
        /// </summary>
        private static string StringifyRules(IEnumerable<AgentAppLoadTimeRule> rules)
        {
            return rules
                .Select(rule => rule.ProcessNames.ConcatToString(", "))
                .ConcatToString(", ");
        }
    }
}
