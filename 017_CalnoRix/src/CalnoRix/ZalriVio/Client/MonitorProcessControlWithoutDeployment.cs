/*
 * Installs, upgrades, stops and removes a monitor Windows service on a remote machine, working
 * from this machine. It runs service commands and processes over WMI, copies files through
 * `\\machine\C$`-style paths while impersonating the user context, and reads and writes remote
 * registry values through wmiRegistry. CreateMonitorControl binds an instance to one target
 * machine and user context. Install copies the files, creates the service if it is absent, writes
 * its registry properties and then runs the installed executable with /AfterInstall. The shared
 * _oService field holds the service that GetWindosService looks up; several methods need it
 * loaded, and Start and uninstall reset it to null so the next call queries again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using libSecureStream;
using log4net;
using Microsoft.Win32;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.ServiceDiscoveryCommon.Extensions;
using CalnoRix.ZalriVio.ETW;
using CalnoRix.ZalriVio.Instructions.Handlers.MonitorGcServerMode;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.paTrace.ObjectTracing;
using CalnoRix.ZalriVio.Properties;
using CalnoRix.ZalriVio.Synchronization;
using CalnoRix.ZalriVio.Tracing;
using CalnoRix.ZalriVio.WebSocket.Interface;
using CalnoRix.General;
using CalnoRix.Security;
using CalnoRix.Services;
using CalnoRix.WMI;

namespace CalnoRix.ZalriVio.Client
{
    public class MonitorProcessControlWithoutDeployment : paProcessControl
    {
        /// <summary>
        /// Set only when the target machine's DNS suffix differs from the user context's domain;
        /// WriteMonitorPropertiesOnRegistry writes it to the remote registry when it is non-empty.
        /// </summary>
        protected string _altDNSSuffix;
        /// <summary>
        /// May stay null when no ISystem service is registered, because it is fetched with a
        /// null-conditional call.
        /// </summary>
        protected IErrorProvider _errorProvider;

        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const string PARAM_PATH = "path";
        private const string PARAM_PASSWORD = "password";
        private const string PARAM_INSTALL_CERT_COMMAND = "installCert";
        private const string PARAM_DELETE_FILE = "deleteFile";
        private const string PARAM_INSTALL_MAK_COMMAND = "installMakCommand";
        private const string PARAM_MAK = "MakValue";

        /// <summary>
        /// Disable push version upgrade based on component's version
        /// </summary>
        private bool _discardVersionCheck;

        /// <summary>
        /// Set by UninstallService(bool) before uninstalling, and read later by DeleteFiles to
        /// decide whether the NetworkService profile folder is also removed.
        /// </summary>
        private bool _deleteProfile;
        /// <summary>
        /// Used whenever the local registry override is absent, negative or unreadable.
        /// </summary>
        private int _defaultPeriodWaitForServiceToStopMilliseconds = 300000; // 5 min
        /// <summary>
        /// Opened under the local HKEY_CURRENT_USER, so the stop timeout comes from the machine
        /// running this code, not the target.
        /// </summary>
        private string s_keyMonitorSettings = "Software\\CalnoRix\\ZalriVio\\Monitor";
        /// <summary>
        /// Relative to HKEY_USERS; S-1-5-20 is the well-known NetworkService SID, so this key lands
        /// in the hive of the account the service is installed under.
        /// </summary>
        private string CERTIFICATE_EXPLICIT_HANDLE_REGISTRY_PATH = "S-1-5-20\\Software\\CalnoRix\\ZalriVio\\ApprovedCertificate";
        private string CONST_defaultPeriodWaitForServiceToStop = "DefaultPeriodWaitForServiceToStop";
        private static readonly ILog s_log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// ProfileList entry for the NetworkService SID; its ProfileImagePath gives the base folder
        /// that the profile and cache cleanup build on.
        /// </summary>
        private static readonly string s_keyNetworkServiceProfileInfo = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\ProfileList\\S-1-5-20";
        private static readonly string s_valueNetworkServiceProfilePath = "ProfileImagePath";

        protected override IEnumerable<EtwManifestDescriptor> EtwManifests
        {
            // No ETW manifests are registered for this component.
            get { return Enumerable.Empty<EtwManifestDescriptor>(); }
        }

        /// <summary>
        /// Builds a control bound to one remote machine and user context; every later WMI, registry
        /// and file call uses these values.
        /// </summary>
        public static MonitorProcessControlWithoutDeployment CreateMonitorControl(string sRemoteMachine, paUserContext userContext)
        {
            MonitorProcessControlWithoutDeployment monitorControl = null;

            monitorControl = new MonitorProcessControlWithoutDeployment();
            monitorControl._remoteComponentSettings = RemoteComponentInfo.BelmeZoProperties;
            monitorControl._oContext = userContext;
            monitorControl.sRemoteMachine = sRemoteMachine;
            // Takes everything after the first dot as the DNS suffix, e.g. "pc1.branch.corp" gives
            // "branch.corp". With no dot, IndexOf returns -1, so the whole name is taken.
            string remoteMachineDnsSuffix = (sRemoteMachine.Substring(sRemoteMachine.IndexOf('.') + 1, sRemoteMachine.Length - sRemoteMachine.IndexOf('.') - 1));
            // The comparison ignores case; a suffix equal to the target domain leaves
            // _altDNSSuffix null, so nothing is written for it later.
            if (string.Compare(remoteMachineDnsSuffix, userContext.TargetDomainDnsName, true) != 0)
            {
                monitorControl._altDNSSuffix = remoteMachineDnsSuffix;

            }

            monitorControl._errorProvider = ServiceDirector.GetService<ISystem>()?.GetProvider<IErrorProvider>();
            return monitorControl;
        }

        /// <summary>
        /// Order matters: the service and files must exist before the uninstall entry is added and
        /// the installed executable is launched with /AfterInstall.
        /// </summary>
        public void Install(BelmeZoSetupItemBase oState)
        {
            InstallService(oState);
            Add2AppWiz();
            OnAfterInstall();
        }

        public void UpdateTenantSettingValues(BelmeZoSetupItemBase oState)
        {
            UpdateTenantMonitorPropertiesOnRegistry(oState);
        }

        /// <summary>
        /// Sends a notification to the monitor process after it was installed
        /// </summary>
        public void OnAfterInstall()
        {
            // The WMI process launch result is not checked, so a failed notification does not fail
            // the install.
            int iRes = StartProcessUsingWMI(string.Format("\"{0}\" /AfterInstall", InstallPath), false);
        }

        public void UninstallService(bool deleteProfile)
        {
            // The flag must be set before the protected overload runs, because that overload calls
            // DeleteFiles in its finally block, and DeleteFiles reads the flag.
            this._deleteProfile = deleteProfile;
            UninstallService(null);
            RemoveFromAppwiz();
        }

        public override void Start()
        {
            try
            {
                StartWindowsService();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clearing the cached service, even when the start fails, makes the next operation
                // look the service up again rather than act on a stale state snapshot.
                _oService = null;
            }
        }

        /// <summary>
        /// Stops the service and waits for its process to exit, with both waits sharing one time
        /// budget; a missing service counts as already stopped.
        /// </summary>
        protected override bool StopWindowsService()
        {
            if (_oService == null)
            {
                if (!GetWindosService())
                {
                    return true;
                }
            }

            int serviceStopTimeoutMillisec = GetWaitForServiceToStopTimeoutMilliseconds();
            uint processId = _oService.ProcessId;
            // A cached service object may report process id 0, so it is refreshed once to get the
            // live id before stopping.
            if (processId == 0)
            {
                _oService.Refresh();
                processId = _oService.ProcessId;
            }
            _oService.Stop();
            TimeSpan timeout = TimeSpan.FromMilliseconds(serviceStopTimeoutMillisec);
            var stopwatchWaitForServiceToStop = Stopwatch.StartNew();
            _oService.WaitForServiceToStop(serviceStopTimeoutMillisec);
            // The time already spent waiting for the service is removed from the budget, e.g. a
            // 300000 ms budget with 120000 ms spent leaves 180000 ms for the process to end.
            timeout = timeout.Subtract(stopwatchWaitForServiceToStop.Elapsed);

            bool success = WaitForProcessToEnd((int)processId, timeout);
            // Success is judged by the service's Started flag, not by the result of the process
            // wait; a service still started raises an exception.
            if (_oService.Started)
            {
                throw new Exception("The service did not stop in a timely fashion.");
            }

            return true;
        }

        /// <summary>
        /// Reads an optional local override for the stop timeout; zero is accepted, while a
        /// negative value, a missing key or any read or conversion failure gives the 5-minute
        /// default.
        /// </summary>
        private int GetWaitForServiceToStopTimeoutMilliseconds()
        {
            try
            {
                using (RegistryKey monitorRegKey = Registry.CurrentUser.OpenSubKey(s_keyMonitorSettings))
                {
                    if (monitorRegKey == null)
                    {
                        return _defaultPeriodWaitForServiceToStopMilliseconds;
                    }

                    int customPeriodWaitForServiceToStopMilliseconds =
                        Convert.ToInt32(monitorRegKey.GetValue(CONST_defaultPeriodWaitForServiceToStop,
                            _defaultPeriodWaitForServiceToStopMilliseconds));
                    if (customPeriodWaitForServiceToStopMilliseconds < 0)
                    {
                        return _defaultPeriodWaitForServiceToStopMilliseconds;
                    }

                    return customPeriodWaitForServiceToStopMilliseconds;
                }
            }
            catch (Exception)
            {
                return _defaultPeriodWaitForServiceToStopMilliseconds;
            }
        }

        /// <summary>
        /// Creates the remote service only when none exists; files are copied either way, but the
        /// registry setup steps run only for a new service.
        /// </summary>
        protected void InstallService(BelmeZoSetupItemBase oState)
        {
            s_log.Debug($"InstallService, start for client id = {oState.ClientId}");
            ReaderFileMutex mutex = null;
            // Entered before the try, so Release in the finally runs only once the critical
            // section was obtained.
            mutex = EnterServiceCriticalSection();
            try
            {
                CheckAbort(oState);
                CopyFilesIfNeeds(oState);

                string sPath = GetServiceCommandLine();

                if (!GetWindosService())
                {
                    // Runs as NetworkService with an empty password, as its own process, with a
                    // delayed automatic start.
                    ServiceInstallParams installParams = new ServiceInstallParams()
                    {
                        Name = RemoteComponentSettings.ServiceName,
                        DisplayName = RemoteComponentSettings.ServiceDisplayName,
                        PathName = sPath,
                        ServiceType = ServiceType.OWN_PROCESS,
                        ErrorControl = ServiceErrorControl.NORMAL,
                        StartMode = ServiceStartMode.Automatic,
                        DelayedAutoStart = true,
                        StartName = "NT AUTHORITY\\NetworkService",
                        StartPassword = string.Empty,
                        LoadOrderGroup = null,
                        LoadOrderGroupDependencies = null,
                        ServiceDependencies = null,
                        DesktopInteract = false
                    };

                    CheckAbort(oState);
                    if (oState != null) oState.Description = "Installing ZalriVio Monitor Service";

                    oServiceCommands.Credentials = oUserContext.GetImpersonationCredential();
                    s_log.Debug($"InstallService - credentials are null = {(oServiceCommands.Credentials == null)}");
                    oServiceCommands.InstallService(installParams);

                    // Delayed auto-start is also written straight into the remote service key over
                    // WMI.
                    if (installParams.DelayedAutoStart)
                        SetDelayedAutoStartOnRemoteMachineUsingWmi();

                    WriteServiceFailureActionsOnNonCrashFlagOnRegistry();
                    WriteServiceRecoveryOptionsOnRegistry();
                    WriteServiceDescriptionOnRegistry();

                    // Install(null) during an upgrade skips these properties, because they come
                    // from the setup state.
                    if (oState != null)
                        WriteMonitorPropertiesOnRegistry(oState);
                }
            }
            finally
            {
                mutex.Release();
            }
        }

        /// <summary>
        /// Writes DelayedAutoStart=1 under the service's key in the remote HKEY_LOCAL_MACHINE;
        /// failures are only logged, so install continues.
        /// </summary>
        private void SetDelayedAutoStartOnRemoteMachineUsingWmi()
        {
            try
            {
                wmiRegistry wmiReg = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());
                string strContainerPath = $"SYSTEM\\CurrentControlSet\\services\\{RemoteComponentSettings.ServiceName}";
                wmiReg.CreateSubKey(RegistryHive.LocalMachine, strContainerPath);
                wmiReg.SetRegValue(RegistryHive.LocalMachine, strContainerPath, "DelayedAutoStart", 1, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                s_log.Error("Failed to set or create service Delayed Auto Start on remote registry using WMI", ex);
            }
        }

        /// <summary>
        /// Stops and deletes the service, then removes its files in the finally block even when the
        /// uninstall step throws.
        /// </summary>
        protected void UninstallService(BelmeZoSetupItemBase oState)
        {
            ReaderFileMutex mutex = EnterServiceCriticalSection();
            string sUninstallCommand = string.Empty;
            try
            {
                StopWindowsService();

                string servicePathName = GetServiceCommandLine();

                // If the service cannot be found there is nothing to uninstall, but the finally
                // block still runs.
                if (!GetWindosService())
                    return;

                string path = _oService.PathName;
                oServiceCommands.UninstallService(RemoteComponentSettings.ServiceName);
            }
            finally
            {
                // DeleteFiles reads _oService.PathName, so it must run before the cached service
                // is cleared.
                mutex.Release(); DeleteFiles();
                _oService = null;
            }
        }

        /// <summary>
        /// Attempt to delete the service and monitor components files using WMI on targeted machine
        /// </summary>
        public void DeleteFiles()
        {
            // Needs the service path cached by a prior lookup; without it nothing is deleted.
            if (_oService == null)
                return;

            string path = _oService.PathName;
            string sRegularCommandLine = GetCommandLineWithoutArgs(path);

            // Turns a local path into an administrative-share path, e.g. "C:\Program
            // Files\X\m.exe" on machine "pc1" becomes "\\pc1\C$\Program Files\X\m.exe".
            sRegularCommandLine = string.Format(@"\\{0}\{1}", sRemoteMachine, sRegularCommandLine.Replace(':', '$'));

            DeleteFiles(sRegularCommandLine, 3);

            if (_deleteProfile)
            {
                DeleteNetworkServiceProfileFiles(3);
            }
        }

        /// <summary>
        /// Retries the profile folder deletion: each failure waits one second and recurses with one
        /// try fewer, so 3 gives at most three attempts, and the last failure is dropped silently.
        /// </summary>
        protected void DeleteNetworkServiceProfileFiles(int tries)
        {
            try
            {
                // Builds on the remote ProfileImagePath from GetNetworkServiceProfileFilesPath;
                // that lookup is outside the inner catch, so its non-Win32 errors escape the
                // retries.
                string path = string.Format(@"{0}\AppData\Roaming\ZalriVio", GetNetworkServiceProfileFilesPath());
                string regularCommandLine = string.Format(@"\\{0}\{1}", sRemoteMachine, path.Replace(':', '$'));
                Impersonate();
                try
                {
                    if (tries > 0)
                    {
                        var dirInfo = new DirectoryInfo(regularCommandLine);
                        if (dirInfo.Exists)
                        {
                            DeleteNetworkProfileDirRecursive(dirInfo);
                        }
                    }
                }
                catch
                {
                    Thread.Sleep(1000);
                    DeleteNetworkServiceProfileFiles(tries - 1);
                }
            }
            finally
            {
                // Each recursion level impersonates and undoes its own impersonation in this
                // finally.
                UndoImpersonation();
            }
        }

        /// <summary>
        /// Deletes depth-first: subfolders first, then files. A folder is removed only if all of
        /// its files were deleted.
        /// </summary>
        private void DeleteNetworkProfileDirRecursive(DirectoryInfo dirInfo)
        {
            foreach (var child in Directory.GetDirectories(dirInfo.FullName))
            {
                var childDir = new DirectoryInfo(child);
                DeleteNetworkProfileDirRecursive(childDir);
            }

            var allFiles = Directory.GetFiles(dirInfo.FullName);
            Exception ex = null;
            // Every file is attempted before failing; the last error is rethrown, which makes the
            // caller retry.
            foreach (var file in allFiles)
            {
                try
                {
                    SecureStream.SetFileAttributes(file, FileAttributes.Normal);
                    SecureStream.DeleteFile(file);
                }
                catch (Exception newEx)
                {
                    ex = newEx;
                }
            }
            if (ex != null)
            {
                throw ex;
            }
            SecureStream.DeleteDirectory(dirInfo.FullName);
        }

        /// <summary>
        /// Reads the NetworkService profile path from the remote registry. Only a Win32Exception
        /// falls back to the fixed default; other errors propagate.
        /// </summary>
        public string GetNetworkServiceProfileFilesPath()
        {
            wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());
            try
            {
                string ret = Convert.ToString(oRemoteRegistry.GetRegValue(RegistryHive.LocalMachine, s_keyNetworkServiceProfileInfo, s_valueNetworkServiceProfilePath, RegistryValueKind.ExpandString));
                return ret;
            }
            catch (System.ComponentModel.Win32Exception) { }
            return "C:\\Windows\\ServiceProfiles\\NetworkService\\AppData";
        }

        /// <summary>
        /// Call from the remote service at service start
        /// </summary>
        /// <param name="port"></param>
        public override void SetListeningPort(int port)
        {
            // Writes to the same key and hive that GetListeningPort reads, creating the key first
            // so the value write does not fail on a fresh machine.
            wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());

            oRemoteRegistry.CreateSubKey(RegistryHive.Users, RemoteComponentSettings.ExplicitListenPortRegistryPath);
            oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ExplicitListenPortRegistryPath, "Port", port, Microsoft.Win32.RegistryValueKind.DWord);

        }

        /// <summary>
        /// Records the given certificate identifier as a value name set to true, in the
        /// NetworkService hive on the remote machine.
        /// </summary>
        public void SetCertificateHandle(string certificateID)
        {
            wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());

            oRemoteRegistry.CreateSubKey(RegistryHive.Users, CERTIFICATE_EXPLICIT_HANDLE_REGISTRY_PATH);
            oRemoteRegistry.SetRegValue(RegistryHive.Users, CERTIFICATE_EXPLICIT_HANDLE_REGISTRY_PATH, certificateID, true, Microsoft.Win32.RegistryValueKind.DWord);
        }

        /// <summary>
        /// Null means the monitor config file's GC setting is left as it is; a setup state's own
        /// value overrides this property during install.
        /// </summary>
        public bool? GcServerMode { get;
            set;
        }

        public void Upgrade(bool discardVersionCheck)
        {
            // The flag stays on the instance, so later parameterless Upgrade calls also skip the
            // version check.
            this._discardVersionCheck = discardVersionCheck;
            Upgrade();
        }

        /// <summary>
        /// Runs inside the user context. A running service whose reported version equals the local
        /// one is left untouched unless _discardVersionCheck is set.
        /// </summary>
        public override void Upgrade()
        {
            try
            {
                EnterUserContext();

                paMachineSetupItem oState = new paMachineSetupItem();

                bool isRunning = IsRunning();

                if (isRunning && !this._discardVersionCheck)
                {
                    if (QueryServiceVersion() == ZalriVio.Utils.Version)
                        return;
                }

                if (isRunning) { oState.Description = "Stopping ZalriVio Monitor Service"; }
                oState.Progress = 10;
                Stop();

                oState.Description = "Copying files";
                oState.Progress = 25;
                UpgradeService();
                UpdateAppwizIfNeeds();
            }
            finally
            {
                ExitUserContext();
            }
        }

        /// <summary>
        /// Installs from scratch when no service exists; otherwise refreshes the files and, only
        /// when the command line changes, repoints the service and cleans up after the old
        /// location.
        /// </summary>
        protected override void UpgradeService()
        {
            if (!GetWindosService())
            {
                s_log.Debug("UpgradeService - windows service not found - installing");
                Install(null);
                return;
            }

            // The new command line is derived from the current one; comparing the two decides
            // whether the service moves to new files.
            string sUpgradeCommandLine = GetUpgradeCommandLine(_oService.PathName);

            CopyFilesIfNeeds();
            HandleUpgradeGcServerConfig();

            if (_oService.PathName != sUpgradeCommandLine)
            {
                string oldCommandLine = _oService.PathName;
                _oService.PathName = sUpgradeCommandLine;
                _oService.DisplayName = RemoteComponentSettings.ServiceDisplayName;
                // Path and display name must be committed before the registry extras are rewritten
                // and the old files are deleted.
                _oService.CommitChanged();
                if (string.IsNullOrEmpty(_oService.Description))
                {
                    WriteServiceDescriptionOnRegistry();
                }
                WriteServiceFailureActionsOnNonCrashFlagOnRegistry();
                WriteServiceRecoveryOptionsOnRegistry();
                AddRemoteCertificate();

                string sRegularCommandLine = GetCommandLineWithoutArgs(oldCommandLine);

                // Quotes are stripped because a service PathName may be quoted, and the
                // admin-share path must start at the drive letter.
                sRegularCommandLine = string.Format(@"\\{0}\{1}", sRemoteMachine, sRegularCommandLine.TrimStart('"').TrimEnd('"').Replace(':', '$'));

                DeleteFiles(sRegularCommandLine, 3);
                // Removes cached configuration from the NetworkService profile so that the
                // relaunched monitor rebuilds it.
                DeleteCacheFiles();
                OnAfterInstall();
            }
        }

        /// <summary>
        /// Returns without deleting anything when no service is cached.
        /// </summary>
        private void DeleteCacheFiles()
        {
            if (_oService == null)
                return;

            string path = _oService.PathName;

            string sRegularCommandLine = GetCommandLineWithoutArgs(path);

            sRegularCommandLine = string.Format(@"\\{0}\{1}", sRemoteMachine, sRegularCommandLine.Replace(':', '$'));

            DeleteCacheFilesRecursive(3);
        }

        /// <summary>
        /// Uses the same retry scheme as DeleteNetworkServiceProfileFiles, aimed at the
        /// Configuration subfolder of the profile's roaming data.
        /// </summary>
        protected void DeleteCacheFilesRecursive(int tries)
        {
            try
            {
                string path = string.Format(@"{0}\AppData\Roaming\ZalriVio\Configuration", GetNetworkServiceProfileFilesPath());
                string regularCommandLine = string.Format(@"\\{0}\{1}", sRemoteMachine, path.Replace(':', '$'));
                Impersonate();
                try
                {
                    if (tries > 0)
                    {
                        var dirInfo = new DirectoryInfo(regularCommandLine);
                        if (dirInfo.Exists)
                        {
                            DeleteCacheFilesRecursive(dirInfo);
                        }
                    }
                }
                catch
                {
                    Thread.Sleep(1000);
                    DeleteCacheFilesRecursive(tries - 1);
                }
            }
            finally
            {
                UndoImpersonation();
            }
        }

        /// <summary>
        /// Unlike the profile cleanup, this keeps all folders and spares any file whose full path
        /// contains "private" in any letter case, including every file under a folder with that
        /// word in its name.
        /// </summary>
        private void DeleteCacheFilesRecursive(DirectoryInfo dirInfo)
        {
            foreach (var child in Directory.GetDirectories(dirInfo.FullName))
            {
                var childDir = new DirectoryInfo(child);
                DeleteCacheFilesRecursive(childDir);
            }

            var allFiles = Directory.GetFiles(dirInfo.FullName);
            Exception ex = null;
            foreach (var file in allFiles)
            {
                try
                {
                    if (file.ToLower().Contains("private"))
                    {
                        continue;
                    }
                    SecureStream.SetFileAttributes(file, FileAttributes.Normal);
                    SecureStream.DeleteFile(file);
                }
                catch (Exception newEx)
                {
                    ex = newEx;
                }
            }
            if (ex != null)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Call from local service during service starts
        /// </summary>
        /// <returns></returns>
        public override int GetListeningPort()
        {
            // Reads the explicit port from the remote registry. Win32 error code 2 (not found) or
            // 1 gives the component's default port; any other error is rethrown.
            wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());

            try
            {
                return Convert.ToInt32(
                        oRemoteRegistry.GetRegValue(
                            RegistryHive.Users,
                            RemoteComponentSettings.ExplicitListenPortRegistryPath,
                            ZalriVio.Utils.CONST_Port,
                            Microsoft.Win32.RegistryValueKind.DWord
                        )
                      );

            }

            catch (System.ComponentModel.Win32Exception aEx)
            {
                if (aEx.NativeErrorCode == 2 || aEx.NativeErrorCode == 1)
                    return RemoteComponentSettings.DefaultPort;

                throw aEx;
            }
        }

        /// <summary>
        /// Any exception leaves port at -1 and returns false; a missing value still counts as
        /// success with the default port.
        /// </summary>
        public override bool TryGetListeningPort(out int port)
        {
            port = -1;
            try
            {
                port = GetListeningPort();
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// True only when the remote port was read and differs; a failed read never reports a
        /// difference.
        /// </summary>
        public override bool HasExplicitlyDifferentPort(int port, out int remotePort)
        {
            remotePort = -1;
            if ((TryGetListeningPort(out remotePort)) && (port != remotePort))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares with the remote port when it can be read, otherwise with DefaultPort. On
        /// failure remotePort ends as -1, because TryGetListeningPort overwrites the initial value.
        /// </summary>
        public override bool IsPortOK(int port, out int remotePort)
        {
            remotePort = RemoteComponentSettings.DefaultPort;
            if (TryGetListeningPort(out remotePort))
            {
                if (port != remotePort) return false;
            }
            else
            {
                if (port != RemoteComponentSettings.DefaultPort) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the ports differ. A remote value of 0 is replaced by 40706 before
        /// comparing, and a failed read leaves -1 to be compared as is.
        /// </summary>
        public bool VarifyDifferentPort(int port, out int remotePort)
        {
            bool rPort = this.TryGetListeningPort(out remotePort);
            if (remotePort == 0)
            {
                remotePort = 40706;
            }
            return !(port == remotePort);
        }

        /// <summary>
        /// Varifies that remote service is listening on the same port as the local service configuration or try writing the configuration remote registry.
        /// </summary>
        /// <param name="port"> Listening port configured locally</param>
        /// <returns></returns>
        public override void VarifyListeningPort(int port)
        {
            // Writes the local port remotely only when it disagrees with what the service would
            // use: the explicit remote value if readable, otherwise DefaultPort. For example, a
            // failed read with the local port equal to DefaultPort writes nothing.
            int remotePort;

            bool isPortExplicitlySet = TryGetListeningPort(out remotePort);

            bool bRemotePortSet = isPortExplicitlySet ? !(port == remotePort) : !(port == RemoteComponentSettings.DefaultPort);

            if (bRemotePortSet)
                {
                try
                {
                    SetListeningPort(port);
                }
                catch (Exception ex)
                {
                    throw new Exception(String.Format("Failed to write to remote registry (using WMI) the listening port ({0})", port), ex);
                }
            }
        }

        /// <summary>
        /// A missing install mark (error code 2) reads as true; only an explicit false written by
        /// RemoveInstallMark reads as not installed.
        /// </summary>
        public bool GetMonitorInstallMark()
        {
            wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());

            try
            {
                return Convert.ToBoolean(
                        oRemoteRegistry.GetRegValue(
                            RegistryHive.Users,
                            RemoteComponentSettings.ComponentOrganizationRegistryPath,
                            ZalriVio.Utils.CONST_InstallMark,
                            Microsoft.Win32.RegistryValueKind.DWord)
                        );
            }
            catch (System.ComponentModel.Win32Exception aEx)
            {
                if (aEx.NativeErrorCode == 2)
                {
                    return true;
                }

                throw aEx;
            }
        }

        /// <summary>
        /// Writes the port under the organization key, not the explicit listen-port key that
        /// GetListeningPort reads; failures are traced and swallowed.
        /// </summary>
        public void ChangeServicePort(int port)
        {
            try
            {
                wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());

                oRemoteRegistry.CreateSubKey(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath);

                oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_Port, port, Microsoft.Win32.RegistryValueKind.DWord);
            }

            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during write to remote registry.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Only the tenant values are rewritten; errors are traced, not thrown.
        /// </summary>
        private void UpdateTenantMonitorPropertiesOnRegistry(BelmeZoSetupItemBase state)
        {
            try
            {
                wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());
                oRemoteRegistry.CreateSubKey(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath);
                WriteTenantInfo(oRemoteRegistry, state);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "UpdateTenantMonitorPropertiesOnRegistry: Unexpected error occurred during write to remote registry.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Writes all monitor properties in sequence; the first failure skips the rest, including
        /// the certificate steps, and is logged without failing the install.
        /// </summary>
        private void WriteMonitorPropertiesOnRegistry(BelmeZoSetupItemBase state)
        {
            try
            {
                wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());
                oRemoteRegistry.CreateSubKey(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath);

                // save install mark
                oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_InstallMark, true, Microsoft.Win32.RegistryValueKind.DWord);

                // save on which orgId the current local machine is squaring
                oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_OrgId, state.OrgId.ToString(), Microsoft.Win32.RegistryValueKind.String);

                // save if the machine is considered as online to the above organization
                oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_IsOnline, state.IsOnline, Microsoft.Win32.RegistryValueKind.DWord);

                // save if the local machine is running in MSP mode
                oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_IsMspMode, state.IsMspMode, Microsoft.Win32.RegistryValueKind.DWord);

                if (!string.IsNullOrEmpty(_altDNSSuffix))
                {
                    oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_AlternateDNSSuffix, _altDNSSuffix, Microsoft.Win32.RegistryValueKind.String);

                }

                // Tenant values are written only for tenant domains, so a non-tenant install
                // leaves any previous tenant values in place.
                if (state.IsTenantDomain)
                {
                    WriteTenantInfo(oRemoteRegistry, state);
                }
                AddRemoteCertificate();
                // The certificate handle is written only when the setup state carries a non-empty
                // issuer.
                if (!string.IsNullOrEmpty(CERTIFICATE_EXPLICIT_HANDLE_REGISTRY_PATH))
                {
                    if (!string.IsNullOrEmpty(state?.CertificateIssuer))
                    {
                        SetCertificateHandle(state.CertificateIssuer);
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error(string.Format("WriteMonitorPropertiesOnRegistry - error = {0}", ex));
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during write to remote registry.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Has no error handling of its own; both callers catch. The credentials policy value is 2
        /// for a tenant domain and 1 otherwise.
        /// </summary>
        private void WriteTenantInfo(wmiRegistry oRemoteRegistry, BelmeZoSetupItemBase state)
        {
            oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_IsTenantDomainMode, state.IsTenantDomain, Microsoft.Win32.RegistryValueKind.DWord);
            oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_TenantDomain, state.DomainDnsName, Microsoft.Win32.RegistryValueKind.String);
            oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_IOPFolderCredsPolicy, (state.IsTenantDomain ? 2 : 1), Microsoft.Win32.RegistryValueKind.DWord);

        }

        /// <summary>
        /// Does nothing unless private cloud is in use; otherwise writes the private cloud settings
        /// into the remote HKEY_LOCAL_MACHINE.
        /// </summary>
        protected void AddRemoteCertificate()
        {
            CloudMetadata cloudMetadata = CloudMetadataProvider.Provider.GetCloudMetadata();
            if (!cloudMetadata.IsUsingPrivateCloud)
            {
                return;
            }
            wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());
            oRemoteRegistry.CreateSubKey(RegistryHive.LocalMachine, "Software\\CalnoRix\\ZalriVio\\PrivateCloud");
            // We are first updating the Private Cloud indication since this already happen before the other fields updated
            oRemoteRegistry.SetRegValue(RegistryHive.LocalMachine, "Software\\CalnoRix\\ZalriVio\\PrivateCloud", "IsUsingPrivateCloud", true, RegistryValueKind.DWord);
            // Servers are joined with a trailing separator, e.g. ["dc1","dc2"] gives "dc1;dc2;"; a
            // null or empty list writes an empty string.
            string logonServerConcatenated = "";
            if (cloudMetadata.LogonServers != null)
            {
                if (cloudMetadata.LogonServers.Length > 0)
                {
                    foreach (string logonServer in cloudMetadata.LogonServers)
                    {
                        logonServerConcatenated += logonServer + ";";
                    }
                }
            }
            oRemoteRegistry.SetRegValue(RegistryHive.LocalMachine, "Software\\CalnoRix\\ZalriVio\\PrivateCloud", "LogonServers", logonServerConcatenated, RegistryValueKind.String);

            CheckAddRegistryValue(oRemoteRegistry, "ConfigurationUrl");
            CheckAddRegistryValue(oRemoteRegistry, "IncidentsReporterUrl");
            CheckAddRegistryValue(oRemoteRegistry, "IncidentsViewerUrl");
        }

        /// <summary>
        /// Copies the value obtained from CloudMetadataProvider for this name into the remote key
        /// under the same name; an empty value writes nothing, so an existing remote value stays.
        /// </summary>
        private static void CheckAddRegistryValue(wmiRegistry oRemoteRegistry, string registryKey)
        {
            string configurationUrlRegistryValue = CloudMetadataProvider.GetCloudRegistryValue(registryKey);
            if (!string.IsNullOrEmpty(configurationUrlRegistryValue))
            {
                oRemoteRegistry.SetRegValue(RegistryHive.LocalMachine, "Software\\CalnoRix\\ZalriVio\\PrivateCloud", registryKey, configurationUrlRegistryValue, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Deletes the whole organization key tree, including the install mark; failures are traced
        /// only as warnings.
        /// </summary>
        public void RemovePropertiesFromRemoteRegistry()
        {
            try
            {
                wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());

                oRemoteRegistry.DeleteRegistryKeyTree(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath);
            }

            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Error occurred during Delete Registry Key with WMI.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Sets the mark to false instead of deleting it, because GetMonitorInstallMark treats a
        /// missing mark as installed.
        /// </summary>
        public void RemoveInstallMark()
        {
            try
            {
                wmiRegistry oRemoteRegistry = new wmiRegistry(sRemoteMachine, oUserContext.TargetDomainDnsName, oUserContext.GetImpersonationCredential());
                oRemoteRegistry.CreateSubKey(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath);
                oRemoteRegistry.SetRegValue(RegistryHive.Users, RemoteComponentSettings.ComponentOrganizationRegistryPath, ZalriVio.Utils.CONST_InstallMark, false, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during write to remote registry.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// A null state is never aborted; an aborted one stops the operation by throwing, so the
        /// return value is always true.
        /// </summary>
        private bool CheckAbort(BelmeZoSetupItemBase oState)
        {
            if ((oState != null) && (oState.IsAborted))
            {
                throw new Exception("Operation is aborted");
            }

            return true;
        }

        /// <summary>
        /// The folder path keeps a trailing backslash; it is the remote Program Files path joined
        /// with the component's relative folder.
        /// </summary>
        protected void CopyFilesIfNeeds(BelmeZoSetupItemBase oState)
        {
            string sRemoteFolderPath = string.Format(@"{0}\{1}\", this._sRemoteProgramFilesPath, RemoteComponentSettings.ProgramFilesRelPath);

            ExtractDirectlly(sRemoteFolderPath, oState);
        }

        /// <summary>
        /// Loads _oService through GetWindosService; the status getters below read only that cached
        /// object and return false or empty until it is loaded.
        /// </summary>
        public bool InitWMIServiceAndReturnIfServiceExist()
        {
            if (!GetWindosService())
            {
                return false;
            }

            return true;
        }

        public bool IsServiceStarted()
        {
            if (_oService == null)
            {
                return false;
            }

            return _oService.Started;
        }

        public string GetServiceStatus()
        {
            if (_oService == null)
            {
                return string.Empty;
            }

            return _oService.Status;
        }

        public string GetServiceState()
        {
            if (_oService == null)
            {
                return string.Empty;
            }

            return _oService.State;
        }

        /// <summary>
        /// A failed port read counts as a match, so only a readable, different port returns false.
        /// </summary>
        public bool ServiceRunningOnTheSamePort(int port)
        {
            if (!InitWMIServiceAndReturnIfServiceExist())
            {
                return false;
            }

            int currentPort = 0;
            try
            {
                currentPort = GetListeningPort();
            }
            catch
            {
                return true;
            }
            return (currentPort == port);
        }

        /// <summary>
        /// Copies the monitor files unless the remote assembly already has the local monitor
        /// version; the GC config is applied in both cases. All file access runs impersonated.
        /// </summary>
        public void ExtractDirectlly(string remoteFolder, BelmeZoSetupItemBase oState)
        {
            try
            {
                CheckAbort(oState);
                Impersonate();
                FileInfo fi = new FileInfo(remoteFolder + "\\" + RemoteComponentSettings.AssemblyName);
                if (fi.Exists)
                {
                    try
                    {
                        string productVersion = FileVersionInfo.GetVersionInfo(fi.FullName).ProductVersion;
                        if (!string.IsNullOrEmpty(productVersion))
                        {
                            Version version = new Version(productVersion);
                            if (ZalriVio.Utils.MonitorVersion.CompareTo(@version) == 0)
                            {
                                HandleGcServerConfig(remoteFolder, oState);
                                return;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A version that cannot be read or parsed is only logged, and the files
                        // are copied again.
                        s_log.Error(string.Format("Error in ExtractDirectlly = {0}", e));
                    }
                }

                CheckAbort(oState);
                ExtractMonitorFiles(remoteFolder, oState);
                HandleGcServerConfig(remoteFolder, oState);
            }
            finally
            {
                UndoImpersonation();
            }
        }

        /// <param name="remoteAssemblyDir">Must be a UNC path (Not Share)</param>
        /// <param name="state">The install state (or null)</param>
        private void HandleGcServerConfig(string remoteAssemblyDir, BelmeZoSetupItemBase state)
        {
            // The setup state's value wins; when both it and the property are null, the config is
            // left alone.
            var effectiveGcServerMode = state?.GcServerMode ?? GcServerMode;
            if (!effectiveGcServerMode.HasValue) { return; }

            string assemblyConfigPath = Path.Combine(remoteAssemblyDir, RemoteComponentSettings.AssemblyName + ".config");
            try
            {
                if (!File.Exists(assemblyConfigPath))
                {
                    // A missing config file is an error here and is wrapped with the other
                    // failures below into one message about write access.
                    throw new FileNotFoundException("The monitor config file was not found", assemblyConfigPath);
                }

                MonitorGcServerConfig.SetGcServer(assemblyConfigPath, effectiveGcServerMode.Value);

                s_log.Info(
                    $"ApplyGcServerMode - gcServer={effectiveGcServerMode.Value} written to {assemblyConfigPath}, client id = {state?.ClientId}");
            }
            catch (Exception ex)
            {
                throw new Exception($"Failed to set the monitor GC mode (gcServer={effectiveGcServerMode.Value}) in '{assemblyConfigPath}'. Make sure the installing user has write access to the monitor installation folder.", ex);
            }
        }

        /// <summary>
        /// Used during upgrade with no setup state, so only the property decides. Impersonation is
        /// needed for the share path.
        /// </summary>
        private void HandleUpgradeGcServerConfig()
        {
            if (!GcServerMode.HasValue)
            {
                return;
            }

            try
            {
                Impersonate();
                HandleGcServerConfig(string.Format(@"{0}\{1}\", this._sRemoteProgramFilesPath, RemoteComponentSettings.ProgramFilesRelPath), null);
            }
            finally
            {
                UndoImpersonation();
            }
        }

        /// <summary>
        /// Every failure, including an abort, is wrapped in one extraction error, with the cause as
        /// its inner exception.
        /// </summary>
        protected void ExtractMonitorFiles(string remoteFolderPath, BelmeZoSetupItemBase oState)
        {
            try
            {
                bool bDummy = CheckAbort(oState);
                if (oState != null)
                    oState.Description = "Copying files...";

                // ensure directory
                if (!Directory.Exists(remoteFolderPath))
                {
                    s_log.Debug($"ExtractMonitorFiles, directory = {remoteFolderPath} doesn't exist, creating it, client id = {oState?.ClientId}");
                    DirectoryInfo di = SecureStream.CreateDirectory(remoteFolderPath);
                }

                CopyComponentAssemblies(remoteFolderPath);
                CopyUninstallScript(remoteFolderPath);

                bDummy = CheckAbort(oState);
            }
            catch (Exception ex)
            {
                throw new Exception("An error occurred while extracting the ZalriVio Monitor Service files.", ex);
            }
        }

        /// <summary>
        /// Hands the byte value to the remote executable as a Base64 command-line switch, e.g.
        /// bytes {1,2,3} become "/MakValue=AQID". Nothing runs if the service is missing, and the
        /// process result is ignored.
        /// </summary>
        public void DistributeMak(byte[] mak)
        {
            // The user context is entered only if no impersonation is active, and exited only if
            // entered here, so a caller's impersonation survives.
            bool isImpersonatedByUs = false;
            try
            {
                this.CheckAbort(null);
                if (this.oUserContext.ImpersonationContext == null)
                {
                    isImpersonatedByUs = true;
                    this.EnterUserContext();
                }
                if (this.GetWindosService())
                {
                    string commandLine = "\"" + this.InstallPath + "\" /installMakCommand /MakValue=" + Convert.ToBase64String(mak);
                    var result = this.StartProcessUsingWMI(commandLine, true);
                }
            }
            finally
            {
                if (isImpersonatedByUs)
                {
                    this.ExitUserContext();
                }
            }
        }

        /// <summary>
        /// Distribute certificate to the remote machine
        /// </summary>
        public bool DistributeCertificate(X509Certificate2 certificate)
        {
            var isImpersonatedByUs = false;

            try
            {
                bool b = this.CheckAbort(null);

                if (oUserContext.ImpersonationContext == null)
                {
                    isImpersonatedByUs = true;
                    this.EnterUserContext();
                }

                if (GetWindosService())  // verify that service is running.
                {
                    string calnoRixAppPath, pwd;
                    string certPathEscaped;
                    if (!SetupCertificateFile(certificate, out pwd, out certPathEscaped))
                    {
                        return false;
                    }
                    calnoRixAppPath = "\"" + certPathEscaped + "\"";
                    pwd = "\"" + pwd + "\"";
                    // Path and password are quoted because they may contain spaces; /deleteFile
                    // tells the remote executable to remove the copied file.
                    var strCommandLine = "\"" + this.InstallPath + "\" /installCert /path=" + calnoRixAppPath + " /password=" + pwd +
                                         " /deleteFile";
                    var result = StartProcessUsingWMI(strCommandLine, true);
                    if (result == -1)
                    {
                        return false;
                    }
                    return true;
                }
            }
            finally
            {
                if (isImpersonatedByUs)  // If we are done with the service start of the WMI process there is no need to continue to be Impersonated by us
                {
                    this.ExitUserContext();
                }
            }
            return false;
        }

        /// <summary>
        /// Exports the certificate as a password-protected PFX into the remote install folder; any
        /// failure is logged and returns false, possibly with the out values already set.
        /// </summary>
        private bool SetupCertificateFile(X509Certificate2 certificate, out string certPassword, out string certPathEscaped)
        {
            certPathEscaped = string.Empty;
            certPassword = string.Empty;
            try
            {
                string identity = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                s_log.Info("DistributeCertificate - Current identity = " + identity);
                string pwdUserName;
                // The password is created from the impersonated user name, or the target machine's
                // DNS name when no credential is present.
                pwdUserName = this.oUserContext.ImpersonationContext?.Credential?.UserName ?? this.oUserContext.TargetMachineDnsName;
                certPassword = Utilities.CreateStrongRandomPassword(pwdUserName);
                string relativeProgramFilesPath = RemoteComponentSettings.ProgramFilesRelPath;
                string absoluteProgramFilesPath = this._sRemoteProgramFilesPath + "\\" + relativeProgramFilesPath;
                // The file is named after FriendlyName, so an empty friendly name gives a file
                // called just ".pfx".
                certPathEscaped = absoluteProgramFilesPath + "\\" + certificate.FriendlyName + ".pfx";
                var output = certificate.Export(X509ContentType.Pfx, certPassword);
                bool isSuccessCopyCertificate = !string.IsNullOrEmpty(certPathEscaped) &&
                                      this.TryCopyCertificate(output, absoluteProgramFilesPath, certPathEscaped);
                return isSuccessCopyCertificate;
            }
            catch (Exception error)
            {
                s_log.Error($"Error in SetupCertificateFile - {error}");
            }

            return false;

        }
    }
}
