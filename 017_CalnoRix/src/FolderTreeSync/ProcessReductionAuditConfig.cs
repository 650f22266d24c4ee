/*
 * Builds the audit configuration for the process-reduction model. After clearing the defaults, it
 * names the entity and fixes the update prefix. It then registers the enable flag and four
 * threshold-rule values, and attaches CustomAppender to add the inclusion and exclusion lists as
 * extra old/new entries.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.ProcessReduction;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using System.Collections.Generic;
using System.Linq;


namespace FolderTreeSync
{
    internal class ProcessReductionAuditConfig
    {
        public AuditDetailsBuilderConfig<ProcessReductionModel> BuildAuditConfig()
        {
            return new AuditDetailsBuilderConfig<ProcessReductionModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Process Reduction")
                .WithUpdateActivityPrefix((oldModel, newModel) => "Edit")
                .WithCustomAuditProperty(x => x.Enable, "Enable")
                .WithCustomAuditProperty(x => x.ThresholdRuleModel.RAM, "Ram")
                .WithCustomAuditProperty(x => x.ThresholdRuleModel.ConsistencyDurationInSeconds, "ConsistencyDurationInSeconds")
                .WithCustomAuditProperty(x => x.ThresholdRuleModel.CPU, "Cpu")
                .WithCustomAuditProperty(x => x.ThresholdRuleModel.DiskIOPS, "DiskIOPS")
                .WithCustomAuditDetailsAppender(CustomAppender);
        }

        private static IDictionary<string, object> CustomAppender(ProcessReductionModel oldData, ProcessReductionModel newData, out bool hasChanges)
        {
            // hasChanges is set to true on every call, whatever the list contents.
            hasChanges = true;

            // Each list is flattened into one string with ConcatToString and a comma-space
            // separator, and BuildProperty pairs the old and new strings.
            return new Dictionary<string, object>
            {
                {
                    "Inclusion",
                    AuditDetailsBuilder.BuildProperty(oldData.InclusionList.ConcatToString(", "),
                        newData.InclusionList.ConcatToString(", "))
                },
                {
                    "Exclusions",
                    AuditDetailsBuilder.BuildProperty(oldData.ExclusionList.ConcatToString(", "),
                        newData.ExclusionList.ConcatToString(", "))
                }
            };
        }
    }
}
