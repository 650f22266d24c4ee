/*
 * Builds the audit configuration for the process reduction model. It sets the entity name and an
 * update prefix, and adds five labelled properties, four of them read through ThresholdRuleModel.
 * It then registers GetCustomProperties as an appender that receives the original and updated
 * models and returns extra audit entries.
 */
using System.Collections.Generic;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace paClient.Core.Auditing
{
    /// <summary>
    /// Provides audit builder properties for auditing <see cref="ProcessReductionModel"/>.
    /// </summary>
    class ProcessReductionAuditConfig
    {
        public AuditDetailsBuilderConfig<ProcessReductionModel> BuildAuditConfig()
        {
            // The update prefix lambda ignores both models, so every update gets the prefix "Edit"
            // whatever changed.
            return new AuditDetailsBuilderConfig<ProcessReductionModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Process Reduction")

                .WithUpdateActivityPrefix((oldModel, newModel) => "Edit")

                .WithCustomAuditProperty(model => model.Enable, "Enable")
                
                .WithCustomAuditProperty(model => model.ThresholdRuleModel.RAM, "Ram")
                .WithCustomAuditProperty(model => model.ThresholdRuleModel.ConsistencyDurationInSeconds, "ConsistencyDurationInSeconds")
                .WithCustomAuditProperty(model => model.ThresholdRuleModel.CPU, "Cpu")
                .WithCustomAuditProperty(model => model.ThresholdRuleModel.DiskIOPS, "DiskIOPS")

                .WithCustomAuditDetailsAppender(GetCustomProperties);
        }

        /// <summary>
        /// Joins each model's InclusionList and ExclusionList with ConcatToString, using ", " as
        /// the separator. Each old and new string pair is passed to
        /// AuditDetailsBuilder.BuildProperty under the keys "Inclusion" and "Exclusions".
        /// </summary>
        private static IDictionary<string, object> GetCustomProperties(ProcessReductionModel originalModel, ProcessReductionModel updatedModel, out bool displayAsTabPerProperty)
        {
            // Set to true on every call and handed back to the builder together with the
            // dictionary.
            displayAsTabPerProperty = true;

            return new Dictionary<string, object>()
            {
                { "Inclusion", AuditDetailsBuilder.BuildProperty(originalModel.InclusionList.ConcatToString(", "), updatedModel.InclusionList.ConcatToString(", ")) },
                { "Exclusions", AuditDetailsBuilder.BuildProperty(originalModel.ExclusionList.ConcatToString(", "), updatedModel.ExclusionList.ConcatToString(", ")) },
            };
        }
    }
}
