/*
 * Resolves a user's roles and tests membership of one role name. GetUserGroups asks
 * SecurityPolicyFactory once by email and once by name, skipping a lookup whose identifier is null
 * or empty, and merges the results. IsBelongToSecurityPolicyGroup then checks a group name against
 * such a list.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using PowerShellCommonPortable;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public class PermissionValidator : IPermissionValidator
    {
        public PermissionValidator()
        {
        }

        private static readonly log4net.ILog _log =
            log4net.LogManager.GetLogger("ZalriVio.PowerShell.Server.PermissionValidator");

        public string[] GetUserGroups(PrincipleContext currentUser)
        {
            // currentUser must not be null; the property reads below would throw on it.
            _log.Info($"GetUserGroups currentUser={currentUser}");
            string[] userGroupsFromEmail = null;
            string[] userGroupsFromUpn = null;

            if (!string.IsNullOrEmpty(currentUser.Email))
            {
                var dexUserIdentifiers = new DexUserIdentifiers
                {
                    Email = currentUser.Email
                };
                var userRolesViaEmail = SecurityPolicyFactory.Instance.GetUserRolesViaEmail(dexUserIdentifiers);
                userGroupsFromEmail = userRolesViaEmail;
                _log.Info($"GetUserRolesViaEmail({currentUser.Email}), userGroupsFromEmail={JsonConvert.SerializeObject(userGroupsFromEmail)}");
            }

            if (!string.IsNullOrEmpty(currentUser.Name))
            {
                var userRolesViaLocalNode = SecurityPolicyFactory.Instance.GetUserRolesViaLocalNode(currentUser.Name);
                userGroupsFromUpn = userRolesViaLocalNode;
                _log.Info($"GetUserRolesViaLocalNode({currentUser.Name}), userGroupsFromUpn={JsonConvert.SerializeObject(userGroupsFromUpn)}");
            }

            // If email gives {A,B} and name gives {B,C}, Union yields {A,B,C}. If only the name
            // lookup produced a list, that list is returned unchanged, duplicates included. If
            // neither did, the result is an empty array.
            var res = (userGroupsFromEmail?.Union(userGroupsFromUpn ?? Array.Empty<string>()) ?? userGroupsFromUpn) ?? Array.Empty<string>();

            return res.ToArray();
        }

        public bool IsBelongToSecurityPolicyGroup(string securityPolicyGroup, string[] userGroups)
        {
            if (userGroups == null)
            {
                _log.Warn("No user groups were found");
                return false;
            }

            // This uses default string equality, so the match is exact and case-sensitive:
            // "Admins" does not match "admins". An empty list also ends here with false.
            if (!userGroups.Contains<string>(securityPolicyGroup))
            {
                _log.Warn("securityPolicyGroup doesn't exists in the given securityPolicyGroup");
                return false;
            }

            return true;
        }
    }
}
