/*
 * Builds the descriptor for the shared common configuration instance from a user session. Offline
 * mode is on when the user dismissed cloud services or the organization must use local
 * configuration, and then an offline configuration service replaces the client. The account's
 * identity and user id are copied, and the database name is fixed. Available services are then
 * refreshed, and the common configuration client factory is resolved.
 */
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Security;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using ZalriVio.Configuration.Common.Client;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client
{
    public class CommonConfigurationInstanceDescriptor : ZalriVioInstanceDescriptor
    {
        public CommonConfigurationInstanceDescriptor(ZalriVioSession session) : 
            base(ConfigurationBaseObject.CommonConfigurationInstanceName, null,
                new InstanceEncryptionDataRederer(ConfigurationBaseObject.CommonConfigurationInstanceName), null)
        {
            OfflineMode = session.SessionContext.IsUserDismissedCloudServices ||
                          session.OrganizationContext.OrgInfo.MustUseLocalConfig;
            var account = session.AccountContext.Account;
            UserName = account.UserName;
            NtAccount = account.NtAccount;
            DBName = "cuconfig";
            if (OfflineMode)
            {
               // Only offline sessions get a client assigned here; online sessions leave this
               // property to the base class.
               ConfigurationServiceClient = new OfflineConfigurationService();
            }

            HasMetaData = true;
            this.userId = account.UserId;
            
            // Runs after the user id and offline mode are set, so the service refresh sees the
            // final account and mode.
            RefreshAvailableServices(session);

            CommonConfigurationServiceClientFactory = GetCommonConfigurationAsyncServiceProviders(session);
        }

        /// <summary>
        /// Overridable so that a derived descriptor can supply its own factory; by default it comes
        /// from the cloud director for this session.
        /// </summary>
        protected virtual IServiceClientFactory<ICommonConfigurationServiceClient> GetCommonConfigurationAsyncServiceProviders(
            ZalriVioSession session)
        {
            return CloudDirector.Director.GetCommonConfigurationServiceClientFactory(session);
        }
    }
}
