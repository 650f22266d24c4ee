/*
 * Holds two enums: the reason proxy settings are asked for, and which settings area applies, with
 * None at 0 as its default.
 */
using System.Windows.Forms;

namespace paConsole.UI.Dialogs
{
    public enum ProxyReason
    {
        AuthenticationFailed,
        UpdateProxySettings
    }
    /// <summary>
    /// Values follow position from None 0 to ProcessReduction 27, so inserting a member renumbers
    /// every one after it.
    /// </summary>
    public enum SettingsType
    {
        None,
        DisplaySettings,
        AgentDeployment,
        ProxySettings,
        ADConnections,
        CredentialsStore,
        AlertsSettings,
        Events,
        SecurityPolicy,
        ControllersList,
        RemoteAssistance,
        ExportSchedule,
        StressSettings,
        ManageSchedule,
        ManageTriggers,
        ManageMonitors,
        Advance,
        DataUpload,
        BranchMapping,
        PresetSettings,
        AppLoadTimeSettings,
        ActiveWindowSettings,
        BrowserURLsSettings,
        DrilldownSettings,
        AuditLogSettings,
        ClusterSitesSettings,
        ServiceMonitoring,
        ProcessReduction
    }
}
