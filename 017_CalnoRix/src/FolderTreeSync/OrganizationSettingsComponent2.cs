/*
 * Keeps the organization settings model, starting from a fixed default and replacing it whenever
 * an update arrives from the legacy public configuration or from the configuration service. Every
 * replacement goes through UpdateOrganizationSettings, which raises OrganizationSettingsUpdated
 * with the previous and new model and then keeps the new one as the next event's previous model.
 * Callers change settings by taking an OrganizationSettingsUpdate from InitializeUpdate, editing
 * it and passing it to SubmitChanges. SubmitChanges writes into PublicConfiguration fields in
 * legacy mode, or submits a changeset against the current model otherwise. Deactivation puts both
 * stored models back to the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;

namespace FolderTreeSync
{
    internal class OrganizationSettingsComponent2 : CoreComponentsBaseWithLegacyModeSupport<OrganizationSettingsModel>, IOrganizationSettingsComponent
    {
        private readonly ModelDescriptor OrganizationSettingsModelDescriptor = new ModelDescriptor { ModelName = "organization-settings", Priority = IndexSequence.BaseIndex };
        private static readonly SecuritySettingsModel DefaultSecuritySettings = new SecuritySettingsModel(null, null, 0, false);
        /// <summary>
        /// The defaults turn script actions to automated, leave incidents reporting enabled and set
        /// the Azure collecting rules mode to Optional. Resets assign this single static instance
        /// to both stored properties.
        /// </summary>
        private static readonly OrganizationSettingsModel DefaultOrganizationSettings = 
            new OrganizationSettingsModel(isAdmtpv2Enabled: false,
                DefaultSecuritySettings,
                0,
                newScriptActionsAreAutomatedByDefault: true,
                disableIncidentsReport: false,
                azureCollectingRulesMode: AzureCollectingRulesMode.Optional);
        
        public OrganizationSettingsComponent2(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> publicConfigurationPersistenceProvider, IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, publicConfigurationPersistenceProvider, writeCoreConfigurationClient, jsonSerializer)
        {
            // Called here so OrganizationSettings is set before any configuration arrives, since
            // DefaultOrganizationOwner and InitializeUpdate read it without a null check.
            ResetCurrentState();
        }
        public override long MinSupportedRevision => 2;
        protected override IEnumerable<OrganizationSettingsModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Legacy configuration always maps to exactly one settings model.
            yield return publicConfig.ToOrganizationSettings();
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            UpdateOrganizationSettings(e.ConfigurationObject.ToOrganizationSettings());
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Only updates in these categories rebuild the settings. The rebuild converts the
            // whole PublicConfiguration, not just the changed category. Updates in any other
            // category leave the model as it is and raise no event.
            if (new[] { "ScriptBasedActions", "SecurityPolicyConfigurationOwner", "IsCustomSecuritySettings", "SecurityPolicyRolesManager",
                "SecurityPolicyScreenshotAdjustment", "DisableIncidentsReport", "CustomIncidentsAgreement" }.Any(e.HasCategotyUpdates))
            {
                UpdateOrganizationSettings(PublicConfiguration.ToOrganizationSettings());
            }
        }

        public event EventHandler<OrganizationSettingsUpdatedEventArgs> OrganizationSettingsUpdated;

        public override ModelDescriptor ModelDescriptor => OrganizationSettingsModelDescriptor;
        public OrganizationSettingsModel OrganizationSettings { get; private set; }
        /// <summary>
        /// The fallback owner is built again on every read when the security settings or their
        /// owner are null. It is never stored in the model.
        /// </summary>
        public RoleMember DefaultOrganizationOwner => (OrganizationSettings.SecuritySettings?.Owner ?? GetDefaultOrganizationOwner());
        private OrganizationSettingsModel SettingsFromPreviousUpdateEvent { get; set; }
        public override int ConfigurationVersion => OrganizationSettingsModel.ConfigurationVersion;
        private RoleMember GetDefaultOrganizationOwner()
        {
            IZalriVioSessionProvider sessionProvider = ServiceDirector.TryGetService<IZalriVioSessionProvider>();
            // With no session provider registered, or one named "Local AD", the owner is a Group
            // member built from the current user's tokens. Otherwise it is taken from the active
            // session's login name and infra GUID.
            if (sessionProvider == null || sessionProvider.ProviderName == "Local AD")
            {
                return new RoleMember("Local AD", UserTokens.CurrentUserDisplayName, UserTokens.UserSid.ToString(), UserTokens.CurrentUserDomainName, RoleMemberType.Group);
			}

            return new RoleMember(sessionProvider.ProviderName, sessionProvider.CurrentSession.AccountContext.LoginName, sessionProvider.CurrentSession.AccountContext.UserInfraGuid);
        }

        protected override void DeactivateComponent()
        {
            ResetCurrentState();
        }

        private void ResetCurrentState()
        {
            OrganizationSettings = DefaultOrganizationSettings;
            SettingsFromPreviousUpdateEvent = DefaultOrganizationSettings;
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<OrganizationSettingsModel>> updatedObjects)
        {
            // Only the last wrapper counts. An empty sequence or a null model leaves the state
            // unchanged and raises no event.
            OrganizationSettingsModel newSettings = updatedObjects.LastOrDefault()?.Model;

            if (newSettings == null)
            {
                return;
            }

            UpdateOrganizationSettings(newSettings);
        }

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            OrganizationSettingsUpdate update = InitializeUpdate();

            // The missing-owner fill-in runs only on the console. The roles manager is set only
            // together with a newly filled owner, so an existing owner with no roles manager stays
            // as it is.
            if (CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director.IsConsole())
            {
                if (update.SecuritySettings.Owner == null)
                {

                    RoleMember roleMember = GetDefaultOrganizationOwner();

                    update.UpdateOwner(roleMember);
                    if (update.SecuritySettings.RolesManager == null)
                    {
                        update.UpdateRolesManager(roleMember);
                    }
                }
            }

            // This check reads the stored settings, not the update. A stored mode of None is
            // raised to Optional.
            if(OrganizationSettings.AzureCollectingRulesMode == AzureCollectingRulesMode.None)
            {
                update.UpdateAzureCollectingRulesMode(AzureCollectingRulesMode.Optional);
            }

            // If neither fix-up applied, the update has no changes and SubmitChanges returns
            // without writing anything.
            await SubmitChanges(update, OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
        }

        private void UpdateOrganizationSettings(OrganizationSettingsModel newSettings)
        {
            // The model is assigned before the event, so handlers that read OrganizationSettings
            // see the new value. If a handler throws, the previous-model field is not advanced.
            OrganizationSettings = newSettings;

            OrganizationSettingsUpdated?.Invoke(this, new OrganizationSettingsUpdatedEventArgs(SettingsFromPreviousUpdateEvent, OrganizationSettings));
            SettingsFromPreviousUpdateEvent = OrganizationSettings;
        }

        protected override IEnumerable<OrganizationSettingsModel> GetCurrentStateModels()
        {
            if (OrganizationSettings != null)
            {
                return new[] { OrganizationSettings };
            }

            return Enumerable.Empty<OrganizationSettingsModel>();
        }

        public OrganizationSettingsUpdate InitializeUpdate()
        {
            // The update starts from whatever model is current at this call. In non-legacy mode
            // the changeset is later built against the model that is current at submit time.
            return new OrganizationSettingsUpdate(OrganizationSettings);
        }

        public async Task SubmitChanges(OrganizationSettingsUpdate update, bool backgroundOperation, AsyncCallback callback = null)
        {
            await SubmitChanges(update, new OperationDescriptor(backgroundOperation, callback)).ConfigureAwait(false);
        }

        private async Task SubmitChanges(OrganizationSettingsUpdate update, OperationDescriptor descriptor)
        {
            // Without changes, neither the legacy adapter nor the configuration service is
            // contacted.
            if (!update.HasUpdate)
            {
                return;
            }

            OrganizationSettingsModel settingsToSave = update.UpdatedSettings;

            // In legacy mode only four values are copied into PublicConfiguration:
            // automated-by-default, security roles, the user-approved incidents config and the
            // incidents-report flag. Other model values, such as the Azure collecting rules mode,
            // are not written here.
            if (IsLegacyMode)
            {
                PublicConfiguration.ZalriVioStoreConfiguration.AutomatedByDefault = settingsToSave.NewScriptActionsAreAutomatedByDefault;
                PublicConfiguration.SecurityPolicyRoles.FillFromModel(settingsToSave.SecuritySettings);
                PublicConfiguration.IncidentsCustomConfiguration.UserApprovedCommonConfig = settingsToSave.UserApprovedCommonIncidentsConfig.ConvertToUserApprovedCommonConfig();
                PublicConfiguration.IncidentsConfiguration.DisableIncidentsReport = settingsToSave.DisableIncidentsReport;
                await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration, descriptor).ConfigureAwait(false);
            }
            else
            {
                // The changeset pairs the edited model with the currently held model as its prior
                // state. OrganizationSettings itself is not replaced here.
                Changeset<OrganizationSettingsModel> changeset = Changeset<OrganizationSettingsModel>.CreateUpdated(settingsToSave, OrganizationSettings);
                await SubmitChangesViaConfigService(changeset, descriptor).ConfigureAwait(false);
            }
        }
    }
}
