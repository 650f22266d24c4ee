/*
 * Keeps the SMTP settings in MonitorSharedConfig of the legacy PublicConfiguration in step with
 * SMTPSettingsModel objects, through the MultipleObjectsComponent base. Incoming changesets are
 * merged into the legacy SMTPSettings collection. The merge is given two callbacks: one that fills
 * an element from a model, and one that finds an existing element by server name. Reading builds a
 * model from each legacy element and tolerates a missing collection. The remaining overrides give
 * the base the model name, priority, revision, version, category names and legacy objects.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal class SmtpSettingsComponent : MultipleObjectsComponent<SMTPSettingsModel>, ISmtpSettingsComponent
    {
        /// <summary>
        /// The name "monitor-config-smtp-settings" identifies the model, and the priority is the
        /// minimum index.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor() { ModelName = "monitor-config-smtp-settings", Priority = IndexSequence.MinIndex };

        public SmtpSettingsComponent(IPublicConfiguration legacyConfig, IConfigurationAdapter<PublicConfiguration> legacyConfigAdapter, IWriteCoreConfigurationClient coreConfigWriter, IJsonSerializer coreSerializer)
            : base(legacyConfig, legacyConfigAdapter, coreConfigWriter, coreSerializer)
        {

        }

        /// <summary>
        /// Shared by the overrides so that every one of them finds SMTP settings through
        /// MonitorSharedConfig.
        /// </summary>
        private static System.Func<PublicConfiguration, MonitorSharedConfig> MonitorSharedConfigCategoryGetter =>
          (publicConfiguration) => publicConfiguration.MonitorSharedConfig;


        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<SMTPSettingsModel> changeset)
        {
            var sharedConfigCategory = MonitorSharedConfigCategoryGetter(PublicConfiguration);

            // The merged collection that ApplyChangesetByKey returns replaces SMTPSettings on the
            // category. The current collection is passed straight in, without first being copied
            // to a local variable.
            sharedConfigCategory.SMTPSettings = ChangesetMerger.ApplyChangesetByKey<SMTPSettingsConfig, SMTPSettingsConfigElement, SMTPSettingsModel>(sharedConfigCategory.SMTPSettings,
                changeset,
                (legacyElement, key, model) =>
                {
                    // The null-conditional call skips a null legacy element instead of throwing,
                    // so no fields are written in that case.
                    legacyElement?.FillFromModel(model);
                },
                (settingsConfig, model) =>
                {

                    // Finds a legacy element by server name instead of by key, using a
                    // case-insensitive invariant-culture comparison. For example, "Mail.Corp"
                    // matches "mail.corp". If several elements share a server name, the first one
                    // in Values order is returned; if none match, the result is null.
                    var legacyElement = settingsConfig.Values.FirstOrDefault(v =>
                    string.Equals(v.ServerName, model.ServerName, System.StringComparison.InvariantCultureIgnoreCase));
                    return legacyElement;

                });
        }

        protected override IEnumerable<SMTPSettingsModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var smtpConfig = MonitorSharedConfigCategoryGetter(publicConfig).SMTPSettings;
            // If SMTPSettings is null, this yields an empty sequence instead of throwing. The
            // projection is deferred until the caller enumerates it.
            var modelItems = smtpConfig?.Values.Select(s => s.ToModel()) ?? Enumerable.Empty<SMTPSettingsModel>();
            return modelItems;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // The category name is the same as the SMTPSettings property of MonitorSharedConfig.
            return new List<string>() { "SMTPSettings" };
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            // Returns the whole MonitorSharedConfig object, not just its SMTP section.
            return new List<object>() { MonitorSharedConfigCategoryGetter(publicConfig) };
        }

        /// <summary>
        /// Revision 3 is the lowest revision this component reports as supported.
        /// </summary>
        public override long MinSupportedRevision => 3;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        /// <summary>
        /// Comes from the model type, so it changes whenever SMTPSettingsModel.ConfigurationVersion
        /// changes.
        /// </summary>
        public override int ConfigurationVersion => SMTPSettingsModel.ConfigurationVersion;
    }
}
