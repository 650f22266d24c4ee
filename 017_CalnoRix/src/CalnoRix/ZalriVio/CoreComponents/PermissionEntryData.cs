/*
 * Holds one permission entry's fixed identity fields and a mutable map from role id to role state,
 * built either from a PermissionEntryModel or from separate values. Callers change the map through
 * SetRoleState and TryRemoveRoleState, read it through TryGetStateForRole, and turn it back into a
 * model with ToModel.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class PermissionEntryData
    {
        /// <summary>
        /// Keyed by role id with the default (case-sensitive) string comparer; SetRoleState never
        /// stores None, because it treats None as absence.
        /// </summary>
        private readonly Dictionary<string, PermissionRoleState> m_RoleState;
        private readonly string m_EntryId;
        private readonly string m_ParentId;
        private readonly string m_Name;
        private readonly string m_Title;
        private readonly PermissionEntryType m_EntryType;
        private readonly bool m_IsSba;
        private readonly bool m_IsSbaConsole;

        public PermissionEntryData(PermissionEntryModel sourcePermissionEntry)
        {
            m_EntryId = sourcePermissionEntry.EntryId;
            m_ParentId = sourcePermissionEntry.ParentId;
            m_Name = sourcePermissionEntry.Name;
            m_Title = sourcePermissionEntry.Title;
            m_EntryType = sourcePermissionEntry.EntryType;
            m_IsSba = sourcePermissionEntry.IsSba;
            m_IsSbaConsole = sourcePermissionEntry.IsSbaConsole;
            // ToDictionary builds a new dictionary, so later role changes do not alter the source
            // model's collection; a duplicate role key throws ArgumentException here.
            m_RoleState = sourcePermissionEntry.PermissionRoleStates.ToDictionary(item => item.Key, item => item.Value);
        }

        public PermissionEntryData(string entryId, string parentId, string name, string title, PermissionEntryType entryType, bool isSba, bool isSbaConsole, IEnumerable<KeyValuePair<string, PermissionRoleState>> permissionRoleStates)
        {
            m_EntryId = entryId;
            m_ParentId = parentId;
            m_Name = name;
            m_Title = title;
            m_EntryType = entryType;
            m_IsSba = isSba;
            m_IsSbaConsole = isSbaConsole;
            m_RoleState = permissionRoleStates.ToDictionary(item => item.Key, item => item.Value);
        }

        public string EntryId => m_EntryId;

        public string ParentId => m_ParentId;

        public string Name => m_Name;

        public string Title => m_Title;

        public PermissionEntryType EntryType => m_EntryType;

        public bool IsSba => m_IsSba;
        public bool IsSbaConsole => m_IsSbaConsole;

        public IReadOnlyDictionary<string, PermissionRoleState> PermissionRoleStates => m_RoleState;

        /// <summary>
        /// Returns true only when the stored map actually changed. For example, if role r1 already
        /// holds state A, setting A again returns false, setting B returns true, and setting None
        /// returns true and removes the key.
        /// </summary>
        public bool SetRoleState(string roleId, PermissionRoleState roleState)
        {
            if (roleState == PermissionRoleState.None)
            {
                // None is stored as a missing key, so the result is true only if the role had a
                // state to remove.
                return m_RoleState.Remove(roleId);
            }

            // A missing role yields false here and falls through to the add, which reports true.
            if (TryGetStateForRole(roleId, out var existingRoleState))
            {
                if (existingRoleState == roleState)
                {
                    return false;
                }
            }

            m_RoleState[roleId] = roleState;

            return true;

        }

        public bool TryGetStateForRole(string roleId, out PermissionRoleState roleState)
        {
            if (PermissionRoleStates.TryGetValue(roleId, out roleState))
            {
                return true;
            }

            // A miss reports None, which matches how SetRoleState stores None, so callers can
            // treat None as "no state set".
            roleState = PermissionRoleState.None;

            return false;
        }


        public void TryRemoveRoleState(string roleId)
        {
            var success = m_RoleState.Remove(roleId);
        }

        public PermissionEntryModel ToModel()
        {

            // The role map is copied again, so the returned model and this object can change
            // independently.
            return new PermissionEntryModel(
                EntryId,
                ParentId,
                Name,
                Title,
                EntryType,
                IsSba,
                IsSbaConsole,
                PermissionRoleStates.ToDictionary(item => item.Key, item => item.Value));
        }
    }
}
