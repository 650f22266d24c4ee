/*
 * Chooses the default permission state for a security policy entry from a fixed table keyed by
 * policy id and entry id. GetDefaultPermissionState switches on the policy id first: most ids
 * return at once, two share GetExtraState, and one falls out of the switch into general rules that
 * check SecurityPolicyFactory.Instance and the entry's flags and type. Every id match uses string
 * equality, so it is case-sensitive and must match the listed spelling and casing exactly.
 */
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace A
{
    internal static class SecurityPolicyConverter
    {
        public static ZalriVio.Common.Enums.PermissionRoleState GetDefaultPermissionState(string policyId, SecurityPolicySchemeItem item)
        {
            // Any policy id not listed, including null, goes to default and yields NotSet. Only
            // the third case reaches the rules after the switch, and only when its entry is not
            // the special one.
            switch (policyId)
            {
                case "044AD123-5256-4316-9FC8-A231C0734639":
                {
                    return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
                }

                case "7A221FA4-AF92-4370-880B-937B69C50430":
                {
                    if (item.Id == "0FB87E66-6A36-463D-A7C4-D5D93F7EFDF8")
                    {
                        return ZalriVio.Common.Enums.PermissionRoleState.Allow;
                    }

                    return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
                }

                case "5BB612F2-CBE2-4B83-8023-BCABD67D4CF2":
                {
                    // For this policy the special entry is allowed outright, and any other entry
                    // breaks out of the switch to the general rules below.
                    if (IsSpecialEntry(item.Id))
                    {
                        return ZalriVio.Common.Enums.PermissionRoleState.Allow;
                    }

                    break;
                }

                case "BC436F70-3E1F-466F-962F-0918569CEA53":
                {
                    // Here the special entry is Indeterminate, rights are NotSet and every other
                    // entry type is Allow.
                    if (IsSpecialEntry(item.Id))
                    {
                        return ZalriVio.Common.Enums.PermissionRoleState.Indeterminate;
                    }

                    if (item.EntryType == ZalriVio.Common.Enums.PermissionEntryType.Right)
                    {
                        return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
                    }

                    return ZalriVio.Common.Enums.PermissionRoleState.Allow;
                }

                case "81FDC9A1-A818-43ED-B121-70CD06585739":
                case "C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015":
                {
                    return GetExtraState(item.Id, policyId);
                }

                default:
                {
                    return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
                }
            }

            // The general rules run in order and the first match wins. A disabled entry is denied
            // even when it is an SBA console entry or a credentials permission, because those
            // checks come later.
            if (SecurityPolicyFactory.Instance.IsEntryDisabled(item.Id))
            {
                return ZalriVio.Common.Enums.PermissionRoleState.Deny;
            }

            if (item.IsSBA && item.IsSBAConsole)
            {
                return ZalriVio.Common.Enums.PermissionRoleState.Allow;
            }

            if (item.IsCredentialsPermission)
            {
                return ZalriVio.Common.Enums.PermissionRoleState.Allow;
            }

            // A Right entry whose id is not one of the seven listed gets Allow, while a Permission
            // entry that falls through to here gets NotSet.
            if (item.EntryType == ZalriVio.Common.Enums.PermissionEntryType.Right)
            {
                switch (item.Id)
                {
                    case "C2FC90C1-5422-4326-80B0-1F9EAC620FC3":
                    case "2EF8313E-960E-4233-B67F-0FED736D029B":
                    case "6fd861e8-31db-4575-8240-1ba370f0899e":
                    case "0FB87E66-6A36-463D-A7C4-D5D93F7EFDF8":
                    case "5AD549BF-A0AA-4241-A5F6-B11FFBD21F3A":
                    case "1B5974A1-3487-4054-8DF9-941318F7E2B6":
                    case "dd8a2070-9d4d-4c97-b4b1-3933c42a31ab":
                    {
                        return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
                    }
                    default: // The rest of rights are allowed
                        return ZalriVio.Common.Enums.PermissionRoleState.Allow;
                }
            }

            return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
        }

        /// <summary>
        /// Serves the two policy ids that share a case. The first gives Allow to eight listed entry
        /// ids and NotSet to the rest, and the second gives Allow to every entry.
        /// </summary>
        private static ZalriVio.Common.Enums.PermissionRoleState GetExtraState(string entryId, string policyId)
        {
            if (policyId == "81FDC9A1-A818-43ED-B121-70CD06585739")
            {
                switch (entryId)
                {
                    case "73D7F1DD-CD9E-4A10-BC19-9C29FAC635BF":
                    case "A91D1348-2A84-4284-8485-C33EDD89A06C":
                    case "12D79DAF-73C7-4FE5-A5E3-674CB5E24C46":
                    case "634A17B6-28DF-440E-95B4-576D20EFE03F":
                    case "2EF8313E-960E-4233-B67F-0FED736D029B":
                    case "4279f1fd-f0ff-4691-b1b6-a6cfa9311465":
                    case "B7186241-2A3B-43AF-B013-7E2B6933C7E7":
                    case "4f44d074-c109-4cb2-b186-2b3e60c87a2e":
                        return ZalriVio.Common.Enums.PermissionRoleState.Allow;
                    default:
                        return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
                }
            }
            else if (policyId == "C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015")
            {
                return ZalriVio.Common.Enums.PermissionRoleState.Allow;
            }

            return ZalriVio.Common.Enums.PermissionRoleState.NotSet;
        }

        private static bool IsSpecialEntry(string entryId)
        {
            return (entryId == "B7186241-2A3B-43AF-B013-7E2B6933C7E7");
        }
    }
}
