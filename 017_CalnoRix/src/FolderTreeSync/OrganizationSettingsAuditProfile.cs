/*
 * Produces the audit configuration for organization settings, clearing default properties,
 * prefixing update activities with Edit and auditing three values. No entity name or object GUID
 * is set here, unlike the cluster site and monitor profiles.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.OrganizationSettings;

namespace FolderTreeSync
{
    internal class OrganizationSettingsAuditProfile
    {
        public AuditDetailsBuilderConfig<OrganizationSettingsModel> BuildAuditConfig()
        {
            AuditDetailsBuilderConfig<OrganizationSettingsModel> baseConfig = new AuditDetailsBuilderConfig<OrganizationSettingsModel>().ClearDefaultAuditProperties().WithUpdateActivityPrefix("Edit");
            AuditDetailsBuilderConfig<OrganizationSettingsModel> withRulesMode = baseConfig.WithCustomAuditProperty<AzureCollectingRulesMode>(x => x.AzureCollectingRulesMode, "Azure Collecting Rules Mode", true, null);
            // Owner and RolesManager are reached through SecuritySettings, so this lambda and the
            // next each read a nested DisplayName.
            AuditDetailsBuilderConfig<OrganizationSettingsModel> withOwner = withRulesMode.WithCustomAuditProperty<string>(x => x.SecuritySettings.Owner.DisplayName, "Organization Owner", true, null);
            return withOwner.WithCustomAuditProperty<string>(x => x.SecuritySettings.RolesManager.DisplayName, "Roles Manager", true, null);
        }
    }
}
