/*
 * Works out which role ids apply to a user, or to a session with no user, and relays
 * security-policy and instruction changes to subscribers. The role lookups merge ids from cached
 * membership lookups with ids found by email, and add a fixed role id to the result. The events
 * keep their handlers in private delegate fields. The private instruction handlers re-initialize
 * default permissions before raising the matching event, except for updates.
 * NotifyOnSecurityPolicyChanged passes one change on to up to three of these events, depending on
 * the entry id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Exceptions;
using CalnoRix.ZalriVio.Client.Users;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Caching.Impl;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    public partial class SecurityPolicyFactory : ISecurityPolicyUIManager
    {
        /// <summary>
        /// Takes one of two paths. With no user it filters the known roles through a RoleFilter and
        /// adds roles looked up by session email. With a user it reads cached roles for the UPN and
        /// adds roles found by the user's email.
        /// </summary>
        public List<string> GetUserRolesIds(ISecurableRecord record, PrincipleContext user)
        {
            // The filter and its Record are used only in the null-user path below.
            var roleFilter = new RoleFilter { Record = record };
            if (user == null)
            {
                // Role names for a session with no UPN come from a cache entry under a fixed key,
                // and the filter matches roles against them.
                roleFilter.RoleNames = emptyUpnRolesCache.GetItem("EmptyUpn");

                // Keeps the RoleId of each role state that the filter accepts. If two of three
                // roles match, two ids come out.
                var allRoles = SecurityRolesState.GetRolesState().Values
                                                 .Where(roleFilter.MatchesRole)
                                                 .Select(role => role.RoleId).ToList();

                // Email and OrgInfraGuid may be null through the null-conditional chain. The
                // identifiers still go to the email cache as they are.
                var email = ZalriVioSession.Current?.AccountContext?.Account?.Email;
                var orgInfraGuid = OrganizationManagerAdapter.OrganizationManager?.OrgInfraGuid;
                var identifiers = new DexUserIdentifiers
                {
                    Email = email ,OrgInfraGuid = orgInfraGuid
                };
                var dexAttributedUserRoles =
                    new List<string>(emailRolesCache.GetItem(identifiers));
                // Union already drops duplicates, but adding the fixed id can bring one back. With
                // [A,B] and [B,C] the union is [A,B,C], and the fixed id X is added after it. If X
                // was already there, Distinct below removes the second copy.
                var collections = allRoles.Union(dexAttributedUserRoles).ToList();
                collections.Add("5BB612F2-CBE2-4B83-8023-BCABD67D4CF2");
                return collections.Distinct().ToList();

            }


            IReadOnlyCollection<string> securityPolicyIds;

            // An empty or null UPN gives an empty list instead of a cache lookup.
            if (string.IsNullOrEmpty(user.GetUPN()))
            {
                var ids = new List<string>();
                securityPolicyIds = ids;
            }
            else
            {
                securityPolicyIds =
                    roleMembersCache.GetItem(user.GetUPN());
            }

            // For a non-empty email this list already holds the fixed id, so the later Add repeats
            // it and Distinct removes the repeat.
            var userRolesViaEmail = GetCachedUserRolesViaEmail(user.GetEmail());

            var res = securityPolicyIds.Union(userRolesViaEmail).ToList();
            res.Add("5BB612F2-CBE2-4B83-8023-BCABD67D4CF2");
            return res.Distinct().ToList();
        }

        /// <summary>
        /// Get user roles by upn
        /// </summary>
        /// <param name="upn">Upn to get user roles by</param>
        /// <returns>User roles by upn</returns>
        public List<string> GetUserRolesByUpn(string upn, Guid correlationId)
        {
            // Unlike GetUserRolesIds, this result has no Distinct, so it keeps whatever duplicates
            // the provider returns.
            var userRolesAndUserShadowSessionUsers = new List<string>();

            // Outside independent-site mode, a UPN the membership provider doesn't know throws
            // before any roles are read.
            if (!IndependentSitesHelper.IsIndependentSiteMode && !membershipProvider.IsUpnExist(upn, correlationId))
            {
                throw new UserByUpnNotFoundException();
            }

            // In independent-site mode the UPN must be in local scope and valid. Because of
            // short-circuiting, ValidateUpn runs only for a UPN that is in scope.
            if (IndependentSitesHelper.IsIndependentSiteMode && (!membershipProvider.IsUpnInLocalScope(upn) || !membershipProvider.ValidateUpn(upn)))
            {
                throw new UserByUpnNotFoundException();
            }

            userRolesAndUserShadowSessionUsers.AddMany(membershipProvider.GetUserRoles(upn, correlationId));
            userRolesAndUserShadowSessionUsers.Add("5BB612F2-CBE2-4B83-8023-BCABD67D4CF2");
            return userRolesAndUserShadowSessionUsers;
        }

        /// <summary>
        /// Returns an empty list for a null or empty email. Otherwise it returns the cached roles
        /// for that email and organization, plus the fixed role id.
        /// </summary>
        public List<string> GetCachedUserRolesViaEmail(string email)
        {
            List<string> collections = new List<string>();
            //theoretically can be empty and crush this flow
            if (!string.IsNullOrEmpty(email))
            {
                var orgInfraGuid = OrganizationManagerAdapter.OrganizationManager?.OrgInfraGuid;
                var identifiers = new DexUserIdentifiers { Email = email, OrgInfraGuid = orgInfraGuid };
                var dexAttributedShadowSessionUserRoles = emailRolesCache.GetItem(identifiers);
                collections.AddMany(dexAttributedShadowSessionUserRoles);
                // The fixed id is added only when an email was given, which is why callers still
                // deduplicate.
                collections.Add("5BB612F2-CBE2-4B83-8023-BCABD67D4CF2");
            }
            return collections;
        }

        private IReadOnlyCollection<string> GetTokenGroupSids(string upn)
        {
            IEnumerable<System.Security.Principal.SecurityIdentifier> userGlobalGroupSids = GetTokenGroupsGlobalAndUniversal();
            // Each group SecurityIdentifier is turned into its string form.
            return userGlobalGroupSids.Select(groupSid => groupSid.ToString()).ToList();
        }
        
        /// <summary>
        /// Catches every exception from GetUserRolesByUpn, including UserByUpnNotFoundException,
        /// and logs it with the UPN. An empty list is returned in that case. Each call uses a new
        /// correlation id.
        /// </summary>
        private IReadOnlyCollection<string> GetUserRolesByUpnSafe(string upn)
        {
            try
            {
                return GetUserRolesByUpn(upn, Guid.NewGuid());
            }
            catch (Exception e)
            {
                log.Error($"event_name=GetUserRolesIdsFailed upn={upn}", e);
            }

            return new List<string>();
        }

        private IReadOnlyCollection<string> GetUserRolesByIdentifiers(DexUserIdentifiers dexIdentifiers)
        {
            // Passes the identifiers straight to the membership provider, with no caching here.
            return membershipProvider
                .GetUserRolesByEmail(dexIdentifiers);
        }

        /// <summary>
        /// These accessors only forward to private delegate fields. NotifyOnSecurityPolicyChanged
        /// and the instruction handlers below raise those fields.
        /// </summary>
        public event EventHandler<bool> ManageSharedCredentialsSecurityPoliciesUpdated
        {
            add { enabledChanged += value; }
            remove { enabledChanged -= value; }
        }

        public event EventHandler<SecurityPolicyChangedEventArgs> SharedCredentialsPermissionUpdated
        {
            add { policyChanged += value; }
            remove { policyChanged -= value; }
        }

        public event EventHandler<SecurityPolicyChangedEventArgs> SecurityPolicyChanged
        {
            add { policyChangeNotified += value; }
            remove { policyChangeNotified -= value; }
        }

        /// <summary>
        /// Raises the general change event first and then the checks that follow. One entry id can
        /// raise all three events.
        /// </summary>
        public void NotifyOnSecurityPolicyChanged(SecurityPolicyChangedEventArgs e)
        {
            policyChangeNotified?.Invoke(this, e);
            // The == comparison is ordinal and case-sensitive, so the id must match this exact
            // casing. When it does, subscribers get the current result of
            // IsAllowManageSharedCredentials as the bool argument.
            if (e.SecurityEntryId == "4BBEB9EE-CDBD-407A-AB04-57F9BF49C7A3")
            {
                enabledChanged?.Invoke(this, IsAllowManageSharedCredentials());
            }
            if (IsSharedChainEntry(e.SecurityEntryId))
            {
                policyChanged?.Invoke(this, e);
            }
        }

        /// <summary>
        /// An entry counts as shared when its id is a key of the shared key chain.
        /// </summary>
        private bool IsSharedChainEntry(string securityPolicyId)
        {
            return CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.SharedChain.ContainsKey(securityPolicyId);
        }

        public event EventHandler<SBAInstructionEventArgs> SBAInstructionAdded
        {
            add { sbaInstructionAdded += value; }
            remove { sbaInstructionAdded -= value; }
        }

        private void OnSbaInstructionAdded(InstructionInfo info)
        {
            // Default permissions are rebuilt from the current role keys, or from default keys,
            // before the event is raised.
            SecurityPoliciesComponent.InitializeDefaultPermissions(Scheme, SecurityRolesState.GetRolesStateKeysOrDefaultKeys());
            sbaInstructionAdded?.Invoke(this, new SBAInstructionEventArgs(info, eSBAUpdateType.SBAInstructionAdded));
        }

        public event EventHandler<SBAInstructionEventArgs> SBAInstructionRemoved
        {
            add { sbaInstructionRemoved += value; }
            remove { sbaInstructionRemoved -= value; }
        }

        private void OnSbaInstructionRemoved(InstructionInfo info, string relatedCredentialId)
        {
            SecurityPoliciesComponent.InitializeDefaultPermissions(Scheme, SecurityRolesState.GetRolesStateKeysOrDefaultKeys());
            sbaInstructionRemoved?.Invoke(this, new SBAInstructionEventArgs(info, eSBAUpdateType.SBAInstructionRemoved));
        }

        public event EventHandler<SBAInstructionEventArgs> SBAInstructionUpdated
        {
            // Handlers for this event are stored in sbaInstructionRemovedHandler. That list is
            // separate from the one behind SBAInstructionRemoved, and only OnSbaInstructionUpdated
            // raises it.
            add { sbaInstructionRemovedHandler += value; }
            remove { sbaInstructionRemovedHandler -= value; }
        }

        /// <summary>
        /// Unlike add and remove, an update doesn't re-initialize default permissions. The
        /// relatedCredentialId argument isn't passed on.
        /// </summary>
        private void OnSbaInstructionUpdated(InstructionInfo info, string relatedCredentialId)
        {
            sbaInstructionRemovedHandler?.Invoke(this, new SBAInstructionEventArgs(info, eSBAUpdateType.SBAInstructionUpdated));
        }
        

        public event EventHandler<SBAInstructionEventArgs> CredentialsInstructionAdded
        {
            add { credentialsInstructionAdded += value; }
            remove { credentialsInstructionAdded -= value; }
        }

        /// <summary>
        /// Credentials events use the same SBAInstructionEventArgs and eSBAUpdateType values as the
        /// SBA events.
        /// </summary>
        private void OnCredentialsInstructionAdded(InstructionInfo info)
        {
            SecurityPoliciesComponent.InitializeDefaultPermissions(Scheme, SecurityRolesState.GetRolesStateKeysOrDefaultKeys());
            credentialsInstructionAdded?.Invoke(this, new SBAInstructionEventArgs(info, eSBAUpdateType.SBAInstructionAdded));
        }
        
        public event EventHandler<SBAInstructionEventArgs> CredentialsInstructionRemoved
        {
            add { credentialsInstructionRemoved += value; }
            remove { credentialsInstructionRemoved -= value; }
        }

        private void OnCredentialsInstructionRemoved(InstructionInfo info)
        {
            SecurityPoliciesComponent.InitializeDefaultPermissions(Scheme, SecurityRolesState.GetRolesStateKeysOrDefaultKeys());
            credentialsInstructionRemoved?.Invoke(this, new SBAInstructionEventArgs(info, eSBAUpdateType.SBAInstructionRemoved));
        }
        
        public event EventHandler<SBAInstructionEventArgs> CredentialsInstructionUpdated
        {
            add { credentialsInstructionUpdated += value; }
            remove { credentialsInstructionUpdated -= value; }
        }

        /// <summary>
        /// As with SBA updates, only subscribers are notified, and default permissions are not
        /// rebuilt.
        /// </summary>
        private void OnCredentialsInstructionUpdated(InstructionInfo info)
        {
            credentialsInstructionUpdated?.Invoke(this, new SBAInstructionEventArgs(info, eSBAUpdateType.SBAInstructionUpdated));
        }
    }
}
