/*
 * Translates security-policy permission entries between the PermissionEntry form and
 * PermissionEntryModel, with enum mappers for entry types and role states in each direction.
 * Reading goes through ToPermissionEntryModels, which maps each entry via ToEntryModel. Writing
 * goes through ApplyEntryModel, which overwrites an existing entry and rebuilds its cells through
 * ChangesetMerger.SyncFromDictionary. Enum values outside the known cases raise
 * NotSupportedException in every mapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SecurityPolicies;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace FolderTreeSync
{
	static class SecurityPolicyMapper
	{
		/// <summary>
		/// Entries whose Id is not a valid Guid are skipped and their Ids are returned through
		/// invalidEntryIds; for example, Ids "x1" and a well-formed Guid yield one model and one
		/// invalid Id.
		/// </summary>
		public static IEnumerable<PermissionEntryModel> ToPermissionEntryModels(this PermissionSet permissionSet, out IList<string> invalidEntryIds)
		{
			invalidEntryIds = new List<string>();
			List<PermissionEntryModel> list = new List<PermissionEntryModel>();
			foreach (PermissionEntry entry in permissionSet.PermissionEntries.Values)
			{
				Guid entryGuid;
				// The parsed Guid value itself is discarded; only the parse outcome decides
				// whether the entry is mapped.
				if (Guid.TryParse(entry.Id, out entryGuid))
				{
					list.Add(entry.ToEntryModel());
				}
				else
				{
					invalidEntryIds.Add(entry.Id);
				}
			}
			return list;
		}

		public static PermissionEntryModel ToEntryModel(this PermissionEntry permissionEntry)
		{
			string entryId = permissionEntry.Id;
			string parentId = permissionEntry.RecordId;
			string name = permissionEntry.Name;
			string title = permissionEntry.Title;
			// A null Title falls back to Name; an empty Title is kept as is.
			if (title == null)
			{
				title = permissionEntry.Name;
			}
			// Cells with state NotSet are dropped, so the dictionary holds only roles with an
			// explicit state; ToDictionary throws ArgumentException if two remaining cells share a
			// RoleId.
			PermissionEntryModel result = new PermissionEntryModel(entryId, parentId, name, title, permissionEntry.EntryType.ToPermissionEntryType(), permissionEntry.IsSBA, permissionEntry.IsSBAConsole, (from pair in permissionEntry.SecurityPolicyCells
			select pair.Value into cell
			where cell.State != eSecurityPolicyState.NotSet
			select cell).ToDictionary((SecurityPolicyCell cell) => cell.RoleId, (SecurityPolicyCell cell) => cell.State.ToPermissionRoleState()));
			return result;
		}

		private static PermissionEntryType ToPermissionEntryType(this eSecurityPolicyEntryType entryType)
		{
			switch (entryType)
			{
			case eSecurityPolicyEntryType.Permission:
				return PermissionEntryType.Permission;
			case eSecurityPolicyEntryType.Right:
				return PermissionEntryType.Right;
			default:
				throw new NotSupportedException($"Security policy entry type is not supported: {entryType}");
			}
		}

		private static PermissionRoleState ToPermissionRoleState(this eSecurityPolicyState state)
		{
			switch (state)
			{
			case eSecurityPolicyState.NotSet:
				return PermissionRoleState.NotSet;
			case eSecurityPolicyState.Allow:
				return PermissionRoleState.Allow;
			case eSecurityPolicyState.Deny:
				return PermissionRoleState.Deny;
			case eSecurityPolicyState.Indeterminate:
				return PermissionRoleState.Indeterminate;
			default:
				throw new NotSupportedException($"Security policy state type is not supported: {state}");
			}
		}

		/// <summary>
		/// Overwrites every scalar field of the existing entry from the model, then replaces
		/// SecurityPolicyCells with the result of syncing the old cells against the model's role
		/// states.
		/// </summary>
		public static void ApplyEntryModel(this PermissionEntry permissionEntry, PermissionEntryModel model)
		{
			permissionEntry.Id = model.EntryId;
			permissionEntry.RecordId = model.ParentId;
			permissionEntry.Name = model.Name;
			permissionEntry.Title = model.Title;
			permissionEntry.EntryType = model.EntryType.ToSecurityPolicyEntryType();
			permissionEntry.IsSBA = model.IsSba;
			permissionEntry.IsSBAConsole = model.IsSbaConsole;
			// The delegate fills each cell with its role id, the model's entry and parent ids, and
			// the converted state, so each cell stays tied to the entry it belongs to.
			permissionEntry.SecurityPolicyCells = ChangesetMerger.SyncFromDictionary<SecurityPolicyCell, PermissionRoleState>(permissionEntry.SecurityPolicyCells, model.PermissionRoleStates.ToDictionary((KeyValuePair<string, PermissionRoleState> pair) => pair.Key, (KeyValuePair<string, PermissionRoleState> pair) => pair.Value), delegate(SecurityPolicyCell cell, string roleId, PermissionRoleState roleState)
			{
				cell.RoleId = roleId;
				cell.EntryId = model.EntryId;
				cell.RecordId = model.ParentId;
				cell.State = roleState.ToSecurityPolicyState();
			});
		}

		private static eSecurityPolicyEntryType ToSecurityPolicyEntryType(this PermissionEntryType entryType)
		{
			switch (entryType)
			{
			case PermissionEntryType.Permission:
				return eSecurityPolicyEntryType.Permission;
			case PermissionEntryType.Right:
				return eSecurityPolicyEntryType.Right;
			default:
				throw new NotSupportedException($"Security policy entry type is not supported: {entryType}");
			}
		}

		private static eSecurityPolicyState ToSecurityPolicyState(this PermissionRoleState roleState)
		{
			switch (roleState)
			{
			case PermissionRoleState.NotSet:
				return eSecurityPolicyState.NotSet;
			case PermissionRoleState.Allow:
				return eSecurityPolicyState.Allow;
			case PermissionRoleState.Deny:
				return eSecurityPolicyState.Deny;
			case PermissionRoleState.Indeterminate:
				return eSecurityPolicyState.Indeterminate;
			default:
				throw new NotSupportedException($"Security policy state type is not supported: {roleState}");
			}
		}
	}
}
