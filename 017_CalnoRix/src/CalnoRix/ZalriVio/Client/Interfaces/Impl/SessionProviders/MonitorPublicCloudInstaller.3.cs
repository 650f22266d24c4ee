/*
 * Adds a monitor for a public cloud organization to the public configuration and saves proxy
 * settings to a site. AddMonitorToConfiguration first loads the service monitor info and returns
 * null if installation should not go ahead. It then finds or creates the site, builds and adds the
 * customer, and on success fills in the site name, domain and default scripts. The monitor info it
 * changes is always written back through the provider in the finally block, so a success, a
 * skipped add or a caught error all persist their changes. Errors are logged and reported through
 * logFunc, not rethrown.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading.Tasks;
using ZalriVio.Auditing;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.Configuration.Contracts;
using ZalriVio.Configuration.Contracts.Interfaces;
using ZalriVio.Configuration.Contracts.Models.Configuration;
using ZalriVio.Configuration.Contracts.Models.Constants;
using ZalriVio.Core.Abstractions.ConfigurationModels;
using ZalriVio.Core.Abstractions.ConfigurationModels.Models;
using ZalriVio.Core.Abstractions.ConfigurationModels.Models.Events;
using ZalriVio.Core.Abstractions.ConfigurationModels.Models.Folders;
using ZalriVio.Core.Abstractions.ConfigurationModels.Models.TemplateComponents;
using ZalriVio.Legacy.Base.Contracts.Model;
using paConfiguration;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Lib;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces.Config;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.UI;
using CalnoRix.ZalriVio.Utils;
using CalnoRix.Core.Services;
using Guid = System.Guid;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders
{
    /// <summary>
    /// The class uses to install monitor on public cloud organization (PaaS)
    /// </summary>
    public partial class MonitorPublicCloudInstaller
    {
        #region Public Methods

        /// <summary>
        /// Add monitor to configuration
        /// </summary>
        /// <param name="organization">The organization.</param>
        /// <param name="logFunc">The log function.</param>
        public async Task<dorveTiaClientConfig> AddMonitorToConfiguration(OrganizationInfo organization, Action<string> logFunc)
        {
            _serviceMonitorInfo = _serviceMonitorInfoProvider.GetMetadata();
            if (!ShouldBeInstalled())
            {
                log.Debug("AddMonitorToConfiguration : Add monitor skipped. Installation meta data null or in process");
                return null;
            }

            try
            {
                log.Debug("AddMonitorToConfiguration Monitor add to configuration started");
                EnableController();

                // An empty Guid means no creating user was recorded, so no user is added to the
                // organization.
                if (_serviceMonitorInfo.CreatingMonitorUserId != Guid.Empty)
                {
                    AddCreatingUserToOrganizations(organization.OrganizationId, _serviceMonitorInfo.CreatingMonitorUserId);
                }

                // This resolves to an existing or new site id, to the fixed default site id, or to
                // an empty string when the configuration is not loaded.
                var siteId = await AddSiteToConfiguration(_serviceMonitorInfo.InstallationMetadata?.SiteName, logFunc);
                
                var customer = generateNewCustomerData(organization, siteId, _serviceMonitorInfo);
                
                var added = await AddCustomerToPublicConfiguration(customer, logFunc);
                // The FQDN is stored before the success check, so it is saved even when the
                // customer was not added.
                _serviceMonitorInfo.ServerFQDN = customer.ServrFQDN;

                if (!added)
                {
                    // When the add fails, InstallationMetadata.Enabled is set to true and the
                    // method returns null, the same outcome as the catch block.
                    _serviceMonitorInfo.InstallationMetadata.Enabled = true;
                    return null;
                }

                logFunc("AddMonitorToConfiguration Monitor added to configuration");
                // The site id is taken from the customer as it was built, not from the siteId
                // variable above.
                _serviceMonitorInfo.SiteId = customer.ClusterSite;

                await FillMissingSiteNameByType(_serviceMonitorInfo.SiteId, logFunc);
                AddDomainToSite(_serviceMonitorInfo, customer.DomainFQDN, logFunc);
                await TryAddDefaultScriptsToCustomer(customer.ClusterSite, logFunc);

                return customer;
            }
            catch (Exception ex)
            {
                log.Error("AddMonitorToConfiguration Error occurs", ex);
                logFunc($"AddMonitorToConfiguration Error occurs{ex.Message}");
                // Any exception in the steps above ends here with Enabled set to true and a null
                // result, and the finally block still saves the info.
                _serviceMonitorInfo.InstallationMetadata.Enabled = true;
                return null;
            }
            finally
            {
                _serviceMonitorInfoProvider.SetServiceMonitorInfo(_serviceMonitorInfo);
            }
        }

        private async Task<string> AddSiteToConfiguration(string siteName, Action<string> logFunc)
        {
            // When no site name is given, the fixed default site id is returned without reading
            // the configuration.
            if (string.IsNullOrEmpty(siteName))
                return "1827B8ED-1333-4798-AEC2-054F05EB1A98";

            if (!_publicConfiguration.IsPublicConfigurationLoaded)
            {
                logFunc("AddMonitorToConfiguration Configuration not loaded");
                log.Error("AddMonitorToConfiguration Add Site To Configuration Failed.Configuration not loaded");
                // An empty id is returned here, which is different from the default id used for
                // the other fallbacks.
                return string.Empty;
            }

            // Names are compared without regard to case, so "east" finds an existing site named
            // "East" and no new site is created.
            var foundSite = _publicConfiguration.PublicConfig.ClusterSites.ClusterSites.Values.FirstOrDefault(s =>
                s.SiteName.Equals(siteName, StringComparison.OrdinalIgnoreCase));

            if (foundSite != null)
            {
                return foundSite.SiteId;
            }

            try
            {
                var newSite = new ClusterSiteModel(siteName);
                
                // The new site's id is read from the model after AddSite completes and is then
                // returned to the caller.
                await _clusterSitesComponent.AddSite(newSite, false, true);
                logFunc($"AddMonitorToConfiguration New Site Has Been Created. Site ID - '{newSite.SiteId}', Site Name - '{newSite.SiteName}'");

                return newSite.SiteId;
            }
            catch (Exception ex)
            {
                logFunc($"AddMonitorToConfiguration Add Site To Configuration Failed. Monitor will be added to default site. {ex.Message}");
                log.Error("AddMonitorToConfiguration Add Site To Configuration Failed. Monitor will be added to default site", ex);
                // When creating the site fails, the monitor goes to the default site instead of
                // the whole add failing.
                return "1827B8ED-1333-4798-AEC2-054F05EB1A98";
            }
        }

        /// <summary>
        /// Save proxy settings to configuration if exists.
        /// </summary>
        /// <param name="siteId">Site id.</param>
        /// <param name="logFunc">The log function.</param>
        public async Task SaveProxySettings(string siteId, Action<string> logFunc)
        {
            try
            {
                // With no site id nothing is saved; the method returns without an error or a log
                // message.
                if (string.IsNullOrEmpty(siteId)) return;
                // Settings that already exist on the site are left as they are; this is logged as
                // a warning and then the method returns.
                if (ProxySettingsExistsOnSite(siteId))
                {
                    logFunc("AddMonitorToConfiguration Proxy settings already exists on site.");
                    log.Warn("AddMonitorToConfiguration Proxy settings already exists on site.");
                    return;
                }

                var currentProxySettings = ((IWebServicesController)WebServicesController.Controller).ProxySettings;
                // The credentials key is handled before the settings are added, and only where
                // that step finds it needed.
                await fillProxyCredentialsKeyIfNecessary(currentProxySettings.CredentialsKey, siteId, logFunc);
                // Each save creates a new proxy settings entry with a fresh GUID id, tied to the
                // given site.
                await _proxySettingsComponent.Add(currentProxySettings.ToProxySettingsModel(Guid.NewGuid().ToString(), siteId), false, null, OperationType.ForegroundOperation);
                logFunc("AddMonitorToConfiguration Proxy settings added to site.");
            }
            catch (Exception ex)
            {
                // Errors are logged and reported through logFunc but not rethrown, so a failed
                // proxy save does not reach the caller.
                log.Error("AddMonitorToConfiguration error during SaveProxySettings", ex);
                logFunc($"AddMonitorToConfiguration error during SaveProxySettings{ex.Message}");
            }
        }
        #endregion
    }
}
