/*
 * Carries the organization settings from before and after an update and exposes derived flags for
 * which parts changed, along with the owners and new flag values.
 */
using System;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using Microsoft.Win32;

namespace CalnoRix.ZalriVio.CoreComponents.Events
{
    public class OrganizationSettingsUpdatedEventArgs : EventArgs
    {
        public OrganizationSettingsUpdatedEventArgs(
            OrganizationSettingsModel oldSettings, 
            OrganizationSettingsModel newSettings)
        {
            OldSettings = oldSettings ?? throw new ArgumentNullException(nameof(oldSettings));
            NewSettings = newSettings ?? throw new ArgumentNullException(nameof(newSettings));
        }

        private OrganizationSettingsModel OldSettings { get; }
        private OrganizationSettingsModel NewSettings { get; }

        /// <summary>
        /// A null new SecuritySettings yields true, even when the old one is also null; otherwise
        /// the result is false only when Equals reports a match.
        /// </summary>
        public bool SecuritySettingsChanged => NewSettings.SecuritySettings?.Equals(OldSettings.SecuritySettings) != true;
        /// <summary>
        /// This flag and the owner properties dereference both SecuritySettings directly, so both
        /// must be non-null.
        /// </summary>
        public bool IsCustomSecuritySettingsChanged => NewSettings.SecuritySettings.IsCustomSecuritySettings != OldSettings.SecuritySettings.IsCustomSecuritySettings;  
        public bool IsUserApprovedCommonIncidentsConfigChanged => NewSettings.UserApprovedCommonIncidentsConfig != OldSettings.UserApprovedCommonIncidentsConfig;
        public bool IsDisableIncidentsReportChanged => NewSettings.DisableIncidentsReport != OldSettings.DisableIncidentsReport;
        public bool AzureCollectingRulesModeChanged => NewSettings.AzureCollectingRulesMode != OldSettings.AzureCollectingRulesMode;
        public global::ZalriVio.ConfigurationModels.Models.SharedModels.RoleMember OldOwner => OldSettings.SecuritySettings.Owner;
        public global::ZalriVio.ConfigurationModels.Models.SharedModels.RoleMember NewOwner => NewSettings.SecuritySettings.Owner;
        public bool NewDisableIncidentsReport => NewSettings.DisableIncidentsReport;
        /// <summary>
        /// An unset value reads as false.
        /// </summary>
        public bool NewUserApprovedCommonIncidentsConfig => NewSettings.UserApprovedCommonIncidentsConfig.GetValueOrDefault(false);
    }
}
