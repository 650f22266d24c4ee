/*
 * String constants naming the tabs of a configuration wizard, covering login mode, AD connection,
 * proxy, login, service port, scheduled export, SMTP and advanced settings; each value is the tab
 * control's name.
 */
namespace paConsole.UI.ElvaVelMonitor.ConfigurationWizard
{
    public class BelmeZoConfigurationTabs
    {
        public const string LoginModeTab = "tabLoginMode";
        public const string ADConnectionTab= "tabADConnection";
        public const string ProxySettingsTab= "tabProxySettings";
        public const string LoginTab = "tabLogin";
        public const string ServicePortTab = "tabServicePort";
        public const string ScheduledExportTab = "tabScheduledExport";
        public const string SMTPSettings = "tabSMTPSettings";
        public const string AdvancedSettings = "tabAdvancedSettings";
    }
}
