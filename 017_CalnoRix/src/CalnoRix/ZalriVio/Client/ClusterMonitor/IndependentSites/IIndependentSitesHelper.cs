/*
 * Exposes independent-site state for querying: whether the mode is on and its sequence number, the
 * current and local site ids, the local FQDN, whether a site is global, and the local aggregator
 * flags. Consumers subscribe to mode-changing, mode-changed and global-site-changed events, and
 * can fetch the current site's global aggregator node and the role sets tied to independent sites
 * or the global site.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites
{
    public interface IIndependentSitesHelper
    {
        event EventHandler<IsIndependentSiteModeChangedEventArgs> IsIndependentSiteModeChanged;

        event EventHandler<IsIndependentSiteModeChangedEventArgs> IsIndependentSiteModeChanging;

        event EventHandler<GlobalSiteChangedEventArgs> GlobalSiteChanged;

        bool IsIndependentSiteMode { get; }

        long? IsIndependentSiteModeSqn { get; }

        bool CurrentSiteIsGlobal { get; }

        string CurrentSiteId { get; }

        string LocalMachineSiteId { get; }

        string LocalFQDN { get; }

        bool IsGlobalAggregator { get; }

        bool IsFolderAggregator { get; }

        bool SiteIsGlobal(string siteId);

        ClusterNode GetCurrentSiteGlobalAggregatorNode();

        IReadOnlyCollection<eRole> IndependentSitesModelSpecificRoles { get; }

        IReadOnlyCollection<eRole> GlobalSiteSpecificRoles { get; }

    }
}
