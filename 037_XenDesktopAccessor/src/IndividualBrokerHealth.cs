/*
 * Collects the health of one broker by running one PowerShell admin command per monitored service
 * in a runspace pool built from Citrix admin snap-ins, then writes each service's status into the
 * broker record and the shared result dictionary. Callers are expected to win
 * CanSyncConnectToBroker, which sets InProgress, before calling GetOneBrokerHealth; its finally
 * block clears the flag and disposes the pool it opened. Per-host registry rules decide which
 * components are reported as disabled instead of checked. TryConnect separately probes the
 * configured host over TCP and, on any failure, opens a penalty window that CheckPanelty closes
 * lazily once its timestamp passes.
 */
namespace XenDesktopAccessor
{
using CommonLibrary;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using XDAdminAccessor.DataUnits.XenMgmt;
using XenDesktopAccessor.DataUnits;
using XenDesktopAccessor.ResourceUnits;
using XenDesktopMonitor.DataObject;
using CalnoRix.Common;

public class IndividualBrokerHealth
{
    private bool RunPSCommandsSync;
    private const int ADMIN_EXECUTION_TIMEOUT = 15000;
    private const int DNSPort = 80;
    private const int CONNECT_PANELTY_MINUTE = 60000;
    private bool inProgress;
    private const string DEFAULT_KEY = "XenDesktopHealth";
    /// <summary>
    /// Its keys decide which services each run checks and in what order; its values are not read in
    /// this class.
    /// </summary>
    private Dictionary<string, bool> ServicesStatus;
    /// <summary>
    /// Keyed by the first DNS label of a broker, with DEFAULT_KEY as the fallback entry.
    /// </summary>
    private Dictionary<string, BrokerHealthRegDictionaries> brokerRegDisables;
    private AdminCollectorCreds credentials;
    private InitialSessionState iss;
    private Dictionary<string, BrokerHealthActions> HealthActions;
    private XdDataCollectorValidator validator;
    private RunspacePool rp;
    private bool inPanelty;
    /// <summary>
    /// Local time after which CheckPanelty lifts the penalty.
    /// </summary>
    private DateTime paneltyTimestamp;
    private static readonly ILog log = LogManager.GetLogger("XenDesktopAccessor.IndividualBrokerHealth");
    private string DNSName = string.Empty;
    private object xenConnectLock = new object();
    private static object xenHealthLock = new object();

    /// <summary>
    /// The session state is built before the validator is created, so a snap-in that fails to
    /// import throws out of the constructor. The validator then checks the supplied credentials.
    /// </summary>
    public IndividualBrokerHealth(Dictionary<string, bool> serviceName, Dictionary<string, BrokerHealthRegDictionaries> regDisables, AdminCollectorCreds credentials, InitialSessionState iss, Dictionary<string, BrokerHealthActions> healthActions,string DNSName,bool runPSCommandsSync)
    {
        this.ServicesStatus = serviceName;
        this.brokerRegDisables = regDisables;
        this.credentials = credentials;
        this.HealthActions = healthActions;
        this.DNSName = DNSName;
        this.RunPSCommandsSync = runPSCommandsSync;
        this.SetupInitialState();
        validator = new XdDataCollectorValidator();
        validator.Init(RunPSCommandsSync);
        this.validator.ValidateCredentials(credentials.User, credentials.Domain, credentials.Password);
    }

    public bool InProgress
    {
        get
        {
            return this.inProgress;
        }

        set
        {
            this.inProgress = value;
        }
    }

    public bool InPanelty {
        get {
            return this.inPanelty;
        }

        private set {
            this.inPanelty = value;
        }
    }

