using System;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// Represents the permission scheme.
    /// Utilized to display data in the security policies tree.<br/>
    /// Uses IComparable&lt;SecurityPolicySchemeItem&gt; to get the node order in the tree.
    /// </summary>
    public class SecurityPolicySchemeItem : IComparable<SecurityPolicySchemeItem>
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Id { get; set; }
        public string ParentId { get; set; }
        public bool FolderOnly { get; set; }
        public bool IsSBA { get; set; }
        public bool IsSBAConsole { get; set; }

        public eEntityType EntityType { get; set; }
        public bool RootOnly { get; set; }
        /// <summary>
        /// Describes which level can apply with this SMC policy.
        /// </summary>
        public EntityTypeSet EnableFor { get; set; }
        public bool EnableForLocalAdmin { get; set; }
        public bool EnableForOrganizationMemebers { get; set; }
        public bool EnableForMonitors { get; set; }
        public bool EnableForAutoAdmins { get; set; }

        /// <summary>
        /// Describes the entry type. Can be security policy, delegation, role etc.
        /// </summary>
        public PermissionEntryType EntryType { get; set; }
        public bool IsCredentialsPermission { get; set; }


        /// <summary>
        /// Implemnets IComparable&lt;SecurityPolicySchemeItem&gt;
        /// </summary>
        /// <returns>delegations come first, then items that are not groups come before groups, then the titles are compared</returns>
        public int Compare(SecurityPolicySchemeItem x, SecurityPolicySchemeItem y)
        {
            // Entries of different types are ordered only by whether x is a delegation. If neither
            // is a delegation, the result is 1 both ways, so x and y each sort after the other,
            // and a sort may place them in any order.
            if (x.EntryType != y.EntryType)
            {
                if (x.EntryType == PermissionEntryType.Delegation)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }

            // Within one entry type, groups sort after plain items. Checking only one side would
            // misorder a group that is compared with another group.
            if (x is SecurityPolicyGroupSchemeItem && !(y is SecurityPolicyGroupSchemeItem))
            {
                return 1;
            }
            else if (!(x is SecurityPolicyGroupSchemeItem) && y is SecurityPolicyGroupSchemeItem)
            {
                return -1;
            }

            // The final tie-break is the culture-aware title comparison, and a null title sorts
            // first. Two items with equal titles compare as 0, so their order in the tree is left
            // to the sort.
            return string.Compare(x.Title, y.Title);
        }

        /// <summary>
        /// Implemnets IComparable&lt;SecurityPolicySchemeItem&gt;
        /// </summary>
        public int CompareTo(SecurityPolicySchemeItem other)
        {
            // Passes this as x, so other must not be null. A null other throws when its EntryType
            // is read.
            return this.Compare(this, other);
        }

    }
}
