/*
 * Holds the organization settings model, keeps it in step with either the legacy public
 * configuration or the config service, and writes changes back through whichever path is active.
 * Updates from both sources go through HandleModelUpdateEvent, which replaces the current model
 * and raises OrganizationSettingsUpdated with the previous and new models. Callers get an
 * OrganizationSettingsUpdate from InitializeUpdate, change it, and pass it to SubmitChanges.
 * Initialize resets both the current and previous snapshots to shared static defaults, on
 * construction and on deactivation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Client.Services.Models.Configuration;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.Common.Enums;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.Services;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Client.Configuration;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    internal class OrganizationSettingsComponent : CoreComponentsBaseWithLegacyModeSupport<OrganizationSettingsModel>, IOrganizationSettingsComponent
    {
        /// <summary>
        /// Used both to recognise a local AD session provider and as the provider name of the
        /// fallback role member.
        /// </summary>
        private const string LocalAdProviderName = "Local AD";

        /// <summary>
        /// Shared by every instance and built once in the static constructor.
        /// </summary>
        private static readonly SecuritySettingsModel defaultSecuritySettings;

        private static readonly OrganizationSettingsModel defaultOrganizationSettings;

        private readonly ModelDescriptor modelDescriptor;

        public OrganizationSettingsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> pca, IWriteCoreConfigurationClient iwcc, IJsonSerializer jsonSerializer) : base(publicConfiguration, pca, iwcc, jsonSerializer)
        {
            modelDescriptor = new ModelDescriptor()
            {
                ModelName = "organization-settings",
                Priority = IndexSequence.BaseIndex,
            };

            // Runs here so OrganizationSettings is set before any update arrives;
            // DefaultOrganizationOwner dereferences it without a null check.
            Initialize();
        }

        static OrganizationSettingsComponent()
        {
            // Has no owner, so DefaultOrganizationOwner falls back to the current user while
            // defaults are in force.
            defaultSecuritySettings = new SecuritySettingsModel(null, null, 0, false);
            // Must come after the line above because it reads defaultSecuritySettings through
            // DefaultSecuritySettings; swapping the two would pass null.
            defaultOrganizationSettings = new OrganizationSettingsModel(false, DefaultSecuritySettings, 0, true, false, AzureCollectingRulesMode.Basic, null, null, null, null, null, false, null, null);
        }

        public override long MinSupportedRevision => 2;

        /// <summary>
        /// Handlers receive the previous snapshot and the newly applied model.
        /// </summary>
        public event EventHandler<OrganizationSettingsUpdatedEventArgs> OrganizationSettingsUpdated;

        protected override IEnumerable<OrganizationSettingsModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            yield return publicConfig.ToOrganizationSettings();
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            HandleModelUpdateEvent(e.ConfigurationObject.ToOrganizationSettings());
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Any change in one of these categories rebuilds the whole model from
            // PublicConfiguration; updates to other categories are ignored.
            if (new[] {"ScriptBasedActions",
                       "SecurityPolicyConfigurationOwner", "IsCustomSecuritySettings",
                       "SecurityPolicyRolesManager",
                       "SecurityPolicyScreenshotAdjustment", "DisableIncidentsReport",
                       "CustomIncidentsAgreement" }.Any(e.HasCategotyUpdates))
            {
                HandleModelUpdateEvent(this.PublicConfiguration.ToOrganizationSettings());
            }
        }

        public override ModelDescriptor ModelDescriptor => this.modelDescriptor;

        public OrganizationSettingsModel OrganizationSettings { get; private set; }

        /// <summary>
        /// Falls back when either SecuritySettings or its Owner is null.
        /// </summary>
        public RoleMember DefaultOrganizationOwner => this.OrganizationSettings.SecuritySettings?.Owner ?? GetDefaultUserAsRoleMember();

        /// <summary>
        /// Kept apart from OrganizationSettings because that property is already overwritten when
        /// the event fires, so this is what the event reports as the old value.
        /// </summary>
        private OrganizationSettingsModel SettingsFromPreviousUpdateEvent { get; set; }

        private static SecuritySettingsModel DefaultSecuritySettings => defaultSecuritySettings;

        private static OrganizationSettingsModel DefaultOrganizationSettings => defaultOrganizationSettings;

        public override int ConfigurationVersion => OrganizationSettingsModel.ConfigurationVersion;

        private RoleMember GetDefaultUserAsRoleMember()
        {
            var provider = ServiceDirector.TryGetService<IZalriVioSessionProvider>(null);

            // A missing provider is treated like local AD, so the current Windows user from
            // UserTokens becomes the member.
            if (provider == null || provider.ProviderName == LocalAdProviderName)
            {
                return new RoleMember(LocalAdProviderName, UserTokens.CurrentUserDisplayName, UserTokens.UserSid.ToString(),
                    UserTokens.CurrentUserDomainName, RoleMemberType.LocalAdUser);
            }

            // External users get an empty domain name and their infrastructure GUID in place of a
            // SID.
            return new RoleMember(provider.ProviderName, provider.CurrentSession.AccountContext.LoginName,
                                  provider.CurrentSession.AccountContext.UserInfraGuid, string.Empty, RoleMemberType.ExternalAdUser);
        }

        protected override void DeactivateComponent()
        {
            // After deactivation the next update event reports the defaults as the previous
            // settings.
            Initialize();
        }

        private void Initialize()
        {
            OrganizationSettings = DefaultOrganizationSettings;
            SettingsFromPreviousUpdateEvent = DefaultOrganizationSettings;
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<OrganizationSettingsModel>> updatedObjects)
        {
            // Only the last wrapper counts; an empty sequence or a null model leaves the current
            // settings untouched.
            var updatedModel = updatedObjects.LastOrDefault()?.Model;
            if (updatedModel == null)
            {
                return;
            }

            HandleModelUpdateEvent(updatedModel);
        }

        public async override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            var update = InitializeUpdate();
            // The roles manager is filled in only when the owner was also missing; a missing
            // manager with an existing owner stays null.
            if (Director.IsConsole() && update.SecuritySettings.Owner == null)
            {
                var localAdUserRoleMember = GetDefaultUserAsRoleMember();
                update.UpdateOwner(localAdUserRoleMember);

                if (update.SecuritySettings.RolesManager == null)
                {
                    update.UpdateRolesManager(localAdUserRoleMember);
                }
            }

            // Checks the current settings rather than the update, and promotes Off to Basic.
            if (OrganizationSettings.AzureCollectingRulesMode == AzureCollectingRulesMode.Off)
            {
                update.UpdateAzureCollectingRulesMode(AzureCollectingRulesMode.Basic);
            }

            // If nothing was changed above, SubmitChanges sends nothing.
            await SubmitChanges(update, OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
        }

        private void HandleModelUpdateEvent(OrganizationSettingsModel organizationsSettingsModel)
        {
            // Assigned before the event so handlers reading OrganizationSettings already see the
            // new model.
            OrganizationSettings = organizationsSettingsModel;
            OrganizationSettingsUpdated?.Invoke(this, new OrganizationSettingsUpdatedEventArgs(SettingsFromPreviousUpdateEvent, this.OrganizationSettings));
            // Updated after the event so that handlers saw the old snapshot as previous.
            SettingsFromPreviousUpdateEvent = this.OrganizationSettings;
        }

        protected override IEnumerable<OrganizationSettingsModel> GetCurrentStateModels()
        {
            return OrganizationSettings != null ? new[] { OrganizationSettings } : Enumerable.Empty<OrganizationSettingsModel>();
        }

        public OrganizationSettingsUpdate InitializeUpdate()
        {
            // The update starts from the snapshot current at this moment.
            return new OrganizationSettingsUpdate(OrganizationSettings);
        }

        public Task SubmitChanges(OrganizationSettingsUpdate update, bool backgroundOperation, AsyncCallback callback = null)
        {
            // Wraps the caller's background flag and callback into a single descriptor for the
            // private overload.
            OperationDescriptor operation = new OperationDescriptor(backgroundOperation, callback);
            return SubmitChanges(update, operation);
        }

        private async Task SubmitChanges(OrganizationSettingsUpdate update, OperationDescriptor operation)
        {
            // An update with no changes is a no-op on both paths.
            if (update.HasUpdate)
            {
                var updatedSettings = update.UpdatedSettings;
                if (IsLegacyMode)
                {
                    // Legacy mode copies these four areas onto the shared PublicConfiguration
                    // object and then submits the whole configuration.
                    this.PublicConfiguration.ZalriVioStoreConfiguration.AutomatedByDefault = updatedSettings.NewScriptActionsAreAutomatedByDefault;
                    PublicConfiguration.SecurityPolicyRoles.FillFromModel(updatedSettings.SecuritySettings);
                    this.PublicConfiguration.IncidentsCustomConfiguration.UserApprovedCommonConfig = updatedSettings.UserApprovedCommonIncidentsConfig.ConvertToUserApprovedCommonConfig();
                    this.PublicConfiguration.IncidentsConfiguration.DisableIncidentsReport = updatedSettings.DisableIncidentsReport;
                    await SubmitChangesViaLegacyConfigurationAdapter(this.PublicConfiguration, operation).ConfigureAwait(false);
                }
                else
                {
                    // The changeset pairs the new model with the current one; this method does not
                    // assign OrganizationSettings itself.
                    await SubmitChangesViaConfigService(Changeset<OrganizationSettingsModel>.CreateUpdated(updatedSettings, OrganizationSettings), operation).ConfigureAwait(false);
                }
            }
        }
    }
}
