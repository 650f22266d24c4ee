using System;
using System.Diagnostics;
using System.Management;
using System.Threading;
using log4net;
using CalnoRix.WMI;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Controls a component's Windows service and process on a remote (or the local) machine,
    /// under the user context it was created with.
    /// </summary>
    public class paProcessControl
    {
        /// <summary>
        /// How often WaitForProcessToEnd asks the machine whether the process is still there.
        /// </summary>
        private const int PROCESS_END_POLL_MILLISECONDS = 500;

        protected static readonly ILog log_CAM = LogManager.GetLogger("AgentManagerDeployment");

        /// <summary>
        /// The machine the component is controlled on.
        /// </summary>
        public string sRemoteMachine;

        protected paUserContext _oContext;

        protected RemoteComponentInfo _remoteComponentSettings;

        /// <summary>
        /// The component this control installs and controls.
        /// </summary>
        public RemoteComponentInfo RemoteComponentSettings
        {
            get { return _remoteComponentSettings; }
        }

        /// <summary>
        /// The user context the machine is reached under.
        /// </summary>
        public paUserContext oUserContext
        {
            get { return _oContext; }
        }

        /// <summary>
        /// Returns the executable path of a service command line, without its arguments and
        /// without the quotes around it: "C:\a b\x.exe" /service gives C:\a b\x.exe. An empty
        /// command line gives an empty path.
        /// </summary>
        protected string GetCommandLineWithoutArgs(string commandLine)
        {
            if (string.IsNullOrEmpty(commandLine))
                return string.Empty;

            string sCommandLine = commandLine.Trim();
            if (sCommandLine.StartsWith("\""))
            {
                int iEndQuote = sCommandLine.IndexOf('"', 1);
                return iEndQuote < 0 ? sCommandLine.Substring(1) : sCommandLine.Substring(1, iEndQuote - 1);
            }

            int iSpace = sCommandLine.IndexOf(' ');
            return iSpace < 0 ? sCommandLine : sCommandLine.Substring(0, iSpace);
        }

        /// <summary>
        /// The operating system version of the machine (Win32_OperatingSystem); sOperatingSystem
        /// gets its localized name.
        /// </summary>
        public Version GetOSVersionUsingWMI(out string sOperatingSystem)
        {
            using (ManagementObjectCollection systems = wmiHelperFunctions.GetManagementObjectCollection(sRemoteMachine, "Win32_OperatingSystem"))
            {
                foreach (ManagementObject oSystem in systems)
                {
                    sOperatingSystem = Convert.ToString(oSystem["Caption"]);
                    return new Version(Convert.ToString(oSystem["Version"]));
                }
            }
            throw new InvalidOperationException("WMI returned no operating system for machine " + sRemoteMachine);
        }

        /// <summary>
        /// The process with this id on the machine (Win32_Process), or null when it does not run.
        /// </summary>
        public ManagementBaseObject GetProcess(int processId)
        {
            using (ManagementObjectCollection processes = wmiHelperFunctions.GetManagementObjectCollection(sRemoteMachine, "Win32_Process", "ProcessId = " + processId))
            {
                foreach (ManagementBaseObject oProcess in processes)
                    return oProcess;
            }
            return null;
        }

        /// <summary>
        /// Waits, at most for the given time, until the process with this id no longer runs on
        /// the machine. Returns true when it ended within the time.
        /// </summary>
        protected bool WaitForProcessToEnd(int processId, TimeSpan timeout)
        {
            Stopwatch oWatcher = Stopwatch.StartNew();
            while (GetProcess(processId) != null)
            {
                if (oWatcher.Elapsed >= timeout)
                    return false;

                TimeSpan remain = timeout.Subtract(oWatcher.Elapsed);
                Thread.Sleep(remain.TotalMilliseconds < PROCESS_END_POLL_MILLISECONDS ? (int)remain.TotalMilliseconds : PROCESS_END_POLL_MILLISECONDS);
            }
            return true;
        }
    }
}