    public DateTime PaneltyTimestamp {
        get {
            return this.paneltyTimestamp;
        }

        private set {
            this.paneltyTimestamp = value;
        }
    }

   
    /// <summary>
    /// Each result is written into info.Info and, only if no exception occurred, stored in dict
    /// under FetchKey(). Any failure, such as a missing key in BrokerInfo or HealthActions, is
    /// logged and leaves dict unchanged for this broker.
    /// </summary>
    public void GetOneBrokerHealth(CommonLibrary.CommonClass.XDCollectingSettings settings,Dictionary<string,BrokerHealthInfo> dict, BrokerHealthInfoPrivate info, Dictionary<string, BrokerCommandInfo> BrokerInfo)
    {
        try
        {
            bool doneWithCommands = false;

            if (!EstablishXenConnection())
            {
                throw new Exception("Runspace failed to open.");
            };

            string dnsKey = "";
            BrokerHealthRegDictionaries brokerRules = new BrokerHealthRegDictionaries();
            List<ManualResetEvent> eventList = new List<ManualResetEvent>();

            brokerRules = new BrokerHealthRegDictionaries();
            List<XDAdminExecutionContext> currentExecutions = new List<XDAdminExecutionContext>();
            // Only the host label is matched, e.g. "broker1.corp.local" gives "broker1". With no
            // entry for it or for DEFAULT_KEY, the empty rules object created above is used.
            dnsKey = info.Info.DNSName.Split('.').First();
            if (this.brokerRegDisables.ContainsKey(dnsKey))
            {
                brokerRules = this.brokerRegDisables[dnsKey];
            }
            else
            {
                if (this.brokerRegDisables.ContainsKey(DEFAULT_KEY))
                {
                    brokerRules = this.brokerRegDisables[DEFAULT_KEY];
                }
            };
            info.Info.RegHypervisors = brokerRules.ExcludeHypervisors;
            foreach (string key in ServicesStatus.Keys)
            {
                // Every key starts as Stopped, so a service whose command never reports back stays
                // Stopped.
                ChangeBrokerStatus(info, key, ServiceStatus.Stopped);
                // The broker service itself can never be disabled by registry rules.
                if (String.Compare(key, "XD Broker Service") != 0)
                {
                    if (brokerRules.ExcludeHealthComponents.Contains(key))
                    {
                        ChangeBrokerStatus(info, key, ServiceStatus.DisabledByRegistry);
                        // An excluded hypervisor-connections key is marked DisabledByRegistry but
                        // still falls through and runs its command.
                        if (String.Compare(key, "XD % Available Hypervisor Connections") != 0)
                        {
                            continue;
                        }
                    }
                }
                // A key in penalty gets no command and is reported Failed straight away.
                if (!BrokerInfo[key].isPenalty(null))
                {
                    // The command text is the configured command followed by a space and the
                    // broker name.
                    XDAdminExecutionContext xec = new XDAdminExecutionContext(HealthActions[key].Command + " " + info.Info.Name, credentials, rp, info, RunPSCommandsSync);
                    eventList.Add(xec.RunAdminCommand(HealthActions[key].Action));
                    currentExecutions.Add(xec);
                }
                else
                {
                    ChangeBrokerStatus(info, key, ServiceStatus.Failed);
                }
            };
            if (eventList.Count() > 0)
            {
                ManualResetEvent[] eventArray = eventList.ToArray();
                // Waits at most 15000 ms for every started command. If nothing was started,
                // doneWithCommands stays false.
                doneWithCommands = WaitHandle.WaitAll(eventArray, ADMIN_EXECUTION_TIMEOUT, false);
            };
            foreach (XDAdminExecutionContext xec in currentExecutions)
            {
                // Every execution is aborted, finished or not, before the pool is disposed in
                // finally.
                xec.Abort();
            }
            eventList.Clear();


            if(!doneWithCommands)
            {
                // Runs when the wait timed out or no command was started, for example when every
                // key was penalised or skipped.
                Dictionary<string, BrokerCommandInfo> validated = this.validator.ValidateBroker(settings, BrokerInfo, info, this.ServicesStatus.Keys.ToArray(), this.HealthActions);
            }
            // DBUnconfigured on the broker is moved to the site database state, and the broker is
            // then reported OK.
            if (info.Info.BrokerServiceStatus == ServiceStatus.DBUnconfigured)
            {
                info.Info.SiteDatabaseState = ServiceStatus.DBUnconfigured;
                info.Info.BrokerServiceStatus = ServiceStatus.OK;
            }
            else if (info.Info.BrokerServiceStatus == ServiceStatus.OK)
            {
                info.Info.SiteDatabaseState = ServiceStatus.OK;
            }
            // Reached only on the success path, so an earlier exception keeps any older entry for
            // this broker.
            dict[info.Info.FetchKey()] = info.Info;
        }
        catch (Exception Ex)
        {
            log.Error(Ex);
        }
        finally
        {
            // Clearing InProgress under the same lock that CanSyncConnectToBroker uses lets the
            // next caller start a run.
            DisposeXenConnection();
            lock (xenConnectLock)
            {
                this.InProgress = false;
            }
        }
    }

    /// <summary>
    /// Maps a service key to its status field using a case-sensitive comparison. A key that matches
    /// none of these names is ignored.
    /// </summary>
    private void ChangeBrokerStatus(BrokerHealthInfoPrivate info, string key, ServiceStatus stat)
    {

        if (String.Compare(key, "XD Broker Service") == 0)
        {
            info.Info.BrokerServiceStatus = stat;
            return;
        }
        if (String.Compare(key, "XD Central Configuration Service") == 0)
        {
            info.Info.CentralConfigServiceStatus = stat;
            return;
        }
        if (String.Compare(key, "XD AD Identity Service") == 0)
        {
            info.Info.ADIdentityServiceStatus = stat;
            return;
        }
        if (String.Compare(key, "XD Delegated Admin Service") == 0)
        {
            info.Info.DelegatedAdminServiceStatus = stat;
            return;
        }
        if (String.Compare(key, "XD Hosting Unit Service") == 0)
        {
            info.Info.HostingUnitServiceStatus = stat;
            return;
        }
        if (String.Compare(key, "XD Configuration Logging Service") == 0)
        {
            info.Info.ConfigurationLoggingServiceStatus = stat;
            return;
        }
        if (String.Compare(key, "XD Machine Creation Services Service") == 0)
        {
            info.Info.MachineCreationServicesStatus = stat;
            return;
        }
        if (String.Compare(key, "XD Monitor Service") == 0)
        {
            info.Info.MonitorServiceStatus = stat;
            return;
        }
        if (String.Compare(key, "XD Configuration Logging Database") == 0)
        {
            info.Info.ConfigurationLoggingDatabaseState = stat;
            return;
        }
        if (String.Compare(key, "XD Monitor Database") == 0)
        {
            info.Info.MonitorDatabaseState = stat;
            return;
        }
        if (String.Compare(key, "XD % Available Hypervisor Connections") == 0)
        {
            info.Info.HypervisorAvailable = stat;
            return;
        }
    }

