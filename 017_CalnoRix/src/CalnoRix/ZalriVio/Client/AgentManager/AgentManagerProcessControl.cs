/*
 * Manages the agent manager component on a remote machine. It installs the Windows service and an
 * Add/Remove Programs registry entry, extracts files under impersonation, stops the service within
 * a time budget, and uninstalls. Settings come lazily from
 * RemoteComponentInfo.AgentManagerControlProperties, or are preset by CreateAgentManagerControl
 * together with the user context and target machine. Install runs service installation before the
 * registry entry. UnInstall removes the service inside a service critical section, deletes its
 * executable through the machine's admin share, then removes the Add/Remove Programs entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using log4net;
using Microsoft.Win32;
using CalnoRix.ZalriVio.ETW;

namespace CalnoRix.ZalriVio.Client.AgentManager
{
    public class AgentManagerProcessControl : paProcessControl
    {
        /// <summary>
        /// Registry key path handed to the base class through the
        /// DefaultPeriodWaitForServiceToStopPath override below.
        /// </summary>
        private readonly string m_sDefaultPeriodWaitForServiceToStopPath = "Software\\CalnoRix\\ZalriVio\\AgentManager";
        private static readonly ILog log = LogManager.GetLogger("AgentManagerProcessControl");
        public AgentManagerProcessControl()
            : base()
        {            
        }

        protected override string DefaultPeriodWaitForServiceToStopPath => m_sDefaultPeriodWaitForServiceToStopPath;

        public RemoteComponentInfo RemoteComponentSettings
        {
            get
            {
                // Reads the shared component settings on first access and caches them in the
                // field; the factory fills the same field up front, so both paths end with
                // identical settings.
                return _remoteComponentSettings ?? (_remoteComponentSettings = RemoteComponentInfo.AgentManagerControlProperties);
            }
        }

        /// <summary>
        /// Yields an empty sequence, so no ETW manifests are registered for this component.
        /// </summary>
        protected override IEnumerable<EtwManifestDescriptor> EtwManifests{ get { yield break; } }

        /// <summary>
        /// The object initializer runs after the parameterless constructor, so the settings, user
        /// context and target machine are in place before any caller sees the instance.
        /// </summary>
        public static AgentManagerProcessControl CreateAgentManagerControl(string sRemoteMachine, paUserContext userContext)
        {
            return new AgentManagerProcessControl()
            {
                _remoteComponentSettings=RemoteComponentInfo.AgentManagerControlProperties,
                _oContext = userContext,
                sRemoteMachine = sRemoteMachine,
            };
        }

        /// <summary>
        /// Returns true when no service can be found or when the process had to be killed, and
        /// false when the process ended within the wait or when any step threw. A service still
        /// reported as started after both waits raises an exception, which lands in the catch and
        /// yields false.
        /// </summary>
        protected override bool StopWindowsService()
        {
            var ms = GetPeriodWaitForServiceToStop();
            try
            {
                if (_oService == null)
                {
                    if (!GetWindosService())
                        return true;
                }
                // The process id is captured before Stop so the process can still be waited on or
                // killed afterwards; a zero id gets one Refresh and a re-read.
                uint pid = _oService.ProcessId;
                if (pid == 0)
                {
                    _oService.Refresh();
                    pid = _oService.ProcessId;
                }
                _oService.Stop();
                // One time budget covers both waits. For example, with ms = 30000 and a service
                // wait of 12 s, the process wait gets the remaining 18 s.
                var nRemain = TimeSpan.FromMilliseconds(ms);
                var oWatcher = System.Diagnostics.Stopwatch.StartNew();
                _oService.WaitForServiceToStop(ms);
                nRemain = nRemain.Subtract(oWatcher.Elapsed);
                var stopped = WaitForProcessToEnd((int) pid, nRemain);
                if (_oService.Started) throw new Exception("The service did not stop in a timely fashion.");

                // If the process outlives the remaining budget it is killed, and the method
                // reports true.
                if (!stopped)
                {
                    KillServiceProcess();
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                log.ErrorFormat(String.Format("Failed to stop agent manager service {0} - {1}", _oService == null ? null : _oService.SystemName, ex));
                log_CAM.Error(String.Format("StopWindowsService error - {0} - {1}", sRemoteMachine, ex));
                return false;
            }
        }

        /// <summary>
        /// Errors while writing the Add/Remove Programs entry are logged and swallowed, so an
        /// installed service is not rolled back when the registry step fails.
        /// </summary>
        public override void Install()
        {
            log_CAM.Error("Install start - "+sRemoteMachine);
            InstallService();
            Add2AppWiz();
        }

        protected override IResourceDataProvider[] GetComponentResourceNames()
        {
            return new IResourceDataProvider[] {
                new AgentManagerResourceDataProvider()
            };
        }

        /// <summary>
        /// Impersonation is undone in the finally block, so the thread never keeps the impersonated
        /// identity, even when extraction throws; the exception is logged and rethrown.
        /// </summary>
        public override void ExtractDirectlly(string remoteFolder)
        {
            try
            {
                string remoteLocalAppDir = Path.Combine(_sProgramFilesPath, RemoteComponentSettings.ProgramFilesRelPath);
                log.Debug("ExtractDirectlly - remoteLocalAppDir = " + remoteLocalAppDir);
                Impersonate();
                log.Debug("ExtractDirectlly - Current user: " + System.Security.Principal.WindowsIdentity.GetCurrent().Name);                    
                ExtractAgentFiles(remoteFolder);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("ExtractDirectlly - error = {0}", ex));
                throw;
            }
            finally
            {
                UndoImpersonation();
            }
        }

        /// <summary>
        /// Writes the Add/Remove Programs entry through WMI remote registry access, using the
        /// target domain and the impersonation credential. The key is created first so the
        /// following value writes have a target.
        /// </summary>
        protected void Add2AppWiz()
        {
            var sDisplayName = RemoteComponentSettings.ServiceDisplayName;
            string sInstallLocation = sTargetDir;
            // The icon path is the install directory joined to the assembly name with a backslash.
            string sDisplayIcon = sInstallLocation + "\\" + RemoteComponentSettings.AssemblyName;

            var oWmiRegistry = new CalnoRix.WMI.wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());
            try
            {
                oWmiRegistry.CreateSubKey(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "DisplayName", sDisplayName, RegistryValueKind.String);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "DisplayIcon", sDisplayIcon, RegistryValueKind.String);
                // The install date uses the local clock in yyyyMMdd form, e.g. 20240315 for 15
                // March 2024.
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "InstallDate", DateTime.Now.ToString("yyyyMMdd"), RegistryValueKind.String);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "InstallSource", sInstallLocation, RegistryValueKind.String);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "WindowsInstaller", 0, RegistryValueKind.DWord);
                // A value of 1 for NoModify and NoRepair hides the Modify and Repair options for
                // this entry in Add/Remove Programs.
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "NoModify", 1, RegistryValueKind.DWord);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "NoRepair", 1, RegistryValueKind.DWord);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "Publisher", "ZalriVio Technologies Ltd", RegistryValueKind.String);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "ReadMe", "https://support.zalrivio.com", RegistryValueKind.String);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "URLInfoAbout", "https://support.zalrivio.com", RegistryValueKind.String);
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "DisplayVersion", RemoteComponentSettings.Version, RegistryValueKind.String);
                // The size is converted to kilobytes and stored as a DWORD.
                oWmiRegistry.SetRegValue(RegistryHive.LocalMachine, RemoteComponentSettings.AppwizRegistryPath, "EstimatedSize", RemoteComponentSettings.Size.ToKiloBytes(), RegistryValueKind.DWord);
            }
            catch (System.Exception excep)
            {
                string sMessage = "Failed to add an entry to 'appwiz.cpl' on remote machine (" + sRemoteMachine + ")\r\n" +
                                  "Error while accessing remote registry '" + RemoteComponentSettings.AppwizRegistryPath + "' (through WMI).\r\n" +
                                  CalnoRix.General.sxDebug.GetRecursiveException(excep);
                log.Error("Remote Agent Manager Install - " + sMessage);
            }
        }

        /// <summary>
        /// The service is removed before the Add/Remove Programs entry.
        /// </summary>
        public void UnInstall(paMachineSetupItem setUp)
        {
            UninstallService(setUp);
            RemoveFromAppwiz();
        }
        
        /// <summary>
        /// Runs inside the service critical section. The service is looked up again after stopping;
        /// if none exists the method returns early, but the finally block still runs.
        /// </summary>
        protected void UninstallService(paMachineSetupItem setUp)
        {
            var syncEvent = EnterServiceCriticalSection();
            string relPath = string.Empty;
            try
            {                
                var status = StopWindowsService();
                if (!GetWindosService())
                    return;
                relPath = _oService.PathName;

                oServiceCommands.UninstallService(RemoteComponentSettings.ServiceName);
            }
            finally
            {
                // The lock is released and the cached service cleared, so the next operation
                // fetches the service again.
                syncEvent.Release();
                _oService = null;

                string sAgentManagerExeName = GetCommandLineWithoutArgs(relPath);
                // Turns a local path into an admin share path. For example, C:\App\am.exe on
                // machine SRV becomes \\SRV\C$\App\am.exe.
                sAgentManagerExeName = @"\\" + sRemoteMachine + @"\" + sAgentManagerExeName.Replace(':', '$');
                
                DeleteFiles(sAgentManagerExeName, 3);
            }
        }
    }
}
