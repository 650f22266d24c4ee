/*
 * Runs health checks against a broker through a PowerShell runspace pool loaded with eight
 * administration snap-ins. Init builds the session state, ValidateCredentials stores the account
 * used for impersonation and for each execution context, and ValidateBroker or ValidateCollection
 * opens a pool from that state, does its work, then closes the pool again. During ValidateBroker
 * each requested command is run through XDAdminExecutionContext unless it is penalized, and its
 * timings are copied into a fresh XdAdminDataUnit. The per-check methods take an object state cast
 * to BrokerHealthInfoPrivate, impersonate the stored account, run one cmdlet on the shared pool
 * and write back a status plus the seconds it took, with GetStatus as the common helper. Calls are
 * expected in the order Init, ValidateCredentials, then the Validate methods, then Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security;
using System.Security.Principal;
using System.Threading;
using CommonLibrary.CommonClass;
using log4net;
using CalnoRix.Common;
using CalnoRix.General;
using XenDesktopAccessor.DataUnits;
using XenDesktopAccessor.DataUnits.NetCOM;

namespace XenDesktopAccessor
{
    /// <summary>
    /// Holds one session configuration and, while a validation call is running, one runspace pool;
    /// the fields are shared by every method, so concurrent Validate calls on one instance would
    /// replace each other's pool.
    /// </summary>
    public class XdDataCollectorValidator
    {
        #region Members

        /// <summary>
        /// Class-wide logger; in the shown code only Init writes to it.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger("XenDesktopAccessor.XdDataCollectorValidator");

        /// <summary>
        /// Created by AllocateRunSpace at the start of each public Validate call, attached to every
        /// PowerShell instance the checks create, and closed again by ReleaseRunSpace or Dispose.
        /// </summary>
        private RunspacePool _runspacePool;

        /// <summary>
        /// Null until Init runs; AllocateRunSpace refuses to build a pool while it is null.
        /// </summary>
        private InitialSessionState _Config;

        /// <summary>
        /// Copied into every XDAdminExecutionContext built in ValidateBrokerHealthBySite.
        /// </summary>
        private bool _sync;

        #endregion

        #region Constructors

        #endregion

        #region Properties

        /// <summary>
        /// Seconds Init spent building the session state and importing the snap-ins; it is not set
        /// if any import fails.
        /// </summary>
        public double CreationTime { get; private set; }

        /// <summary>
        /// User, Domain and Password are filled by ValidateCredentials and read by every
        /// sxImpersonator the checks create.
        /// </summary>
        public string User { get; set; }

        public string Domain { get; set; }

        public SecureString Password { get; set; }

        /// <summary>
        /// Built from the normalized user and domain and handed to each XDAdminExecutionContext.
        /// </summary>
        public AdminCollectorCreds creds { get; set; }

        #endregion

        #region Init

        /// <summary>
        /// Must run before any Validate call, because AllocateRunSpace needs _Config. Any failure
        /// is logged and rethrown to the caller.
        /// </summary>
        public void Init(bool runCommandsSync)
        {
            try
            {
                var start = DateTime.Now;

                // Load PowerShell snap-ins
                _sync = runCommandsSync;
                // _Config is assigned before the imports, so after a failed Init it is non-null
                // and holds only the snap-ins imported before the failure.
                _Config = InitialSessionState.CreateDefault();
                // This placeholder is overwritten by the out argument of every ImportPSSnapIn
                // call.
                var importException = new PSSnapInException();

               // ImportPSSnapIn returns null on failure and reports the cause through the out
               // exception, so each null result throws that exception and the remaining imports
               // are skipped.
               var data = _Config.ImportPSSnapIn(@"Citrix.Broker.Admin.V2", out importException);
                if (data == null)
                    throw importException;
                data = _Config.ImportPSSnapIn(@"Citrix.AdIdentity.Admin.V2", out importException);
                if (data == null)
                    throw importException;
                data = _Config.ImportPSSnapIn(@"Citrix.Configuration.Admin.V2", out importException);
                if (data == null)
                    throw importException;
                data = _Config.ImportPSSnapIn(@"Citrix.ConfigurationLogging.Admin.V1", out importException);
                if (data == null)
                    throw importException;
                data = _Config.ImportPSSnapIn(@"Citrix.DelegatedAdmin.Admin.V1", out importException);
                if (data == null)
                    throw importException;
                data = _Config.ImportPSSnapIn(@"Citrix.Host.Admin.V2", out importException);
                if (data == null)
                    throw importException;
                data = _Config.ImportPSSnapIn(@"Citrix.MachineCreation.Admin.V2", out importException);
                if (data == null)
                    throw importException;
                data = _Config.ImportPSSnapIn(@"Citrix.Monitor.Admin.V1", out importException);
                if (data == null)
                    throw importException;
                // For example, imports that take 1.25 seconds in total leave CreationTime at 1.25.
                CreationTime = DateTime.Now.Subtract(start).TotalSeconds;
                

            }
            catch (Exception ex)
            {
                LOG.Error(ex);
                throw;
            }
        }

        #endregion
        #region Start/Stop

        /// <summary>
        /// Errors while closing are swallowed, so Dispose never throws. The field keeps its
        /// reference after disposal.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_runspacePool != null)
                {
                    _runspacePool.Close();
                    _runspacePool.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Allocate and close RunSpace

        /// <summary>
        /// Builds a new pool from _Config on every call and replaces whatever _runspacePool held.
        /// It reports failure as false instead of throwing, and the callers turn false into an
        /// exception.
        /// </summary>
        bool AllocateRunSpace()
        {
            try
            {
                if (_Config == null)
                {
                    return false;
                }

                _runspacePool = RunspaceFactory.CreateRunspacePool(_Config);
                // The later call with 15 overrides this one, so the pool ends up allowing up to 15
                // runspaces.
                bool f2 = _runspacePool.SetMaxRunspaces(1);

                bool f1 = _runspacePool.SetMaxRunspaces(15);

                // Pipelines run on the thread that calls Invoke, which is the thread where each
                // check has started impersonation.
                _runspacePool.ThreadOptions = PSThreadOptions.UseCurrentThread;

                _runspacePool.Open();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        /// <summary>
        /// Closes only a pool that exists, is not disposed and is in the Opened state. In any other
        /// state the field is left as it is, and the next AllocateRunSpace or Dispose deals with
        /// it.
        /// </summary>
        void ReleaseRunSpace()
        {
            if (_runspacePool == null) return;
            if (_runspacePool.IsDisposed != false) return;
            if (_runspacePool.RunspacePoolStateInfo.State != RunspacePoolState.Opened) return;
            _runspacePool.Close();
            _runspacePool.Dispose();
            _runspacePool = null;
        }

        #endregion


        #region public methods

        /// <summary>
        /// Opens a pool, overwrites the caller's timeout with the configured value, records a
        /// retrieval time and releases the pool again. It returns the same dictionary it was given,
        /// and throws only when the pool cannot be opened.
        /// </summary>
        public Dictionary<string, BrokerCommandInfo> ValidateCollection(XDCollectingSettings dataSettings, Dictionary<string, BrokerCommandInfo> commands)
        {
            if (AllocateRunSpace() == false)
            {
                throw new Exception("Runspace failed to open.");
            }

            var data = new XdAdminDataUnit();
            var start = DateTime.Now;
            // Changes the caller's settings object; AddCommandAction compares elapsed milliseconds
            // against this value.
            dataSettings.TimeoutinMilliSeconds = ConfigEncap.Instance.TimeoutinMilliSeconds;

            // The measurement starts on the line before, so this value is close to zero.
            data.LastRetrievalTime = DateTime.Now.Subtract(start).TotalSeconds;
            ReleaseRunSpace();
            return commands;
        }

        /// <summary>
        /// Same setup as ValidateCollection, then runs the broker health commands. It returns the
        /// caller's dictionary, whose entries may have gained penalties along the way.
        /// </summary>
        public Dictionary<string, BrokerCommandInfo> ValidateBroker(XDCollectingSettings dataSettings, Dictionary<string, BrokerCommandInfo> commands, BrokerHealthInfoPrivate info, string[] commandStrings, Dictionary<string, BrokerHealthActions> HealthActions)
        {
            if (AllocateRunSpace() == false)
            {
                throw new Exception("Runspace failed to open.");
            }

            var data = new XdAdminDataUnit();
            var start = DateTime.Now;
            dataSettings.TimeoutinMilliSeconds = ConfigEncap.Instance.TimeoutinMilliSeconds;

            data.LastRetrievalTime = DateTime.Now.Subtract(start).TotalSeconds;

            // ValidateBrokerHealth swallows its own exceptions, so the pool is still released
            // after a failed health check.
            ValidateBrokerHealth(dataSettings, data, commands, info,commandStrings, HealthActions);
            ReleaseRunSpace();
            return commands;
        }


        #endregion

        #region private methods


        /// <summary>
        /// Does nothing when name is not in commands or the command is penalized for nameOfDC.
        /// Otherwise it runs the action synchronously and penalizes the command when it ran too
        /// long: with a 5000 ms timeout, a run of 6200 ms calls SetPenalty. When r is false
        /// StartCommand runs nothing, so no penalty can follow. An exception from the action
        /// propagates without a penalty being set.
        /// </summary>
        void AddCommandAction(XDCollectingSettings dataSettings, string name, object obj, bool r, Dictionary<string, BrokerCommandInfo> commands, string nameOfDC = null)
        {
            BrokerCommandInfo c = null;

            if (commands.TryGetValue(name, out c))
            {
                if (c.isPenalty(nameOfDC) == false)
                {
                    var timer = Stopwatch.StartNew();
                    StartCommand(c.CommandAction, obj, r);
                    timer.Stop();
                    if (timer.ElapsedMilliseconds > dataSettings.TimeoutinMilliSeconds)
                    {
                        c.SetPenalty(nameOfDC);
                    }

                }
            }
        }



        /// <summary>
        /// Normalizes the user and domain parts before storing them, so the impersonation and creds
        /// both use the normalized values.
        /// </summary>
        internal void ValidateCredentials(string user, string domain, SecureString password)
        {
            UserUtils.NormalizeCredentialParts(ref user, ref domain);
            User = user;
            Domain = domain;
            Password = password;
            creds = new AdminCollectorCreds(User, Domain, Password);
        }


        /// <summary>
        /// Times the per-site health run and stores the elapsed seconds on data. Any exception is
        /// swallowed, and in that case LastRetrievalBrokerHealthTime is not set.
        /// </summary>
        private void ValidateBrokerHealth(XDCollectingSettings dataSettings, XdAdminDataUnit data, Dictionary<string, BrokerCommandInfo> commands, BrokerHealthInfoPrivate info, string[] commandStrings, Dictionary<string, BrokerHealthActions> HealthActions)
        {
            try
            {
                var startBrokerHealthRetrieval = DateTime.Now;
                Dictionary<string, BrokerHealthInfo> BrokerHealths = ValidateBrokerHealthBySite(data.Sites, dataSettings, data, commands, info,commandStrings, HealthActions);
                data.LastRetrievalBrokerHealthTime = DateTime.Now.Subtract(startBrokerHealthRetrieval).TotalSeconds;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs only when dataSettings.BrokerController is true; otherwise it returns an empty
        /// dictionary. On success the result has one entry, for info.
        /// </summary>
        private Dictionary<string, BrokerHealthInfo> ValidateBrokerHealthBySite(Dictionary<string, InertSiteDefinition> sites, XDCollectingSettings dataSettings, XdAdminDataUnit data, Dictionary<string, BrokerCommandInfo> commands, BrokerHealthInfoPrivate info,string[] commandStrings, Dictionary<string, BrokerHealthActions> HealthActions)
        {
            var BrokerHealths = new Dictionary<string, BrokerHealthInfo>();
            var waitHandles = new List<WaitHandle>();

            if ( dataSettings.BrokerController)
            {
                var siteinfo = new Dictionary<string, BrokerHealthInfoPrivate>();
                const string comCaption = "";
                try
                {
                    foreach (var comm in commandStrings)
                    {
                        // The command text is the action's command plus a space plus the broker
                        // name, for example "Get-Thing" and "ddc01" give "Get-Thing ddc01". A name
                        // missing from HealthActions throws here, outside the inner try, so the
                        // outer catch ends the whole loop and nothing is added.
                        var executor =
                            new XDAdminExecutionContext(
                                HealthActions[comm].Command + " " + info.Info.Name, creds,
                                this._runspacePool, info, _sync);
                        try
                        {
                            // Commands penalized earlier are skipped. Because the penalty lives in
                            // the caller's dictionary, it carries over to later calls.
                            if (commands[comm].isPenalty(null) == false)
                            {
                                executor.RunCommand(HealthActions[comm].Action);
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any failure penalizes the command. If comm is also missing from
                            // commands, this line throws again and the outer catch ends the loop.
                            commands[comm].SetPenalty(null);

                        }
                    };
                    // Copies the timings collected on info into data after all commands have run.
                    UpdateLastTimeRunOfBrokerHealthDetail(data, info);

                    // The result is keyed by FetchKey, so it holds a single entry for this broker.
                    BrokerHealths[info.Info.FetchKey()] = info.Info;

                                       
                }
                catch (Exception ex)
                {
                }
            }
            return BrokerHealths;
        }



        /// <summary>
        /// Runs the action on the calling thread only when r is true; when r is false nothing runs.
        /// </summary>
        void StartCommand(Action<object> a, object obj, bool r)
        {
            
            var manualResetEvent = new ManualResetEvent(false);
            if (r)
            {
                     a(obj);
            }
        }

        /// <summary>
        /// Queues the action on the thread pool when r is true and returns an event that is set
        /// once the action finishes. When r is false it returns an event that is already set, so a
        /// wait on it returns at once. If the action throws, the Set call after it is skipped.
        /// </summary>
        ManualResetEvent StartCommand2(Action<object> a, object obj, bool r)
        {
            var action = new Action<object>(a);
            var manualResetEvent = new ManualResetEvent(false);

            if (r)
            {
                bool f = ThreadPool.QueueUserWorkItem(_ =>
                {
                    action(obj);
                    bool f2 = manualResetEvent.Set();
                });
            }
            else
            {
                bool f = manualResetEvent.Set();
            }
            return manualResetEvent;
        }

        /// <summary>
        /// Copies the eleven per-check durations from info onto data, where each value is in
        /// seconds.
        /// </summary>
        void UpdateLastTimeRunOfBrokerHealthDetail(XdAdminDataUnit data, BrokerHealthInfoPrivate info)
        {
            data.ADIdentityServiceStatusTime = info.ADIdentityServiceStatusTime;
            data.BrokerControllerTime = info.BrokerControllerTime;
            data.BrokerHypervisorConnectionStatusTime = info.BrokerHypervisorConnectionStatusTime;
            data.BrokerServiceStatusTime = info.BrokerServiceStatusTime;
            data.CentralConfigServiceStatusTime = info.CentralConfigServiceStatusTime;
            data.ConfigurationLoggingDatabaseStateTime = info.ConfigurationLoggingDatabaseStateTime;
            data.DelegatedAdminServiceStatusTime = info.DelegatedAdminServiceStatusTime;
            data.HostingUnitServiceStatusTime = info.HostingUnitServiceStatusTime;
            data.MachineCreationServicesStatusTime = info.MachineCreationServicesStatusTime;
            data.MonitorDatabaseStateTime = info.MonitorDatabaseStateTime;
            data.MonitorServiceStatusTime = info.MonitorServiceStatusTime;

        }


        /// <summary>
        /// Reads the configuration logging data store status. Unlike the other checks, the command
        /// is not given an AdminAddress. If stateInfo is not a BrokerHealthInfoPrivate, the cast
        /// gives null, the resulting exception is swallowed and nothing is written.
        /// </summary>
        private void ValidateBrokerStatus(object stateInfo)
        {
            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                var lasttimeruntemp = 0.0;
                info.Info.ConfigurationLoggingDatabaseState = GetStatus("Get-LogDataStore", "Status", out lasttimeruntemp);
                info.ConfigurationLoggingDatabaseStateTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        private void ValidateMonitorDatabaseBrokerStatus(object stateInfo)
        {
            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                var lasttimeruntemp = 0.0;
                // QuoteArgument makes the broker name a single literal argument inside the script
                // text passed to GetStatus.
                info.Info.MonitorDatabaseState = GetStatus($"Get-MonitorDataStore -AdminAddress {QuoteArgument(info.Info.Name)}", "Status", out lasttimeruntemp);
                info.MonitorDatabaseStateTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Takes the status from the ServiceStatus property, whereas the data store checks read
        /// Status.
        /// </summary>
        private void ValidateMonitorServiceStatus(object stateInfo)
        {

            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                var lasttimeruntemp = 0.0;
                info.Info.MonitorServiceStatus = GetStatus($"Get-MonitorServiceStatus -AdminAddress {QuoteArgument(info.Info.Name)}", "ServiceStatus", out lasttimeruntemp);
                info.MonitorServiceStatusTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// A failure inside GetStatus comes back as ServiceStatus.Failed rather than an exception,
        /// so this catch only sees problems such as a null info.
        /// </summary>
        private void ValidateMachineCreationServicesStatus(object stateInfo)
        {
            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                var lasttimeruntemp = 0.0;
                info.Info.MachineCreationServicesStatus = GetStatus($"Get-ProvServiceStatus -AdminAddress {QuoteArgument(info.Info.Name)}", "ServiceStatus", out lasttimeruntemp);
                info.MachineCreationServicesStatusTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stores both the status and its duration on info.
        /// </summary>
        private void ValidateConfigurationLoggingServiceStatus(object stateInfo)
        {

            try
            {
            var info = stateInfo as BrokerHealthInfoPrivate;
            var lasttimeruntemp = 0.0;
            info.Info.ConfigurationLoggingServiceStatus = GetStatus($"Get-LogServiceStatus -AdminAddress {QuoteArgument(info.Info.Name)}", "ServiceStatus", out lasttimeruntemp);
            info.ConfigurationLoggingServiceStatusTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Follows the same pattern as the other service checks, with a different cmdlet and target
        /// property.
        /// </summary>
        private void ValidateHostingUnitServiceStatus(object stateInfo)
        {

            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                var lasttimeruntemp = 0.0;
                info.Info.HostingUnitServiceStatus = GetStatus($"Get-HypServiceStatus -AdminAddress {QuoteArgument(info.Info.Name)}", "ServiceStatus", out lasttimeruntemp);
                info.HostingUnitServiceStatusTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The elapsed seconds come from GetStatus's finally block, so a duration is recorded even
        /// when the status is Failed.
        /// </summary>
        private void ValidateDelegatedAdminServiceStatus(object stateInfo)
        {
            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                var lasttimeruntemp = 0.0;
                info.Info.DelegatedAdminServiceStatus = GetStatus($"Get-AdminServiceStatus -AdminAddress {QuoteArgument(info.Info.Name)}", "ServiceStatus", out lasttimeruntemp);
                info.DelegatedAdminServiceStatusTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The duration is declared as double here and as var elsewhere; both are the same type.
        /// </summary>
        private void ValidateADIdentityServiceStatus(object stateInfo)
        {

            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                double lasttimeruntemp = 0.0;
                info.Info.ADIdentityServiceStatus = GetStatus($"Get-AcctServiceStatus -AdminAddress {QuoteArgument(info.Info.Name)}", "ServiceStatus", out lasttimeruntemp);
                info.ADIdentityServiceStatusTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Uses the same AdminAddress quoting and ServiceStatus property as the other service
        /// checks.
        /// </summary>
        private void ValidateCentralConfigServiceStatus(object stateInfo)
        {

            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                var lasttimeruntemp = 0.0;
                info.Info.CentralConfigServiceStatus = GetStatus($"get-configServiceStatus -AdminAddress {QuoteArgument(info.Info.Name)}", "ServiceStatus", out lasttimeruntemp);
                info.CentralConfigServiceStatusTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Writes BrokerServiceStatus and its duration onto info.
        /// </summary>
        private void ValidateBrokerServiceStatus(object stateInfo)
        {

            try
            {
                var info = stateInfo as BrokerHealthInfoPrivate;
                var lasttimeruntemp = 0.0;
                info.Info.BrokerServiceStatus = GetStatus($"Get-brokerServiceStatus -AdminAddress {QuoteArgument(info.Info.Name)}", "ServiceStatus", out lasttimeruntemp);
                info.BrokerServiceStatusTime = lasttimeruntemp;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Expects a Dictionary&lt;string, BrokerHealthInfoPrivate&gt; as state and adds one entry
        /// per returned record, keyed by its UUID string. The first error in the error stream
        /// aborts the whole check, while a record that fails to convert is skipped on its own.
        /// Impersonation is undone in finally whatever happens.
        /// </summary>
        private void ValidateBrokerController(object stateInfo)
        {
            sxImpersonator imp = null;
            try
            {
                imp = new sxImpersonator(User, Domain, Password);
                imp.Impersonate();

                var health = stateInfo as Dictionary<string, BrokerHealthInfoPrivate>;
                var timer = DateTime.Now;

                using (var executionPipeline = PowerShell.Create())
                {
                    executionPipeline.RunspacePool = _runspacePool;
                    var result = executionPipeline.Invoke();
                    var es = executionPipeline.Streams.Error.ReadAll();
                    if (es.Count() > 0)
                        throw es.First().Exception;
                    foreach (var psObject in result)
                    {
                        try
                        {
                            var healthinfo = new BrokerHealthInfoPrivate();
                            healthinfo.Info.DesktopsRegistered = Convert.ToInt32(psObject.Properties["DesktopsRegistered"].Value);
                            // A null timestamp becomes DateTime.MinValue; the same rule applies to
                            // the other two timestamps below.
                            healthinfo.Info.LastActivityTime = psObject.Properties["LastActivityTime"].Value != null ? (DateTime)psObject.Properties["LastActivityTime"].Value : DateTime.MinValue;
                            healthinfo.Info.LastLicensingServerEvent = (LicensingServerEvent)psObject.Properties["LastLicensingServerEvent"].Value;
                            // Detail strings are joined with ';'. A null array throws here, which
                            // skips the record.
                            healthinfo.Info.LastLicensingServerEventDetails = string.Join(";", (string[])psObject.Properties["LastLicensingServerEventDetails"].Value);
                            healthinfo.Info.LastLicensingServerEventTime = psObject.Properties["LastLicensingServerEventTime"].Value != null ? (DateTime)psObject.Properties["LastLicensingServerEventTime"].Value : DateTime.MinValue;
                            healthinfo.Info.LastStartTime = psObject.Properties["LastStartTime"].Value != null ? (DateTime)psObject.Properties["LastStartTime"].Value : DateTime.MinValue;
                            // Enum reasons are turned into names and joined with ';'. A null value
                            // throws and skips the record.
                            var reasons = ((LicensingGracePeriodReason[])psObject.Properties["LicensingGracePeriodReasons"].Value).Select(c => c.ToString()).ToList();
                            healthinfo.Info.LicensingGracePeriodReasons = string.Join(";", reasons.ToArray());
                            // The as-cast tolerates a missing or differently typed value and
                            // leaves the field unset instead of failing.
                            var psts = psObject.Properties["LicensingGracePeriodTimesRemaining"].Value as TimeSpan[];
                            if (psts != null) healthinfo.Info.LicensingGracePeriodTimesRemaining = String.Join(";", psts.Select(c => c.ToString()).ToArray());
                            healthinfo.Info.LicensingGraceState = (LicensingGraceState)psObject.Properties["LicensingGraceState"].Value;
                            healthinfo.Info.LicensingServerState = (LicensingServerState)psObject.Properties["LicensingServerState"].Value;
                            healthinfo.Info.Name = psObject.Properties["DNSName"].Value as string;
                            healthinfo.Info.OSType = psObject.Properties["OSType"].Value as string;
                            healthinfo.Info.State = (ControllerState)psObject.Properties["State"].Value;
                            healthinfo.Info.UUid = (Guid)psObject.Properties["UUID"].Value;
                            // The timer starts before Invoke, so this value is cumulative, and
                            // each later record shows a larger time than the one before.
                            healthinfo.BrokerControllerTime = DateTime.Now.Subtract(timer).TotalSeconds;
                            // A duplicate UUID overwrites the earlier entry.
                            health[healthinfo.Info.UUid.ToString()] = healthinfo;
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    executionPipeline.Stop();
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                try
                {
                    if (imp != null)
                    {
                        imp.UndoImpersonation();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sorts the hypervisor connections into failed and OK lists on info, by name with ';'
        /// after each. For example, A Unavailable and B in any other state give HypervisorsFailed
        /// "A;" and HypervisorsOK "B;". Names are appended to the existing values, so running the
        /// check twice on one info repeats them.
        /// </summary>
        private void ValidateBrokerHypervisorConnectionStatus(object stateInfo)
        {
            sxImpersonator imp = null;
            try
            {
                imp = new sxImpersonator(User, Domain, Password);
                var impd = imp.Impersonate();
                var failed = "";
                var ok = "";
                var info = stateInfo as BrokerHealthInfoPrivate;
                var timer = DateTime.Now;
                try
                {
                    using (var powerShellInst = PowerShell.Create())
                    {
                        powerShellInst.RunspacePool = _runspacePool;
                        var PSCommand = powerShellInst.AddCommand(@"Get-BrokerHypervisorConnection");
                        var PSOutput = powerShellInst.Invoke();
                        var es = powerShellInst.Streams.Error.ReadAll();
                        if (es.Count() > 0)
                            throw es.First().Exception;
                        foreach (var oRecord in PSOutput)
                        {

                            // Only the Unavailable state counts as failed; every other state goes
                            // to the OK list.
                            if ((HypervisorConnectionState)oRecord.Properties["State"].Value ==
                                HypervisorConnectionState.Unavailable)
                            {
                                info.Info.HypervisorsFailed = $"{info.Info.HypervisorsFailed}{Convert.ToString(oRecord.Properties["Name"].Value)};";
                            }
                            else
                            {
                                info.Info.HypervisorsOK = $"{info.Info.HypervisorsOK}{Convert.ToString(oRecord.Properties["Name"].Value)};";
                            }

                        }

                        powerShellInst.Stop();
                      
                    }
                    // These trimmed copies live only in locals; the fields on info keep their
                    // trailing ';'.
                    if (!string.IsNullOrEmpty(info.Info.HypervisorsFailed))
                        failed = info.Info.HypervisorsFailed.TrimEnd(new char[] { ';' });
                    if (!string.IsNullOrEmpty(info.Info.HypervisorsOK))
                        ok = info.Info.HypervisorsOK.TrimEnd(new char[] { ';' });

                    
                }
                catch (Exception e)
                {
                }
                finally
                {
                    // Runs in finally so the duration is recorded even after a failure. If info is
                    // null this throws, and the outer catch swallows it.
                    var speedMark = DateTime.Now.Subtract(timer).TotalSeconds;
                    info.BrokerHypervisorConnectionStatusTime = speedMark;
                }

            }
            catch (Exception se)
            {
            }
            finally
            {
                try
                {
                    if (imp != null)
                    {
                        imp.UndoImpersonation();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Builds a PowerShell single-quoted literal: embedded quotes are doubled, and null becomes
        /// an empty literal. For example, dc'01 becomes 'dc''01'.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Runs cmd as script text under impersonation and returns the first record's prop value
        /// cast to ServiceStatus. It returns Unknown when there are no records, and Failed on any
        /// error, including an error-stream entry, a missing property or a bad cast. The out
        /// duration is set in finally, so it covers every path.
        /// </summary>
        private ServiceStatus GetStatus(string cmd, string prop, out double lasttimeruntemp)
        {
            var startTimeRun = DateTime.Now;
            sxImpersonator imp = null;
            try
            {
                imp = new sxImpersonator(User, Domain, Password);
                var impd = imp.Impersonate();
                using (var oPowerShell = PowerShell.Create())
                {
                    oPowerShell.RunspacePool = _runspacePool;
                    // AddScript parses cmd as PowerShell source, which is why callers quote the
                    // broker name with QuoteArgument.
                    var om = oPowerShell.Commands.AddScript(cmd);
                    var result = oPowerShell.Invoke();
                    var es = oPowerShell.Streams.Error.ReadAll();
                    if (es.Count() > 0)
                        throw es.First().Exception;
                    oPowerShell.Stop();
                    foreach (var oRecord in result)
                    {
                        return (ServiceStatus)oRecord.Properties[prop].Value;
                    }
                    return ServiceStatus.Unknown;
                }
            }
            catch (Exception e)
            {

                return ServiceStatus.Failed;
            }
            finally
            {
                try
                {
                    if (imp != null)
                    {
                        // Undo impersonation
                        imp.UndoImpersonation();

                    }
                }
                catch { }

                lasttimeruntemp = DateTime.Now.Subtract(startTimeRun).TotalSeconds;
            }
        }
        
        /// <summary>
        /// Builds a standalone runspace through RunspaceConfiguration, adds the same eight snap-ins
        /// as Init with the same throw-on-null rule, and opens it. The runspace is kept only in a
        /// local variable.
        /// </summary>
        private void RunspaceOpen(string provider)
        {
            // Create an empty runspace
            var runspace = RunspaceFactory.CreateRunspace();
            var MyException = new PSSnapInException();
            // Register the Citrix PowerShell snap-ins
            var PSSnapIn1 = runspace.RunspaceConfiguration.AddPSSnapIn("Citrix.Broker.Admin.V2", out MyException);
            if (PSSnapIn1 == null)
                throw MyException;

            var PSSnapIn2 = runspace.RunspaceConfiguration.AddPSSnapIn("Citrix.AdIdentity.Admin.V2", out MyException);
            if (PSSnapIn2 == null)
                throw MyException;

            var PSSnapIn3 = runspace.RunspaceConfiguration.AddPSSnapIn("Citrix.Configuration.Admin.V2", out MyException);
            if (PSSnapIn3 == null)
                throw MyException;

            var PSSnapIn4 = runspace.RunspaceConfiguration.AddPSSnapIn("Citrix.ConfigurationLogging.Admin.V1", out MyException);
            if (PSSnapIn4 == null)
                throw MyException;

            var PSSnapIn5 = runspace.RunspaceConfiguration.AddPSSnapIn("Citrix.DelegatedAdmin.Admin.V1", out MyException);
            if (PSSnapIn5 == null)
                throw MyException;

            var PSSnapIn6 = runspace.RunspaceConfiguration.AddPSSnapIn("Citrix.Host.Admin.V2", out MyException);
            if (PSSnapIn6 == null)
                throw MyException;



            var PSSnapIn7 = runspace.RunspaceConfiguration.AddPSSnapIn("Citrix.MachineCreation.Admin.V2", out MyException);
            if (PSSnapIn7 == null)
                throw MyException;

            var PSSnapIn8 = runspace.RunspaceConfiguration.AddPSSnapIn("Citrix.Monitor.Admin.V1", out MyException);
            if (PSSnapIn8 == null)
                throw MyException;


            // Opening happens only after every snap-in was added; the first failed AddPSSnapIn
            // throws before this point.
            runspace.Open();

        }
        #endregion
    }
}