    /// <summary>
    /// Creates a fresh pool on each run, capped at 15 runspaces. The SetMaxRunspaces results are
    /// not checked, and any exception yields false, which the caller turns into a logged failure.
    /// </summary>
    private bool EstablishXenConnection()
    {
        try
        {
            if (iss == null) { return false;};
            rp = RunspaceFactory.CreateRunspacePool(iss);
            bool result = rp.SetMaxRunspaces(1);
            result = rp.SetMaxRunspaces(15);
            rp.ThreadOptions = PSThreadOptions.UseCurrentThread;
            rp.Open();
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Closes and releases the pool only when it is open. The next EstablishXenConnection assigns a
    /// new pool to rp in any case.
    /// </summary>
    private void DisposeXenConnection()
    {
        if (rp != null)
        {
            if (!rp.IsDisposed)
            {
                if (rp.RunspacePoolStateInfo.State == RunspacePoolState.Opened)
                {
                    rp.Close();
                    rp.Dispose();
                    rp = null;
                }
            }
        }
    }

    /// <summary>
    /// Imports eight Citrix admin snap-ins into a default session state. A null return from
    /// ImportPSSnapIn throws the reported PSSnapInException at once, so later snap-ins are not
    /// tried.
    /// </summary>
    private void SetupInitialState()
    {
        iss = InitialSessionState.CreateDefault();

        PSSnapInException pssnapxen;
        if (iss.ImportPSSnapIn("Citrix.Broker.Admin.V2", out pssnapxen) == null)
        { throw pssnapxen; }
        if (iss.ImportPSSnapIn("Citrix.AdIdentity.Admin.V2", out pssnapxen) == null)
        { throw pssnapxen; }
        if (iss.ImportPSSnapIn("Citrix.Configuration.Admin.V2", out pssnapxen) == null)
        { throw pssnapxen; }
        if (iss.ImportPSSnapIn("Citrix.ConfigurationLogging.Admin.V1", out pssnapxen) == null)
        { throw pssnapxen; }
        if (iss.ImportPSSnapIn("Citrix.DelegatedAdmin.Admin.V1", out pssnapxen) == null)
        { throw pssnapxen; }
        if (iss.ImportPSSnapIn("Citrix.Host.Admin.V2", out pssnapxen) == null)
        { throw pssnapxen; }
        if (iss.ImportPSSnapIn("Citrix.MachineCreation.Admin.V2", out pssnapxen) == null)
        { throw pssnapxen; }
        if (iss.ImportPSSnapIn("Citrix.Monitor.Admin.V1", out pssnapxen) == null)
        { throw pssnapxen; }
    }

    /// <summary>
    /// The new credentials apply to commands started by later runs, after the validator has
    /// rechecked them.
    /// </summary>
    public void ApplyConnectionParamters(AdminCollectorCreds creds)
    {
        credentials = creds;
        validator.ValidateCredentials(credentials.User, creds.Domain, creds.Password);
    }
    /// <summary>
    /// Test-and-set under xenConnectLock, so only one caller gets true until GetOneBrokerHealth
    /// clears the flag.
    /// </summary>
    internal bool CanSyncConnectToBroker()
    {
        lock (xenConnectLock)
        {
            if (InProgress)
            {
                return false;
            }
            else
            {
                InProgress = true;
                return true;
            }
        }
    }

    /// <summary>
    /// Returns false without touching the network while a penalty is active. A failed name lookup,
    /// an empty address list, a non-IPv4 first address or a refused connection all start a new
    /// penalty.
    /// </summary>
    public bool TryConnect()
    {
        try
        {
            if (CheckPanelty())
            {
                return false;
            }
            IPAddress[] ipAdrreses = System.Net.Dns.GetHostAddresses(DNSName);
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Connects over IPv4 TCP to the first resolved address on port 80.
            socket.Connect(ipAdrreses[0], DNSPort);
        }
        catch (Exception)
        {
            TakePanelty();
            return false;
        }

        return true;
    }
    /// <summary>
    /// Expiry is checked only when this method is called; it clears the flag once the current time
    /// passes the timestamp.
    /// </summary>
    internal bool CheckPanelty()
    {
        if (InPanelty)
        {
            if (DateTime.Now > PaneltyTimestamp)
            {
                InPanelty = false;
            }
        }
        return InPanelty;
    }

    /// <summary>
    /// The constant is passed to TimeSpan.FromMinutes, so its value counts as minutes.
    /// </summary>
    internal void TakePanelty()
    {
        InPanelty = true;
        DateTime currentTime = DateTime.Now;
        PaneltyTimestamp = currentTime.Add(TimeSpan.FromMinutes(CONNECT_PANELTY_MINUTE));
    }
}

}
