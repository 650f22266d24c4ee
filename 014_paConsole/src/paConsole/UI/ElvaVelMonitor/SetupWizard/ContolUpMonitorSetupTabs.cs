/*
 * Defines four compile-time string constants holding tab identifiers, so each identifier's text is
 * written in one place.
 */
namespace paConsole.UI.ElvaVelMonitor.SetupWizard
{
    public class ContolUpMonitorSetupTabs
    {
        public const string WelcomeTab = "tabWelcome";
        public const string ChooseServerTab = "tabChooseServer";
        public const string PrerequsitesTab = "tabPrerequsites";
        public const string InstallationTab = "tabInstallation";
    }
}
