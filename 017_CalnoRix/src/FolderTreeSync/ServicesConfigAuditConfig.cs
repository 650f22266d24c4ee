/*
 * Builds the audit configuration for the services-configuration model. It clears the defaults,
 * registers no individual properties, and relies on CustomAppender to record the rule list.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using System.Collections.Generic;
using System.Linq;


namespace FolderTreeSync
{
    internal class ServicesConfigAuditConfig
    {
        public AuditDetailsBuilderConfig<ServicesConfigurationModel> BuildAuditConfig()
        {
            return new AuditDetailsBuilderConfig<ServicesConfigurationModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Services Configuration")
                .WithUpdateActivityPrefix((oldModel, newModel) => "Edit")
                .WithCustomAuditDetailsAppender(CustomAppender);
        }

        private static IDictionary<string, object> CustomAppender(ServicesConfigurationModel oldData, ServicesConfigurationModel newData, out bool hasChanges)
        {
            // Reports changes on every call, even when the old and new rule names are identical.
            hasChanges = true;

            var dict = new Dictionary<string, object>();

            // Only each rule's Name is projected, so other rule fields never appear in the "Rules"
            // entry.
            dict.Add("Rules",
                AuditDetailsBuilder.BuildProperty(oldData.Rules.Select(x => x.Name).ConcatToString(", "),
                                                  newData.Rules.Select(x => x.Name).ConcatToString(", ")));
            return dict;
        }
    }
}
