/*
 * Monitoring status outcomes, numbered by position from NoMonitors 0 to
 * SiteIsNotSelectedInIndependentSiteModel 5.
 */
namespace paConsole.UI.ElvaVelMonitor.MonitorStatusView
{
    public enum eMonitoringstatus
    {
        NoMonitors,
        AllInStoppedState,
        HasErrors,
        HasWarnings,
        Valid,
        SiteIsNotSelectedInIndependentSiteModel
    }    
}
