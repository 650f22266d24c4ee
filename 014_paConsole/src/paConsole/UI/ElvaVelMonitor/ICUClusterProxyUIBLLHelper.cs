/*
 * Extends the base helper with the organization name and a map from each site manager to its list
 * of monitors.
 */
using paConsole.UI.ElvaVelMonitor.ManagementDilaog;
using System.Collections.Generic;

namespace paConsole.UI.ElvaVelMonitor
{
    public interface ICUClusterProxyUIBLLHelper : ICUClusterBaseUIBLLHelper
    {
        string GetOrganizationName();
        Dictionary<ClusterSiteManager, List<MonitorBindedObject>> GetMonitorsOfSites();
    }
}
