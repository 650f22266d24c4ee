/*
 * Builds an audit configuration for a domain identity connection, pairing IsPrimary, CredentialsId
 * and DomainFQDN with labels and passing Key to WithObjectGuidProperty. CredentialsId is the one
 * property registered with ICredentialsTranslator as an explicit type argument.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Core.Auditing;

namespace FolderTreeSync
{
    internal class MonitorDomainIdentityAuditConfig
    {
        public AuditDetailsBuilderConfig<ADConnectionModel> BuildAuditConfig()
        {
            return new AuditDetailsBuilderConfig<ADConnectionModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Monitor Domain Identity")
                .WithCustomAuditProperty(x => x.IsPrimary, nameof(ADConnectionModel.IsPrimary), true)
                .WithCustomAuditProperty<ICredentialsTranslator, string>(x => x.CredentialsId, "Credentials", true)
                .WithCustomAuditProperty(x => x.DomainFQDN, "Domain", true)
                .WithObjectGuidProperty(x => x.Key);
        }

    }
}
