/*
 * Describes a configuration instance, resolves its configuration services through Director for a
 * session, and fills upgrade requests with encrypted credentials. RefreshAvailableServices queries
 * the services and compares them with AvailableConfigurationServices by priority and server name.
 * Only when they differ does it rebuild that map and apply the descriptor stored under priority 1.
 */
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Security;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;
using CalnoRix.Security.Sessions;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Configuration.Client;

namespace CalnoRix.ZalriVio.Client
{
    public class ZalriVioInstanceDescriptor : ConfigurationInstanceDescriptor
    {
        public ZalriVioInstanceDescriptor(string name) : base(name)
        {}

        protected ZalriVioInstanceDescriptor(string name, IConfigurationService serviceProvider, IDataRenderProvider dataRenderer, IPublicConfigurationAudit auditingManager) : base(name, serviceProvider, dataRenderer, auditingManager)
        {}

        /// <summary>
        /// Prepare communication to the Cloud Services
        /// </summary>
        /// <param name="session">Shared session object between serviced and communication</param>
        /// <returns>List of connected services known for the confiugration instance</returns>
        protected virtual List<ServiceProviderDescriptor> QueryServiceAlternatives(ZalriVioSession session)
        {
            return Director.GetConfigurationServices(session);
        }

        protected virtual IServiceClientFactory<IConfigurationServiceClient> GetConfigurationAsyncServiceProviders(ZalriVioSession session)
        {
            return Director.GetConfigurationServiceClientFactory(session);
        }

        /// <summary>
        /// Rebuilds the map from scratch, keyed by Priority. A null list leaves the map empty, and
        /// when two descriptors share a priority the later one wins.
        /// </summary>
        protected void ApplyServiceAlternatives(List<ServiceProviderDescriptor> services)
        {
            AvailableConfigurationServices.Clear();

            if (services != null)
            {
                foreach (ServiceProviderDescriptor each in services)
                {
                    AvailableConfigurationServices[each.Priority] = each;
                }
            }
        }

        public string OrganizationName { get; set; }

        /// <summary>
        /// Returns OrganizationName when it is non-empty; otherwise returns the base display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(OrganizationName))
                {
                    return base.DisplayName;
                }
                else
                {
                    return OrganizationName;
                }
            }
        }

        public bool IsUserDismmisedCloudServices { get; set; } = false;

        /// <summary>
        /// Does nothing for the IO provider. Otherwise the password from the session token must be
        /// non-empty, or InvalidOperationException is thrown. The password is sent as Base64 of its
        /// UTF-16 bytes encrypted with the token.
        /// </summary>
        public override void FillUserCredentials(ConfigurationUpgradeRequest request)
        {
            if (AuthProvider == AuthenticationProvider.IO)
            {
                return;
            }

            ClientSecurityToken tokenManager = ClientSessionFactory.GetSecurityToken();

            string userPass = tokenManager.GetPassword();

            if (string.IsNullOrEmpty(userPass))
            {
                throw new System.InvalidOperationException("Could not upgrade configuration without user password.");
            }

            userPass = System.Convert.ToBase64String(tokenManager.Encrypt(System.Text.Encoding.Unicode.GetBytes(userPass)));

            request.Password = userPass;
            request.TokenString = tokenManager.TokenString;
            request.UserId = userId.ToString();

            // Compressed payload data is encrypted in place with the same token, but only when it
            // is present.
            if (request.CompressedData != null)
            {
                request.CompressedData.Data = tokenManager.Encrypt(request.CompressedData.Data);
            }
        }

        public void RefreshAvailableServices(ZalriVioSession session)
        {
            List<ServiceProviderDescriptor> availableServices = QueryServiceAlternatives(session);

            bool noChanges = IfAvailableServersAreNotChanged(availableServices);

            if (noChanges == false)
            {
                ApplyServiceAlternatives(availableServices);

                // If no service has priority 1, TryGetValue leaves descriptor null, and that null
                // is passed to ApplyServiceProvider.
                ServiceProviderDescriptor descriptor;
                AvailableConfigurationServices.TryGetValue(1, out descriptor);
                ApplyServiceProvider(descriptor);
            }
        }

        /// <summary>
        /// Returns true when the new list matches the current map. A null list matches only an
        /// empty map, the counts must be equal, and each service must sit at its priority with the
        /// same server name, ignoring case. Example: the map {1: Alpha} and the list [priority 1,
        /// alpha] match, but [priority 2, Alpha] does not.
        /// </summary>
        private bool IfAvailableServersAreNotChanged(List<ServiceProviderDescriptor> services)
        {
            ServiceProviderDescriptor descriptor;

            if (services == null)
            {
                return (AvailableConfigurationServices.Any()) ? false : true;
            }

            if (AvailableConfigurationServices.Count != services.Count)
            {
                return false;
            }

            foreach (var service in services)
            {
                // All the descriptors have to be contained in the internal list or else we have to say that they are not equal.
                if (!AvailableConfigurationServices.TryGetValue(service.Priority, out descriptor) || string.Compare(service.ConfigurationServerName, descriptor.ConfigurationServerName, true) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        #region Events

        public void UpdateAvailableServers(ZalriVioSession session)
        {
            RefreshAvailableServices(session);
        }

        public void OnSessionCreated(ZalriVioSession session)
        {

        }

        public void OnSessionEnded(ZalriVioSession session)
        {

        }

        #endregion Events
    }
}
