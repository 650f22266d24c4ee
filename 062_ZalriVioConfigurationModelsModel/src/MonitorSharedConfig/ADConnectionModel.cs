using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.MonitorSharedConfig
{
    /// <summary>
    /// An Active Directory domain that the monitor reads, with the shared credentials it reads it with.
    /// </summary>
    public class ADConnectionModel : ICoreKeyedModel, IEquatable<ADConnectionModel>
    {
        public static int ConfigurationVersion => 0;

        [JsonConstructor]
        public ADConnectionModel(
            string key,
            string resourceId,
            string domainFQDN,
            string credentialsId,
            bool isPrimary,
            bool isTenant,
            string siteId,
            string siteName,
            bool isAssociatedWithDeletedSite)
        {
            Key = key;
            ResourceId = resourceId;
            DomainFQDN = domainFQDN;
            CredentialsId = credentialsId;
            IsPrimary = isPrimary;
            IsTenant = isTenant;
            SiteId = siteId;
            SiteName = siteName;
            IsAssociatedWithDeletedSite = isAssociatedWithDeletedSite;
        }

        public string Key { get; private set; }

        /// <summary>
        /// The monitor (resource) the connection belongs to.
        /// </summary>
        public string ResourceId { get; private set; }

        public string DomainFQDN { get; private set; }

        /// <summary>
        /// Key of the shared credentials used for the domain.
        /// </summary>
        public string CredentialsId { get; private set; }

        /// <summary>
        /// The domain the monitor itself belongs to.
        /// </summary>
        public bool IsPrimary { get; private set; }

        public bool IsTenant { get; private set; }

        public string SiteId { get; private set; }

        public string SiteName { get; private set; }

        public bool IsAssociatedWithDeletedSite { get; private set; }

        public string GetKey() => Key;

        public bool Equals(ADConnectionModel other)
        {
            if (other == null)
                return false;

            return EqualityComparer<string>.Default.Equals(Key, other.Key) &&
                   EqualityComparer<string>.Default.Equals(ResourceId, other.ResourceId) &&
                   EqualityComparer<string>.Default.Equals(DomainFQDN, other.DomainFQDN) &&
                   EqualityComparer<string>.Default.Equals(CredentialsId, other.CredentialsId) &&
                   EqualityComparer<bool>.Default.Equals(IsPrimary, other.IsPrimary) &&
                   EqualityComparer<bool>.Default.Equals(IsTenant, other.IsTenant) &&
                   EqualityComparer<string>.Default.Equals(SiteId, other.SiteId) &&
                   EqualityComparer<string>.Default.Equals(SiteName, other.SiteName) &&
                   EqualityComparer<bool>.Default.Equals(IsAssociatedWithDeletedSite, other.IsAssociatedWithDeletedSite);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ADConnectionModel);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 1747568628;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ResourceId);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DomainFQDN);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(CredentialsId);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsPrimary);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsTenant);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SiteId);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SiteName);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsAssociatedWithDeletedSite);
                return hashCode;
            }
        }
    }
}
