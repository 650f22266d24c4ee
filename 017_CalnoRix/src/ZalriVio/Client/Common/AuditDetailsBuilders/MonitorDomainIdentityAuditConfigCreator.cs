/*
 * Declares the audit setup for ADConnectionModel under "Monitor Domain Identity", tracking
 * IsPrimary, CredentialsId and DomainFQDN, with Key supplied as the object guid.
 */
namespace ZalriVio.Client.Common.AuditDetailsBuilders
{
    using ZalriVio.Auditing.Models;
    using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
    using CalnoRix.Core.Auditing;

    class MonitorDomainIdentityAuditConfigCreator
    {
        public AuditDetailsBuilderConfig<ADConnectionModel> CreateConfig()
        {
            var auditDetailsBuilderConfig = new AuditDetailsBuilderConfig<ADConnectionModel>()
                .ClearDefaultAuditProperties()
                .WithEntityName("Monitor Domain Identity")
                .WithCustomAuditProperty(x => x.IsPrimary, "IsPrimary",true)
                .WithCustomAuditProperty<ICredentialsTranslator, string>(x => x.CredentialsId, "Credentials",true)
                .WithCustomAuditProperty(x => x.DomainFQDN, "Domain", true)
                .WithObjectGuidProperty(x => x.Key);

            return auditDetailsBuilderConfig;
        }
    }
}
