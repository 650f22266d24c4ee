/*
 * Describes one connection's collecting rule: which connection it is, whether it is primary, which
 * regions and resource groups apply, and a wildcard filter. Every property passes values straight
 * through to its field, with no validation or copying. The three collections start as empty
 * arrays, so reading them gives null only after a caller assigns null.
 */
using System.Collections.Generic;

namespace AzureCloud.API.Settings
{
    public class AzureCollectingRulesSettingsItem
    {
        private string _connectionId;
        private string _connectionName;
        /// <summary>
        /// Defaults to false, as does SelectedAllRegions.
        /// </summary>
        private bool _primaryConnection;
        private bool _selectedAllRegions;
        /// <summary>
        /// An array seen through ICollection throws NotSupportedException on Add or Remove, so
        /// callers must assign a new collection rather than add to this default.
        /// </summary>
        private ICollection<string> _regions = new string[0];
        /// <summary>
        /// Null by default, unlike the collection fields.
        /// </summary>
        private string _wildcardFilter;
        /// <summary>
        /// Included and excluded groups are kept in separate collections; nothing here stops a
        /// group from appearing in both.
        /// </summary>
        private ICollection<string> _includedResourceGroups = new string[0];
        private ICollection<string> _excludedResourceGroups = new string[0];

        public AzureCollectingRulesSettingsItem()
        {

        }

        public string ConnectionId
        {
            get
            {
                return _connectionId;
            }

            set
            {
                _connectionId = value;
            }
        }

        public string ConnectionName
        {
            get
            {
                return _connectionName;
            }

            set
            {
                _connectionName = value;
            }
        }

        public bool PrimaryConnection
        {
            get
            {
                return _primaryConnection;
            }

            set
            {
                _primaryConnection = value;
            }
        }

        public bool SelectedAllRegions
        {
            get
            {
                return _selectedAllRegions;
            }

            set
            {
                _selectedAllRegions = value;
            }
        }

        public ICollection<string> Regions
        {
            get
            {
                return _regions;
            }

            // Stores the caller's reference, so later changes to that collection show through this
            // property.
            set
            {
                _regions = value;
            }
        }

        public string WildcardFilter
        {
            get
            {
                return _wildcardFilter;
            }

            set
            {
                _wildcardFilter = value;
            }
        }

        public ICollection<string> IncludedResourceGroups
        {
            get
            {
                return _includedResourceGroups;
            }

            set
            {
                _includedResourceGroups = value;
            }
        }

        public ICollection<string> ExcludedResourceGroups
        {
            get
            {
                return _excludedResourceGroups;
            }

            set
            {
                _excludedResourceGroups = value;
            }
        }
    }
}
