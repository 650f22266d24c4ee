/*
 * Collects performance and inventory data from a Linux host over SSH with the SSH.NET library, and
 * can also install the prerequisite packages the collector needs. Start opens a session with a
 * password or a private key. GetFirstData then builds the LinuxComputer record, and each later
 * RefreshData runs shell commands such as ps, pidstat, df, iostat, ifconfig and mount. The text
 * output of these commands is parsed into the machine record and into lists of LinuxProcess and
 * LinuxLogicalDisk records. The instance keeps the session, the machine record, the previous
 * network counters and the detected OS major version between calls until Stop clears them.
 * Readings that fail become the float sentinels -1 or -2 instead of numbers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using LinuxAccessor.Records;
using Renci.SshNet;
using CalnoRix.Common;

namespace LinuxAccessor
{
    /// <summary>
    /// One instance serves one host at a time: Start or TestConnection stores the host, the
    /// credential and the session in fields, and every data method reads those fields, so calling
    /// TestConnection on an instance that is collecting replaces and then closes its session.
    /// </summary>
    public class LinuxCollectorProvider
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Const
        /// <summary>
        /// Set as ConnectionInfo.Timeout on every connection that CreateConnectionInfo builds, so
        /// it limits connecting and authenticating. Single commands are limited separately by
        /// _CommandTimeOut, and installation commands by _InstallationCommandTimeOut.
        /// </summary>
        private const int RunCommandTimeoutInSeconds = 60;
        private const int CopyFileTimeoutInSeconds = 30;
        private const int RunInstallationCommandTimeoutInMinutes = 15;
        /// <summary>
        /// Manifest resource name of the deploy script embedded in this assembly. The remote path
        /// below is also written out as a literal in Install, HandleErrors and the chmod and rm
        /// commands, so a change to it must be repeated in those strings.
        /// </summary>
        private const string CU_DEPLOY_BASH_FILE = "LinuxAccessor.cu_deploy.sh";
        private const string CU_DEPLOY_BASH_FILE_IN_LINUX = "/tmp/cu_deploy.sh";
        /// <summary>
        /// Returned both for deploy-script exit code 80 and when an SCP upload fails with a
        /// permission-denied message.
        /// </summary>
        private const string NO_SUDO_STR = "No Sudo rights to install packages.";
        /// <summary>
        /// Holds the double-quote character. It is placed around the space that awk prints between
        /// two fields in the exe-path command, and around the echo argument in the uptime command.
        /// </summary>
        private const char APOSTROPHE_CHAR = '"';
        /// <summary>
        /// Float sentinel for a reading that failed. IsPropertyValid rejects it, GetNet reports it
        /// for the first network sample, and CreateProcesses drops a process whose DiskRead and
        /// DiskWrite both equal it.
        /// </summary>
        private const float ERROR_COUNTERS = -1;
        /// <summary>
        /// Float sentinel for missing data. ConvertToFloat returns it for text it cannot parse, the
        /// memory, network and disk code pass it on instead of computing with it, and IfConfig
        /// starts every sum at it so that the first parsed value replaces it.
        /// </summary>
        private const float COUNTERS_NO_DATA = -2;
        /// <summary>
        /// Used as an int sentinel. SafeConvertToInt returns it when parsing fails and
        /// GetDiskIoColumn returns it when a header name is not found; callers compare against it
        /// before they use a column index.
        /// </summary>
        private const int COMMAND_TIMEOUT_MS = -2;
        /// <summary>
        /// MemTotal in /proc/meminfo is given in kB, so multiplying by this value stores
        /// LinuxComputer.Memory in bytes.
        /// </summary>
        private const int DEFAULT_MAX_MEMORY_SIZE_IN_MB = 1024;
        /// <summary>
        /// Tokens looked for in ifconfig output: HWaddr marks an address line in the older format,
        /// ether marks one in the newer format, and errors separates error-counter lines from
        /// byte-total lines in both formats.
        /// </summary>
        private const string HWADDR_STRING = "HWaddr";
        private const string RX_STRING = "RX";
        private const string TX_STRING = "TX";
        private const string ETHER_STRING = "ether";
        private const string ERRORS_STRING = "errors";
        /// <summary>
        /// Pause between groups of commands during a refresh, to spread the load on the host. It
        /// can be overridden by the SleepBetweenCommandsMS registry value.
        /// </summary>
        private const int DEFAULT_SLEEP_BETWEEN_COMMANDS_MS = 500;
        /// <summary>
        /// Key under HKEY_LOCAL_MACHINE that is read once in the constructor. The two value names
        /// below override the sleep time and the SCP copy timeout.
        /// </summary>
        private const string REG_ZALRIVIO_AGENT_KEY = @"SOFTWARE\CalnoRix\ZalriVio\Agent\Linux Data Collection";
        private const string SLEEP_BETWEEN_COMMANDS_MS = "SleepBetweenCommandsMS";
        private const string COPY_FILE_TIMEOUT_MS = "CopyFileTimeoutMS";
        /// <summary>
        /// Substrings searched for in SCP exception messages, so that CopyCUDeployScript can give
        /// the reason for a failed upload.
        /// </summary>
        private const string PERMISSION_DENIED_ERROR = "Permission denied";
        private const string AUTHENTICATION_FAILED_ERROR = "Authentication failed";
        private const string TIMEOUT_ERROR = "Timeout";
        /// <summary>
        /// Default number of milliseconds CopyFile waits for the upload task. The CopyFileTimeoutMS
        /// registry value can replace it.
        /// </summary>
        private const int COPY_FILE_TIMEOUT = 60000;

        /// <summary>
        /// Line count from ps aux, which includes its header line. CreateMachine stores it in
        /// Processes, and CreateProcesses later overwrites Processes with the number of records it
        /// parsed.
        /// </summary>
        private const string PS_COMMAND = "ps aux | wc -l";
        #endregion Const

        #region members

        private string _host;
        /// <summary>
        /// Sent to sudo -S through echo in password mode and masked in every log line. In key mode
        /// it holds the private key text, because Start passes the same argument to
        /// CreateConnectionInfo.
        /// </summary>
        private string _password;
        /// <summary>
        /// True selects private-key authentication in CreateConnectionInfo. It also drops the echo
        /// of the password before the sudo commands.
        /// </summary>
        private bool _isSSH;
        /// <summary>
        /// Session used by every data command. It is null before Start and after Stop, and in that
        /// state ExecuteCommand returns an empty string instead of running anything.
        /// </summary>
        private SshClient _sshClient;
        private string _uptimeCmd;
        /// <summary>
        /// Command that lists the exe link of each process, built by WriteSSHCmor at Start because
        /// it depends on _isSSH and _password.
        /// </summary>
        private string _sshConnCommand;
        /// <summary>
        /// Shared by all ExecuteCommand calls. Each call starts it and then resets it after reading
        /// the elapsed time for the log.
        /// </summary>
        private Stopwatch _sw;
        private Stopwatch _installSw;
        /// <summary>
        /// Record created by CreateMachine in GetFirstData, then changed in place by each
        /// RefreshData. Stop sets it to null, so RefreshData after Stop finds no machine.
        /// </summary>
        private LinuxComputer _linuxMachine;
        private TimeSpan _CommandTimeOut;
        private TimeSpan _InstallationCommandTimeOut;
        /// <summary>
        /// Zero means not yet known. CheckLinuxVersion fills it only while it is zero, and its
        /// value chooses the ifconfig parser and the extra packages to install.
        /// </summary>
        private int _osMajorVersion;
        private object GeneratedGuidLock = new object();
        /*Network*/
        private DateTime _prevDateTime;
        private double _prevNetTotal;
        private double _prevRXSum;
        private double _prevTXSum;
        private double _prevRXErrorsSum;
        private double _prevTXErrorsSum;
        /// <summary>
        /// Checked in catch blocks together with a null _linuxMachine, so that errors from commands
        /// that run after Stop are not logged.
        /// </summary>
        private bool _isConnected=false;
        private int _sleepTimeBetweenCommands;
        private int _copyFileTimeoutMs;
        /// <summary>
        /// Passed by ref together with _diskIntervalSW to UptimeHelper.GetIntervalSeconds on each
        /// refresh; Stop resets both.
        /// </summary>
        private double _previousDiskIntervalSeconds = 0;
        /// <summary>
        /// First argument to GuidUtils.CreateByName for the machine, each process and each disk
        /// record.
        /// </summary>
        private readonly Guid PROVIDER_SIGNATURE_GUID = new Guid("7A4517D2-837C-4504-A941-1AA9F3945806");
        private Stopwatch _diskIntervalSW;
        #endregion members
        /// <summary>
        /// Lines of locale -a output, filled only by GetComputerlanguages and read only by
        /// Getlinuxcmd.
        /// </summary>
        private List<string> linux_language = new List<string>();
        /// <summary>
        /// Defaults are assigned before ReadRegistryKeys so that a missing key or a bad value
        /// leaves them in place. No connection is opened here.
        /// </summary>
        public LinuxCollectorProvider() {
            _sw = new Stopwatch();
            _installSw = new Stopwatch();
            _CommandTimeOut = TimeSpan.FromSeconds(30);
            _InstallationCommandTimeOut = TimeSpan.FromMinutes(15);
            _previousDiskIntervalSeconds = 0;

            _diskIntervalSW = new Stopwatch();
            _sleepTimeBetweenCommands = DEFAULT_SLEEP_BETWEEN_COMMANDS_MS;
            _copyFileTimeoutMs = COPY_FILE_TIMEOUT;
            ReadRegistryKeys();
            BuildCommands();
        }
        /// <summary>
        /// Raised with the SshConnectionException caught in ExecuteCommand or
        /// ExecuteInstallCommand; the command that failed then returns an empty result or false.
        /// </summary>
        public event Action<Exception> ConnectionFailed;
        /// <summary>
        /// Reports progress from 0 to 100 together with the name of the package about to be
        /// installed, or an empty name at the start and at the end.
        /// </summary>
        public event Action<int, string> PackageInstalled;


        /// <summary>
        /// Any exception, for example a denied registry access, is logged and leaves the defaults
        /// set by the constructor.
        /// </summary>
        private void ReadRegistryKeys ()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(REG_ZALRIVIO_AGENT_KEY))
                {
                    if (key == null)
                    {
                        return;
                    }
                    int timeInMs;

                    // GetValue falls back to the default when the value is missing. ToString
                    // followed by TryParse accepts both a DWORD value and a numeric string, and
                    // text that is not a number keeps the current setting.
                    if (int.TryParse(key.GetValue(SLEEP_BETWEEN_COMMANDS_MS, DEFAULT_SLEEP_BETWEEN_COMMANDS_MS).ToString(), out timeInMs))
                    {
                        _sleepTimeBetweenCommands = timeInMs;
                    }

                    if (int.TryParse(key.GetValue(COPY_FILE_TIMEOUT_MS, COPY_FILE_TIMEOUT).ToString(), out timeInMs))
                    {
                        _copyFileTimeoutMs = timeInMs;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Failed to read registry keys", ex);
            }
        }

        /// <summary>
        /// On success the session stays open and _isConnected is true, and the caller should next
        /// call GetFirstData. On failure the method returns false and gives a new exception that
        /// carries only the original message.
        /// </summary>
        public bool Start(string ip, int port, string user, string password, bool isSSH, out Exception exception)
        {
            exception = null;
            try
            {
                _host = ip;
                _password = password;
                _isSSH = isSSH;
                _sshClient = new SshClient(CreateConnectionInfo(ip, port, user, password,isSSH));
                _sshClient.Connect();
                _isConnected = true;
                // Must run after _isSSH and _password are assigned, because the command it builds
                // includes or leaves out the echoed password.
                WriteSSHCmor();
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("LinuxCollectorProvider - Failed to connect to SSH Client with ip " + _host, ex);
                exception = new Exception(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Must follow a successful Start. It replaces any earlier machine record, and the data it
        /// returns holds only the computer, with no processes or disks.
        /// </summary>
        public LinuxData GetFirstData(string computerName)
        {
            CreateMachine(computerName);
            var machineData = new LinuxData() { Computer = _linuxMachine };
            
            return machineData;
        }

        /// <summary>
        /// Runs only when called. Until then Getlinuxcmd sees an empty list and keeps the English
        /// pidstat filter.
        /// </summary>
        public void GetComputerlanguages() 
        {
            var command = "locale -a";
            var dataReceived = ExecuteCommand(command, null);
            // Keeps empty entries, which is harmless because the list is only searched with
            // Contains.
            linux_language = dataReceived.Split(new string[] { "\n" },StringSplitOptions.None).ToList();

        }

        /// <summary>
        /// Connects with the same steps as Start but leaves no session behind. It does not build
        /// the exe-path command.
        /// </summary>
        public bool TestConnection(string ip, int port, string user, string password, bool isSSH, out Exception exception)
        {            
            exception = null;
            try
            {
                _host = ip;
                _password = password;
                _isSSH = isSSH;
                _sshClient = new SshClient(CreateConnectionInfo(ip, port, user, password, isSSH));
                _sshClient.Connect();
                _isConnected = true;
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("LinuxCollectorProvider - Failed to connect to SSH Client with ip " + _host, ex);
                exception = new Exception(ex.Message);
            }
            finally
            {
                // Runs on success as well, so it disconnects and resets all session state after
                // the check.
                Stop();
            }
            return false;
        }

        /// <summary>
        /// Builds the sudo ls and awk command used by UpdateProcessesExePath. For a process link,
        /// ls -l prints the link path as field 9 and its target as field 11, so each output line
        /// looks like "/proc/1661/exe /usr/bin/bash".
        /// </summary>
        private void WriteSSHCmor()
        {
            StringBuilder psCmd = new StringBuilder();
            if (!_isSSH)
            {
                // In password mode the password is piped to sudo -S, which reads it from standard
                // input. In key mode nothing is piped, so sudo must not ask for a password.
                psCmd.Append("echo ");
                psCmd.Append(QuoteForShell(_password));
                psCmd.Append(" |");
            }
            psCmd.Append("sudo -S ");
            psCmd.Append("ls -l /proc/*/exe 2>/dev/null| awk '{print $9");
            psCmd.Append(APOSTROPHE_CHAR);
            psCmd.Append(" ");
            psCmd.Append(APOSTROPHE_CHAR);
            psCmd.Append("$11}'");
            _sshConnCommand = psCmd.ToString();
        }

        /// <summary>
        /// Wraps the value in single quotes so the shell does not expand it, and writes each
        /// embedded quote as '\''. For example, ab'c becomes 'ab'\''c' and null becomes ''.
        /// LogExecuteCommand masks this quoted form as well.
        /// </summary>
        private static string QuoteForShell(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Can be called more than once. It resets the network baseline, the disk interval, the
        /// machine record and the OS version, so a later Start begins from scratch.
        /// </summary>
        public void Stop()
        {
            if (_sshClient != null)
            {
                try
                {
                    // The finally block sets the field to null even if Disconnect throws, but the
                    // exception still reaches the caller.
                    _sshClient.Disconnect();                    
                    _sshClient.Dispose();
                }
                finally
                {
                    _sshClient = null;
                }
            }
            _isConnected = false;
            _prevDateTime = DateTime.MinValue;
            _diskIntervalSW.Reset();
            _previousDiskIntervalSeconds = 0;
            _linuxMachine=null;
            _osMajorVersion = 0;
        }

		//This API done only after successful check deployment API 
        //The purpose of this API is to install prerequisite packages on the host (if needed)
        //The API will identified the Linux Distribution and execute the appriate command to install the requested packages:
        //bc, sed, gawk, coreutils, sysstat, net-tools and procps
        public bool Install(string ip, int port, string user, string password, bool isSSH, out string errorMassage, out int numOfFailedPack)
        {
            // Works on its own SSH connection, separate from _sshClient, so it can run without
            // Start. It copies the script, runs the repository step, falls back to one install per
            // package on some exit codes, and deletes the script. It returns true once these steps
            // have run, even if packages failed; failures are reported through errorMassage and
            // numOfFailedPack.
            _log.Debug("LinuxCollectorProvider - Install");
            errorMassage = string.Empty;
            numOfFailedPack = 0;

            SshClient sshClient = null;
            try
            {
                sshClient = new SshClient(CreateConnectionInfo(ip, port, user, password,isSSH));
                sshClient.Connect();

                if (!CopyInstallationFile(sshClient, ip, user, password,port,isSSH, out errorMassage))
                {
                    return false;
                }
                // Reports 0 percent before the long-running script begins.
                OnPackageInstalled(0, string.Empty);
                // In key mode the command string still holds the {SCRIPT_LINUX_PATH} placeholder,
                // and nothing in the shown code substitutes it.
                var sudoPassword = !isSSH ? "/tmp/cu_deploy.sh -p " + QuoteForShell(password) + " -c repo" : "{SCRIPT_LINUX_PATH} -c repo";
                int installResult;
                string commandError;
                // If ExecuteInstallCommand fails before it reads an exit status, installResult
                // stays 0, so the branch below treats the run as successful and the message is
                // empty.
                var retVal = ExecuteInstallCommand(sshClient, sudoPassword, password, out installResult, out commandError);

                string strLinuxResultCodeToString = GetLinuxResultCodeToString(installResult, commandError);

                // Examples of which codes take the fallback: 1 does, while 0, 66, 80, 92 and 222
                // do not. Codes of 80 and above are script-level errors, so retrying package by
                // package would give the same answer.
                if (installResult != 0 && installResult != 66 && installResult < 80) // there was at least one package we tried to install but failed. trying different method
                {
                    HandleErrors(sshClient, password, CalculatePackageList(sshClient), out errorMassage, out numOfFailedPack);
                    // An empty message from HandleErrors means every package step reported
                    // success, so the message for the code from the repository step is used
                    // instead.
                    if (errorMassage.CompareTo(string.Empty) == 0)
                    {
                        errorMassage = strLinuxResultCodeToString;
                    }
                }
                else
                {
                    errorMassage = strLinuxResultCodeToString;
                }

                // Removes the uploaded script, and the output is ignored. This step is not reached
                // when an earlier step throws, so the file can remain in /tmp.
                string v = ExecuteCommand(sshClient, "rm /tmp/cu_deploy.sh", _CommandTimeOut);

                return true;
            }
            catch (ObjectDisposedException)
            {
                // Passed on so the caller can tell a disposed client from an installation failure.
                throw;//Caller will catch
            }
            catch (Exception ex)
            {
                _log.Error("Failed to install on " + ip, ex);
            }
            finally
            {
                // always close the client
                try
                {
                    // If the constructor or CreateConnectionInfo threw, sshClient is null. The
                    // exception this causes here is swallowed by the empty catch, and so is any
                    // failure to disconnect.
                    if (sshClient.IsConnected)
                    {
                        sshClient.Disconnect();
                    }
                    sshClient.Dispose();
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// The script can only be installed when scp exists on the host, the upload succeeds, and
        /// the file is made executable; the method returns false with a message when either of the
        /// first two fails.
        /// </summary>
        private bool CopyInstallationFile(SshClient sshClient, string remoteIp, string remoteUser, string remoteUserPassword, int port, bool isSSH, out string responseMessage)
        {
            //Verify SCP exists on Machine
            responseMessage = string.Empty;
            int which_scp_status;
            string stderr;
            // which exits with 0 only when scp is found on the PATH. The uploaded file itself
            // travels over a separate SCP connection that CopyFile opens.
            var ans = ExecuteInstallCommand(sshClient, "which scp", remoteUserPassword, out which_scp_status, out stderr);
            if (which_scp_status != 0)
            {
                responseMessage = "Failed to copy file to " + remoteIp + ": No SCP installed";
                return false;
            }

            if (!CopyFile(remoteIp, remoteUser, remoteUserPassword,port,isSSH, out responseMessage))
            {
                return false;
            }

           //Make new file executable
            var v = ExecuteCommand(sshClient, "chmod 755 /tmp/cu_deploy.sh", _CommandTimeOut);

           return true;
        }

        /* 
		This function receives as argument the return code for the cu_deploy.sh executed as a pre-requisite for the Linux DI source. 
		The architecture of the return code to print on the screen is the following: 
		WARNING: the errors are turned to warnings (rather than errors) in order to allow the optional rin of the script without causing unnecessary output during 		install time of the agent.
		<Number>: Reason
		Number = 222: Not relevant (status, do nothing). Reason = Printf "OS not supported at the moment." exit 222
		Number = 66: epel repository could no be installed. Printf usage exit 66
		Number = 80: Printf "No Sudo rights to install packages." exit $SUDO_ERR1
		Number = 90: Printf "$arg_error" exit 20
		Number = 92: Printf "$Command_err" exit 92 
		Number = 93: Printf "$Command_err" exit 90 
		Number = 94: Printf "No Package was requested to be installed" Printf exit 0 
		Number = 99: Printf attach err_msg exit 1 
		Number = else (value is zero): All Good. exit $INSTALLED */
            private string GetLinuxResultCodeToString(int installResult, string strCommandError)
        {
            // Code 0 gives an empty string, which callers read as success. Codes not listed return
            // the stderr text from the command; for example, 93 gives "Wrong Command was given"
            // and 7 gives whatever the script wrote to stderr.
            string errorMessage = string.Empty;
            if (installResult == 66)
            {
                errorMessage = "EPEL repository could no be installed.";
            }
            else if (installResult == 80)
            {
                errorMessage = NO_SUDO_STR;
            }
            else if (installResult == 90)
            {
                errorMessage = "Wrong number of variable were given";
            }
            else if (installResult == 92)
            {
                errorMessage = "No command was given";
            }
            else if (installResult == 93)
            {
                errorMessage = "Wrong Command was given";
            }
            else if (installResult == 94)
            {
                errorMessage = "No Package was requested to be installed";
            }
            else if (installResult == 99)
            {
                errorMessage = "No password was given (wrong flags given).";
            }
            else if (installResult == 222)
            {
                errorMessage = "OS not supported at the moment.";
            }
            else if (installResult != 0)
            {
                errorMessage = strCommandError;
            }
            return errorMessage;
        }

        /// <summary>
        /// Starts with six packages that are needed on any host. Only RHEL-style major versions 6
        /// and 7 add the procps and util-linux variants, so version 8 or an unknown version
        /// installs six.
        /// </summary>
        private List<string> CalculatePackageList(SshClient sshClient)
        {
            var packageList = new List<string>();
            packageList.Add("bc");
            packageList.Add("sed");
            packageList.Add("gawk");
            packageList.Add("coreutils");
            packageList.Add("sysstat");
            packageList.Add("net-tools");

            // Can set _osMajorVersion on this instance as a side effect. Data collection later
            // reads that value until Stop clears it.
            CheckLinuxVersion(sshClient);

            if (_osMajorVersion == 6)
            {
                packageList.Add("procps");
                packageList.Add("util-linux-ng");

            }
            else if(_osMajorVersion== 7)
            {
                packageList.Add("procps-ng");
                packageList.Add("util-linux");
            }
            return packageList;
        }

        /// <summary>
        /// Queries the host only while the version is still unknown, so after it succeeds each
        /// later call uses the cached value.
        /// </summary>
        private void CheckLinuxVersion(SshClient sshClient)
        {
            //In case the linux version did not retrieved in the cu_deploy.sh
            if (_osMajorVersion == 0)
            {
                var strVersion = ExecuteCommand(sshClient, "rpm -E '%{rhel}'", _CommandTimeOut);
                // TryParse sets the field to 0 on failure, for example when the output is not an
                // integer, so the next call asks the host again.
                int.TryParse(strVersion, out _osMajorVersion);
            }
        }

        /// <summary>
        /// Runs the deploy script once per package so that each failure is found and counted.
        /// errorCounter counts every failure, while errorMessage keeps only the last one.
        /// </summary>
        private void HandleErrors(SshClient sshClient, string password, List<string> packageList, out string errorMessage, out int errorCounter)
        {

            errorCounter = 0;
            errorMessage = string.Empty;
            
            
            int resultCode = 0;
            string stderr = "";
            // One more step than there are packages, so the final report reaches 100 percent.
            int packIndex = packageList.Count + 1;//+1 for conclusion
            // packageList[0] requires a list that is not empty, which holds here because
            // CalculatePackageList always returns at least six entries.
            OnPackageInstalled(CalculateProgress(1, packIndex), packageList[0]);
            for (int i = 0; i < packageList.Count; i++)
            {
                //Used cu_deploy to create yum/sudo errors message
                string packageName = packageList[i];
                var strPackInstallResult = ExecuteInstallCommand(sshClient, "/tmp/cu_deploy.sh -p " + QuoteForShell(password) + " -c package -r " + packageName, password, out resultCode, out stderr);
                var strLinuxResultCodeToString = GetLinuxResultCodeToString(resultCode, stderr);

                if (strLinuxResultCodeToString.CompareTo(string.Empty) != 0)
                {
                    errorCounter = errorCounter + 1;
                    // Each failure replaces the previous text, so with three failures only the
                    // third package is named.
                    errorMessage = "Failed to install '" + packageName + "'. " + strLinuxResultCodeToString;
                }
                // With eight packages packIndex is 9: the first report before the loop is 11
                // percent, after package i the report is (i + 2) / 9, and after the last one it is
                // 100.
                var progress = CalculateProgress(i + 1 + 1, packIndex);
                var nextPackageName = (i + 1 < packageList.Count) ? packageList[i + 1] : string.Empty;
                OnPackageInstalled(progress, nextPackageName);
            }
            
            
        }

        /// <summary>
        /// The result is truncated rather than rounded; for example, 1 of 9 gives 11.1 and is
        /// reported as 11.
        /// </summary>
        private int CalculateProgress(double index,double max)
        {
            return (int)((index / max)*100);
        }

        private void OnPackageInstalled(int progress,string packageName)
        {
            if (PackageInstalled != null)
            {
                PackageInstalled(progress, packageName);
            } 
        }

        /// <summary>
        /// In password mode it uses password authentication. In key mode remoteUserPassword must
        /// hold the private key text, because it is parsed as a key file.
        /// </summary>
        private ConnectionInfo CreateConnectionInfo(string remoteIp, int port, string remoteUser, string remoteUserPassword, bool isSSH)
        {
            // When UserUtils.ExtractUserAndDomain reports a domain, the login name becomes
            // user@domain with the letter case kept as given.
            if (UserUtils.ExtractUserAndDomain(out string sUser, out string sDomain, remoteUser))
                remoteUser = sUser + "@" + sDomain; //The passing of the domain is case sensitive
            _log.DebugFormat("Linux CreateConnectionInfo with sUser {0} isSSH {1}", sUser, isSSH);
            ConnectionInfo result = null;
            if (!isSSH)
            {
                result = new ConnectionInfo(remoteIp, port, remoteUser, new PasswordAuthenticationMethod(remoteUser, remoteUserPassword));
            }
            else
            {
                // The key text is wrapped in a stream because PrivateKeyFile loads a key from a
                // stream. The key is parsed in the constructor, which is why the stream can be
                // disposed inside this block.
                using (Stream stream = remoteUserPassword.ToStream())
                {
                    var pkf = new PrivateKeyFile(stream);
                    var keyFiles = new[] { pkf };
                    var methods = new List<AuthenticationMethod>();

                    methods.Add(new PrivateKeyAuthenticationMethod(remoteUser, keyFiles));

                    result = new ConnectionInfo(remoteIp, port, remoteUser, methods.ToArray());
                }
            }

            result.Timeout = TimeSpan.FromSeconds(RunCommandTimeoutInSeconds);

            return result;
        }

        /// <summary>
        /// Runs the upload on a separate task so that a connection that hangs, such as one with a
        /// wrong password, cannot block the caller past _copyFileTimeoutMs.
        /// </summary>
        private bool CopyFile(string remoteIp, string remoteUser, string remoteUserPassword, int port, bool isSSH,out string responseMessage)
        {            
            responseMessage = string.Empty;
            var fileCopyError = "Failed to copy file to " + remoteIp;
            ScpClient scpClient = null;
            try
            {
                var cancellationTokenSource = new CancellationTokenSource();
                var cancellationToken = cancellationTokenSource.Token;
            
                scpClient = new ScpClient(CreateConnectionInfo(remoteIp, port, remoteUser, remoteUserPassword,isSSH));

                var task = Task<string>.Factory.StartNew(() => CopyCUDeployScript(scpClient, fileCopyError), cancellationToken);

                // WaitAny returns -1 when the timeout passes before the task finishes.
                if (Task.WaitAny(new Task[] { task }, _copyFileTimeoutMs) == -1) // this thread is still hanging due to wrong password
                {
                    responseMessage = fileCopyError + ": " + TIMEOUT_ERROR;
                    // A token passed to StartNew only stops a task that has not started yet. An
                    // upload already in progress keeps running while the finally block disposes
                    // its client.
                    cancellationTokenSource.Cancel();
                    return false;
                }

                // An empty string from CopyCUDeployScript means success; any other text is the
                // reason for the failure.
                responseMessage = task.Result;

                if(!responseMessage.IsNullOrEmpty())
                {
                    return false;
                }

                return true;
            }
            catch(Exception e)
            {
                _log.Error(fileCopyError, e);
            }
            finally
            {
                // always close the client
                try
                {
                    // If the constructor threw, scpClient is null, and the empty catch absorbs the
                    // resulting exception.
                    if (scpClient.IsConnected)
                    {
                        scpClient.Disconnect();
                    }
                    scpClient.Dispose();
                }
                catch { }
            }

            return false;
        }

        /// <summary>
        /// Returns an error text instead of throwing, because it runs inside a task whose result
        /// CopyFile reads.
        /// </summary>
        private string CopyCUDeployScript(ScpClient scpClient, string fileCopyError)
        {
            var errorMessage = string.Empty;
            try
            {
                scpClient.Connect();

                // Returns null when the resource is not embedded. The null check below only
                // protects the Dispose call.
                var cuDeployStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(CU_DEPLOY_BASH_FILE);
                try
                {
                    // Upload the file to the remote machine
                    scpClient.Upload(cuDeployStream, CU_DEPLOY_BASH_FILE_IN_LINUX);
                }
                finally
                {
                    if (cuDeployStream != null)
                    {
                        cuDeployStream.Dispose();
                    }
                }

                scpClient.Disconnect();
            }
            catch (Exception e)
            {
                errorMessage = fileCopyError;
                _log.Error(errorMessage, e);
                // Only these two messages are given a specific reason. Any other failure returns
                // just the generic copy error.
                if (e.Message.Contains(PERMISSION_DENIED_ERROR))
                {
                    errorMessage = errorMessage + ": " + NO_SUDO_STR;
                }
                else if (e.Message.Contains(AUTHENTICATION_FAILED_ERROR))
                {
                    errorMessage = errorMessage + ": " + AUTHENTICATION_FAILED_ERROR;
                }
            }

            return errorMessage;
        }

        #region Data Methods

        /// <summary>
        /// Depends on GetFirstData having created _linuxMachine. The order also matters: the disk
        /// step writes CPU and average disk values into the machine, and the process step writes
        /// its process count.
        /// </summary>
        public LinuxData RefreshData()
        {            
            var machineData = new LinuxData();
            CreateMachineStaticPerfData();
            machineData.Computer = _linuxMachine;
            machineData.Processes = CreateProcesses();
            machineData.LogicalDisks = CreateLogicalDisks();

            return machineData;
        }

        /// <summary>
        /// Builds the uptime command once in the constructor. It reads /proc/uptime, drops the
        /// fraction and prints days, hours and minutes; for example, 90061 seconds prints "1,1,1".
        /// </summary>
        private void BuildCommands()
        {
            var uptimeCommandBuilder = new StringBuilder();
            uptimeCommandBuilder.Append(
                "uptime=$(</proc/uptime); uptime=${uptime%%.*}; minutes=$(( uptime/60%60 )); hours=$(( uptime/60/60%24 )); days=$(( uptime /60/60/ 24 )); echo ");
            uptimeCommandBuilder.Append(APOSTROPHE_CHAR);
            uptimeCommandBuilder.Append("$days,$hours,$minutes");
            uptimeCommandBuilder.Append(APOSTROPHE_CHAR);

            _uptimeCmd = uptimeCommandBuilder.ToString();
        }

        /// <summary>
        /// Failures from commands do not abort this method: each command returns an empty string
        /// that becomes a sentinel. Only an exception inside this block stops the remaining steps,
        /// and it is logged.
        /// </summary>
        private void CreateMachine(string computerName)
        {
            _linuxMachine = new LinuxComputer();
            try
            {
                _linuxMachine.ComputerFQDN = computerName;
                // Name and ComputerName are set only when the name contains a dot; for example,
                // "db01.corp.local" gives "db01", and a name without a dot leaves them unset here.
                int fqdnIndex = computerName.IndexOf(".");
                if (fqdnIndex != -1)
                {
                    _linuxMachine.Name=_linuxMachine.ComputerName = computerName.Remove(fqdnIndex);
                }
                _linuxMachine.GeneratedGuid = GuidUtils.CreateByName(PROVIDER_SIGNATURE_GUID, _linuxMachine.Identity);

                // Output that is not a number becomes the int sentinel -2. GetProcCPU checks for a
                // value greater than zero before dividing, so a sentinel gives no CPU data instead
                // of a negative percentage.
                _linuxMachine.CPULogicalProcessors = SafeConvertToInt(ExecuteCommand("nproc --all", "CPULogicalProcessors"));
                _linuxMachine.Processes = SafeConvertToInt(ExecuteCommand(PS_COMMAND, "TotalProcesses"));
                GetFirstOSData();
                // Passes _sshClient directly, so this only works after Start. The version is
                // cached for all later refreshes.
                CheckLinuxVersion(_sshClient);
                _linuxMachine.OSMajorVersion = _osMajorVersion;
            }
            catch (Exception ex)
            {
                _log.Error("LinuxCollectorProvider - Failed to create linux machine " + _host, ex);
          }
        }

        /// <summary>
        /// Refreshes the machine-level values in place on _linuxMachine and pauses between command
        /// groups. An ObjectDisposedException is passed on, and other errors are logged unless they
        /// come after Stop.
        /// </summary>
        private void CreateMachineStaticPerfData()
        {
            try
            {
                var intervalSeconds = UptimeHelper.GetIntervalSeconds(_diskIntervalSW, ref _previousDiskIntervalSeconds);

                /*Operation System Data*/
                _linuxMachine.OperatingSystem = ExecuteCommand("cat /etc/system-release", "OperatingSystem");
                _linuxMachine.SystemType = ExecuteCommand("uname -m", "SystemType");

                // Adds the time since the previous refresh to the uptime value set by
                // GetFirstOSData, rather than reading uptime again from the host.
                _linuxMachine.UptimeInSeconds += intervalSeconds;

                Thread.Sleep(_sleepTimeBetweenCommands);

                /*Computer System & Network Data*/
                GetComputerSytemAndOsPhysicalMemory();

                Thread.Sleep(_sleepTimeBetweenCommands);

                GetTime();
                GetNet();
                Thread.Sleep(_sleepTimeBetweenCommands);
            }
            catch (ObjectDisposedException)
            {
                throw;
            }
            catch (Exception e)
            {
                // After Stop the machine is null and the session is closed, so failures are
                // expected and are not logged.
                if (_linuxMachine == null && !_isConnected)
                    return;
                _log.Error("Failed to get machine data for SSH Client with host " + _host, e);
            }
        }

        /// <summary>
        /// Reads MemTotal and MemFree, which /proc/meminfo lists in that order, so the first line
        /// is the total and the second is the free amount.
        /// </summary>
        private void GetComputerSytemAndOsPhysicalMemory()
        {
            var memory = ExecuteCommand("grep -e MemTotal -e MemFree /proc/meminfo", "MemoryUtilization").
                Split(new string[] { "\n" }, StringSplitOptions.None);
            if (memory.Length < 2)
            {
                _linuxMachine.MemoryUtilization = COUNTERS_NO_DATA;
                return;
            }

            var totalMemory = GetMemoryValue(memory[0]);
            // A zero or missing total returns before any division, leaving Memory and
            // MemoryUtilization with their earlier values.
            if (totalMemory == COUNTERS_NO_DATA || totalMemory == 0)
            {
                return;
            }
            _linuxMachine.Memory = totalMemory * DEFAULT_MAX_MEMORY_SIZE_IN_MB;

            var freeMemory = GetMemoryValue(memory[1]);
            if (freeMemory == COUNTERS_NO_DATA)
            {
                return;
            }
            // Uses MemFree, not MemAvailable. For example, a total of 16000000 and free memory of
            // 4000000 give (12000000 / 16000000) * 100, which is 75.
            _linuxMachine.MemoryUtilization = (totalMemory - freeMemory) / totalMemory * 100;
        }

        /// <summary>
        /// A line such as "MemTotal:  16318504 kB" splits into three elements, and the number is
        /// element 1. A line with fewer than two elements gives the no-data sentinel.
        /// </summary>
        private float GetMemoryValue(string memoryLine)
        {
            var parsedLine = GetLineElements(memoryLine);
            if (parsedLine.Count < 2)
            {
                return COUNTERS_NO_DATA;
            }
            return ConvertToFloat(parsedLine[1]);
        }

        /// <summary>
        /// Turns the cumulative counters into per-second rates by comparing them with the previous
        /// sample held in the _prev fields. The first call after Start or Stop only sets that
        /// baseline.
        /// </summary>
        private void GetNet()
        {
            var network = GetIfConfig();
            _linuxMachine.PhysicalAddresses = string.Join("\n", network.PhysicalAddresses.ToArray());
            // The total is RX plus TX. If only one of them has data, that one is used; if neither
            // does, the result is the no-data sentinel.
            double currNetTotal = SafeSumCounters(network.RXSum, network.TXSum);

            if (_prevDateTime == DateTime.MinValue)
            {
                _prevDateTime = DateTime.UtcNow;
                _prevNetTotal = currNetTotal;
                _prevRXSum = network.RXSum;
                _prevTXSum = network.TXSum;
                _prevRXErrorsSum = network.RXErrorsSum;
                _prevTXErrorsSum = network.TXErrorsSum;
                // The first sample gives no rates: each value becomes the no-data sentinel when
                // its counter is missing, and the error sentinel otherwise.
                _linuxMachine.NetTotal =
                    _prevNetTotal == COUNTERS_NO_DATA ? COUNTERS_NO_DATA : ERROR_COUNTERS;
                _linuxMachine.NetReceived =
                    _prevRXSum == COUNTERS_NO_DATA ? COUNTERS_NO_DATA : ERROR_COUNTERS;
                _linuxMachine.NetSent =
                    _prevTXSum == COUNTERS_NO_DATA ? COUNTERS_NO_DATA : ERROR_COUNTERS;
                _linuxMachine.NetErrIn =
                    _prevRXErrorsSum == COUNTERS_NO_DATA ? COUNTERS_NO_DATA : ERROR_COUNTERS;
                _linuxMachine.NetErrOut =
                    _prevTXErrorsSum == COUNTERS_NO_DATA ? COUNTERS_NO_DATA : ERROR_COUNTERS;
                return;
            }
            DateTime currDateTime = DateTime.UtcNow;
            var currRXSum = network.RXSum;
            var currTXSum = network.TXSum;
            var currRXErrorsSum = network.RXErrorsSum;
            var currTXErrorsSum = network.TXErrorsSum;
            // For example, a previous RX sum of 1000000 and a current one of 1600000, taken 30
            // seconds apart, give 20000 per second.
            _linuxMachine.NetTotal = SafeAverageCalc(_prevNetTotal, currNetTotal, currDateTime);
            _linuxMachine.NetReceived = SafeAverageCalc(_prevRXSum, currRXSum, currDateTime);
            _linuxMachine.NetSent = SafeAverageCalc(_prevTXSum, currTXSum, currDateTime);
            _linuxMachine.NetErrIn = SafeAverageCalc(_prevRXErrorsSum, currRXErrorsSum, currDateTime);
            _linuxMachine.NetErrOut = SafeAverageCalc(_prevTXErrorsSum, currTXErrorsSum, currDateTime);

            // The baseline moves forward on every call, so each rate covers only the time since
            // the previous refresh.
            _prevDateTime = currDateTime;
            _prevNetTotal = currNetTotal;
            _prevRXSum = currRXSum;
            _prevTXSum = currTXSum;
            _prevRXErrorsSum = currRXErrorsSum;
            _prevTXErrorsSum = currTXErrorsSum;
        }

        /// <summary>
        /// Chooses a parser for the ifconfig output format. IGEL systems use the OS6 parser for
        /// version 6 and the OS7 parser for anything else; other systems use OS6 for 6, OS7 for 7
        /// or 8, and otherwise return empty sums.
        /// </summary>
        private IfConfig GetIfConfig()
        {
            var ifconfigData = new IfConfig();
            var ifconfig = ExecuteCommand("/sbin/ifconfig", "Net, PhysicalAddresses").Split(new string[] { "\n" }, StringSplitOptions.None);
            // Needs OperatingSystem to have been read earlier in the same refresh. A null value
            // throws here, and the caller catches the exception.
            if ((_linuxMachine.OperatingSystem).ToLowerInvariant().Contains("igel"))
            {
                if (_osMajorVersion == 6)
                {
                    return IfConfigOS6(ifconfig);
                }
                return IfConfigOS7(ifconfig);
            }
            if (_osMajorVersion == 6)
            {
                return IfConfigOS6(ifconfig);
            }

            if (_osMajorVersion == 7 || _osMajorVersion == 8)
            {
                return IfConfigOS7(ifconfig);
            }
            return ifconfigData;
        }

        /// <summary>
        /// Parses the older net-tools layout. The line is split on single spaces, so the indices
        /// count the empty tokens from the indentation, and the values of every interface in the
        /// output are added together.
        /// </summary>
        private IfConfig IfConfigOS6(string[] ifconfig)
        {
            var ifconfigData = new IfConfig();
            try
            {
                foreach (var line in ifconfig)
                {
                    var parsedLine = line.Split(new string[] { " " }, StringSplitOptions.None);
                    // have a physical address
                    if (line.Contains(HWADDR_STRING))
                    {
                        // This line starts with the interface name, padded to a fixed width, so the
                        // address is the token after HWaddr rather than one at a fixed index.
                        var address = parsedLine.GetElementByIndex(Array.IndexOf(parsedLine, HWADDR_STRING) + 1);
                        if (!address.IsNullOrEmpty())
                        {
                            ifconfigData.PhysicalAddresses.Add(address);
                        }
                    }
                    // RX/TX summary and Errorsounters
                    else if (line.Contains(ERRORS_STRING))
                    {
                        // In "          RX packets:123 errors:0 ...", which is indented by ten
                        // spaces, tokens 0 to 9 are empty, token 10 is the direction and token 12
                        // is "errors:0".
                        var reading = parsedLine.GetElementByIndex(12);

                        var elementIndex = reading.IndexOf(':');
                        if (elementIndex != -1)
                        {
                            reading = reading.Substring(elementIndex + 1);
                            var line_direction = parsedLine.GetElementByIndex(10);
                            if (line_direction.CompareTo(RX_STRING) == 0)
                            {
                                ifconfigData.AddToRxErrorsSum(reading);
                            }
                            else if (line_direction.CompareTo(TX_STRING) == 0)
                            {
                                ifconfigData.AddToTxErrorsSum(reading);
                            }

                        } 
                    }
                    else if (line.Contains(RX_STRING))
                    {
                        // In the "RX bytes:1234 (1.2 KB)  TX bytes:5678 (5.6 KB)" line, token 11
                        // holds the RX bytes and token 16 the TX bytes, so one line gives both
                        // totals.
                        var reading = parsedLine.GetElementByIndex(11);
                        var elementIndex = reading.IndexOf(':');
                        if (elementIndex != -1)
                        {
                            ifconfigData.AddToRxSum(reading.Substring(elementIndex + 1));
                        }
                        reading = parsedLine.GetElementByIndex(16);
                        elementIndex = reading.IndexOf(':');
                        if (elementIndex != -1)
                        {
                            ifconfigData.AddToTxSum(reading.Substring(elementIndex + 1));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception throws away the partial sums, so every counter falls back to no
                // data instead of a total for only some interfaces.
                ifconfigData = new IfConfig();
                _log.Error("Failed to update ifConfig for machine " + _host + " (OS6)", ex);
            }
            return ifconfigData;
        }
        
        /// <summary>
        /// Parses the newer net-tools layout, which is indented by eight spaces. Token 8 names the
        /// line type, and the values are read at fixed positions.
        /// </summary>
        private IfConfig IfConfigOS7(string[] ifconfig)
        {
            var ifconfigData = new IfConfig();
            try
            {
                foreach (var line in ifconfig)
                {
                    var parsedLine = line.Split(new string[] { " " }, StringSplitOptions.None);
                    // have a physical address
                    if (line.Contains(ETHER_STRING))
                    {
                        // In "        ether 00:0c:29:aa:bb:cc  txqueuelen 1000", token 8 is
                        // "ether" and token 9 is the address.
                        var address = parsedLine.GetElementByIndex(9);
                        if (!address.IsNullOrEmpty())
                        {
                            ifconfigData.PhysicalAddresses.Add(address);
                        }
                    }
                    // RX/TX summary and Errorsounters
                    else if (line.Contains(ERRORS_STRING) && parsedLine.Length >= 10)
                    {
                        // In "        RX errors 0  dropped 0 ...", token 8 is the direction and
                        // token 10 is the error count.
                        var reading = parsedLine.GetElementByIndex(10);
                        var line_direction = parsedLine.GetElementByIndex(8);
                        if (line_direction.CompareTo(RX_STRING) == 0)
                        {
                            ifconfigData.AddToRxErrorsSum(reading);
                        }
                        else if (line_direction.CompareTo(TX_STRING) == 0)
                        {
                            ifconfigData.AddToTxErrorsSum(reading);
                        }
                    }
                    else if (line.Contains(RX_STRING))
                    {
                        // In "        RX packets 1234  bytes 567890 (554.5 KiB)", token 13 is the
                        // byte count. The TX line has the same layout.
                        ifconfigData.AddToRxSum(parsedLine.GetElementByIndex(13));
                    }
                    else if (line.Contains(TX_STRING))
                    {
                        ifconfigData.AddToTxSum(parsedLine.GetElementByIndex(13));
                    }
                }
            }
            catch (Exception ex)
            {
                ifconfigData = new IfConfig();
                _log.Error("Failed to update ifConfig for machine " + _host + " (OS7)", ex);
            }
            return ifconfigData;
        }

        /// <summary>
        /// Returns the change per second of a cumulative counter between the stored baseline time
        /// and currentTime. If either value is a sentinel, no rate is computed.
        /// </summary>
        private double SafeAverageCalc(double firstProp, double secondProp, DateTime currentTime)
        {
            if (!IsPropertyValid(firstProp) || !IsPropertyValid(secondProp))
            {
                return COUNTERS_NO_DATA;
            }
            var diff = secondProp - firstProp;
            var seconds = (currentTime - _prevDateTime).TotalSeconds;
            // Counters are cumulative. A negative difference, as after an interface reset or
            // reboot, yields no data instead of a negative rate. The result is per second over the
            // time that passed.
            if (diff >= 0 && seconds > 0)
            {
                return (diff / seconds);
            }
            return COUNTERS_NO_DATA;
        }

        /// <summary>
        /// Public check that a counter value is neither of the two sentinels.
        /// </summary>
        public bool IsPropertyValid(double prop)
        {
            return prop != COUNTERS_NO_DATA && prop != ERROR_COUNTERS;
        }

        /// <summary>
        /// The date format is parsed with the invariant culture, so the result does not depend on
        /// the collector's locale. Output that cannot be parsed leaves the previous local time in
        /// place.
        /// </summary>
        private void GetTime()
        {
            if (DateTime.TryParse(ExecuteCommand("date '+%Y-%m-%d %H:%M:%S'", "ComputerLocalTime"), 
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, 
                out DateTime result))
            {
                _linuxMachine.ComputerLocalTime = result;
            }
        }

        /// <summary>
        /// Turns the "days,hours,minutes" output of _uptimeCmd into a boot time. Output without
        /// exactly three parts, or with a part that is not a number, leaves Uptime unchanged.
        /// </summary>
        private void GetFirstOSData()
        {
            var uptimeData = ExecuteCommand(_uptimeCmd, "Uptime");
            var uptimeSplit = uptimeData.Split(new string[] { "," }, StringSplitOptions.None);
            if (uptimeSplit != null && uptimeSplit.Length == 3)
            {
                int days, hours;
                if (int.TryParse(uptimeSplit[0], out days) && int.TryParse(uptimeSplit[1], out hours))
                {
                    int minutes;
                    if (int.TryParse(uptimeSplit[2], out minutes))
                    {
                        try
                        {
                            DateTime computerStartup = DateTime.Now;
                            // Uses the collector's own clock, DateTime.Now, and minute precision.
                            // For example, "1,1,1" gives a boot time 1 day, 1 hour and 1 minute
                            // before now.
                            computerStartup = computerStartup.AddDays(-days).AddHours(-hours).AddMinutes(-minutes);
                            _linuxMachine.Uptime = computerStartup;
                            _linuxMachine.UptimeInSeconds = UptimeHelper.GetUpTimeSeconds(computerStartup);
                        }
                        catch (Exception e)
                        {
                            if (_linuxMachine == null && !_isConnected)
                                return;
                            _log.Error("Failed to update machine UpTime - " + uptimeData + " ", e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one record per process from ps, adds disk I/O and executable paths, and then
        /// drops records that seem to have ended between the commands. Errors give an empty list,
        /// except an ObjectDisposedException, which is passed on.
        /// </summary>
        private List<LinuxProcess> CreateProcesses()
        {
            try
            {
                // ps prints a header line first, which CreateBasicProcesses skips. lstart is the
                // last column, so its five date elements end each line.
                var prioritiesAbsPath = "/bin/ps axo pid,user,ppid,nice,pcpu,rss,nlwp,comm,lstart,";
                var processes = CreateBasicProcesses(prioritiesAbsPath);
                if (processes.Count > 0)
                {
                    var isProcessDiskIOInformationPresent = UpdateProcessesDiskIO(processes);                    
                    Thread.Sleep(_sleepTimeBetweenCommands);
                    var isExePathInformationPresent = UpdateProcessesExePath(processes);
                    //removing all the irelevant process (the process is probably got killed).
                    var processNotAliveList = new List<string>();
                    foreach (var process in processes)
                    {
                        // Each test applies only when its data source returned something, so a
                        // host without pidstat or sudo rights does not lose all of its processes.
                        if ((isProcessDiskIOInformationPresent && process.Value.DiskRead == ERROR_COUNTERS && process.Value.DiskWrite == ERROR_COUNTERS)
                            ||
                            isExePathInformationPresent && process.Value.ExePath == string.Empty)
                        {
                            processNotAliveList.Add(process.Key);
                        }
                    }
                    // Keys are collected first and removed afterwards, because changing a
                    // Dictionary while enumerating it throws.
                    processNotAliveList.ForEach(prKey => processes.Remove(prKey));
                }
                if (_linuxMachine != null)
                {
                    _linuxMachine.Processes = processes.Count;
                }
                return new List<LinuxProcess>(processes.Values);
            }
            catch (ObjectDisposedException)
            {
                throw;//Caller will catch
            }
            catch (Exception e)
            {
                _log.Error("Failed to get processes data for SSH Client with host " + _host, e);
            }
            return new List<LinuxProcess>();
        }

        /// <summary>
        /// Keys the records by PID text so that the pidstat and exe-path steps can look them up.
        /// </summary>
        private Dictionary<string, LinuxProcess> CreateBasicProcesses(string ps_cmd)
        {
            var processes = new Dictionary<string, LinuxProcess>();
            var psData = ExecuteCommand(ps_cmd, "Process pid,user,ppid,nice,cpu,memory,threads,name").
                Split(new string[] { "\n" }, StringSplitOptions.None);
            // Starts at 1 to skip the ps header line.
            for (var i = 1; i < psData.Length; i++)
            {
                try
                {
                    var line = GetLineElements(psData[i]);
                    if (line.Count > 0)
                    {
                        int pidInt;
                        // Lines that do not begin with a numeric PID are skipped.
                        if (int.TryParse(line[0], out pidInt))
                        {
                            // A name with spaces (e.g. "Web Content") spans several elements before lstart's five.
                            int nameLength = Math.Max(1, line.Count - 12);
                            // pcpu is divided by the logical CPU count, and rss, which ps reports
                            // in KiB, is multiplied by 1024 so MemoryWorkingSet is in bytes.
                            var p = new LinuxProcess
                            {
                                ComputerName = _linuxMachine?.ComputerName,
                                ComputerFQDN = _linuxMachine?.ComputerFQDN,
                                PID = line[0],
                                User = line.GetElementByIndex(1),
                                PPID = line.GetElementByIndex(2),
                                NicePriority = line.GetElementByIndex(3),
                                CPU = GetProcCPU(line.GetElementByIndex(4)),
                                MemoryWorkingSet = GetMemorySize(line.GetElementByIndex(5)),
                                NumThreads = ConvertToFloat(line.GetElementByIndex(6)),
                                Name = string.Join(" ", line.Skip(7).Take(nameLength))
                            };
                            // start date (from ps lstart) is 5 elements (thats what + 8 is about, together with index #7), and not always present
                            if (line.Count >= 13) // if ps succeeded
                            {
                                string day_of_week = line.GetElementByIndex(7 + nameLength);
                                string month = line.GetElementByIndex(8 + nameLength);
                                string day = line.GetElementByIndex(9 + nameLength);
                                string p_time = line.GetElementByIndex(10 + nameLength);
                                string year = line.GetElementByIndex(11 + nameLength);
                                p.StartTime = GetProcessStartTime(day_of_week, month, day, p_time, year);
                            }
                            p.GeneratedGuid = GuidUtils.CreateByName(PROVIDER_SIGNATURE_GUID, p.Identity);
                            // A repeated PID makes Add throw. The catch below logs the error and
                            // moves on to the next line, keeping the first record.
                            processes.Add(p.PID, p);                            
                        }
                    }
                }
                catch (Exception e)
                {
                    if (_linuxMachine == null && !_isConnected)
                        return processes;
                    _log.Error("Failed to create processes", e);
                }
            }
            return processes;
        }

        /// <summary>
        /// The format expects the five lstart elements; d accepts a day of one or two digits. Text
        /// that does not match returns default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime GetProcessStartTime(string day_of_week, string month, string day, string time, string year)
        {
            const string timeFormat = "ddd MMM d HH:mm:ss yyyy";

            var line = $"{day_of_week} {month} {day} {time} {year}";
            if (DateTime.TryParseExact(line, timeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime result))
            {
                return result;
            }
            _log.Debug("Failed to parse time= " + line + " with format " + "["+timeFormat+"]");
            return default(DateTime);
        }

        /// <summary>
        /// For example, a pcpu of 150 on a host with 4 logical processors gives 37.5, so one
        /// process cannot exceed 100 percent of the machine.
        /// </summary>
        private float GetProcCPU(string cpu)
        {
            float percentCPU = ConvertToFloat(cpu);
            if (percentCPU >= 0 && _linuxMachine != null && _linuxMachine.CPULogicalProcessors > 0)
            {
                return percentCPU / _linuxMachine.CPULogicalProcessors;
            }
            return COUNTERS_NO_DATA;
        }

        /// <summary>
        /// Returns false when there is no usable output or no PID column, which tells
        /// CreateProcesses not to drop processes on the basis of disk data.
        /// </summary>
        private bool UpdateProcessesDiskIO(Dictionary<string, LinuxProcess> processes)
        {            
            // pidstat takes two samples one second apart, and grep keeps only the summary header
            // and rows. S_TIME_FORMAT=iso is an environment assignment passed through sudo.
            string cmd = "sudo -S S_TIME_FORMAT=iso pidstat -d -p ALL 1 2 | grep ^Average";
            if (!_isSSH)
            {
                cmd = "echo " + QuoteForShell(_password) + " | " + cmd;
            }
            var diskIO = ExecuteCommand(cmd, "Process DiskRead, DiskWrite").
                Split(new string[] { "\n" }, StringSplitOptions.None);
            // Splitting an empty result gives a single empty string, so that case counts as no
            // output.
            if (diskIO.Length == 0 || (diskIO.Length == 1 && diskIO[0].IsNullOrEmpty()))
            {
                // Retries with a localized summary keyword. If no French or German locale was
                // found, it repeats the English command.
                cmd = Getlinuxcmd();
                if (!_isSSH)
                {
                    cmd = "echo " + QuoteForShell(_password) +" | "+ cmd;
                }
                diskIO = ExecuteCommand(cmd, "Process DiskRead, DiskWrite").Split(new string[] { "\n" },
                        StringSplitOptions.None);
               if (diskIO.Length == 0 || (diskIO.Length == 1 && diskIO[0].IsNullOrEmpty()))
                {
                    UpdateProcessesDiskIOWithoutData(processes);
                    return false;
                }
            }
            // The first line is the summary header. Finding the columns by name keeps the lookup
            // working when pidstat versions add or reorder columns.
            GetProcessesDiskIoColumns(diskIO[0], out int pidColumn, out int diskReadColumn, out int diskWriteColumn);
            if (pidColumn == COMMAND_TIMEOUT_MS)
            {
                return false;
            }

            for (var i = 1; i < diskIO.Length; i++)
            {
                try
                {
                    var line = GetLineElements(diskIO[i]);
                    if (line.Count > 0)
                    {
                        LinuxProcess lx;
                        // A short line makes line[pidColumn] throw. That is caught and logged, and
                        // the processing goes on with the next line.
                        if (processes.TryGetValue(line[pidColumn], out lx))
                        {
                            // pidstat reports kB per second, and GetMemorySize turns this into
                            // bytes per second. A missing column gives no data only for that
                            // value.
                            lx.DiskRead = diskReadColumn != COMMAND_TIMEOUT_MS ? GetMemorySize(line[diskReadColumn]) : COUNTERS_NO_DATA;
                            lx.DiskWrite = diskWriteColumn != COMMAND_TIMEOUT_MS
                                ? GetMemorySize(line[diskWriteColumn])
                                : COUNTERS_NO_DATA;
                        }
                    }
                }

                catch (Exception e)
                {
                    _log.Error("Failed to update processes disk data", e);
                }
            }
            return true;
        }

        /// <summary>
        /// Looks for exact whole entries "french" or "german" in the locale -a list. Contains is
        /// case-sensitive, so an entry such as fr_FR.utf8 alone does not match.
        /// </summary>
        private string Getlinuxcmd()
        {
            string cmd = "sudo -S S_TIME_FORMAT=iso pidstat -d -p ALL 1 2 | grep ^Average";
            // linux_language is only filled by GetComputerlanguages. If that method never ran,
            // the list is empty and the English keyword is kept.
            if (linux_language.Contains("french"))
            {
                cmd = "sudo -S S_TIME_FORMAT=iso pidstat -d -p ALL 1 2 | grep ^Moyenne";
            }
            else if (linux_language.Contains("german"))
            {
                cmd = "sudo -S S_TIME_FORMAT=iso pidstat -d -p ALL 1 2 | grep ^Durchschnittlich";
            }
            return cmd;
        }

        /// <summary>
        /// Marks the values as no data rather than as errors, so this alone never makes
        /// CreateProcesses drop a process.
        /// </summary>
        private void UpdateProcessesDiskIOWithoutData(Dictionary<string, LinuxProcess> processes)
        {
            foreach (var process in processes.Values)
            {
                process.DiskRead = COUNTERS_NO_DATA;
                process.DiskWrite = COUNTERS_NO_DATA;
            }
        }

        /// <summary>
        /// Converts kB to bytes; for example, "2.5" gives 2560. The no-data sentinel is returned
        /// unchanged and not scaled.
        /// </summary>
        private float GetMemorySize(string memory)
        {
            var value = ConvertToFloat(memory);
            if (value == COUNTERS_NO_DATA)
            {
                return COUNTERS_NO_DATA;
            }

            return value * 1024;
        }

        /// <summary>
        /// Each column index is the int sentinel when its name is not in the header.
        /// </summary>
        private void GetProcessesDiskIoColumns(string firstLine, out int pidColumn, out int diskReadColumn, out int diskWriteColumn)
        {
            pidColumn = diskReadColumn = diskWriteColumn = 0;
            var diskIoColumns = GetLineElements(firstLine);
            pidColumn = GetDiskIoColumn("PID", diskIoColumns);
            diskReadColumn = GetDiskIoColumn("kB_rd/s", diskIoColumns);
            diskWriteColumn = GetDiskIoColumn("kB_wr/s", diskIoColumns);
        }

        /// <summary>
        /// Returns the index of the first element that matches exactly, with case, among the header
        /// elements.
        /// </summary>
        private int GetDiskIoColumn(string columnName, List<string> diskIoColumns)
        {
            int index = 0;
            while (index < diskIoColumns.Count)
            {
                if (diskIoColumns[index].CompareTo(columnName) == 0)
                {
                    return index;
                }
                index = index + 1;
            }
            return COMMAND_TIMEOUT_MS;
        }

        /// <summary>
        /// Sets ExePath for each PID found in the ls output. Returns false when the command gave
        /// nothing, which turns off pruning by missing path in CreateProcesses.
        /// </summary>
        private bool UpdateProcessesExePath(Dictionary<string, LinuxProcess> processes)
        {
            var ans = Run(_sshConnCommand, "ExePath");

            if (ans.Length == 0 || (ans.Length == 1 && ans[0].IsNullOrEmpty()))
            {
                return false;
            }
            for (var i = 0; i < ans.Length; i++)
            {
                try
                {
                    // Splits on a single space, so "/proc/1661/exe /usr/bin/bash" gives the link
                    // path and its target. When awk printed no target, the second element is
                    // empty.
                    var lineSplit = new List<string>(ans[i].Split(new string[] { " " }, StringSplitOptions.None));
                    if (lineSplit.Count > 1)
                    {
                        var path = lineSplit[0];
                        var pathSplit = new List<string>(path.Split(new string[] { "/" }, StringSplitOptions.None));
                        if (pathSplit.Count > 3) //Row is formatted as /proc/1661/exe
                        {
                            LinuxProcess lx;
                            var processId = pathSplit[2];
                            if (processes.TryGetValue(processId, out lx))
                            {
                                var processFullPath = lineSplit[1];

                                //Sometimes the full name is not returned in this command, extracting it from the /proc/<process_id>/exe
                                if (processFullPath.IsNullOrEmpty())
                                {
                                    processFullPath = path;
                                }

                                lx.ExePath = processFullPath;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Failed to update processes page faults", e);
                }
            }
            return true;
        }

        /// <summary>
        /// Runs the command and returns its output split into lines. Empty entries are kept, and an
        /// empty result gives one empty string.
        /// </summary>
        private string[] Run(string subCommand, string column)
        {
            return ExecuteCommand(subCommand, column).Split(new string[] { "\n" }, StringSplitOptions.None);
        }

        /// <summary>
        /// Runs the disk queries in order: df builds the records and sets their names, and the
        /// later steps only add values to disks found by that name. An ObjectDisposedException is
        /// passed on, and other errors give an empty list.
        /// </summary>
        private List<LinuxLogicalDisk> CreateLogicalDisks()
        {
            try
            {
                var disks = CreateBasicDisks();
                Thread.Sleep(_sleepTimeBetweenCommands);

                UpdateDisksdiskSpeed(disks);                
                UpdateDisksInode(disks);
                Thread.Sleep(_sleepTimeBetweenCommands);
                UpdateDisksFileSysType(disks);
                return new List<LinuxLogicalDisk>(disks.Values);
            }
            catch (ObjectDisposedException)
            {
                throw;//Caller will catch
            }
            catch (Exception e)
            {
                _log.Error("Failed to get logical disks data for SSH Client with host " + _host, e);
            }
            return new List<LinuxLogicalDisk>();
        }

        private Dictionary<string, LinuxLogicalDisk> CreateBasicDisks()
        {
            var disks = new Dictionary<string, LinuxLogicalDisk>();
            // NOTE: could be a space in the dist name, diskData will be over long in that case
            var diskData = ExecuteCommand("df -P -k -l -x tmpfs -x devtmpfs -T | tail -n +2 | awk '{print $1, $3, $5, $6, $7}'", "Logical Disk Capacity, FreeSpace,MountPoint").
                Split(new string[] { "\n" }, StringSplitOptions.None);

            // tail removes the df header, so every line is data: device, 1024-blocks, available,
            // use percent and mount point. In a line like "/dev/sda1 xfs 1038336 ...", field 1 is
            // the device and field 2 the type, which awk leaves out.
            for (int i = 0; i < diskData.Length; i++)
            {
                try
                {
                    var line = GetLineElements(diskData[i]);
                    if (line.Count > 0)
                    {
                        var disk = new LinuxLogicalDisk
                        {
                            ComputerName = _linuxMachine?.ComputerName,
                            ComputerFQDN = _linuxMachine?.ComputerFQDN
                        };
                        var name = line[0];
                        disk.Name = name;
                        disk.GeneratedGuid = GuidUtils.CreateByName(PROVIDER_SIGNATURE_GUID, disk.Identity);
                        // Only the last part of the device path is kept; for example,
                        // "/dev/mapper/centos-root" gives "centos-root". A name without a slash is
                        // not given a DiskName here.
                        var diskK = name.LastIndexOf("/");
                        if (diskK > 0)
                        {
                            disk.DiskName = name.Remove(0, diskK + 1);
                        }
                        disk.Capacity = GetMemorySize(line.GetElementByIndex(1));
                        disk.FreeSpace = GetMemorySize(line.GetElementByIndex(2));
                        // Replacing % with a space leaves trailing white space, which
                        // NumberStyles.Float accepts. For example, "37%" gives 37 and
                        // PrecentageFreeSpace becomes 63.
                        var precentUsed = line.GetElementByIndex(3).Replace('%', ' ');
                        float percentUsedFloat = ConvertToFloat(precentUsed);
                        disk.PrecentageFreeSpace = percentUsedFloat == COUNTERS_NO_DATA ? COUNTERS_NO_DATA : 100f - percentUsedFloat;
                        disk.MountPoint = line.GetElementByIndex(4);
                        // Only the disk mounted at "/" sets the machine's system-drive free space.
                        if (disk.MountPoint.CompareTo("/") == 0)
                        {
                            if (_linuxMachine != null)
                            {
                                _linuxMachine.FreeSpaceOnSystemDrive = disk.FreeSpace;
                            }
                        }

                        // The DiskName becomes the dictionary key used by the iostat, inode and
                        // mount steps. A repeated name makes Add throw, and that line is skipped
                        // with a log entry.
                        if (!string.IsNullOrEmpty(disk.DiskName))
                        {
                            disks.Add(disk.DiskName, disk);
                        }
                        else
                        {
                            _log.WarnFormat("Logical disk name retrieved empty for diskPath {0}", name);
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Failed to create logical disk", e);
                }
            }
            return disks;
        }

        /// <summary>
        /// iostat prints two reports; the first covers the time since boot and the second covers
        /// the one-second interval. The code treats the second half of the output as the second
        /// report, reads the CPU idle time from it and then the rows for each device.
        /// </summary>
        private void UpdateDisksdiskSpeed(Dictionary<string, LinuxLogicalDisk> disks)
        {
            var diskData = ExecuteCommand("iostat -xktN 1 2 | awk '{print $1, $4, $5, $6, $7}'",
                "Logical Disk DiskReadSec,DiskWriteSec,DiskReadKBps,DiskWriteKBps").
                Split(new string[] { "\n" }, StringSplitOptions.None);

            int diskBeginIndex = diskData.Length / 2;
            int lastCommandResultIndex = diskBeginIndex + 6;
            // If there are too few lines, the disks and the machine CPU and disk-time values get
            // no data instead of values read from the wrong lines.
            if (diskBeginIndex == 0 || lastCommandResultIndex >= diskData.Length)
            {
                SetDisksDiskSpeedNoData(disks);
                SetMachineCpuTime();
                return;
            }
            float totalReadDiskTime = 0;
            float totalWriteDiskTime = 0;
            int nozeroDisks = 0;
            for (var i = lastCommandResultIndex; i < diskData.Length; i++)
            {
                try
                {
                    var line = GetLineElements(diskData[i]);
                    if (line.Count > 0)
                    {
                        nozeroDisks++;
                        var name = line[0];
                        LinuxLogicalDisk disk;
                        // Matches an iostat device either by the same name or with "1" added, so
                        // the row for "sda" fills the df disk "sda1".
                        if (disks.TryGetValue(name, out disk)
                            || disks.TryGetValue(name + "1", out disk))
                        {
                            disk.DiskReadSec = ConvertToFloat(line.GetElementByIndex(1));
                            if (disk.DiskReadSec != COUNTERS_NO_DATA)
                            {
                                totalReadDiskTime += disk.DiskReadSec;
                            }
                            disk.DiskWriteSec = ConvertToFloat(line.GetElementByIndex(2));
                            if (disk.DiskWriteSec != COUNTERS_NO_DATA)
                            {
                                totalWriteDiskTime += disk.DiskWriteSec;
                            }
                            disk.DiskReadKBps = ConvertToFloat(line.GetElementByIndex(3));
                            disk.DiskWriteKBps = ConvertToFloat(line.GetElementByIndex(4));
                            disk.DiskTransfersSec = AddDiskPerfCounter(disk.DiskReadSec, disk.DiskWriteSec);
                            disk.DiskKBps = AddDiskPerfCounter(disk.DiskReadKBps, disk.DiskWriteKBps);
                        }
                        else
                        {
                            // Rows that do not match a disk still add to the totals and are
                            // counted, so the averages cover every device row in the report.
                            float totalTime = ConvertToFloat(line.GetElementByIndex(1));
                            if (totalTime != COUNTERS_NO_DATA)
                            {
                                totalReadDiskTime += totalTime;
                            }
                            totalTime = ConvertToFloat(line.GetElementByIndex(2));
                            if (totalTime != COUNTERS_NO_DATA)
                            {
                                totalWriteDiskTime += totalTime;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Failed to update logical disk data", e);
                }
            }

            // awk prints fields 1, 4, 5, 6 and 7. On the CPU values line, which has six fields
            // ending in %idle, that leaves user, iowait, steal and idle, so element 3 is idle.
            SetMachineCpuTime(diskData[diskBeginIndex + 3]); // %idle
            SetMachineIOTime(nozeroDisks, totalReadDiskTime, totalWriteDiskTime);
        }

        private void SetDisksDiskSpeedNoData(Dictionary<string, LinuxLogicalDisk> disks)
        {
            foreach (LinuxLogicalDisk disk in disks.Values)
            {
                disk.DiskReadSec = COUNTERS_NO_DATA;
                disk.DiskWriteSec = COUNTERS_NO_DATA;
                disk.DiskReadKBps = COUNTERS_NO_DATA;
                disk.DiskWriteKBps = COUNTERS_NO_DATA;
                disk.DiskTransfersSec = COUNTERS_NO_DATA;
                disk.DiskKBps = COUNTERS_NO_DATA;
            }
        }

        /// <summary>
        /// Used when the iostat output is too short. It sets the CPU and both average disk times to
        /// the no-data sentinel.
        /// </summary>
        private void SetMachineCpuTime()
        {
            if (_linuxMachine == null)
            {
                return;
            }
            _linuxMachine.CPU = COUNTERS_NO_DATA;
            _linuxMachine.AvgDiskReadTime = COUNTERS_NO_DATA;
            _linuxMachine.AvgDiskWriteTime = COUNTERS_NO_DATA;
        }

        /// <summary>
        /// An empty line, or one with fewer than four elements, leaves CPU with its earlier value.
        /// </summary>
        private void SetMachineCpuTime(string cpuIdle)
        {
            if (cpuIdle.IsNullOrEmpty())
            {
                return;
            }
            var line = GetLineElements(cpuIdle);
            if (_linuxMachine != null)
            {

                // load
                if (line.Count > 3)
                {
                    // For example, an idle value of 99.15 gives a CPU of 0.85 percent.
                    var cpu = ConvertToFloat(line[3]);
                    _linuxMachine.CPU = cpu == COUNTERS_NO_DATA ? COUNTERS_NO_DATA : 100f - cpu;
                }
            }
        }

        /// <summary>
        /// Divides the summed read and write rates by the number of device rows; for example, rows
        /// with 4 and 6 reads per second give 5.
        /// </summary>
        private void SetMachineIOTime(int disks, float totalReadDiskTime, float totalWriteDiskTime)
        {
            if (_linuxMachine == null)
            {
                return;
            }
            try
            {
                if (disks == 0)
                {
                    _linuxMachine.AvgDiskReadTime = _linuxMachine.AvgDiskWriteTime = COUNTERS_NO_DATA;
                    return;
                }
                _linuxMachine.AvgDiskReadTime = totalReadDiskTime / disks;
                _linuxMachine.AvgDiskWriteTime = totalWriteDiskTime / disks;
            }
            catch (Exception e)
            {
                _log.Error("Failed to update machine avg disk time" ,e);
            }
        }

        /// <summary>
        /// Adds two counters. A missing one is ignored, and only when both are missing is the
        /// result no data.
        /// </summary>
        private float AddDiskPerfCounter(float pc1, float pc2)
        {
            if (pc1 == COUNTERS_NO_DATA && pc2 == COUNTERS_NO_DATA)
                return COUNTERS_NO_DATA;

            if (pc1 == COUNTERS_NO_DATA)
                return pc2;
            if (pc2 == COUNTERS_NO_DATA)
                return pc1;

            return pc1 + pc2;
        }

        /// <summary>
        /// Same rule as AddDiskPerfCounter, for doubles: both missing gives no data, one missing
        /// gives the other, and otherwise the sum.
        /// </summary>
        private double SafeSumCounters(double prc1, double prc2)
        {
            if (prc1 == COUNTERS_NO_DATA)
                if (prc2 == COUNTERS_NO_DATA)
                    return COUNTERS_NO_DATA;

            if (prc1 == COUNTERS_NO_DATA)
                return prc2;
            if (prc2 == COUNTERS_NO_DATA)
                return prc1;

            return prc1 + prc2;
        }

        /// <summary>
        /// The first parse uses the current culture. If it fails, the decimal separator is swapped
        /// and the text is parsed again. For example, "12.5" under a culture that uses a comma
        /// becomes "12,5" and parses. Text that still fails returns the no-data sentinel.
        /// </summary>
        private float ConvertToFloat(string str)
        {
            float convertedValue;
            if (!float.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out convertedValue))
            {
                if (str.Contains("."))
                {
                    str = str.Replace(".", ",");
                }
                else
                {
                    str = str.Replace(",", ".");
                }
            }
            if (!float.TryParse(str, out convertedValue))
            {
                convertedValue = COUNTERS_NO_DATA;
            }
            return convertedValue;
        }

        /// <summary>
        /// Text that is not a number returns the int sentinel -2 instead of throwing.
        /// </summary>
        private int SafeConvertToInt(string str)
        {
            Int32 convertedValue;
            if (!Int32.TryParse(str, out convertedValue))
            {
                convertedValue = COMMAND_TIMEOUT_MS;
            }
            return convertedValue;
        }

        /// <summary>
        /// df -i with awk gives the device, total inodes, used inodes and free inodes. The header
        /// line is skipped, and the values are kept as strings on disks that already exist.
        /// </summary>
        private void UpdateDisksInode(Dictionary<string, LinuxLogicalDisk> disks)
        {
            var diskData = ExecuteCommand("df -i -P -l -x tmpfs -x devtmpfs | awk '{print $1, $2, $3, $4}'", "Inodes")
                .Split(new string[] { "\n" }, StringSplitOptions.None);

            for (var i = 1; i < diskData.Length; i++)
            {
                try
                {
                    var line = GetLineElements(diskData[i]);
                    if (line.Count > 0)
                    {
                        var name = line[0];
                        var diskK = name.LastIndexOf("/");
                        if (diskK > -1)
                        {
                            name = name.Remove(0, diskK + 1);
                        }
                        LinuxLogicalDisk disk;
                        if (disks.TryGetValue(name, out disk))
                        {
                            disk.InodesTotal = line.GetElementByIndex(1);
                            disk.InodesUsed = line.GetElementByIndex(2);
                            disk.InodesFree = line.GetElementByIndex(3);
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Failed to update logical disk inodes", e);
                }
            }
        }

        /// <summary>
        /// Splits on single spaces and removes the empty pieces, so runs of spaces count as one
        /// separator; for example, "a   b" gives two elements. Tabs are not separators.
        /// </summary>
        private List<string> GetLineElements(string line)
        {
            var elements = new List<string>(line.Split(new string[] { " " }, StringSplitOptions.None));
            elements.RemoveAll(s => s == string.Empty);
            return elements;

        }

        /// <summary>
        /// Reads the mount table, where a line like "/dev/sda1 on / type xfs (rw,relatime)" gives
        /// the device, the type and the option list in parentheses.
        /// </summary>
        private void UpdateDisksFileSysType(Dictionary<string, LinuxLogicalDisk> disks)
        {
            if (disks == null || disks.Values == null)
            {
                return;
            }
            var diskData = ExecuteCommand("mount | awk '{print $1,$5,$6}'", "FileSystem, MountMode")
                .Split(new string[] { "\n" }, StringSplitOptions.None);

            for (var i = 0; i < diskData.Length; i++)
            {
                try
                {
                    var line = GetLineElements(diskData[i]);
                    if (line.Count > 2)
                    {
                        var name = line[0];
                        var diskK = name.LastIndexOf("/");
                        if (diskK > -1)
                        {
                            name = name.Remove(0, diskK + 1);
                        }
                        LinuxLogicalDisk disk;
                        // Only disks from df are updated. A device mounted more than once keeps
                        // the values of its last line.
                        if (disks.TryGetValue(name, out disk))
                        {
                            disk.FileSystem = line.GetElementByIndex(1);
                            disk.MountMode = line.GetElementByIndex(2);
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error("Failed to update logical disk file system and mount mode", e);
                }
            }
        }

        #endregion Data Methods

        #region SSH Command Methods
        /// <summary>
        /// This function will run the given command on the SSH Client.
        /// </summary>
        /// <param name="comamnd">The command to run on the SSH Client</param>
        /// <param name="columnString">The column string used to identify the error in case of failure</param>
        /// <returns>The result of the command</returns>
        private string ExecuteCommand(string comamnd, string columnString)
        {
            // With no session, for example after Stop, it returns an empty string, which the
            // parsers turn into no data.
            if (_sshClient == null)
            {
                return "";
            }
            return ExecuteCommand(_sshClient, comamnd, _CommandTimeOut, columnString);
        }

        /// <summary>
        /// Returns the command output on success. It returns an empty string when the command exits
        /// with a non-zero status or on any error except an ObjectDisposedException, which is
        /// passed on.
        /// </summary>
        private string ExecuteCommand(SshClient sshClient, string comamnd, TimeSpan timeoutSpan, string columnString = null)
        {
            string result;
            try
            {
                result = string.Empty;
                this._sw.Start();

                using (var sshCommand = sshClient.CreateCommand(comamnd))
                {
                    sshCommand.CommandTimeout = timeoutSpan;
                    sshCommand.Execute();

                    var milliseconds = this._sw.ElapsedMilliseconds;
                    this._sw.Reset();

                    // A non-zero exit is logged only at Debug level, and the result stays empty,
                    // so parsers see no data.
                    if (sshCommand.ExitStatus != 0) // this means there was an error in the command (command doesn't exist etc...)
                    {
                        LogExecuteCommand("Failed to run command: " + sshCommand.CommandText + " Column: " + columnString + "\n Error: " + sshCommand.Error
                                + " Host: " + _host, _password, log4net.Core.Level.Debug);
                    }
                    else
                    {
                        result = sshCommand.Result;

                        // Drops everything from the last newline on. For typical output such as
                        // "4\n", this removes only the line break and gives "4".
                        var indexOfLastEndOfLine = result.LastIndexOf("\n");
                        if (indexOfLastEndOfLine != -1)
                        {
                            result = result.Remove(indexOfLastEndOfLine);
                        }

                        LogExecuteCommand(string.Format("ExecuteCommand - Host: {0} - {1} ms : Column: {2} Command: {3}\n Result: {4}", _host, milliseconds, columnString, comamnd, result),
                            _password, log4net.Core.Level.Verbose);
                    }
                }
                return result;
            }
            catch (Renci.SshNet.Common.SshConnectionException e)
            {
                // Tells ConnectionFailed subscribers that the session was lost, and then falls
                // through to return an empty string.
                OnConnectionFailure(e);
            }
            catch (Exception ex)
            {
                HandleExecuteCommandException(ex, comamnd);
            }

            return string.Empty;
        }

        /// <summary>
        /// Passes on an ObjectDisposedException so that callers can stop collecting, and logs it
        /// only while the provider still thinks it is connected. Any other exception is logged at
        /// Debug level.
        /// </summary>
        private void HandleExecuteCommandException(Exception innerException, string comamnd)
        {
            if (innerException is ObjectDisposedException)
            {
                if (_isConnected)
                {
                    _log.Debug("Host " + _host + " is disposed");
                }
                throw innerException;
            }
            LogExecuteCommand("Failed to execute command [" + comamnd + "] for host " + _host + ".", _password, log4net.Core.Level.Debug, innerException);
        }

        /// <summary>
        /// Masks the shell-quoted form first, then the raw password. For ab'c, the quoted form
        /// 'ab'\''c' does not contain the raw text, so without the first replacement it would be
        /// logged.
        /// </summary>
        private void LogExecuteCommand(string strToLog, string passwordToHide, log4net.Core.Level logLevel, Exception pException = null)
        {
            if (!string.IsNullOrEmpty(passwordToHide))
            {
                strToLog = strToLog.Replace(QuoteForShell(passwordToHide), "***").Replace(passwordToHide, "***");

                if (pException != null)
                {
                    if (pException.Message != null)
                    {
                        if (pException.Message.Contains(passwordToHide))
                        {
                            // The exception is left out of the log entirely when its message
                            // contains the password, because only the string is masked.
                            pException = null;
                        }
                    }
                }
            }
            _log.Logger.Log(null, logLevel, strToLog, pException);
        }

        /// <summary>
        /// Runs a command with the 15-minute installation timeout and reports its exit status and
        /// stderr. ExitStatus stays 0 on every failure path, so callers must check the return value
        /// or strErr to tell a failure from success.
        /// </summary>
        private bool ExecuteInstallCommand(SshClient sshClient, string comamnd, string passwordToHideInLogs, out int ExitStatus, out string strErr)
        {
            ExitStatus = 0;
            strErr = string.Empty;
            try
            {
                var sshCommand = sshClient.CreateCommand(comamnd);
                sshCommand.CommandTimeout = _InstallationCommandTimeOut;
                // The stopwatch is started and stopped but never reset, so the logged time is the
                // running total of all installation commands on this instance.
                _installSw.Start();
                var result = sshCommand.Execute();

                ExitStatus = sshCommand.ExitStatus;
                strErr = sshCommand.Error;

                _installSw.Stop();

                LogExecuteCommand(string.Format("ExecuteInstallCommand - Host: {0} - {1} ms\n" +
                    " command: {2}\n error code: {3}",
                    sshClient?.ConnectionInfo?.Host, _installSw.ElapsedMilliseconds, comamnd, sshCommand.ExitStatus),
                    passwordToHideInLogs, log4net.Core.Level.Verbose);

                return true;
            }
            catch (Renci.SshNet.Common.SshConnectionException e)
            {
                OnConnectionFailure(e);
            }
            catch (Renci.SshNet.Common.SshOperationTimeoutException)
            {
                // The command did not finish within _InstallationCommandTimeOut.
                strErr = "Installation time out";
            }
            catch (Exception ex)
            {
                strErr = "Failed to install";
                string strLog = strErr + " command: [" + comamnd + "]";
                strLog = sshClient != null ? strLog + " for SSH Client with host " + sshClient.ConnectionInfo.Host : strLog;
                LogExecuteCommand(strLog, passwordToHideInLogs, log4net.Core.Level.Debug, ex); //Caller handles failure and sends error message
            }
            return false;
        }

        /// <summary>
        /// Raises ConnectionFailed only when at least one handler is attached.
        /// </summary>
        private void OnConnectionFailure(Exception ex)
        {
            if (ConnectionFailed != null)
            {
                ConnectionFailed(ex);
            }
        }
        #endregion SSH Command Methods

		/// <summary>
		/// Holds sums built up over all interfaces in one ifconfig output, together with the
		/// physical addresses found. Every sum starts at the no-data sentinel until a value is
		/// parsed.
		/// </summary>
		private class IfConfig
        {
            private double _RXSum, _RXErrorsSum, _TXSum, _TXErrorsSum;
            private List<string> _physicalAddresses;
            public IfConfig()
            {
                RXSum = COUNTERS_NO_DATA;
                RXErrorsSum = COUNTERS_NO_DATA;
                TXSum = COUNTERS_NO_DATA;
                TXErrorsSum = COUNTERS_NO_DATA;
                PhysicalAddresses = new List<string>();
            }
            public double RXSum { get { return _RXSum; } set { _RXSum = value; } }
            public double RXErrorsSum { get { return _RXErrorsSum; } set { _RXErrorsSum = value; } }
            public double TXSum { get { return _TXSum; } set { _TXSum = value; } }
            public double TXErrorsSum { get { return _TXErrorsSum; } set { _TXErrorsSum = value; } }
            public List<string> PhysicalAddresses { get { return _physicalAddresses; } set { _physicalAddresses = value; } }
            public void AddToRxSum(string strVal)
            {
                RXSum = AddDoubleValue(strVal, RXSum);
            }
            public void AddToRxErrorsSum(string strVal)
            {
                RXErrorsSum = AddDoubleValue(strVal, RXErrorsSum);
            }
            public void AddToTxSum(string strVal)
            {
                TXSum = AddDoubleValue(strVal, TXSum);
            }
            public void AddToTxErrorsSum(string strVal)
            {
                TXErrorsSum = AddDoubleValue(strVal, TXErrorsSum);
            }
            /// <summary>
            /// Text that cannot be parsed leaves the sum unchanged. The first value replaces the
            /// sentinel and later values are added, so readings of 1000 and 500 give 1500.
            /// </summary>
            public double AddDoubleValue(string strVal, double Sum)
            {
                double value;
                if (double.TryParse(strVal, out value))
                {
                    if (Sum == COUNTERS_NO_DATA)
                    {
                        Sum = value;
                    }
                    else
                    {
                        Sum = Sum + value;
                    }
                }

                return Sum;
            }
        }
    }
}
