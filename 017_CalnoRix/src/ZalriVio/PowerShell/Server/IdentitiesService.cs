/*
 * Returns the organization's users as display-name and identifier pairs, but only to callers who
 * belong to one given security-policy group. GetDEXUsers first calls ValidateClientAccess. That
 * method builds a principal from the caller's UPN and email, fetches the caller's groups through
 * the permission validator, and throws unless the group test passes. Only after that does
 * GetDEXUsers ask the account-identities client for the user map. Any failure along the way is
 * logged and rethrown to the caller.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Attributes;
using ZalriVio.PowerShell.Common.Contract.Permissions.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using log4net;
using paClient.Core.Identities;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.Configuration.Services;
using System;
using System.Linq;
using System.ServiceModel;
using CalnoRix.Configuration.Cache;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// PerCall creates a new instance for each request, so the fields hold only the injected
    /// dependencies and no per-caller state.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class IdentitiesService : SecuredBasePowerShellService<IIdentitiesService>, IIdentitiesService
    {
        private readonly IServiceClientFactory<IAccountIdentitiesManager> _factory;
        private readonly IPermissionValidator _permissionValidator;
        private static readonly ILog s_Logger = LogManager.GetLogger("ZalriVio.PowerShell.Server.IdentitiesService");
        #region Public Methods

        public IdentitiesService(IServiceClientFactory<IAccountIdentitiesManager> factory, IPermissionValidator permissionValidator)
        {
            // A null factory fails at construction, while the permission validator is stored
            // exactly as given.
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
            _permissionValidator = permissionValidator;
        }

        protected override Uri ServiceHostAddress => new Uri(Consts.IDENTITIES_SERVICE_URI);

        public bool IsAlive()
        {
            return true;
        }
        
        public PrincipleDescriptor[] GetDEXUsers()
        {
            try
            {
                ValidateClientAccess();
                var userByIDs = _factory.GetServiceClient().GetOrganizationUsers();
                s_Logger.Info($"userByIDs.Count={userByIDs.Count}");
                // An empty user map is treated as an error, so callers never receive a zero-length
                // array as a successful result.
                if (userByIDs.Any())
                    return userByIDs.Select(x => new PrincipleDescriptor { DisplayName = x.Value, SecurityIdentifier = x.Key }).ToArray();
                throw new Exception("No users were found, Please check organization providers");
            }
            catch (Exception e)
            {
                s_Logger.Error(e);
                // A bare throw keeps the original stack trace after the error has been logged.
                throw;
            }
        }

        private void ValidateClientAccess()
        {
            var principleContext = PrincipleContext.FromUpnAndEmail(GetCallerUpn(), GetCallerUserEmail());
            var permittedUserGroups = _permissionValidator.GetUserGroups(principleContext);
            // A null group list counts as not permitted and falls through to the exception below.
            if (permittedUserGroups != null && _permissionValidator.IsBelongToSecurityPolicyGroup("C68A0D14-0CA8-4DDA-9F6C-05F4C7B20015", permittedUserGroups))
            {
                s_Logger.Info($"User {principleContext} belong to the given DefaultRoleOrgAdmin");
                return;
            }
            var error = "Your user account is not assigned the Role Manager role in the organization.\n Please add your user account as a Role Manager in the Security Policy within the console, and then try again.";
            s_Logger.Warn(error);
            throw new Exception(error);
        }
        #endregion
    }
}
