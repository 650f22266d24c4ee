/*
 * Provides the base for PowerShell service hosts that authenticate callers by API token and
 * authorize them through the security policy. The constructor prepares a lazily built token
 * validator and attaches API-token statistics, reusing a registered "api_tokens" model or building
 * and registering one. It also wires PermissionChecker to CheckPermissions. AddServiceBehaviors
 * installs a message inspector on the host. GetCallerUserEmail then reads the token the inspector
 * placed in the incoming message properties and counts rejected tokens. CheckPermissions and
 * IsAllowCreateAutoAction both require the caller to be known by email or UPN before consulting
 * SecurityPolicyFactory.Instance.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using paClient.Core.Identities;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Abstract base class for PowerShell services that require authentication and authorization.
    /// </summary>
    public abstract class SecuredBasePowerShellService<T> : BasePowerShellService<T> where T : class, IPowershellService
    {
        /// <summary>
        /// Lazy so that the account identities service is resolved only when a token actually has
        /// to be checked, not at construction.
        /// </summary>
        private readonly Lazy<IApiTokenValidator> _tokenValidator;

        /// <summary>
        /// Initializes a new instance of <see cref="SecuredBasePowerShellService{T}"/> class.
        /// </summary>
        protected SecuredBasePowerShellService()
        {
            _tokenValidator = new Lazy<IApiTokenValidator>(() =>
                new ApiTokenValidator(ServiceDirector.GetService<IAccountIdentitiesManager>()));

            // Runs before any request can reach GetCallerUserEmail, which increments a counter on
            // TokensStats.
            InitializeStats();

            PermissionChecker = new DefaultPermissionChecker(CheckPermissions);
        }

        /// <summary>
        /// Gets the API token statistics.
        /// </summary>
        public MonitorAuthStats TokensStats { get; private set; }

        private void InitializeStats()
        {
            // TryGetService allows the controller to be absent. In that case statsController is
            // null and the fresh model below is used without being registered.
            var statsController = ServiceDirector.TryGetService<IStatsController>();
            
            var statsModel = statsController?.GetStatModel<MonitorAuthStats>("api_tokens");
            // Reusing a registered model means every service instance counts into the same
            // "api_tokens" counters instead of each adding its own.
            if (statsModel != null)
            {
                TokensStats = statsModel;
            }
            else
            {
                var newStat = new ModelBuilder<MonitorAuthStats>()
                    .Module("api_tokens")
                    .AppendKeyValue("generated", (MonitorAuthStats m) => m.Generated)
                    .AppendKeyValue("rejected_auth", (MonitorAuthStats m) => m.RejectedAuth)
                    .AppendKeyValue("rejected_tokens", (MonitorAuthStats m) => m.RejectedTokens)
                    .AppendKeyValue("missing", (MonitorAuthStats m) => m.MissingTokens)
                    .BuildStatModel();

                statsController?.AddStat(newStat);
                // The service keeps the model's State object, the same instance the registered
                // stat reports from, so increments made here show up in the statistics.
                statsModel = newStat.State;

                TokensStats = statsModel;
            }
        }

        /// <summary>
        /// Gets or sets the permission checker.
        /// </summary>
        public IPermissionChecker PermissionChecker { get; set; }

        /// <summary>
        /// Adds the <see cref="MonitorAuthenticationBehavior"/>, which validates the API token of incoming messages, to the service host.
        /// </summary>
        protected override void AddServiceBehaviors()
        {
            // The inspector runs before operations are dispatched and is expected to store the
            // token under the "ApiToken" message property read by GetCallerUserEmail.
            ServiceHost.Description.Behaviors.Add(new MonitorAuthenticationBehavior(new ApiTokenAuthenticationMessageInspector()));
        }

        /// <summary>
        /// Gets the caller user email in case of API token, otherwise returns <see cref="string.Empty"/>.
        /// </summary>
        /// <returns>The caller user email.</returns>
        protected string GetCallerUserEmail()
        {
            if (OperationContext.Current == null)
                return string.Empty;

            object tokenObj = null;
            // A missing property leaves tokenObj null, and the caller is then treated as having no
            // email.
            OperationContext.Current.IncomingMessageProperties.TryGetValue("ApiToken", out tokenObj);
            if (tokenObj == null)
                return string.Empty;

            // validate the token with AccountIdentitiesManager
            var user = _tokenValidator.Value.IsTokenValid(tokenObj.ToString());
            if (user == null)
            {
                // Interlocked keeps the shared counter exact when several requests are rejected at
                // the same time.
                Interlocked.Increment(ref TokensStats.RejectedTokens);

                return string.Empty; // invalid token
            }

            return user.Email; // return the email address on which the valid token returned
        }

        /// <summary>
        /// Check if a request with the given <paramref name="permissionEntryId"/> is allowed for this user.
        /// </summary>
        /// <param name="permissionEntryId">The permission entry id to check.</param>
        /// <exception cref="UnauthorizedAccessException">Thrown in case the current is not permitted by the security policy.</exception>
        protected void CheckPermissions(string permissionEntryId)
        {
            var callerEmail = GetCallerUserEmail();
            var callerUpn = GetCallerUpn();
            // Either identity is enough to continue. Only a caller with neither email nor UPN is
            // rejected at this step.
            if (string.IsNullOrEmpty(callerEmail) && string.IsNullOrEmpty(callerUpn))
                throw new UnauthorizedAccessException("Permission check - User unknown");

            var principalContext = PrincipleContext.FromUpnAndEmail(callerUpn, callerEmail);

            // A null principal context is treated the same as a denied permission.
            if (principalContext == null || !SecurityPolicyFactory.Instance.IsAllowPermission(permissionEntryId, principalContext))
                throw new UnauthorizedAccessException($"Permission check - User with upn: {callerUpn} and email: {callerEmail} has not permission: {permissionEntryId}");
        }

        protected void IsAllowCreateAutoAction()
        {
            var callerEmail = GetCallerUserEmail();
            var callerUpn = GetCallerUpn();
            if (string.IsNullOrEmpty(callerEmail) && string.IsNullOrEmpty(callerUpn))
                throw new UnauthorizedAccessException("Permission check - User unknown");

            var principalContext = PrincipleContext.FromUpnAndEmail(callerUpn, callerEmail);

            // Built once so that both rejection paths below throw the same message.
            var unauthorized = new UnauthorizedAccessException($"Permission check - User with upn: {callerUpn} and email: {callerEmail} has not permission: 0FB87E66-6A36-463D-A7C4-D5D93F7EFDF8");
            if (principalContext == null)
                throw unauthorized;
            
            // Each source starts empty, so a caller known only by UPN or only by email still
            // produces a valid union below.
            IEnumerable<string> groups = new List<string>();
            IEnumerable<string> roles = new List<string>();
            IEnumerable<string> tokensViaEmail = new List<string>();
            if (!string.IsNullOrEmpty(callerUpn))
                groups = UserTokens.GetTokenGroupsGlobalAndUniversalForSpecificUser(callerUpn)
                    .Select(x => x.ToString());
            if (!string.IsNullOrEmpty(callerEmail))
            {
                tokensViaEmail = UserTokens.GetTokensByDexUserIdentifiers(new DexUserIdentifiers() { Email = callerEmail });
                roles = SecurityPolicyFactory.Instance.GetUserRolesViaEmail(new DexUserIdentifiers() { Email = callerEmail });
            }

            // The set ignores case, so group IDs, email-derived tokens and role names differing
            // only in letter case count once.
            var allGroupsAndRoles = groups.Union(tokensViaEmail).Union(roles).Distinct().ToHashSet(StringComparer.OrdinalIgnoreCase);
            var ownerSid = SecurityPolicyFactory.Instance.SecuritySettingsModel.Owner?.Sid ?? string.Empty;
            
            // Access is granted if the caller belongs to the owner's SID, or else if the policy
            // allows creating auto actions. The exception is thrown only when both checks fail.
            if (!allGroupsAndRoles.Contains(ownerSid) && !SecurityPolicyFactory.Instance.IsAllowCreateAutoAction())
                throw unauthorized;
        }
    }
}
