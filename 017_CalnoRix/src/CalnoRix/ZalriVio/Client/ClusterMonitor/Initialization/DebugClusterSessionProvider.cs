#define TEST_RAM_GLOBAL_DATASERVICE

using System;
using System.Collections.Generic;
using System.Linq;
using global::ZalriVio.ConfigurationModels.Models.ClusterSites;
using global::ZalriVio.ConfigurationModels.Models.MonitorClients;
using global::ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Configurations.Sites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.PipeChannel;
using CalnoRix.Services;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Security.Sessions;
using CalnoRix.Configuration.Security;
using CalnoRix.ZalriVio.Client.Security;
using System.Threading.Tasks;
using UserManagement.DataContracts;
using UserManagement.DataContracts.ServiceUser;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class DebugClusterSessionProvider : ClusterMonitorPublicSessionProvider
    {
        protected BypassSettings settings;
        public DebugClusterSessionProvider(paConsoleEngine engine, IClusterController clusterController,
            BypassSettings settings, ClusterLayerDecorator decorator)
            : base(engine, clusterController, decorator)
        {
            this.settings = settings;
        }

        public override void Login(ZalriVioSession session)
        {
            ServiceUserLoginResponse serviceLoginResponse = new ServiceUserLoginResponse();
            serviceLoginResponse.ServiceUserAccount = new ServiceUserAccount()
            {
                UserId = settings.UserAccount.UserId,
                OrganizationId = settings.Organization.OrganizationId,
                OrgName = settings.Organization.OrganizationName,
                UserName = settings.UserAccount.UserName
            };

            serviceLoginResponse.LicenseInfo = LicenseRestrictionsManager.Default;
            if (!string.IsNullOrEmpty(settings.LicenseClass))
            {
                serviceLoginResponse.LicenseInfo.LicenseClass = settings.LicenseClass;
            }
            serviceLoginResponse.EnvironmentGuid = settings.EnvironmentGuid;
            serviceLoginResponse.OrgConfigInfo = settings.OrgConfig;
            if (string.IsNullOrEmpty(serviceLoginResponse.OrgConfigInfo.SQLDBName))
                serviceLoginResponse.OrgConfigInfo.SQLDBName = "defaultDB";
            LoginEngine.CurrentOrganization = settings.Organization;
            this.organizationEncryptor = new PrivateOrganizationEncryptor(settings.Organization.OrganizationId.ToString());
            ServiceDirector.SetService<IOrganizationEncryptor>(this.organizationEncryptor);
            OnServiceLogInResponse(new OperationResponse { Response = serviceLoginResponse, Success = true });
        }

        protected override void FillOrganizationsMembers(OrganizationInfo org)
        {
            OperationResponse getConfigurationResponse = new OperationResponse();
            getConfigurationResponse.Response = new GetConfigurationResponse()
            {
                OrgUsers = new OrgUsersCollection(),
                JwtToken = "InvalidToken"
            };
            OnGetConfigurationResponse(getConfigurationResponse);
        }

        public override void StoreAccountPassword(Guid accountId, string password)
        {
            CurrentSession.AccountContext.SetPassword(password);
        }

        public override void Checkin(ZalriVioSession session, CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject licenseCache, LicenseRestrictionsManager restrictionsManager, bool resetUserGuid = false)
        {
            
        }

        public override void StoreOrganizationPassword(byte[] password)
        {
            
        }
        protected override IDataRenderProvider CreateDataRenderer(OrganizationContext organizationContext)
        {
            return new InstanceEncryptionDataRederer(organizationContext.Organization.OrganizationId.ToString());
        }

        public override IOrganizationEncryptor GetOrganizationEncryptor()
        {
            return this.organizationEncryptor;
        }
        public override void LogOff(ZalriVioSession session)
        {
            LogoffCompleted(new OperationResponse { Success = true });
        }

        protected override ZalriVioInstanceDescriptor GetPublicConfigurationDescriptor(ZalriVioSession zalriVioSession)
        {
            return base.GetPublicConfigurationDescriptor(zalriVioSession);
        }

#if TEST_RAM_GLOBAL_DATASERVICE
        
        protected override IReadOnlyCollection<ClusterSiteModel> GetSites()
        {
            if (settings.IsRamDataServices)
            {
                return base.GetSites();
            }

            return decorator.Configuration.Sites.Select(item => new ClusterSiteModel(item.Value, item.Key)).ToList();
        }
        
        protected override IReadOnlyCollection<MonitorClientModel> GetPotentialNodes()
        {
            if (settings.IsRamDataServices)
            {
                return base.GetPotentialNodes();
            }

            var nodes = new List<MonitorClientModel>();
            var totalNewCapacity = decorator.Configuration.TotalCapacity;
            var remainderCapacity = totalNewCapacity % decorator.Configuration.NumerOfNodes;
            var nodeCapacity = totalNewCapacity / decorator.Configuration.NumerOfNodes;
            nodes.Add(new MonitorClientModel(string.Empty, string.Empty, string.Empty, string.Empty,
                     0,
                     Guid.NewGuid().ToString(), string.Empty, string.Empty, string.Empty, nodeCapacity + remainderCapacity, @"datanode", false));
            for (var i = 1; i < decorator.Configuration.NumerOfNodes; i++)
            {
                nodes.Add(new MonitorClientModel(string.Empty, string.Empty, string.Empty, string.Empty,
                    0,
                    Guid.NewGuid().ToString(), string.Empty, string.Empty, string.Empty, nodeCapacity, @"datanode", false));
            }

            return nodes;
        }

        protected override async Task PerformSelfConfigurationIfRequired()
        {
            await Task.FromResult(0);
        }

        protected override void OnCancelLogin()
        {
            base.OnCancelLogin();

            FireForceLogoff(new SessionForceLogoffEventArgs(LogOffReason.GlobalConnectionFailed, false) { Tag = LoginArgs.LogonException });
        }
#endif

        public override void GetAuthJWTokenAsync(Login.MonitorMetadata metadata,
            OperationResponseCallBack OnGetJWTResponse)
        {
            Task.Run(() =>
            {
                OnGetJWTResponse(new OperationResponse { Response = new GetJWTTokenResponse() { JWTToken = "DEBUG_TOKEN" } });
            });
        }
    }
}
