/*
 * Converts AD connection configuration models into the two contract types used elsewhere:
 * ADConnection and MonitorDomainIdentity. It also tests whether two models describe the same
 * connection. Every method reads straight from its argument, so a null model throws
 * NullReferenceException.
 */
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.DS;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class ADConnectionModelExtensions
    {
        /// <summary>
        /// Only the credential id and domain FQDN are copied. IsPrimary is taken from the
        /// parameter, not from the model's own IsPrimary, so a caller that omits it always gets
        /// false.
        /// </summary>
        public static ADConnection Map(this ADConnectionModel model, bool isPrimary = false)
        {
            return new ADConnection()
            {
                CredentialKey = model.CredentialsId,
                FQDN = model.DomainFQDN,
                IsPrimary = isPrimary
            };
        }

        /// <summary>
        /// Unlike Map, this copies the model's own IsPrimary flag along with its key, tenant flag
        /// and site fields.
        /// </summary>
        public static MonitorDomainIdentity ToMonitorDomainIdentity(this ADConnectionModel item)
        {
            return new MonitorDomainIdentity()
            {
                ConfigKey = item.Key,
                ComputerDomainFQDN = item.DomainFQDN,
                KeyChainId = item.CredentialsId,
                IsPrimary = item.IsPrimary,
                IsTenant = item.IsTenant,
                SiteId = item.SiteId,
                SiteName = item.SiteName,
                IsAssociatedWithDeletedSite = item.IsAssociatedWithDeletedSite
            };
        }

        /// <summary>
        /// Two connections count as the same when both the credential id and the domain FQDN are
        /// equal; the key, the site and the flags are ignored.
        /// </summary>
        public static bool Compare(this ADConnectionModel model, ADConnectionModel primaryADConnection)
        {
            return model.CredentialsId == primaryADConnection.CredentialsId && model.DomainFQDN == primaryADConnection.DomainFQDN;
        }
    }
}
