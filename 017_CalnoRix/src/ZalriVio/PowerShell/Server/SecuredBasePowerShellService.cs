/*
 * Adds caller authentication and permission checks to the PowerShell service base class.
 * Construction reuses or creates the "api_tokens" stat model and wires PermissionChecker to
 * CheckPermissions, and AddServiceBehaviors attaches an API-token message inspector to the host.
 * At call time, GetCallerUserEmail reads the "ApiToken" incoming message property and resolves it
 * to a user through a lazily built validator, counting rejections. CheckPermissions and
 * IsAllowCreateAutoAction combine that email with the caller UPN, throw
 * UnauthorizedAccessException when neither is known, and then consult the security policy
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using ZalriVio.PowerShell.Common.Interfaces;
using FolderTreeSync;
using paClient.Core.Identities;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Models.SecuritySettingsModels;
using CalnoRix.ZalriVio.Client.SecurityPolicy.PermissionEntriesIds;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using CalnoRix.CommonLIB;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// <see cref="BasePowerShellService{T}"/>
    /// Includes the API token validation in the context of security policy implementation 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class SecuredBasePowerShellService<T> : BasePowerShellService<T> where T : class, IPowershellService
    {
        /// <summary>
        /// To measure the metrics - the rejected tokens, the not implemented tokens, the amount of generated tokens
        /// </summary>
        public MonitorAuthStats TokensStats { get; private set; }
        /// <summary>
        /// Built on first use, so the identities manager is resolved at the first token check
        /// rather than when the service is constructed.
        /// </summary>
        protected Lazy<IApiTokenValidator> _tokenValidator = new Lazy<IApiTokenValidator>(() => new ApiTokenValidator(ServiceDirector.GetService<IAccountIdentitiesManager>()));
        private IPermissionChecker _permissionChecker;

        protected SecuredBasePowerShellService() : base()
        {
            InitStats();
            // Runs after InitStats, so TokensStats is already assigned before any permission check
            // can increment a counter in it.
            PermissionChecker = new ActionPermissionChecker(CheckPermissions);
        }

        public IPermissionChecker PermissionChecker
        {
            get => _permissionChecker;
            set => _permissionChecker = value;
        }

        /// <summary>
        /// To make sure that we don;t create a new instance if it exists.
        /// </summary>
        private void InitStats()
        {
            // When no stats controller is available, the lookup is skipped and a fresh model is
            // built; it is not registered, and only its State is kept locally.
            var statsController = ServiceDirector.TryGetService<IStatsController>();
            var tokensStats = statsController?.GetStatModel<MonitorAuthStats>("api_tokens");
            // Reusing a model already registered under "api_tokens" means instances share those
            // counters instead of adding a second model for the same module.
            if (tokensStats == null)
            {
                var statModelBuilder = new ModelBuilder<MonitorAuthStats>()
                    .Module("api_tokens")
                    .AppendKeyValue("generated", m => m.Generated)
                    .AppendKeyValue("rejected_auth", m => m.RejectedAuth)
                    .AppendKeyValue("rejected_tokens", m => m.RejectedTokens)
                    .AppendKeyValue("missing", m => m.MissingTokens)
                    .BuildStatModel();
                
                statsController?.AddStat(statModelBuilder);
                tokensStats = statModelBuilder.State;
            }

            this.TokensStats = tokensStats;
        }

        protected override void AddServiceBehaviors()
        {
            var authBehavior = new MonitorAuthenticationBehavior(new ApiTokenAuthenticationMessageInspector());
            ServiceHost.Description.Behaviors.Add(authBehavior);
        }

        protected string GetCallerUserEmail()
        {
            // Outside a WCF call there is no operation context; the empty string is what the
            // checks below treat as an unknown caller.
            if (OperationContext.Current == null)
            {
                return string.Empty;
            }

            OperationContext.Current.IncomingMessageProperties.TryGetValue("ApiToken", out object token);
            if (token == null)
            {
                return string.Empty;
            }

            // A null result means the token was not accepted; a non-null user is taken as the
            // authenticated caller.
            var user = _tokenValidator.Value.IsTokenValid(token.ToString());

            if (user == null)
            {
                // Interlocked keeps the shared counter correct when concurrent calls are rejected
                // at the same time.
                Interlocked.Increment(ref TokensStats.RejectedTokens);
                return string.Empty;
            }

            return user.Email;
        }

        protected void CheckPermissions(string permissionEntryId)
        {
            var userMail = GetCallerUserEmail();
            var upn = GetCallerUpn();

            // Either identity is enough to continue; for example, a call with no token but a known
            // UPN proceeds with an empty email.
            if (string.IsNullOrEmpty(userMail) && string.IsNullOrEmpty(upn))
            {
                throw new UnauthorizedAccessException($"Permission check - User unknown");
            }


            PrincipleContext principleContext = PrincipleContext.FromUpnAndEmail(upn, userMail);
            // Both a null context and a policy denial throw, and the message names the permission
            // entry that was checked.
            if (principleContext == null || !SecurityPolicyFactory.Instance.IsAllowPermission(permissionEntryId, principleContext))
            {
                throw new UnauthorizedAccessException($"Permission check - User with upn: {upn ?? string.Empty} and email: {userMail ?? string.Empty} has not permission: {permissionEntryId}");
            }
        }

        protected void IsAllowCreateAutoAction()
        {
            var userMail = GetCallerUserEmail();
            var upn = GetCallerUpn();

            if (string.IsNullOrEmpty(userMail) && string.IsNullOrEmpty(upn))
            {
                throw new UnauthorizedAccessException($"Permission check - User unknown");
            }

            PrincipleContext principleContext = PrincipleContext.FromUpnAndEmail(upn, userMail);
            // Built once and thrown from both denial paths below.
            var errorMsg = new UnauthorizedAccessException($"Permission check - User with upn: {upn ?? string.Empty} and email: {userMail ?? string.Empty} has not permission: 0FB87E66-6A36-463D-A7C4-D5D93F7EFDF8");
            if (principleContext == null)
            {
                throw errorMsg;
            }

            var principleUserTokensSids = new List<string>();
            var principlegroupsTokenSids = new List<string>();
            var principleExpendedUserRoles = new List<string>();
            if (!string.IsNullOrEmpty(upn))
            {
                // SIDs of the global and universal groups in the token for this UPN.
                principleUserTokensSids = UserTokens.GetTokenGroupsGlobalAndUniversalForSpecificUser(upn).Select(c => c.ToString()).ToList();
            }
            if (!string.IsNullOrEmpty(userMail))
            {
                var principleDirectGroupSids = UserTokens.GetTokensByDexUserIdentifiers(new DexUserIdentifiers { Email = userMail });
                principlegroupsTokenSids = principleDirectGroupSids;
                var principleExpendedUserRolesSet = SecurityPolicyFactory.Instance.GetUserRolesViaEmail(new DexUserIdentifiers { Email = userMail });
                principleExpendedUserRoles = principleExpendedUserRolesSet.ToList();
            }
            // Merges the group SIDs, email-based token SIDs and roles with case-insensitive
            // comparison, so an owner SID written in any letter case still matches.
            var principleAllowSids = principleUserTokensSids.Union(principlegroupsTokenSids).Union(principleExpendedUserRoles).Distinct().ToHashSet(StringComparer.OrdinalIgnoreCase);

            // Membership of the owner bypasses the policy-wide create-auto-action setting checked
            // below.
            if(principleAllowSids.Contains(SecurityPolicyFactory.Instance.SecuritySettingsModel.Owner?.Sid ?? string.Empty))
            {
                //owner have all permissions
                return;
            }
            // Non-owners are judged by one policy-wide setting, which gives the same answer for
            // every such caller.
            if (!SecurityPolicyFactory.Instance.IsAllowCreateAutoAction())
            {
                throw errorMsg;
            }
        }
    }
}
