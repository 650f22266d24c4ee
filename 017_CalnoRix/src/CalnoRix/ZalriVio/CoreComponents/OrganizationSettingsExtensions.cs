/*
 * Converts between the stored public configuration and the organization and security settings
 * models. ToOrganizationSettings reads several configuration sections and builds the settings
 * model, using ToSecuritySettingsModel for the role part. FillFromModel writes a security settings
 * model back into an existing roles config. The two UserApprovedCommonConfig helpers map a
 * nullable flag to and from a short in which -1 stands for unset.
 */
using paClient.Core.ClientServices.SecurityPolicy;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.GeneralProperties;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class OrganizationSettingsExtensions
    {
        public static OrganizationSettingsModel ToOrganizationSettings(this PublicConfiguration publicConfig)
        {
            // The last argument is the fixed mode VmInsightsOnly, whatever the configuration
            // holds. The stored short approval value becomes a nullable flag here.
            return new OrganizationSettingsModel(
                publicConfig.ZalriVioStoreConfiguration.AutomatedByDefault,
                publicConfig.SecurityPolicyRoles.ToSecuritySettingsModel(),
                publicConfig.SharedCredentials.TimeStamp,
                ConvertFromUserApprovedCommonConfig(publicConfig.IncidentsCustomConfiguration.UserApprovedCommonConfig),
                publicConfig.IncidentsConfiguration.DisableIncidentsReport,
                AzureCollectingRulesMode.VmInsightsOnly);
        }

        /// <summary>
        /// Maps null to -1, true to 1 and false to 0, so a plain short can keep the unset state.
        /// </summary>
        public static short ConvertToUserApprovedCommonConfig(bool? value)
        {
            short result = -1;
            if (value.HasValue)
                result = value.Value ? (short)1 : (short)0;
            return result;
        }

        /// <summary>
        /// Any negative value gives null, zero gives false and any positive value gives true. For
        /// example, 5 reads as true, and -1, 0 and 1 round-trip exactly with
        /// ConvertToUserApprovedCommonConfig.
        /// </summary>
        public static bool? ConvertFromUserApprovedCommonConfig(short value)
        {
            if (value < 0)
                return null;
            return value > 0;
        }

        public static SecuritySettingsModel ToSecuritySettingsModel(this SecurityPolicyRolesCollectionConfig legacyConfig)
        {
            // The null-conditional calls leave a missing owner or roles manager as null in the
            // model instead of calling ToModel on it.
            RoleMember ownerRole = legacyConfig.Owner?.ToModel();
            RoleMember rolesManager = legacyConfig.RolesManager?.ToModel();
            return new SecuritySettingsModel(ownerRole, rolesManager, legacyConfig.ScreenshotRestriction, legacyConfig.IsCustomSecuritySettings);
        }

        public static void FillFromModel(this SecurityPolicyRolesCollectionConfig policyRolesCollectionConfig,
                                         SecuritySettingsModel settingsModel)
        {
            // Copies in the model-to-config direction, the reverse of ToSecuritySettingsModel.
            // Each role member goes through ModelExtensions.UpdateOrCreate with
            // SecurityRolesExtensions.FillFromModel, and the result replaces the stored member.
            policyRolesCollectionConfig.Owner = ModelExtensions.UpdateOrCreate<SecurityPolicyRoleMember, RoleMember>(policyRolesCollectionConfig.Owner, settingsModel.Owner, SecurityRolesExtensions.FillFromModel);
            policyRolesCollectionConfig.RolesManager = ModelExtensions.UpdateOrCreate<SecurityPolicyRoleMember, RoleMember>(policyRolesCollectionConfig.RolesManager, settingsModel.RolesManager, SecurityRolesExtensions.FillFromModel);
            policyRolesCollectionConfig.IsCustomSecuritySettings = settingsModel.IsCustomSecuritySettings;
            policyRolesCollectionConfig.ScreenshotRestriction = settingsModel.ScreenShotRestriction;
        }
    }
}
