/*
 * Adds a monitor to the client configuration using metadata from _dataProvider, then ties it to a
 * cluster site. AddMonitorToConfigurationAsync returns null at once when ShouldBeInstalled is
 * false. Otherwise it marks the installation as started, gets a site id through
 * GetClusterSiteAsync, and builds and tries to add the monitor config. On success it stores the
 * site, sets the director FQDN, removes the monitor from configs and data sources, and binds it to
 * the site. A failed add or an exception sets InstallationMetadata.Enabled to true and returns
 * null, and on every path past the first check the changed metadata is written back to
 * _dataProvider.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using log4net;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.GreenIT;
using CalnoRixConfigurationLIB;
using ZalriVio.Common.DataContracts.Service;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders
{
    public partial class MonitorPublicCloudInstaller
    {
        public async Task<dorveTiaClientConfig> AddMonitorToConfigurationAsync(Action<string> logger)
        {
            // The metadata is read again on each call and kept in _monitorMetadata, which the
            // finally block writes back.
            this._monitorMetadata = this._dataProvider.GetMetadata();
            if (!this.ShouldBeInstalled())
            {
                MonitorPublicCloudInstaller.log.Debug((object)"AddMonitorToConfiguration : Add monitor skipped. Installation meta data null or in process");
                // This return happens before the try, so SetServiceMonitorInfo is not called when
                // installation is skipped.
                return (dorveTiaClientConfig)null;
            }
            try
            {
                MonitorPublicCloudInstaller.log.Debug((object)"AddMonitorToConfiguration Monitor add to configuration started");
                this._dataProvider.StartInstallation();
                // The creating user is added only when its id is not Guid.Empty.
                if (this._monitorMetadata.CreatingMonitorUserId != Guid.Empty)
                    this.AddCreatingUser(this._ClientConfigurationDataInstructions.OrganizationId, this._monitorMetadata.CreatingMonitorUserId);
                // Because of ?., missing InstallationMetadata passes a null name, and
                // GetClusterSiteAsync turns that into its fixed site id.
                string clusterSite = await this.GetClusterSiteAsync(this._monitorMetadata.InstallationMetadata?.SiteName, logger);
                dorveTiaClientConfig monitorClientConfig = this.GenerateMonitorClientConfig(this._ClientConfigurationDataInstructions.OrganizationId, clusterSite, this._monitorMetadata);
                bool isAdded = await this.TryToAddMonitorToConfigurationAsync(monitorClientConfig, logger);
                // ServerFQDN is set before the result check, so the finally block saves it even
                // when the add failed.
                this._monitorMetadata.ServerFQDN = monitorClientConfig.ServrFQDN;
                if (!isAdded)
                {
                    this._monitorMetadata.InstallationMetadata.Enabled = true;
                    return (dorveTiaClientConfig)null;
                }
                logger("AddMonitorToConfiguration Monitor added to configuration");
                // The site id is stored here first, because the finally block persists it with the
                // rest of the metadata.
                this._monitorMetadata.SiteId = monitorClientConfig.ClusterSite;
                await this.SetDirectorFQDN(this._monitorMetadata.SiteId, logger);
                this.RemoveMonitorFromConfigsAndDataSources(this._monitorMetadata, monitorClientConfig.DomainFQDN, logger);
                await this.BindMonitorToSiteAsync(monitorClientConfig.ClusterSite, logger);
                return monitorClientConfig;
            }
            catch (Exception ex)
            {
                MonitorPublicCloudInstaller.log.Error((object)"AddMonitorToConfiguration Error occurs", ex);
                logger("AddMonitorToConfiguration Error occurs" + ex.Message);
                this._monitorMetadata.InstallationMetadata.Enabled = true;
                return (dorveTiaClientConfig)null;
            }
            finally
            {
                // Runs after the success return, the failed-add return and the catch alike.
                this._dataProvider.SetServiceMonitorInfo(this._monitorMetadata);
            }
        }

        /// <summary>
        /// Example: for siteName "North", with the configuration loaded and no site named "North",
        /// a new ClusterSiteModel("North") is added and its id is returned. An empty name returns
        /// the fixed id, and an unloaded configuration returns an empty string.
        /// </summary>
        private async Task<string> GetClusterSiteAsync(string siteName , Action<string> logger)
        {
            if (string.IsNullOrEmpty(siteName))
                return "1827B8ED-1333-4798-AEC2-054F05EB1A98";
            if (!this._ClientConfigurationDataInstructions.IsPublicConfigurationLoaded)
            {
                logger("AddMonitorToConfiguration Configuration not loaded");
                MonitorPublicCloudInstaller.log.Error((object)"AddMonitorToConfiguration Add Site To Configuration Failed.Configuration not loaded");
                return string.Empty;
            }
            // Uses string ==, so the match is ordinal and case-sensitive, and if names repeat the
            // first match wins.
            ClusterSiteModel clusterSite = this._clientConfiguration.ClusterSites.FirstOrDefault<ClusterSiteModel>((Func<ClusterSiteModel, bool>)(item => item.SiteName == siteName));
            if (clusterSite != null)
                return clusterSite.SiteId;
            try
            {
                ClusterSiteModel site = new ClusterSiteModel(siteName);
                await this._clientConfiguration.AddSite(site, false, true);
                logger("AddMonitorToConfiguration New Site Has Been Created. Site ID - '" + site.SiteId + "', Site Name - '" + site.SiteName + "'");
                return site.SiteId.ToString();
            }
            catch (Exception ex)
            {
                // If adding the site fails, the code falls back to the same fixed id used for an
                // empty name.
                logger("AddMonitorToConfiguration Add Site To Configuration Failed. Monitor will be added to default site. " + ex.Message);
                MonitorPublicCloudInstaller.log.Error((object)"AddMonitorToConfiguration Add Site To Configuration Failed. Monitor will be added to default site", ex);

                return "1827B8ED-1333-4798-AEC2-054F05EB1A98";
            }
        }
    }
}
