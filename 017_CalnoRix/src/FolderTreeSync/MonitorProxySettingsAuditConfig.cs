/*
 * Builds a new audit configuration for proxy settings: after clearing the default properties it
 * sets the entity name, labels five settings and names Key as the object identifier.
 */
namespace FolderTreeSync
{
    using ZalriVio.Auditing.Models;
    using ZalriVio.Common.Enums;
    using ZalriVio.ConfigurationModels.Models.SharedModels;
    using CalnoRix.Core.Auditing;

    internal class MonitorProxySettingsAuditConfig
    {
        public AuditDetailsBuilderConfig<ProxySettingsModel> BuildProxySettingsAudit()
        {
            return new AuditDetailsBuilderConfig<ProxySettingsModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Monitor Proxy Settings")
                .WithCustomAuditProperty<ICredentialsTranslator, string>(x => x.CredentialsKey, "Credentials", false, null)
                .WithCustomAuditProperty<EnumValTranslator<AuthenticationScheme>, AuthenticationScheme>(x => x.AuthenticationScheme, "Authentication Method", false, null)
                .WithCustomAuditProperty<int>(x => x.ProxyPort, "Port", false, null)
                .WithCustomAuditProperty<IProxyTypeToText, ProxyType>(x => x.ProxyType, "Proxy type", false, null)
                .WithCustomAuditProperty<ISiteNameTranslator, string>(x => x.ResourceId, "Monitor Proxy Settings Name", false, null)
                .WithObjectGuidProperty<string>(x => x.Key);
        }
    }
}
