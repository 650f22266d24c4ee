using System;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Edits of the organization settings, made on a copy of the current settings and submitted
    /// through the organization settings component. Only a change of a value counts as an update.
    /// </summary>
    public class OrganizationSettingsUpdate
    {
        public OrganizationSettingsUpdate(OrganizationSettingsModel currentSettings)
        {
            UpdatedSettings = currentSettings;
        }

        /// <summary>The settings with the edits made so far.</summary>
        public OrganizationSettingsModel UpdatedSettings { get; private set; }

        public bool HasUpdate { get; private set; }

        public SecuritySettingsModel SecuritySettings => UpdatedSettings.SecuritySettings;

        public void UpdateOwner(RoleMember owner)
        {
            UpdateSecurity(Equals(SecuritySettings.Owner, owner), s => s.WithNewOwner(owner));
        }

        public void UpdateRolesManager(RoleMember rolesManager)
        {
            UpdateSecurity(Equals(SecuritySettings.RolesManager, rolesManager), s => s.WithNewRolesManager(rolesManager));
        }

        public void UpdateScreenShotRestriction(int screenShotRestriction)
        {
            UpdateSecurity(SecuritySettings.ScreenShotRestriction == screenShotRestriction, s => s.WithNewScreenShotRestriction(screenShotRestriction));
        }

        public void UpdateIsCustomSecuritySettings(bool isCustomSecuritySettings)
        {
            UpdateSecurity(SecuritySettings.IsCustomSecuritySettings == isCustomSecuritySettings, s => s.WithNewCustomSecuritySettings(isCustomSecuritySettings));
        }

        public void UpdateSharedCredentialsLastUpdateTimestamp(long timestamp)
        {
            Update(UpdatedSettings.SharedCredentialsLastUpdateTimestamp == timestamp, m => m.WithSharedCredentialsLastUpdateTimestamp(timestamp));
        }

        public void UpdateUserApprovedCommonIncidentsConfig(bool? value)
        {
            Update(UpdatedSettings.UserApprovedCommonIncidentsConfig == value, m => m.WithUserApprovedCommonIncidentsConfig(value));
        }

        public void UpdateDisableIncidentsReport(bool value)
        {
            Update(UpdatedSettings.DisableIncidentsReport == value, m => m.WithDisableIncidentsReport(value));
        }

        public void UpdateAzureCollectingRulesMode(AzureCollectingRulesMode mode)
        {
            Update(UpdatedSettings.AzureCollectingRulesMode == mode, m => m.WithNewAzureCollectingRulesMode(mode));
        }

        private void UpdateSecurity(bool unchanged, Func<SecuritySettingsModel, SecuritySettingsModel> edit)
        {
            Update(unchanged, m => m.WithNewSecuritySettings(edit(m.SecuritySettings)));
        }

        private void Update(bool unchanged, Func<OrganizationSettingsModel, OrganizationSettingsModel> edit)
        {
            if (unchanged)
            {
                return;
            }
            UpdatedSettings = edit(UpdatedSettings);
            HasUpdate = true;
        }
    }
}
