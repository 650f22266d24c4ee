/*
 * Has no members. The prompt passes an instance to the settings dialog in place of null to ask for
 * the add-monitor path.
 */
namespace paConsole.UI.ElvaVelMonitor.MonitorStatusView
{
    public class OpenAddMonitor
    {
        public OpenAddMonitor()
        {
        }
    }
}
