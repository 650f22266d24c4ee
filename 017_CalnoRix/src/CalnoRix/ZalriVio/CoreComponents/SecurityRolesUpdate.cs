/*
 * Records pending role changes over a SecurityRolesState without altering it. Each pending entry
 * is keyed by role id and wraps a model, and a deleted flag marks removal of a role that exists in
 * the state. Reads check pending entries before the state, so a deleted entry hides the state
 * role. TryUpdate drops a pending entry that matches the state, so HasUpdate reports only real
 * differences. FormResetUpdate rebuilds the pending set so that every non-default state role is
 * deleted and every default is written.
 */
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class SecurityRolesUpdate
    {
        private readonly ICollection<RoleData> defaultRoles;
        private readonly SecurityRolesState rolesState;
        private readonly ConcurrentDictionary<string, ModelWrapper<RoleModel>> rolesUpdate = new ConcurrentDictionary<string, ModelWrapper<RoleModel>>();

        /// <summary>
        /// Security roles helper. Warpper data for update calculation
        /// </summary>
        /// <param name="rolesState">Current security roles state</param>
        /// <param name="defaultRoles">Built in roles structure</param>
        public SecurityRolesUpdate(SecurityRolesState rolesState, ICollection<RoleData> defaultRoles)
        {
            this.rolesState = rolesState;
            this.defaultRoles = defaultRoles;
        }

        public IEnumerable<ModelWrapper<RoleModel>> Update => rolesUpdate.Values;

        public bool HasUpdate => rolesUpdate.Any();

        public SecurityRolesState State => rolesState;

        public bool TryGet(string roleId, out RoleData roleData)
        {
            roleData = null;
            if (rolesUpdate.TryGetValue(roleId, out var modelWrapper))
            {
                // A pending deletion wins over the state, so a removed role reads as absent.
                if (modelWrapper.IsDeleted)
                {
                    return false;
                }
                roleData = new RoleData(modelWrapper.Model);
                return true;
            }
            if (State.TryGetRole(roleId, out var role))
            {
                roleData = new RoleData(role);
                return true;
            }
            return false;
        }

        public bool TryAdd(RoleData role)
        {
            // A role pending deletion still blocks TryAdd because its id remains in the state;
            // calling TryUpdate with the state's own data restores it instead.
            if (State.GetRolesState().ContainsKey(role.RoleId) ||
                rolesUpdate.ContainsKey(role.RoleId))
            {
                return false;
            }
            rolesUpdate.TryAdd(role.RoleId,
                SecurityRolesHelper.DataToModel(role).Wrap());
            return true;
        }

        public bool TryUpdate(RoleData role)
        {
            if (State.GetRolesState().TryGetValue(role.RoleId, out var stateRole))
            {
                // Example: if a role is removed and then updated with data equal to the state
                // model, the pending deletion is dropped and the role is unchanged.
                if (stateRole.Equals(SecurityRolesHelper.DataToModel(role)))
                {
                    rolesUpdate.TryRemove(role.RoleId, out _);
                    return true;
                }
                rolesUpdate[role.RoleId] = SecurityRolesHelper.DataToModel(role).Wrap();
                return true;
            }
            // Roles that exist only as pending additions can also be updated, and ids unknown to
            // both the state and the pending set return false.
            if (rolesUpdate.ContainsKey(role.RoleId))
            {
                rolesUpdate[role.RoleId] = SecurityRolesHelper.DataToModel(role).Wrap();
                return true;
            }
            return false;
        }

        public RoleData Remove(string roleId)
        {
            RoleData roleData = null;
            // A role that was only a pending addition is dropped entirely; a state role is instead
            // recorded as deleted and its state version is returned. The result is null if the id
            // is unknown.
            if (rolesUpdate.TryRemove(roleId, out var model))
            {
                roleData = new RoleData(model.Model);
            }

            if (State.GetRolesState().TryGetValue(roleId, out var role))
            {
                rolesUpdate[roleId] = role.Wrap(isDeleted: true);
                roleData = new RoleData(role);
            }
            return roleData;
        }

        public void FormResetUpdate(RoleMember owner)
        {
            rolesUpdate.Clear();
            // Default ids are excluded so the defaults are not marked deleted here.
            var defaultIds = defaultRoles
                .Select(x => x.RoleId)
                .ToHashSet();
            var roles = rolesState
                .GetRolesState()
                .Values
                .Where(x => !defaultIds.Contains(x.RoleId));
            foreach (var role in roles)
            {
                if (rolesState.TryGetRole(role.RoleId, out var result))
                {
                    this.rolesUpdate[role.RoleId] = result.Wrap(isDeleted: true);
                }
            }
            // Writing the defaults overwrites any entry for the same id.
            defaultRoles.ForEach(x => this.rolesUpdate[x.RoleId] = SecurityRolesHelper.DataToModel(x).Wrap());
            // The indexer throws KeyNotFoundException unless defaultRoles contains this id. The
            // model is replaced so that the owner is its only member.
            rolesUpdate["C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015"].Model = new RoleModel(
                 "C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015",
                 "ZalriVio Admins",
                 "This role included the organization owner",
                 new[] { owner });
        }

        public void Clear()
        {
            // Discards pending changes only; the state is untouched.
            rolesUpdate.Clear();
        }
    }
}
