/*
 * Tracks which cluster site the console belongs to, extending the shared independent-sites helper.
 * The site ID is read from the persisted LastLogin.xml at construction, and read again when
 * independent-site mode changes while no ID is set. UpdateConsoleSiteId stores the ID and raises
 * ConsoleSiteChanged. ConsoleSiteName resolves the ID to a name through the ISiteMap service on
 * each read.
 */
using System;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.Services;
using IPublicConfiguration = CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;

public class ConsoleIndependentSitesHelper : IndependentSitesHelper, IConsoleIndependentSitesHelper
{
    public ConsoleIndependentSitesHelper(IAdvancedSettingsComponent advancedSettingsComponent,
        IClusterSitesComponent clusterSitesComponent,
        IClusterController clusterController,
        IComputersComponent computersComponent,
        IMonitorClientsComponent monitorClientsComponent,
        IPublicConfiguration publicConfiguration)
        : base(advancedSettingsComponent, clusterSitesComponent, clusterController, computersComponent, monitorClientsComponent,
            publicConfiguration)
    {
        var consoleSiteId = GetConsoleSiteIdFromLastLogin();
        UpdateConsoleSiteId(consoleSiteId);
    }

    protected override void AdvancedSettingsComponent_IsIndependentSiteModeChanged(object sender, IsIndependentSiteModeChangedEventArgs e)
    {
        // Only a null ID triggers a reload; an empty string, which the loader returns after a
        // failure, is kept. The ID is refreshed before the base handler runs.
        if (ConsoleSiteId == null)
        {
            string consoleSiteId = GetConsoleSiteIdFromLastLogin();
            UpdateConsoleSiteId(consoleSiteId);
        }

        base.AdvancedSettingsComponent_IsIndependentSiteModeChanged(sender, e);
    }
    
    public event EventHandler<string> ConsoleSiteChanged;
    public event EventHandler<bool> IsConsoleBelongsToSiteChanged;
    public string ConsoleSiteId { get; private set; }
    /// <summary>
    /// Null and empty IDs both count as not belonging to a site.
    /// </summary>
    public bool IsConsoleBelongsToSite => !string.IsNullOrEmpty(ConsoleSiteId);
    public string ConsoleSiteName
    {
        get
        {
            try
            {
                // The name is looked up on every get rather than cached; an unknown ID or any
                // exception yields an empty string.
                var siteMap = ServiceDirector.GetService<ISiteMap>();
                var siteId = siteMap.GetSiteBySiteId(ConsoleSiteId);
                if (siteId != null)
                {
                    return siteId.SiteName;
                }

            }
            catch (Exception e)
            {
                log.ErrorFormat("ConsoleIndependentSitesHelper failed to get SiteName", e);
            }
            return string.Empty;
        }

    }
    
    public void UpdateConsoleSiteId(string siteId)
    {
        ConsoleSiteId = siteId;
        // Raised on every call, even when the ID is unchanged or null.
        ConsoleSiteChanged?.Invoke(this, ConsoleSiteId);
    }

    private string GetConsoleSiteIdFromLastLogin()
    {
        try
        {
            var filePath = CalnoRix.ZalriVio.Utils.PersistentFolder + @"\LastLogin.xml";
            CachedLoginData.TryLoadData(filePath, out var loginData);
            // Returns null when TryLoadData yields no data, while an exception gives the empty
            // string below. The null check in the mode-change handler therefore treats these two
            // cases differently.
            return loginData?.LastConsoleSiteId;
        }
        catch (Exception e)
        {
            log.Error("Failed to get console site id from LastLogin.xml", e);
        }

        return string.Empty;
    }
}
