using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.BranchMapping
{
    /// <summary>
    /// Represents a branch names mapping configuration.
    /// </summary>
    public class BranchMappingItemModel : IEquatable<BranchMappingItemModel>
    {
        private readonly string branchName;
        private readonly string ipAddresses;
        private readonly int index;

        public BranchMappingItemModel(string branchName, string ipAddresses, int index)
        {
            this.branchName = branchName;
            this.ipAddresses = ipAddresses;
            this.index = index;
        }

        public string BranchName => branchName;

        public string IpAddresses => ipAddresses;

        public int Index => index;

        public override bool Equals(object obj)
        {
            var other = obj as BranchMappingItemModel;
            if (other == null)
                return false;

            return this.Equals(other);
        }

        public bool Equals(BranchMappingItemModel other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // IpAddresses is compared as a raw, case-sensitive string, so the same ranges written
            // in a different form are unequal. Index also has to match.
            return this.BranchName == other.BranchName &&
                   this.IpAddresses == other.IpAddresses &&
                   this.Index == other.Index;
        }
    }
    
    /// <summary>
    /// Represents all the data required to properly configure branch names mapping.
    /// </summary>
    /// <remarks>
    /// This class is immutable.
    /// </remarks>
    public class BranchMappingModel : IEquatable<BranchMappingModel>, ICoreKeyedModel
    {
        private readonly string defaultValue;
        private readonly long settingsVersion;
        private readonly IReadOnlyCollection<BranchMappingItemModel> branchNameItems;

        public BranchMappingModel(string defaultValue, long settingsVersion, IEnumerable<BranchMappingItemModel> branchNameItems)
        {
            this.defaultValue = defaultValue;
            this.settingsVersion = settingsVersion;
            // Items are copied into an array, so later changes to the source sequence do not reach
            // this model. A null sequence throws, while a null defaultValue is accepted.
            this.branchNameItems = branchNameItems?.ToArray() ?? throw new ArgumentNullException(nameof(branchNameItems));
        }
        
        /// <summary>
        /// This version relates to the loaded version in case this model is missing changes, all we need to do is to increase this version and set the default
        /// </summary>
        public static int ConfigurationVersion { get; } = 9;
        
        /// <summary>
        /// The default branch name which was selected when the administrator saved the configuration.
        /// </summary>
        public string DefaultValue => this.defaultValue;
        
        /// <summary>
        /// Since a configuration is immutable once created, this timestamp allows to inform client browser that configuration in DB has changed.
        /// </summary>
        /// <remarks>
        /// This is approach is the only viable one to prevent clients from using configuration which has been deleted from the DB.
        /// </remarks>
        public long SettingsVersion => this.settingsVersion;
        
        public IReadOnlyCollection<BranchMappingItemModel> BranchNameItems => this.branchNameItems;
        
        /// <summary>
        /// Every instance returns the same empty key, so a keyed lookup cannot tell two branch
        /// mappings apart.
        /// </summary>
        public string GetKey() => string.Empty;

        public override bool Equals(object obj)
        {
            var other = obj as BranchMappingModel;
            if (other == null)
                return false;

            return this.Equals(other);
        }

        public bool Equals(BranchMappingModel other)
        {
            if (other == null)
                return false;
            
            if (ReferenceEquals(this, other))
                return true;
            
            // SettingsVersion is not compared. Items are sorted by BranchName, so input order does
            // not matter: [A, B] equals [B, A]. OrderBy is stable, so items sharing a BranchName
            // must also appear in the same relative order. Each pair is matched with
            // BranchMappingItemModel.Equals, which includes Index.
            return this.DefaultValue == other.DefaultValue &&
                   this.BranchNameItems.OrderBy(i => i.BranchName).SequenceEqual(other.BranchNameItems.OrderBy(i => i.BranchName));
        }
    }
    
}
