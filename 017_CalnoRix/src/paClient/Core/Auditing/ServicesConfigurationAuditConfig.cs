/*
 * Builds the audit configuration for the services configuration model, with an entity name and a
 * constant "Edit" update prefix. It registers no per-property entries, so all detail comes from
 * GetCustomProperties, which the builder calls with the original and updated models.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using CalnoRix.ZalriVio.CoreComponents.Auditing;

namespace paClient.Core.Auditing
{
    /// <summary>
    /// Provides audit builder properties for <see cref="ServicesConfigurationModel"/>.
    /// </summary>
    class ServicesConfigurationAuditConfig
    {
        public AuditDetailsBuilderConfig<ServicesConfigurationModel> BuildAuditConfig()
        {
            return new AuditDetailsBuilderConfig<ServicesConfigurationModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Services Configuration")

                .WithUpdateActivityPrefix((oldModel, newModel) => "Edit")

                .WithCustomAuditDetailsAppender(GetCustomProperties);
        }

        /// <summary>
        /// Projects each rule to its Name with Select and joins the names with ", " under a single
        /// "Rules" entry. A change to any other field of a rule leaves both strings identical.
        /// </summary>
        private static IDictionary<string, object> GetCustomProperties(ServicesConfigurationModel originalModel, ServicesConfigurationModel updatedModel, out bool displayAsTabPerProperty)
        {
            // Set to true on every call and returned to the builder alongside the dictionary.
            displayAsTabPerProperty = true;

            return new Dictionary<string, object>()
            {
                { "Rules", AuditDetailsBuilder.BuildProperty(originalModel.Rules.Select(x=>x.Name).ConcatToString(", "), updatedModel.Rules.Select(x => x.Name).ConcatToString(", ")) },
            };
        }
    }
}
