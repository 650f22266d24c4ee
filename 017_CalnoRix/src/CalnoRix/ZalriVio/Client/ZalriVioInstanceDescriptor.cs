/*
 * Describes one configuration instance and shows the organization name as its display name when
 * one is set. RefreshAvailableServices asks the cloud director for the services available to a
 * session and compares them with the base class's AvailableConfigurationServices map, which is
 * keyed by priority. Only when they differ does it rebuild the map and apply the priority-1
 * service as the active provider. FillUserCredentials stamps an upgrade request with the session
 * token's encrypted password, the token string and the user id.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Security;
using CalnoRix.Configuration.Services;
using CalnoRix.Security.Sessions;
using CalnoRix.ZalriVio.Client.Auditing;
using global::ZalriVio.Configuration.Client;

namespace CalnoRix.ZalriVio.Client
{
    public class ZalriVioInstanceDescriptor : ConfigurationInstanceDescriptor
    {
        private string _organizationName;
        /// <summary>
        /// Public field that FillUserCredentials writes into each upgrade request's UserId.
        /// </summary>
        public Guid userId;
        /// <summary>
        /// While this is true, FillUserCredentials returns without touching the request.
        /// </summary>
        private bool _isRefreshInProgress;
        private bool _isUserDismmisedCloudServices;

        public ZalriVioInstanceDescriptor(string name)
            : base(name)
        {
        }

        protected ZalriVioInstanceDescriptor(string name,
                                              IConfigurationService serviceProvider,
                                              IDataRenderProvider dataRenderer,
                                              IPublicConfigurationAudit auditingManager)
            : base(name, serviceProvider, dataRenderer, auditingManager)
        {
        }

        /// <summary>
        /// Virtual, so a subclass can supply service alternatives without going through the cloud
        /// director.
        /// </summary>
        protected virtual List<ServiceProviderDescriptor> QueryServiceAlternatives(ZalriVioSession session)
        {
            return Interfaces.Impl.Director.CloudDirector.Director.GetConfigurationServices(session);
        }

        protected virtual IServiceClientFactory<IConfigurationServiceClient> GetConfigurationAsyncServiceProviders(ZalriVioSession session)
        {
            return Interfaces.Impl.Director.CloudDirector.Director.GetConfigurationServiceClientFactory(session);
        }

        protected void ApplyServiceAlternatives(List<ServiceProviderDescriptor> services)
        {
            // The map is cleared first, so a null list leaves it empty. Services that share a
            // priority overwrite each other, and the last one in the list wins.
            AvailableConfigurationServices.Clear();
            if (services != null)
            {
                foreach (var service in services)
                {
                    AvailableConfigurationServices[service.Priority] = service;
                }
            }
        }

        public string OrganizationName
        {
            get
            {
                return _organizationName;
            }
            set
            {
                _organizationName = value;
            }
        }

        public override string DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(OrganizationName))
                {
                    return base.DisplayName;
                }
                return OrganizationName;
            }
        }

        public bool IsUserDismmisedCloudServices
        {
            get
            {
                return _isUserDismmisedCloudServices;
            }
            set
            {
                _isUserDismmisedCloudServices = value;
            }
        }

        public override void FillUserCredentials(ConfigurationUpgradeRequest request)
        {
            // Returns early while a refresh is flagged, which leaves the request's credentials as
            // they were.
            if (_isRefreshInProgress)
            {
                return;
            }

            ClientSecurityToken token = ClientSessionFactory.GetSecurityToken();
            string encodedPass = token.GetPassword();
            // An upgrade can't go ahead without the token's password, so a null or empty password
            // throws here before the request is changed.
            if (string.IsNullOrEmpty(encodedPass))
            {
                throw new InvalidOperationException("Could not upgrade configuration without user password.");
            }

            // The password is turned into UTF-16 bytes, encrypted by the token and Base64-encoded
            // so that it travels as text.
            encodedPass = Convert.ToBase64String(token.Encrypt(System.Text.Encoding.Unicode.GetBytes(encodedPass)));

            request.Password = encodedPass;
            request.TokenString = token.TokenString;
            request.UserId = userId.ToString();
            // When compressed payload data is present, it is encrypted in place on the request
            // with the same token.
            if (request.CompressedData != null)
            {
                request.CompressedData.Data = token.Encrypt(request.CompressedData.Data);
            }
        }

        public void RefreshAvailableServices(ZalriVioSession session)
        {
            List<ServiceProviderDescriptor> freshServices = QueryServiceAlternatives(session);
            // An unchanged list leaves both the map and the current provider as they are.
            if (!AreServicesEquals(freshServices))
            {
                ApplyServiceAlternatives(freshServices);
                ServiceProviderDescriptor clusterService = null;
                // The priority-1 entry becomes the active provider, and when there is none, null
                // is passed to ApplyServiceProvider.
                AvailableConfigurationServices.TryGetValue(1, out clusterService);
                ApplyServiceProvider(clusterService);
            }
        }

        /// <summary>
        /// The sets count as equal when the counts match and each fresh entry has a stored entry at
        /// the same priority whose server name is equal, ignoring case. A null list equals only an
        /// empty map. For example, stored {1:"SrvA"} and fresh [{1,"srva"}] compare equal.
        /// </summary>
        private bool AreServicesEquals(List<ServiceProviderDescriptor> freshData)
        {
            if (freshData != null)
            {
                if (AvailableConfigurationServices.Count == freshData.Count)
                {
                    foreach (var freshService in freshData)
                    {
                        ServiceProviderDescriptor existingService;
                        if (!AvailableConfigurationServices.TryGetValue(freshService.Priority,
                                                                        out existingService) ||
                            String.Compare(freshService.ConfigurationServerName,
                                           existingService.ConfigurationServerName,
                                           true) != 0)
                        {
                            return false;
                        }
                    }

                    return true;
                }

                return false;

            }

            return AvailableConfigurationServices.Count == 0;

        }

        /// <summary>
        /// Delegates straight to RefreshAvailableServices.
        /// </summary>
        public void UpdateAvailableServers(ZalriVioSession session)
        {
            RefreshAvailableServices(session);
        }

        /// <summary>
        /// The session start and end hooks do nothing here.
        /// </summary>
        public void OnSessionCreated(ZalriVioSession session)
        {
        }

        public void OnSessionEnded(ZalriVioSession session)
        {
        }
        
    }
}
