/*
 * Chooses the PermissionRoleState of a security scheme item from the id of the permission tree it
 * sits in. Each known tree has its own rules, and the toolbar and context menu trees share
 * GetButtonRoleState. Any other tree id gives NoRole. All id checks are case-sensitive string
 * comparisons, so an id in different letter case falls through to the default.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using paClient.Core.ClientServices.SecurityPolicy;

namespace FolderTreeSync
{
	internal static class PermissionRoleResolver
	{
		public static PermissionRoleState GetPermissionRoleState(string treeId, SecurityPolicySchemeItem schemeItem)
		{
			switch (treeId)
			{
				case "044AD123-5256-4316-9FC8-A231C0734639": // ID_PERMITIONS_TREE_FOLDER
					return PermissionRoleState.NoRole;
				case "7A221FA4-AF92-4370-880B-937B69C50430" : // ID_PERMITIONS_TREE_INSTRUCTIONS
					// In the instructions tree only this one entry has a role. Every other entry
					// gives NoRole.
					if (schemeItem.Id == "0FB87E66-6A36-463D-A7C4-D5D93F7EFDF8")
						return PermissionRoleState.HasRole;
					return PermissionRoleState.NoRole;
				case "5BB612F2-CBE2-4B83-8023-BCABD67D4CF2" : // ID_PERMITIONS_TREE_APPLICATION
					var exeOrGroup = schemeItem;
					var id = exeOrGroup.Id;
					// The order of checks matters. The sys admin entry reports HasRole before the
					// disabled check runs, and a disabled entry reports HasRoleDisabled even when
					// it is an SBA console or a credentials entry.
					if (IsSysAdminRole(id))
					{
						return PermissionRoleState.HasRole;
					}
					
					if (SecurityPolicyFactory.Instance.IsEntryDisabled(id))
						return PermissionRoleState.HasRoleDisabled;
					
					if (exeOrGroup.IsSBA && exeOrGroup.IsSBAConsole)
						return PermissionRoleState.HasRole;
					
					if (exeOrGroup.IsCredentialsPermission)
					{
						return PermissionRoleState.HasRole;
					}
					
					// Groups have a role unless they are one of the listed groups, while a plain
					// entry that reaches this point has none.
					if (exeOrGroup.EntryType == PermissionEntryType.Group)
					{
						switch(exeOrGroup.Id)
						{
							case "dd8a2070-9d4d-4c97-b4b1-3933c42a31ab"://Commands
							case "1B5974A1-3487-4054-8DF9-941318F7E2B6"://System
							case "0FB87E66-6A36-463D-A7C4-D5D93F7EFDF8"://Applications Catalog
							case "2EF8313E-960E-4233-B67F-0FED736D029B"://Reports
							case "6fd861e8-31db-4575-8240-1ba370f0899e"://Scripts
							case "C2FC90C1-5422-4326-80B0-1F9EAC620FC3"://Automation Modules
							case "5AD549BF-A0AA-4241-A5F6-B11FFBD21F3A"://Screenshots
							return PermissionRoleState.NoRole;
						}
						

						return PermissionRoleState.HasRole;
					}

					return PermissionRoleState.NoRole;
				case "BC436F70-3E1F-466F-962F-0918569CEA53" : // ID_PERMITIONS_TREE_MENU_ITEM
					// In the menu tree the sys admin entry is shown as HasRoleUnavailable. Groups
					// have no role, and every other item has one.
					if (IsSysAdminRole(schemeItem.Id))
					{
						return PermissionRoleState.HasRoleUnavailable;
					}
					if (schemeItem.EntryType == PermissionEntryType.Group)
					{
						return PermissionRoleState.NoRole;
					}
					return PermissionRoleState.HasRole;
				case "81FDC9A1-A818-43ED-B121-70CD06585739": // ID_PERMITIONS_TREE_TOOL_BAR_BUTTONS
				case "C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015"://ID_PERMITIONS_TREE_CONTEXT_MENU_ITEM
					return GetButtonRoleState(schemeItem.Id,treeId);
				default:
					return PermissionRoleState.NoRole;
			}
		}

		private static PermissionRoleState GetButtonRoleState(string entryId, string treeId)
		{
			// Every context menu entry has a role. Toolbar buttons have one only when their id is
			// in the list below.
			if (treeId == "C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015")
			{
				return PermissionRoleState.HasRole;
			}
			switch (entryId)
			{
				case "B7186241-2A3B-43AF-B013-7E2B6933C7E7"://ID_PERMITIONS_TREE_SYS_ADMIN_ROLE
				case "12D79DAF-73C7-4FE5-A5E3-674CB5E24C46"://ID_PERMITIONS_TREE_ENABLE_AGENTLESS_BUTTON
				case "634A17B6-28DF-440E-95B4-576D20EFE03F"://ID_PERMITIONS_TREE_DISABLE_AGENTLESS_BUTTON
				case "A91D1348-2A84-4284-8485-C33EDD89A06C"://ID_PERMITIONS_TREE_ADD_GROUPS_TO_INCLUDE
				case "73D7F1DD-CD9E-4A10-BC19-9C29FAC635BF"://ID_PERMITIONS_TREE_EXPORT_TREE
				case "4f44d074-c109-4cb2-b186-2b3e60c87a2e"://ID_PERMITIONS_TREE_IMPORT_TREE
				case "2EF8313E-960E-4233-B67F-0FED736D029B"://ID_PERMITIONS_TREE_AGENT_UPDATE_ROLLOUT
				case "4279f1fd-f0ff-4691-b1b6-a6cfa9311465"://ID_PERMITIONS_TREE_LICENSING_ADMINISTRATION
					return PermissionRoleState.HasRole;
			}

			return PermissionRoleState.NoRole;
		}

		/// <summary>
		/// Matches one id exactly, with case-sensitive ordinal equality.
		/// </summary>
		private static bool IsSysAdminRole(string entryId)
		{
			return entryId == "B7186241-2A3B-43AF-B013-7E2B6933C7E7";
		}
	}
}
