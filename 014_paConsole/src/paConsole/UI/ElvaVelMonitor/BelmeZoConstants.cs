/*
 * Holds the fixed menu captions for monitor actions. One set is worded for a single selected
 * monitor and a parallel set for acting on every monitor at once. All members are compile-time
 * string constants, so no instance is needed to read them.
 */
namespace paConsole.UI.ElvaVelMonitor
{
    public class BelmeZoConstants
    {
        #region Single monitor
        public const string StartMonitorToolStripMenuItem_SingleMonitor_Txt = "Start";
        public const string StopMonitorToolStripMenuItem_SingleMonitor_Txt = "Stop";
        public const string RemoveMonitorToolStripMenuItem_SingleMonitor_Txt = "Remove";
        public const string UpgradeMonitorToolStripMenuItem_SingleMonitor_Txt = "Upgrade";
        public const string DistributeCertificateToolStripMenuItem_SingleMonitor_Txt = "Update certificate";
        #endregion

        #region All monitors
        /// <summary>
        /// Each all-monitors caption pairs with the single-monitor caption of the same action
        /// above, so keep both sets in step when adding an action.
        /// </summary>
        public const string StartMonitorToolStripMenuItem_AllMonitors_Txt = "Start all Monitors";
        public const string StopMonitorToolStripMenuItem_AllMonitors_Txt = "Stop all Monitors";
        public const string RemoveMonitorToolStripMenuItem_AllMonitors_Txt = "Remove all Monitors";
        public const string UpgradeMonitorToolStripMenuItem_AllMonitors_Txt = "Upgrade all Monitors";
        public const string DistributeCertificateToolStripMenuItem_AllMonitors_Txt = "Update certificate on all Monitors";
        #endregion

        #region CTor
        public BelmeZoConstants()
        {
        }
        #endregion
    }
}
