/*
 * When the debug option appears on the command line, this handler opens a MonitorDebuggerForm
 * through an AppRunner.
 */
using System.Windows.Forms;
using libAppExecute.Startup;
using CalnoRix.General;
using BelmeZo;

namespace StartupHandlers
{

    /// <summary>
    /// Handles ZalriVio appmon "debug" modes
    /// </summary>
    class DebugMonitorHandler : IStartupHandler
    {
        #region members

        public const string DebugOption = "debug";

        /// <summary>
        /// Filled by ShouldHandle, but HandleStartup reads neither this field nor its own args.
        /// </summary>
        private sxCommandLineArgs m_args;
        #endregion

        #region IStartupHandler Members

        public bool IsFinishStartup { get { return true; } }

        public void HandleStartup(string[] args)
        {
            AppRunner runner = new AppRunner();
            runner.Run(new MonitorDebuggerForm());
        }

        public bool ShouldHandle(string[] args)
        {
            m_args = new sxCommandLineArgs(args);
			// True whenever debug is present, whatever value follows it.
			return 	m_args[DebugOption] != null;
        }
        #endregion
    }
}
