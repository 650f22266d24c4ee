/*
 * Extends the independent-sites contract with the console's site name, id and membership flag,
 * change events for these, and a setter for the site id.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites
{
    public interface IConsoleIndependentSitesHelper : IIndependentSitesHelper
    {
        event EventHandler<bool> IsConsoleBelongsToSiteChanged;

        event EventHandler<string> ConsoleSiteChanged;

        string ConsoleSiteName { get; }

        string ConsoleSiteId { get; }

        bool IsConsoleBelongsToSite { get; }

        void UpdateConsoleSiteId(string siteId);
    }
}
