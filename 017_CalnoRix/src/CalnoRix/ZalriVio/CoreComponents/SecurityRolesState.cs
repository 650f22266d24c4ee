/*
 * Holds a read-only snapshot of security roles keyed by role id, together with a separate list of
 * built-in default roles. Lookups go to the stored roles first, and some fall back to the defaults
 * when the stored set is empty or lacks the id. The dictionary is built once in the constructor,
 * and no member changes it afterwards.
 */
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class SecurityRolesState
    {
        private readonly Dictionary<string, RoleModel> rolesState;
        private readonly IReadOnlyCollection<RoleModel> defaultRoles;

        public SecurityRolesState(IEnumerable<RoleModel> models,
            IReadOnlyCollection<RoleModel> defaultRoles)
        {
            this.defaultRoles = defaultRoles;
            // ToDictionary throws if two models share a RoleId or a RoleId is null, so the
            // incoming models must have unique, non-null ids.
            rolesState = models.ToDictionary(x => x.RoleId, x => x);
        }

        public IReadOnlyCollection<RoleModel> Default => defaultRoles;

        public bool HasData => rolesState.Any();

        public IReadOnlyDictionary<string, RoleModel> GetRolesState()
        {
            return rolesState;
        }

        public IReadOnlyCollection<string> GetRolesStateKeys()
        {
            // Returns a new list rather than a live view of the keys.
            return rolesState.Keys.ToList();
        }

        public IReadOnlyCollection<string> GetRolesStateKeysOrDefaultKeys()
        {
            var keys = GetRolesStateKeys();
            if (!keys.Any())
            {
                // When no roles are stored, the ids of the built-in defaults are returned instead.
                return Default.Select(x => x.RoleId).ToList();
            }
            return keys;
        }

        public string GetRoleName(string roleId)
        {
            // An unknown id leaves model null, so the result is an empty string rather than an
            // exception.
            rolesState.TryGetValue(roleId, out var model);
            return model?.Name ?? String.Empty;
        }

        public ICollection<string> GetRolesStateNames()
        {
            return rolesState.Values.Select(x => x.Name).ToList();
        }

        public bool ContainsRoleWithName(string roleName)
        {
            return rolesState.Values.Select(x => x.Name).Contains(roleName);
        }

        public bool TryGetRole(string roleId, out RoleModel role)
        {
            return rolesState.TryGetValue(roleId, out role);
        }

        public bool TryGetCustomOrBuiltInRole(string roleId, out RoleModel role)
        {
            if (!rolesState.TryGetValue(roleId, out role))
            {
                // Stored roles take precedence, and the defaults are searched only when the id is
                // absent from the stored set.
                role = Default.FirstOrDefault(x => x.RoleId == roleId);
            }
            return (role != null);
        }
    }
}
