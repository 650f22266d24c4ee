/*
 * Holds fixed role IDs and their sort order, static-role and automation-admin checks, a membership
 * test that resolves one fixed role through the local admin cache instead of SIDs, and a
 * RoleData-to-RoleModel conversion. All ID comparisons are exact and case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SecurityRoles;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.CoreComponents
{
	public static class SecurityRolesHelper
	{
		public static readonly string[] StaticRoles = new string[]
		{
			"BC436F70-3E1F-466F-962F-0918569CEA53",
			"5BB612F2-CBE2-4B83-8023-BCABD67D4CF2",
			"044AD123-5256-4316-9FC8-A231C0734639"
		};

		public static int GetRolePriority(string roleId)
		{
			// Listed IDs get 0 to 5. Any other ID, including null or a different letter case, gets
			// 9999 and sorts last.
			return roleId switch
			{
				"BC436F70-3E1F-466F-962F-0918569CEA53" => 0,
				"5BB612F2-CBE2-4B83-8023-BCABD67D4CF2" => 1,
				"044AD123-5256-4316-9FC8-A231C0734639" => 2,
				"7A221FA4-AF92-4370-880B-937B69C50430" => 3,
				"81FDC9A1-A818-43ED-B121-70CD06585739" => 4,
				"C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015" => 5,
				_ => 9999,
			};
		}

		public static ICollection<RoleData> OrderByPriority(this IEnumerable<RoleData> rolesData)
		{
			// OrderBy is stable, so roles with equal priority, such as several unknown ones, keep
			// their input order.
			return rolesData.OrderBy(x => GetRolePriority(x.RoleId)).ToList();
		}

		public static bool IsStaticRole(string roleId)
		{
			if (string.IsNullOrWhiteSpace(roleId))
			{
				return false;
			}

			return StaticRoles.Contains(roleId);
		}

		public static bool IsAutomationAdmin(string roleId)
		{
			if (string.IsNullOrWhiteSpace(roleId))
			{
				return false;
			}

			return "7A221FA4-AF92-4370-880B-937B69C50430" == roleId;
		}

		public static bool IsInRole(this RoleModel roleData, ISecurableRecord record, IEnumerable<string> sids, bool isAPI)
		{
			if (roleData == null)
			{
				throw new ArgumentException("roleData");
			}

			// This role ignores its member list and the SIDs. API calls never match. Otherwise it
			// matches only when a record is given and the local admin cache reports admin on it.
			if (roleData.RoleId == "BC436F70-3E1F-466F-962F-0918569CEA53")
			{
				if (isAPI)
				{
					return false;
				}

				return record != null && LocalAdminCache.IsLocalAdminOn(record);
			}

			// Matches when any given SID equals any member's Sid. An empty sequence returns false,
			// and a null one throws.
			foreach (var sid in sids)
			{
				if (roleData.RoleMembers.Any(x =>
				{
					return x.Sid == sid;
				}))
				{
					return true;
				}
			}

			return false;
		}

		public static RoleModel DataToModel(this RoleData roleData)
		{
			var roleId = roleData.RoleId;
			var name = roleData.Name;
			var description = roleData.Description;
			// Unlike the config mapping, this keeps each member's MemberType.
			var roleMembers = roleData.RoleMembers.Values.Select(x => new RoleMember(x.Provider, x.DisplayName, x.Sid, x.DomainName, x.MemberType));
			var roleModel = new RoleModel(roleId, name, description, roleMembers);
			return roleModel;
		}
	}
}
