using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.General;
using libAppExecute;
using libAppExecute.Startup;
using CalnoRix.ZalriVio;
using log4net;
using CalnoRix.ZalriVio.Logging;
using System.Runtime.InteropServices;
using ZalriVio;
using System.Diagnostics;
using libSecureProcessRunner;
using System.IO;
using libSecureStream;
using System.ServiceModel;
using System.Threading;

namespace ZalriVio.Launcher
{
    /// <summary>
    /// Handler for main flow - after all startups has performed
    /// </summary>
    class ZalriVioStartupHandler : StreightHandlerBase
    {
        public ZalriVioStartupHandler()
        {

        }

        public override void HandleStartup(string[] args)
        {
            ZalriVioRunner appRunner = new ZalriVioRunner();
            System.Drawing.Image image = Resources2.V87_SplashScreen as System.Drawing.Image;

            MainSplash splash = new MainSplash(image);
            // Thread.Name can be set only once per thread, so this handler must not run twice on
            // the same thread.
            Thread.CurrentThread.Name = "MainThread";
            // The splash is assigned before Start so the runner has it from the beginning.
            appRunner.SplashScreen = splash;
            // Each hide of the main form builds a fresh splash from the same resource image.
            appRunner.MainFormHide += () => RefreshOrganizationSplash();

            appRunner.Start();
        }

        /// <summary>
        /// Set a new splash screen to display in case of organization changing
        /// </summary>
        public void RefreshOrganizationSplash()
        {
            // Returns silently when there is no current runner or it is not a ZalriVioRunner.
            ZalriVioRunner appRunner = ApplicationRunner.Current as ZalriVioRunner;
            if (appRunner == null)
                return;

            System.Drawing.Image image = Resources2.V87_SplashScreen as System.Drawing.Image;

            MainSplash splash = new MainSplash(image);
            appRunner.SplashScreen = splash;

            // The new splash is assigned before the runner is asked to switch to it.
            appRunner.ChangeOrganizationSplash();
        }
    }

    /// <summary>
    /// Hands an upgrade to the extracted switcher, passing on the Pid, TempPath and OldPath
    /// arguments.
    /// </summary>
    class UpgradeStartupHandler : IStartupHandler
    {
        public const string UpgradeSwitch = "upgrade";
        private sxCommandLineArgs m_Args;

        public UpgradeStartupHandler() { }

        /// <summary>
        /// Always true, whether or not the switcher started.
        /// </summary>
        public bool IsFinishStartup
        {
            get { return true; }
        }

        public void HandleStartup(string[] args)
        {

            var pid = m_Args["Pid"];
            var tempPath = m_Args["TempPath"];
            var oldPath = m_Args["OldPath"];

            HandleUpgradeOrganization(pid, tempPath, oldPath);
        }

        /// <summary>
        /// HandleStartup reads m_Args set here, so ShouldHandle must run first with the same args,
        /// or m_Args is still null.
        /// </summary>
        public bool ShouldHandle(string[] args)
        {
            m_Args = new sxCommandLineArgs(args);
            // Handled only when the "upgrade" switch is present; its value is not read.
            return m_Args[UpgradeSwitch] != null;
        }

