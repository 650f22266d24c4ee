/*
 * Maps role data between the legacy policy config objects and the RoleModel/RoleMember models in
 * both directions. FillFromModel writes a model into an existing config role, clears its Deleted
 * flag and merges its members keyed by SID. ToModel reads a roles collection back, pairing each
 * role with its deleted flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.CoreComponents.Extensions;

namespace CalnoRix.ZalriVio.CoreComponents
{
	public static class SecurityRolesExtensions
	{
		public static void FillFromModel(this SecurityPolicyRoleConfig legacyModel, RoleModel model)
		{
			legacyModel.RoleId = model.RoleId;
			legacyModel.Name = model.Name;
			legacyModel.Description = model.Description;
			legacyModel.Deleted = false;
			// Members are keyed by Sid, so ToDictionary throws if two members share a SID or one
			// has a null SID.
			legacyModel.RoleMembers = ChangesetMerger.SyncFromDictionary(legacyModel.RoleMembers, model.RoleMembers.ToDictionary(x => x.Sid, x => x), (member, sid, roleMember) => member.FillFromModel(roleMember));
		}

		public static void FillFromModel(this SecurityPolicyRoleMember legacyModel, RoleMember model)
		{
			legacyModel.SID = model.Sid;
			legacyModel.DisplayName = model.DisplayName;
			legacyModel.DomainName = model.DomainName;
			legacyModel.Provider = model.Provider;
		}

		public static IEnumerable<ModelWrapper<RoleModel>> ToModel(this SecurityPolicyRolesCollectionConfig policyRolesCollectionConfig)
		{
			// Materialized once so the filter below can scan it for every deleted built-in role
			// without re-mapping.
			var roles = policyRolesCollectionConfig.Roles.Values.Select(x => x.ToDeletableModel()).ToList();
			// A deleted built-in role is added only if no configured role has its ID, ignoring
			// case. For example, configured "abc" hides deleted "ABC". The added role has no
			// members and is flagged deleted. This part is lazy and runs when the result is
			// enumerated.
			var builtInDeletedRoles = policyRolesCollectionConfig
				.DeletedBuiltInRoles.Values
				.Where(x => roles.All(r => !r.Model.RoleId.Equals(x.RoleId, StringComparison.OrdinalIgnoreCase)))
				.Select(x => new RoleModel(x.RoleId, x.Name, x.Description, null).Wrap(true));
			return roles.Concat(builtInDeletedRoles);
		}

		public static ModelWrapper<RoleModel> ToDeletableModel(this SecurityPolicyRoleConfig legacyModel)
		{
			var roleId = legacyModel.RoleId;
			var name = legacyModel.Name;
			var description = legacyModel.Description;
			var roleMembers = legacyModel.RoleMembers.Values.Select(x => x.ToModel());
			var roleModel = new RoleModel(roleId, name, description, roleMembers);
			return roleModel.Wrap(legacyModel.Deleted);
		}

		public static RoleMember ToModel(this SecurityPolicyRoleMember policyRoleMember)
		{
			// The member type is not kept in the config, so the default is passed.
			return new RoleMember(policyRoleMember.Provider, policyRoleMember.DisplayName, policyRoleMember.SID, policyRoleMember.DomainName, default);
		}
	}
}
