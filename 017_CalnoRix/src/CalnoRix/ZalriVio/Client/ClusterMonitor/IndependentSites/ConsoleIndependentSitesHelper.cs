/*
 * Tracks which cluster site the console belongs to in independent-site mode, on top of the base
 * site helper. The site id is first read from the LastLogin.xml cache in the persistent folder
 * during construction. It is read again when independent-site mode changes while no id is set.
 * Every assignment goes through UpdateConsoleSiteId, which raises ConsoleSiteChanged. The site
 * name is not stored: each read looks it up in the site map service, so it follows whatever the
 * map holds at that moment.
 */
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.ViewModels;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Interfaces;
using CalnoRix.ZalriVio.Logs.Extensions.UserConsole;
using CalnoRix.ZalriVio.Tasks;
using CalnoRix.ZalriVio.Window;
using CalnoRix.ZalriVio.Window.Dialogs;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites
{
    /// <summary>
    /// Console-side view of the site helper, adding the console's own site id and name and
    /// notifications when they change.
    /// </summary>
    public interface IConsoleIndependentSitesHelper : IIndependentSitesHelper
    {
        event EventHandler<string> ConsoleSiteChanged;
        event EventHandler<bool> IsConsoleBelongsToSiteChanged;
        string ConsoleSiteId { get; }
        string ConsoleSiteName { get; }
        bool IsConsoleBelongsToSite { get; }
    }

    public class ConsoleIndependentSitesHelper : IndependentSitesHelper, IConsoleIndependentSitesHelper
    {
        public ConsoleIndependentSitesHelper(
            IAdvancedSettingsComponent advancedSettingsComponent,
            IClusterSitesComponent clusterSitesComponent,
            CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController clusterController,
            IComputersComponent computersComponent,
            IMonitorClientsComponent monitorClientsComponent,
            CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration publicConfiguration)
            : base(advancedSettingsComponent, clusterSitesComponent, clusterController, computersComponent, monitorClientsComponent, publicConfiguration)
        {
            // Runs after the base constructor. UpdateConsoleSiteId raises ConsoleSiteChanged here
            // as well, but outside code cannot have subscribed yet.
            string lastConsoleSiteId = GetLastConsoleSiteId();
            UpdateConsoleSiteId(lastConsoleSiteId);
        }

        public event EventHandler<string> ConsoleSiteChanged;
        public event EventHandler<bool> IsConsoleBelongsToSiteChanged;

        public string ConsoleSiteId { get; private set; }

        /// <summary>
        /// True only for a non-empty id. A failed LastLogin.xml read stores string.Empty and
        /// missing cached data stores null, and both count as not belonging to a site.
        /// </summary>
        public bool IsConsoleBelongsToSite => !string.IsNullOrEmpty(ConsoleSiteId);

        protected override void AdvancedSettingsComponent_IsIndependentSiteModeChanged(object sender, IsIndependentSiteModeChangedEventArgs e)
        {
            // We should update console site id by LastLogin.xml file in case there are problems with default MonitorClient.
            if (ConsoleSiteId == null)
            {
                // Only null leads to a reload. If an earlier read threw and stored string.Empty,
                // the check is false and the id stays empty.
                string lastConsoleSiteId = GetLastConsoleSiteId();
                UpdateConsoleSiteId(lastConsoleSiteId);
            }

            // Handing on to the base class keeps its own reaction to the mode change.
            base.AdvancedSettingsComponent_IsIndependentSiteModeChanged(sender, e);
        }

        public string ConsoleSiteName
        {
            get
            {
                try
                {
                    // Resolved on every read through the service directory. A null result, or any
                    // exception (which is logged), falls through to string.Empty, so the getter
                    // never throws.
                    ClusterSiteModel clusterSite = CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Client.Interfaces.ISiteMap>().GetSiteBySiteId(this.ConsoleSiteId);
                    if (clusterSite != null)
                    {
                        return clusterSite.SiteName;
                    }
                }
                catch (Exception exc)
                {
                    log.Error("ConsoleIndependentSitesHelper failed to get SiteName", exc);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// There is no comparison with the old value, so ConsoleSiteChanged fires on every call,
        /// even when the id is unchanged or null.
        /// </summary>
        public void UpdateConsoleSiteId(string siteId)
        {
            this.ConsoleSiteId = siteId;

            ConsoleSiteChanged?.Invoke(this, ConsoleSiteId);
        }

        private string GetLastConsoleSiteId()
        {
            try
            {
                // The Boolean result of TryLoadData is ignored. If loginData comes back null, the
                // null-conditional below gives a null id instead of throwing.
                global::ZalriVio.WCFConnector.Engines.CachedLoginData.TryLoadData(CalnoRix.ZalriVio.Utils.PersistentFolder + @"\LastLogin.xml", out CachedLoginData loginData);
                return loginData?.LastConsoleSiteId;
            }
            catch (Exception exc)
            {
                log.Error("Failed to get console site id from LastLogin.xml", exc);
            }

            // Reached only after an exception. A failed read therefore returns string.Empty while
            // missing data returns null, and the mode-change handler treats the two differently.
            return string.Empty;
        }
    }
}