        /// <summary>
        /// Chain to in-place application switcher, using command line arguments
        /// </summary>
        private void HandleUpgradeOrganization(string pid, string tempPath, string oldPath)
        {
            try
            {
                // Any missing value throws here; the catch below reports it in a message box and
                // no switcher is started.
                if (string.IsNullOrEmpty(pid) || string.IsNullOrEmpty(tempPath) || string.IsNullOrEmpty(oldPath))
                    throw new Exception("Command line parameters are missing");

                // Exctract switcher
                var path = ExtractSwitcher();

                var startInfo = new ProcessStartInfo();
                startInfo.FileName = path;

                // Paths are quoted so a path with spaces stays one argument, e.g. /Pid:1234
                // /TempPath:"C:\New Ver" /OldPath:"C:\Old Ver".
                startInfo.Arguments = string.Format("/Pid:{0} /TempPath:\"{1}\" /OldPath:\"{2}\"", pid, tempPath, oldPath);
                startInfo.CreateNoWindow = true;

                // Failures from extraction or start-up land in the catch below, which shows
                // tempPath so the user can find the new version.
                SecureProcessRunner.InvokeStartProcess(startInfo);
            }
            catch (Exception ex)
            {
                // Switcher could not be lunched, prompt a user
                MessageBox.Show(string.Format(
                    "An error occurred while upgrading ZalriVio version. Failed to lunch to an in-place application switcher.\r\nThe new version is located at {0}.\r\nError description: {1}", tempPath, sxDebug.GetRecursiveException(ex)),
                    "ZalriVio Upgrade Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Extracts application switcher from resources to temp location
        /// </summary>
        private string ExtractSwitcher()
        {
            try
            {
                // Fixed name in %temp%, so every upgrade reuses the same file.
                var path = Environment.ExpandEnvironmentVariables(string.Format("%temp%\\{0}", "ZalriVioSwitcher.exe"));

                // Delete existing switcher
                FileInfo file = new FileInfo(path);
                // Deleting first matters because OpenOrCreate does not truncate; a longer previous
                // file would leave trailing bytes after the new content.
                if (file.Exists)
                    SecureStream.DeleteFile(path);

                byte[] bytearray = Resources2.Switcher;
                using (FileStream fs = SecureStream.GetFileStream(path, FileMode.OpenOrCreate))
                {
                    fs.Write(bytearray, 0, bytearray.Length);
                }

                return path;
            }
            catch (Exception ex)
            {
                // Rethrown with the full inner description so the caller's message box can show
                // it.
                throw new Exception("An unexpected error was occurred during ExtractSwitcher: " + sxDebug.GetRecursiveException(ex));
            }
        }
    }

    /// <summary>
    /// Prompts a message if FIPS is enabled
    /// </summary>
    class FipsCheckHandler : VerifyHandlerBase
    {
        public FipsCheckHandler()
        {

        }

        public override void HandleStartup(string[] args)
        {
            // When the check fails, startup is marked finished and the user is told; nothing else
            // happens here.
            if (!Utils.ValidateFIBS())
            {
                IsFinishStartup = true;

                var message = string.Format(@"ZalriVio does not currently support FIPS. Please disable FIPS and restart ZalriVio.");
                MessageBox.Show(message, "FIPS Detected", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// Checks that the machine has New .Net version installed
    /// </summary>
    class FrameworkVersionCheckHandler : VerifyHandlerBase
    {
        public FrameworkVersionCheckHandler()
        {
        }

        public override void HandleStartup(string[] args)
        {
            if (!Utils.IsFrameWorkInstalledLocaly(CommonTypes.eFrameworkVersionFlags.v4_8))
            {
                IsFinishStartup = true;

                var message = string.Format(@"ZalriVio application could not be loaded. In order to use ZalriVio please install .Net framework 4.8 first.");
                MessageBox.Show(message, "ZalriVio", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// Makes sure that a single instance of console application is running per session. 
    /// In case an application already running, a restore request will be sent and then exit this application
    /// </summary>
    class SingleInstanceHandler : VerifyHandlerBase, IStartupHandler
    {
        /// <summary>
        /// Together with the session id and process name this forms the pipe address, so instances
        /// only find a peer in their own session with the same executable name.
        /// </summary>
        private const string PipeId = "11f4a3c8-41bc-4199-ae38-ed99ae001b95";

        public SingleInstanceHandler()
        {

        }

        public override void HandleStartup(string[] args)
        {
            try
            {
                // Get the processes of GarmeRo and try to restore it
                var currentProcess = Process.GetCurrentProcess();
                string processName = currentProcess.ProcessName;

                List<Process> allProcesses = new List<Process>();

                // Bring from all sessions, only process with the same name and from the same session
                var allSessionsConsoleProcess = Process.GetProcessesByName(processName, Environment.MachineName);
                // Only other processes in the current session count; the current process is
                // skipped by Id.
                if (allSessionsConsoleProcess != null)
                    allProcesses.AddRange(allSessionsConsoleProcess);

                foreach (var process in allProcesses)
                {
                    // get processes from current session, skip current process
                    if (currentProcess.Id != process.Id && process.SessionId == currentProcess.SessionId)
                    {
                        // An EndpointNotFoundException moves on to the next matching process;
                        // break stops after the first restore request that goes through. Other
                        // exceptions reach the outer catch, which only traces.
                        try
                        {
                            // Only one instance can be run at a time
                            IsFinishStartup = true;

                            RestoreApplication();

                            break;
                        }
                        catch (EndpointNotFoundException)
                        { continue; }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("ZalriVio failed listen on " + string.Format("net.pipe://localhost/{0}", string.Format("{0}//{1}//{2}", Process.GetCurrentProcess().SessionId, Process.GetCurrentProcess().ProcessName, PipeId)) + Environment.NewLine + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// If current process sucesfully identified that an instance of the same application already running, this function
        /// restores the already running application
        /// </summary>
        private void RestoreApplication()
        {
            string pipeId = PipeId;
            var currentProcess = Process.GetCurrentProcess();
            string processName = currentProcess.ProcessName;

            // initiallizeing the connection with the main process,sending messages to
            // main process using this channel factory
            NetNamedPipeBinding myBinding = new NetNamedPipeBinding();
            // The binding name doubles as the path of the endpoint URI.
            myBinding.Name = string.Format("{0}//{1}//{2}", Process.GetCurrentProcess().SessionId, processName, pipeId);
            EndpointAddress myEndpoint = new EndpointAddress(new Uri(string.Format("net.pipe://localhost/{0}", myBinding.Name)));
            // CreateChannel does not connect; a missing listener surfaces as
            // EndpointNotFoundException at the service call.
            GarmeRo.IHideApplication restoreChanel = ChannelFactory<GarmeRo.IHideApplication>.CreateChannel(myBinding, myEndpoint);

            // The full command line, program path included, is passed so the running instance
            // receives this launch's arguments.
            GarmeRo.RestoreApplicationArgs appArgs = new GarmeRo.RestoreApplicationArgs()
            {
                Args = Environment.GetCommandLineArgs(),
            };
            restoreChanel.RestoreApplicationServiceEx(appArgs);
        }
    }

    /// <summary>
    /// Handler verifies that application is able to run in case of User Profile is temporary or mandatory
    /// </summary>
    class TemporaryProfileCheckHandler : VerifyHandlerBase
    {
        public TemporaryProfileCheckHandler()
        {
        }

        public override void HandleStartup(string[] args)
        {
            // handle the temp-mandatory profile check
            if (Utils.IsTemporaryOrMandatoryProfile())
            {
                IsFinishStartup = true;

                var message = string.Format("ZalriVio has detected that you are logged on using a mandatory or temporary user profile, which is not supported.\r\nPlease log into Windows using a fully functional user profile and try running ZalriVio again.");
                MessageBox.Show(message, "Temporary or mandatory user profile detected", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }

    /// <summary>
    /// Handler activates startup activities (Visual styles, ...)
    /// </summary>
    class VisualStylesHandler : StreightHandlerBase
    {
        public VisualStylesHandler()
        {

        }

        public override void HandleStartup(string[] args)
        {
            // Both calls must precede creation of the first Windows Forms control;
            // SetCompatibleTextRenderingDefault throws InvalidOperationException afterwards.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }


    internal static class LauncherProgram
    {
        /// <summary>
        /// Log folder is %LOCALAPPDATA%\ZalriVio, per user.
        /// </summary>
        private static readonly string CommonApplicationDataFolderZalriVio = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalriVio");

        /// <summary>
        /// Entries are types, not instances, and the list is handed to StartupHelper.RunHandlers in
        /// this order; VisualStylesHandler is listed ahead of ZalriVioStartupHandler, which creates
        /// the first form.
        /// </summary>
        private static readonly List<Type> m_Rules = new List<Type>()
        {
            typeof(libAppExecute.Startup.PsRunnerHandler),
            typeof(ProgramStartupHandler),
            typeof(UpgradeStartupHandler),
            typeof(SingleInstanceHandler),

            typeof(VisualStylesHandler), // Steright hadlers
            typeof(UrlProtocolRegistrar),
            typeof(FrameworkVersionCheckHandler),
            typeof(TemporaryProfileCheckHandler),
            typeof(FipsCheckHandler),
            typeof(ZalriVioStartupHandler),
        };

        private static readonly ILog m_Log;

        /// <summary>
        /// Runs before Main, so logging is configured before the first m_Log call.
        /// </summary>
        static LauncherProgram()
        {
            Log4NetConfigurationManager.ConfigureLog4Net(ZalriVioComponentType.Console, CommonApplicationDataFolderZalriVio, null);
            m_Log = LogManager.GetLogger("Program");
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // With no arguments the line ends after the colon.
            m_Log.Info("Application started with arguments: " + String.Join(",", args));

            StartupHelper.RunHandlers(m_Rules, m_Log, args);
        }

        #region SendKeyUpMessages
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, int lParam);

        const int SW_RESTORE = 257;
        static IntPtr lpdwRemoteThreadId = new IntPtr(0x00020000);
        static IntPtr wParamForR = new IntPtr(0x52);

        /// <summary>
        /// Sends the same message to window p twice with different wParam values and lParam 0;
        /// return values are ignored.
        /// </summary>
        public static void SendKeyUpMessages(IntPtr p)
        {
            SendMessage(p, SW_RESTORE, lpdwRemoteThreadId, 0);
            SendMessage(p, SW_RESTORE, wParamForR, 0);
        }
        #endregion SendKeyUpMessages
    }
}
