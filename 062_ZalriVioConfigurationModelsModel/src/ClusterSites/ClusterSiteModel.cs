/*
 * Holds one cluster site as an id, name, description and global flag, and code outside the class
 * cannot change it: the setters are private, and each With method copies the site through
 * CloneWith and Clone, then changes only the copy. Clone rebuilds the site with the four-argument
 * constructor. A site made from a name alone gets a fresh GUID id, while the other constructors
 * take an existing id. Equals treats ids that differ only in letter case as the same, and
 * GetHashCode follows the same rule.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;
using Newtonsoft.Json;

namespace ZalriVio.ConfigurationModels.Models.ClusterSites
{
    public class ClusterSiteModel : ICoreKeyedModel, IEquatable<ClusterSiteModel>
    {
        /// <summary>
        /// Readonly and passed unchanged into every clone, so a site keeps its id and its key
        /// through all With calls.
        /// </summary>
        private readonly string siteId;
        private string siteName;
        private string siteDescription;
        private bool isGlobal;
        
        public ClusterSiteModel(string siteName)
        {
            // Guid.NewGuid().ToString() gives the 36-character hyphenated form, and the
            // description starts as an empty string rather than null.
            this.siteId = Guid.NewGuid().ToString();
            this.SiteName = siteName;
            this.SiteDescription = string.Empty;
            this.IsGlobal = false;
        }
        
        public ClusterSiteModel(string siteId, string siteName)
            : this(siteId, siteName, string.Empty, false)
        {
        }

        /// <summary>
        /// Newtonsoft.Json calls this constructor when deserializing, and nothing is checked, so a
        /// missing string property arrives as null.
        /// </summary>
        [JsonConstructor]
        public ClusterSiteModel(string siteId, string siteName, string siteDescription, bool isGlobal)
        {
            this.siteId = siteId;
            this.SiteName = siteName;
            this.SiteDescription = siteDescription;
            this.IsGlobal = isGlobal;
        }
        
        /// <summary>
        /// This version relates to the loaded version in case this model is missing changes, all we need to do is to increase this version and set the default
        /// </summary>
        public static int ConfigurationVersion { get; } = 10;
        
        public string SiteId => this.siteId;

        public string SiteName { get => siteName; private set => siteName = value; }

        public string SiteDescription { get => siteDescription; private set => siteDescription = value; }

        public bool IsGlobal { get => isGlobal; private set => isGlobal = value; }

        public ClusterSiteModel WithIsGlobal(bool isGlobal) => CloneWith(p => p.IsGlobal = isGlobal);
        
        public ClusterSiteModel WithName(string name) => CloneWith(p => p.SiteName = name);
        
        public ClusterSiteModel WithDescription(string description) => CloneWith(p => p.SiteDescription = description);
        
        /// <summary>
        /// The lambda runs on the clone only, and it can use the private setters because it is
        /// written inside this class. For example, WithName("B") on site A returns a new site named
        /// B with A's id, description and flag, and A is still named A.
        /// </summary>
        private ClusterSiteModel CloneWith(Action<ClusterSiteModel> modification)
        {
            var clone = Clone();
            modification(clone);
            return clone;
        }
        
        private ClusterSiteModel Clone() => new ClusterSiteModel(this.SiteId, this.SiteName, this.SiteDescription, this.IsGlobal);
        
        public string GetKey() => this.SiteId;

        public bool Equals(ClusterSiteModel other)
        {
            if (other == null)
                return false;
            
            if (ReferenceEquals(this, other))
                return true;

            // Ids "abc" and "ABC" match here, while the name and the description are compared with
            // ordinal, case-sensitive ==.
            return string.Equals(this.SiteId, other.SiteId, StringComparison.OrdinalIgnoreCase) &&
                   this.SiteName == other.SiteName &&
                   this.SiteDescription == other.SiteDescription &&
                   this.IsGlobal == other.IsGlobal;
        }

        public override bool Equals(object obj)
        {
            if (obj is ClusterSiteModel other)
                return this.Equals(other);
            
            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashing the id with StringComparer.OrdinalIgnoreCase gives ids "abc" and "ABC"
                // the same hash, which Equals requires. A null field adds 0, and unchecked lets
                // the multiplications by 397 wrap on overflow instead of throwing.
                var hashCode = (this.SiteId != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(this.SiteId) : 0) * 397;
                hashCode = ((hashCode ^ (this.SiteName != null ? this.SiteName.GetHashCode() : 0)) * 397 ^
                            (this.SiteDescription != null ? this.SiteDescription.GetHashCode() : 0)) * 397 ^
                           this.IsGlobal.GetHashCode();
                
                return hashCode;
            }
        }
    }
}
