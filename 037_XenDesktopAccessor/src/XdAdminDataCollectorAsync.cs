/*
 * Gathers XenDesktop site data (delivery groups, sites, published applications and their
 * instances) and per-controller service health. It runs Citrix PowerShell snap-in commands in a
 * runspace pool under net-only impersonation with the credentials stored by
 * ApplyConnectionParameters. Init builds the session state, the health-name tables,
 * registry-driven options and the paired command and reader arrays; GetData needs both Init and
 * the credentials. GetData opens a pool, starts the chosen commands in parallel through
 * XDAdminExecutionContext, waits up to 80 seconds, then lists controllers and, outside start-up,
 * queues per-broker health checks before closing the pool. TestConnection chains these steps to
 * check a URL and name its site.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Threading;
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;
using log4net;
using System.Diagnostics;
using XenDesktopAccessor.DataUnits;
using Microsoft.Win32;

using CalnoRix.General;
using CalnoRix.Common;
using System.Text.RegularExpressions;

namespace XenDesktopAccessor
{

    /// <summary>
    /// Holds one site's connection settings plus the health caches that outlive a single
    /// collection. A runspace pool is opened and closed around each public operation
    /// (TestConnection, ShouldTryOData, GetData, RunActionForPublishedApp) rather than kept open
    /// between them, so the pool field is only meaningful while one of those operations is running.
    /// </summary>
    public class XdAdminDataCollectorAsync : IDisposable
    {
        #region private members

        /// <summary>
        /// Seconds that CreateDefaultSessionState took during the last Init; the dictionary,
        /// registry and validator set-up that follows in Init is not included in this figure.
        /// </summary>
        private double _CreationTime;
        private sxImpersonator _impersonator;

        private static readonly ILog _log = LogManager.GetLogger("XenDesktopAccessor.XdAdminDataCollectorAsync");

        /// <summary>
        /// Null until CreateRunspacePool succeeds and again after CloseRunspacePool closes an
        /// opened pool. Every PowerShell call in this class attaches to whatever pool is current,
        /// so commands must run between those two calls.
        /// </summary>
        private RunspacePool _RunspacePool = null;

        /// <summary>
        /// Validator created only by the settings constructor; Init, ApplyConnectionParameters,
        /// Dispose and the timeout path of GetIndividualBrokerHealth all call into it.
        /// </summary>
        XdDataCollectorValidator _MonitorResources;

        public double CreationTime
        {
            get { return _CreationTime; }
            private set { _CreationTime = value; }
        }

        /// <summary>
        /// An 80-second wait used by GetData, by the controller listing in
        /// GetIndividualBrokerHealth and by RunActionForPublishedApp; ShouldTryOData waits only 10
        /// seconds instead.
        /// </summary>
        private const int collectionTimeOutInMS = 80000;
        private const int ChildCollectionTimeOutInMS = 120000;
        /// <summary>
        /// TryConnect strips any :port from the host first, then always connects to this fixed
        /// port.
        /// </summary>
        private const int vmwarebrokervalue = 80; //port 80 for vmware broker value.  used to test connection.
        /// <summary>
        /// Name of the registry value read by LoadBrokerHealthRegSettings; a nonzero value turns
        /// runPSCommandsSync on.
        /// </summary>
        private const string runPSCommandsSyncKey = "RunPSCommandsSync";
        /// <summary>
        /// Key under which the settings read from the XenDesktopHealth key itself are stored; the
        /// settings of its subkeys are stored under the subkey names instead.
        /// </summary>
        private const string rootName = "XenDesktopHealth";


        /// <summary>
        /// Set by RetrivePublishedOnReader for every application record, so after a collection it
        /// reflects the last record read: true when that record lacked
        /// AllAssociatedDesktopGroupUUIDs, false when it had it.
        /// </summary>
        private bool _Is76SnapIn = false;
        public bool Is76SnapIn { get { return _Is76SnapIn; } set { _Is76SnapIn = value; } }

        /// <summary>
        /// Per-address command tables built by CreateBrokerDictionary(string), keyed by the address
        /// passed in, which is the site Url or a controller DNS name; replaced by each Init.
        /// </summary>
        Dictionary<string, Dictionary<string, BrokerCommandInfo>> dictionaryOfBrokers;
        /// <summary>
        /// Names of the eleven health components. Only the keys are read in this class, and their
        /// order pairs them by index with the two arrays in InitBrokerHealthActions.
        /// </summary>
        Dictionary<string, bool> dictionaryOfHealthCommands;
        /// <summary>
        /// Exclusion settings from the registry: the root key's settings under rootName and each
        /// subkey's under its own name. The whole map is handed to every per-broker health checker.
        /// </summary>
        Dictionary<string, BrokerHealthRegDictionaries> dictionaryOfBrokerHealthcheckRegistry;
        /// <summary>
        /// Maps each health component name to its command prefix and record reader, built from the
        /// three parallel sequences in InitBrokerHealthActions.
        /// </summary>
        Dictionary<string, BrokerHealthActions> brokerHealthActions;
        /// <summary>
        /// Per-broker health checkers keyed by controller DNS name. They are created on first use
        /// and kept across cycles, so ApplyConnectionParameters can push new credentials to them.
        /// </summary>
        Dictionary<string, IndividualBrokerHealth> dictionaryOfBrokerHealthchecks;
        /// <summary>
        /// Controllers listed in the current cycle, keyed by UUID; cleared at the start of each
        /// controller listing, so it never carries controllers from an earlier cycle.
        /// </summary>
        Dictionary<Guid, BrokerHealthInfoPrivate> brokerHeathCollection;
        /// <summary>
        /// Health results keyed by controller UUID string, kept across cycles. Entries for
        /// controllers absent from the latest listing are removed, and the map is handed to the
        /// queued per-broker checks.
        /// </summary>
        Dictionary<string, BrokerHealthInfo> brokerAndConnectionHeathCollection;
        /// <summary>
        /// Settings from the constructor; GetData passes them on to the broker health collection,
        /// where BrokerController decides whether per-broker checks are queued.
        /// </summary>
        private XDCollectingSettings _settings;
        /// <summary>
        /// False unless the registry value turns it on; passed to the validator, to every execution
        /// context and to every per-broker health checker.
        /// </summary>
        private bool runPSCommandsSync;
        /// <summary>
        /// Built by ApplyConnectionParameters and null before it; every XDAdminExecutionContext
        /// except the one in RunActionForPublishedApp runs with these credentials.
        /// </summary>
        private AdminCollectorCreds managmentConnectionCreds;
        /// <summary>
        /// Session state with the eight Citrix snap-ins imported; every runspace pool and every
        /// per-broker checker is built from it, and CreateRunspacePool refuses to run while it is
        /// null.
        /// </summary>
        private InitialSessionState _defaultSessionState;
        #endregion

        #region properties

        private string _url;


        /// <summary>
        /// Admin address of the site. It is quoted with QuoteForPowerShell wherever it enters a
        /// command, and in TestConnection its text before the first dot is compared with controller
        /// names.
        /// </summary>
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        private String _user;

        public String User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        private String _domain;

        public String Domain
        {
            get
            {
                return _domain;
            }
            set
            {
                _domain = value;
            }
        }

        private SecureString _password;

        public SecureString Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        private string[] _commandstrings;

        /// <summary>
        /// Command templates whose {0} receives the quoted Url. Entry i is parsed by actions[i],
        /// and GetData runs only a leading run of them, dropping entries from the end.
        /// </summary>
        public string[] commandstrings
        {
            get
            {
                return _commandstrings;
            }
            set
            {
                _commandstrings = value;
            }
        }

        private Action<PSObject, object>[] _actions;

        /// <summary>
        /// Record readers paired by index with commandstrings; the private setter means only Init
        /// fills them.
        /// </summary>
        public Action<PSObject, object>[] actions
        {
            get { return _actions; }
            private set { _actions = value; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Only this constructor creates the validator. It does not build the session state; Init
        /// does that.
        /// </summary>
        public XdAdminDataCollectorAsync(XDCollectingSettings settings)
        {
            _settings = settings;
            _MonitorResources = new XdDataCollectorValidator();
        }

        /// <summary>
        /// Builds the session state at once but creates no validator, so Init and
        /// ApplyConnectionParameters, which both call the validator, need the other constructor.
        /// </summary>
        public XdAdminDataCollectorAsync()
        {
            CreateDefaultSessionState();

        }

        #endregion

        #region public methods
        /// <summary>
        /// Rebuilds all per-site state, so calling it again drops cached broker checkers and
        /// command tables. Order matters: InitHealthDictionary must run before
        /// InitBrokerHealthActions, which pairs its keys by index, and LoadBrokerHealthRegSettings
        /// must run before the validator's Init so the sync flag read from the registry reaches it.
        /// </summary>
        public void Init()
        {
            // Only the session-state build below is timed into CreationTime.
            DateTime t1 = DateTime.Now;

            CreateDefaultSessionState();

            CreationTime = DateTime.Now.Subtract(t1).TotalSeconds;
            dictionaryOfBrokers = new Dictionary<string, Dictionary<string, BrokerCommandInfo>>();

            InitHealthDictionary();

            InitBrokerHealthActions();

            LoadBrokerHealthRegSettings();

            // Receives runPSCommandsSync as just read from the registry.
            _MonitorResources.Init(runPSCommandsSync);

            dictionaryOfBrokerHealthchecks = new Dictionary<string, IndividualBrokerHealth>();
            brokerHeathCollection = new Dictionary<Guid, BrokerHealthInfoPrivate>();
            brokerAndConnectionHeathCollection = new Dictionary<string, BrokerHealthInfo>();

            // Order is fixed: when GetData wants fewer commands it drops entries from the end,
            // first the application instances and then the applications. MaxRecordCount 50000 caps
            // the records each listing returns.
            commandstrings = new string[]
            {
                "Get-BrokerDesktopGroup -AdminAddress {0} -MaxRecordCount 50000",
                "Get-BrokerSite -AdminAddress {0}",
                "Get-BrokerApplication -AdminAddress {0} -MaxRecordCount 50000",
                "Get-BrokerApplicationInstance -AdminAddress {0} -MaxRecordCount 50000",
            };

            // Each reader matches the command at the same index: desktop groups, sites,
            // applications, application instances.
            actions = new Action<PSObject, object>[]
            {
                RetriveGroupsReader,
                RetriveSitesReader,
                RetrivePublishedOnReader,
                RetriveAppInstancesReader
            };
        }

        /// <summary>
        /// Quotes a value as a PowerShell single-quoted string literal.
        /// </summary>
        private static string QuoteForPowerShell(string value)
        {
            // A null value yields an empty string, leaving -AdminAddress with no argument in the
            // built command.
            if (value == null)
                return string.Empty;
            // Embedded single quotes are doubled, so ddc'01 becomes 'ddc''01'. The value therefore
            // stays one literal inside the script text instead of ending the string early.
            return "'" + System.Management.Automation.Language.CodeGeneration.EscapeSingleQuotedStringContent(value) + "'";
        }

        /// <summary>
        /// Builds the default session state and imports the eight Citrix snap-ins that
        /// ValidateSnapIns checks for. The first import that returns null raises its warning, and
        /// the imports after it are not attempted.
        /// </summary>
        private void CreateDefaultSessionState()
        {
            _defaultSessionState = InitialSessionState.CreateDefault();


            PSSnapInException warning;
            // Import the Snapins
            if (_defaultSessionState.ImportPSSnapIn("Citrix.Broker.Admin.V2", out warning) == null)
            {
                throw warning;
            }


            if (_defaultSessionState.ImportPSSnapIn("Citrix.AdIdentity.Admin.V2", out warning) == null)
            {
                throw warning;
            }


            if (_defaultSessionState.ImportPSSnapIn("Citrix.Configuration.Admin.V2", out warning) == null)
            {
                throw warning;
            }


            if (_defaultSessionState.ImportPSSnapIn("Citrix.ConfigurationLogging.Admin.V1", out warning) == null)
            {
                throw warning;
            }

            if (_defaultSessionState.ImportPSSnapIn("Citrix.DelegatedAdmin.Admin.V1", out warning) == null)
            {
                throw warning;
            }

            if (_defaultSessionState.ImportPSSnapIn("Citrix.Host.Admin.V2", out warning) == null)
            {
                throw warning;
            }

            if (_defaultSessionState.ImportPSSnapIn("Citrix.MachineCreation.Admin.V2", out warning) == null)
            {
                throw warning;
            }
            if (_defaultSessionState.ImportPSSnapIn("Citrix.Monitor.Admin.V1", out warning) == null)
            {
                throw warning;
            }

        }


        /// <summary>
        /// Reads the sync flag and the health exclusion settings. Neither a missing key nor a read
        /// error stops start-up: the flag keeps its value and, with no XenDesktopHealth key, a
        /// default root entry is used.
        /// </summary>
        private void LoadBrokerHealthRegSettings()
        {
            //if key doesn't exist, go defaults.
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Agent\XenDesktop Data Collection"))
                {
                    if (key == null)
                    {
                        _log.Debug("RunPSCommandsSync key is NULL");
                    }
                    else
                    {
                        // The value defaults to 0 when absent, and any nonzero number becomes
                        // true, so 1 or 2 both enable sync. A non-numeric value throws, is logged
                        // below and leaves the flag unchanged.
                        bool temp = Convert.ToBoolean(Convert.ToInt32(key.GetValue(runPSCommandsSyncKey, 0)));
                        runPSCommandsSync = temp;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Failed during read registry key RunPSCommandsSync.", ex);
            }
            _log.DebugFormat("runPSCommandsSync is {0}", runPSCommandsSync);

            Dictionary<String, String> errors = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // Full hive path for RegistryReader; each subkey name is appended to it below to read
            // that subkey's values.
            string parent = @"HKEY_LOCAL_MACHINE\SOFTWARE\CalnoRix\ZalriVio\Agent\XenDesktopHealth\";
            // The reader maps key values onto BrokerHealthReg; results that are null or not a
            // BrokerHealthReg are skipped below.
            RegistryReader reader = new RegistryReader(typeof(BrokerHealthReg));

            // Replaced on every call, so settings removed from the registry are gone after the
            // next Init.
            dictionaryOfBrokerHealthcheckRegistry = new Dictionary<string, BrokerHealthRegDictionaries>();
            reader.Init();

            RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(@"Software\CalnoRix\ZalriVio\Agent\XenDesktopHealth");

            // With no key at all, the only entry is a root entry that excludes the hypervisor
            // connection percentage check. Once the key exists this default is not added, even if
            // its values cannot be read.
            if (rootKey == null)
            {
                BrokerHealthRegDictionaries val = new BrokerHealthRegDictionaries();

                val.ExcludeHealthComponents.Add("XD % Available Hypervisor Connections");
                dictionaryOfBrokerHealthcheckRegistry.Add(rootName, val);
                return;
            }

            // Values on the key itself become the root entry.
            var content = reader.Read(parent);
            if (content != null)
            {
                if (content is BrokerHealthReg regValues)
                {
                    dictionaryOfBrokerHealthcheckRegistry.Add(rootName, CreateBrokerHealthRegDictionaries(regValues));
                }
            }
            // Each subkey becomes its own entry named after the subkey. Assigning by index means a
            // subkey named like rootName replaces the root entry instead of throwing.
            foreach (var child in rootKey.GetSubKeyNames())
            {
                // A subkey that fails to read is skipped silently, and the remaining subkeys still
                // load.
                try
                {
                    content = reader.Read(parent + child);
                    if (content != null)
                    {
                        if (!(content is BrokerHealthReg regValues))
                        {
                            continue;
                        }
                        dictionaryOfBrokerHealthcheckRegistry[child] = CreateBrokerHealthRegDictionaries(regValues);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Copies the two exclusion lists into a fresh container; a null list leaves the matching
        /// collection empty.
        /// </summary>
        private BrokerHealthRegDictionaries CreateBrokerHealthRegDictionaries(BrokerHealthReg regValue)
        {
            BrokerHealthRegDictionaries val = new BrokerHealthRegDictionaries();
            if (regValue.ExcludeHealthComponents != null)
            {
                foreach (var excludedHealthComponent in regValue.ExcludeHealthComponents)
                {
                    var addHealthComponent = val.ExcludeHealthComponents.Add(excludedHealthComponent);
                }
            }
            if (regValue.ExcludeHypervisors != null)
            {
                foreach (var excludedHypervisor in regValue.ExcludeHypervisors)
                {
                    val.ExcludeHypervisors.Add(excludedHypervisor);
                }
            }
            return val;
        }



        /// <summary>
        /// Pairs by position the i-th key of dictionaryOfHealthCommands with the i-th command
        /// prefix and the i-th reader. Both arrays hold eleven entries in the same order as
        /// InitHealthDictionary, so reordering one without the others mislabels results, and adding
        /// a key without array entries throws IndexOutOfRangeException.
        /// </summary>
        private void InitBrokerHealthActions()
        {
            brokerHealthActions = new Dictionary<string, BrokerHealthActions>();

            var names = dictionaryOfHealthCommands.Keys.ToArray();

            // Each prefix ends with -AdminAddress and names the cmdlet whose output the reader at
            // the same index parses; for example, entry 0 pairs XD Broker Service with
            // Get-brokerServiceStatus and RetriveBrokerServiceStatusReader.
            string[] preActions = new string[]{
                "Get-brokerServiceStatus -AdminAddress",
                "Get-configServiceStatus -AdminAddress",
                "Get-AcctServiceStatus -AdminAddress",
                "Get-AdminServiceStatus -AdminAddress",
                "Get-HypServiceStatus -AdminAddress",
                "Get-LogServiceStatus -AdminAddress",
                "Get-ProvServiceStatus -AdminAddress",
                "Get-MonitorServiceStatus -AdminAddress",
                "Get-LogDataStore -AdminAddress",
                "Get-MonitorDataStore -AdminAddress",
                "Get-BrokerHypervisorConnection -AdminAddress" };

            Action<PSObject, object>[] actions = new Action<PSObject, object>[]{
                    RetriveBrokerServiceStatusReader,
                    RetriveGetCentralConfigServiceStatusReader,
                    RetriveADIdentityServiceStatusReader,
                    RetriveDelegatedAdminServiceStatusReader,
                    RetriveHostingUnitServiceStatusReader,
                    RetriveConfigurationLoggingServiceStatusReader,
                    RetriveMachineCreationServicesStatusReader,
                    RetriveMonitorServiceStatusReader,
                    RetriveConfigurationLoggingDatabaseStateReader,
                    RetriveMonitorDatabaseStateReader,
                    RetriveFillHypervisorStatusReader};

            for (int i = 0; i < names.Length; i++)
            {
                brokerHealthActions.Add(names[i], new BrokerHealthActions(preActions[i], actions[i], names[i]));
            }
        }

        /// <summary>
        /// Creates a new pool from the Citrix session state and opens it, replacing the field;
        /// callers close it with CloseRunspacePool. Returns false when there is no session state,
        /// or when building or opening throws, in which case the exception is logged.
        /// </summary>
        private bool CreateRunspacePool()
        {
            try
            {
                if (_defaultSessionState == null)
                    return false;
                _RunspacePool = RunspaceFactory.CreateRunspacePool(_defaultSessionState);
                _RunspacePool.SetMaxRunspaces(1);
                // The second call sets the final limit, so up to 15 commands can run on the pool
                // at once.
                var y = _RunspacePool.SetMaxRunspaces((15));
                // UseCurrentThread runs each pipeline on the thread that invokes it rather than on
                // a new thread.
                _RunspacePool.ThreadOptions = PSThreadOptions.UseCurrentThread;
                _RunspacePool.Open();
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Registers the eleven health component names; the values start false and are not read in
        /// this class.
        /// </summary>
        private void InitHealthDictionary()
        {
            dictionaryOfHealthCommands = new Dictionary<string, bool>();
            dictionaryOfHealthCommands.Add("XD Broker Service", false);
            dictionaryOfHealthCommands.Add("XD Central Configuration Service", false);
            dictionaryOfHealthCommands.Add("XD AD Identity Service", false);
            dictionaryOfHealthCommands.Add("XD Delegated Admin Service", false);
            dictionaryOfHealthCommands.Add("XD Hosting Unit Service", false);
            dictionaryOfHealthCommands.Add("XD Configuration Logging Service", false);
            dictionaryOfHealthCommands.Add("XD Machine Creation Services Service", false);
            dictionaryOfHealthCommands.Add("XD Monitor Service", false);
            dictionaryOfHealthCommands.Add("XD Configuration Logging Database", false);
            dictionaryOfHealthCommands.Add("XD Monitor Database", false);
            dictionaryOfHealthCommands.Add("XD % Available Hypervisor Connections", false);
        }

        /// <summary>
        /// Builds a fresh table of 14 commands keyed by name: site and group retrieval, the eleven
        /// health components under the same names as InitHealthDictionary, and the controller
        /// listing. Each CommandAction takes the object it fills.
        /// </summary>
        Dictionary<string, BrokerCommandInfo> CreateBrokerDictionary()
        {
            Dictionary<string, BrokerCommandInfo> result = new Dictionary<string, BrokerCommandInfo>();
            BrokerCommandInfo commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveSites;
            commandInfo.CommandName = "RetrieveSites";
            // Assigning by index means a repeated name would replace the earlier entry rather than
            // throw.
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveGroups;
            commandInfo.CommandName = "RetrieveGroups";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveHypervisorConnectionStatus;
            commandInfo.CommandName = "XD % Available Hypervisor Connections";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveADIdentityServiceStatus;
            commandInfo.CommandName = "XD AD Identity Service";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveBrokerServiceStatus;
            commandInfo.CommandName = "XD Broker Service";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveCentralConfigServiceStatus;
            commandInfo.CommandName = "XD Central Configuration Service";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveConfigurationLoggingDatabaseState;
            commandInfo.CommandName = "XD Configuration Logging Database";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveConfigurationLoggingServiceStatus;
            commandInfo.CommandName = "XD Configuration Logging Service";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveDelegatedAdminServiceStatus;
            commandInfo.CommandName = "XD Delegated Admin Service";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveHostingUnitServiceStatus;
            commandInfo.CommandName = "XD Hosting Unit Service";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveMachineCreationServicesStatus;
            commandInfo.CommandName = "XD Machine Creation Services Service";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveMonitorDatabaseState;
            commandInfo.CommandName = "XD Monitor Database";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveMonitorServiceStatus;
            commandInfo.CommandName = "XD Monitor Service";
            result[commandInfo.CommandName] = commandInfo;

            commandInfo = new BrokerCommandInfo();
            commandInfo.CommandAction = RetriveBrokerControllers;
            commandInfo.CommandName = "BrokerController";
            result[commandInfo.CommandName] = commandInfo;

            return result;
        }

        /// <summary>
        /// Stores the connection settings and checks them with the validator before building the
        /// credential object. An exception from the validator leaves Url, User, Domain and Password
        /// updated but the earlier credential object in place.
        /// </summary>
        public void ApplyConnectionParameters(String url, String user, String domain, SecureString password)
        {
            Url = url;
            // Both parts are passed by reference, so the normalized values are the ones stored
            // below.
            UserUtils.NormalizeCredentialParts(ref user, ref domain);

            User = user;
            Domain = domain;
            this.Password = password;

            _MonitorResources.ValidateCredentials(User, Domain, Password);

            managmentConnectionCreds = new AdminCollectorCreds(User, Domain, Password);

            // Null before the first Init; afterwards every cached per-broker checker is switched
            // to the new credentials, so its later checks use them.
            if (dictionaryOfBrokerHealthchecks != null)
            {
                //update credentials;
                foreach (KeyValuePair<string, IndividualBrokerHealth> pair in dictionaryOfBrokerHealthchecks)
                {
                    pair.Value.ApplyConnectionParamters(managmentConnectionCreds);
                }
            }

        }

        /// <summary>
        /// Let's try to execute a DaaS monitoring related command, if error is not of type
        /// 'failed to connect to the specified service on the computer xxx', it is fine, connecion our user
        /// can connect to the Admin Monitor interface.
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="error"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool TestConnection(out XDConnectionInfo ret, out String error, out List<String> list)
        {
            try
            {
                // All out values are set first, so every return path below hands back defined
                // values: empty info, empty error text and an empty list.
                ret = new XDConnectionInfo();
                error = "";
                list = new List<string>();

                _log.Debug("Before Snapin");
                // Checks that the snap-ins are registered before Init, which imports them.
                if (!ValidateSnapIns())
                {
                    error = "NoSnapIn";//Name of the version specific PoSh SnapIn
                    return false;
                }

                _log.Debug("Before Init");
                // Init rebuilds all cached state, so a connection test discards broker checkers
                // built earlier on this instance.
                Init();

                _log.Debug("Before runspace");
                //Create and open runspace connection for the command execution
                bool createRunspace = CreateRunspacePool();

                _log.Debug("Before try connection");
                //Let's try to fetch some basic data
                bool found = TryConnection(out error);
                // Closed before GetData, which opens its own pool.
                CloseRunspacePool();

                if (!found)
                {
                    return false;
                }

                _log.Debug("Before getData"); //monitoring can be time expensive - that's why timeouts are also set
                // onStart true skips the per-broker health checks. collectPubApps false and
                // oDataSupport true leave 4 − 1 − 1 = 2 commands, desktop groups and sites, which
                // is all the checks below read.
                var data = GetData(true, false, true);
                _log.Debug("after getData");
                if (data == null)
                    return false;

                if (string.IsNullOrEmpty(Url))
                {
                    return false;
                }

                // A site that answers but lists no controllers, or no sites, fails the test.
                if (data.Controllers == null || data.Controllers.Count <= 0)
                {
                    _log.Error("There are no brokers on '" + Url + "'.");
                    return false;
                }

                Dictionary<string, InertSiteDefinition> sites = data.Sites;
                if (sites == null || sites.Count <= 0)
                {
                    _log.Error("There are no sites on '" + Url + "'.");
                    return false;
                }

                // Every controller's DNS name is added before matching, so the list is filled even
                // when the test returns false below.
                foreach (BrokerHealthInfo c in data.Controllers.Values)
                {
                    list.Add(c.DNSName);
                }

                _log.Debug("before creating names for url");
                // Tries each controller until one matches Url, by IP address when Url is an
                // address literal and otherwise by the host label before the first dot.
                foreach (BrokerHealthInfo c in data.Controllers.Values)
                {
                    //get the address part of the url received from the service provider, and the one from the SDK
                    //this live edit is needed in case of Azure
                    string URLBrokerAddressPrefix = Url.Split('.').First();

                    if (URLBrokerAddressPrefix == null)
                    {
                        _log.Error("There is no prefix on '" + Url + "'.");
                        return false;//this happens for some Azure datacenters
                    }

                    // A port is cut off, so ddc01:80 gives ddc01; for ddc01.corp.local:80 the
                    // earlier split at the first dot already leaves ddc01.
                    int idx = URLBrokerAddressPrefix.IndexOf(":");

                    if (idx != -1)
                    {
                        URLBrokerAddressPrefix = URLBrokerAddressPrefix.Substring(0, idx);
                    }

                    // A controller without a DNS name ends the whole test with false, even if a
                    // later controller would have matched.
                    if (c.DNSName == null)
                    {

                        _log.Error("There is no DNS name on '" + Url + "'.");
                        return false;//this happens for some Azure datacenters
                    }
                    // Compared with the URL prefix without regard to case, so a Url of
                    // DDC01.corp.local matches a controller named ddc01.site.local.
                    string dataAdressPrefix = c.DNSName.Split('.').First();

                    string ip;
                    string dnsName = c.DNSName;
                    _log.Debug("Before TryParseIP");
                    // An IP-literal Url is never compared by label. It matches only if the
                    // controller's DNS name resolves to that same address, and if none does the
                    // loop moves on to the next controller.
                    if (TryExtractURLAddress(Url, out ip))
                    {
                        _log.Debug(@"'" + Url + "' is URL");
                        // A lookup failure throws; the catch below closes the pool, logs the
                        // exception and rethrows it.
                        IPAddress[] ipAddresseslist = Dns.GetHostEntry(dnsName).AddressList;
                        foreach (IPAddress ip1 in ipAddresseslist)
                        {
                            if (string.Compare(ip1.ToString(), ip, true) == 0)
                            {
                                // A match reports the first site in the collected set, not a site
                                // tied to the matched controller.
                                var site = data.Sites.First().Value;
                                if (site == null)
                                {
                                    return false;
                                }
                                ret.UUID = site.Key;
                                ret.Name = site.Name;
                                return true;
                            }
                        }

                    }
                    else if (string.Compare(URLBrokerAddressPrefix, dataAdressPrefix, true) == 0)
                    {
                        _log.Debug("'" + Url + "' is same as current broker");
                        var firstSite = data.Sites.First().Value;
                        if (firstSite == null)
                        {
                            return false;
                        }
                        ret.UUID = firstSite.Key;
                        ret.Name = data.Sites.First().Value.Name;
                        return true;
                    }


                }
                // No controller matched the URL.
                return false;
            }
            catch (Exception ex)
            {
                // Closes whichever pool is still open, then logs and rethrows, so the caller sees
                // the original exception.
                CloseRunspacePool();
                _log.Error(ex);
                throw;
            }

        }

        /// <summary>
        /// Closes and disposes the pool only when it is in the Opened state; in any other state the
        /// field keeps its reference and nothing is closed. The elapsed-time logs show how long
        /// closing and disposing take.
        /// </summary>
        private void CloseRunspacePool()
        {
            if (_RunspacePool != null)
            {
                if (!_RunspacePool.IsDisposed)
                {
                    if (_RunspacePool.RunspacePoolStateInfo.State == RunspacePoolState.Opened)
                    {
                        var sw = new Stopwatch();
                        sw.Start();
                        _log.Debug($"CloseRunspacePool before close:{sw.Elapsed}");
                        _RunspacePool.Close();
                        _log.Debug($"CloseRunspacePool after close:{sw.Elapsed}");
                        _RunspacePool.Dispose();
                        _log.Debug($"CloseRunspacePool after dispose:{sw.Elapsed}");
                        // Nulling the field makes repeat calls do nothing until CreateRunspacePool
                        // builds a new pool.
                        _RunspacePool = null;
                    }
                }
            }
        }

        /// <summary>
        /// Tries to extrat IP address out of URL including stripping of :80 we sometimes get - all are assumiones based on the data observed on XD7
        /// </summary>
        /// <param name="urladdress"></param>
        /// <param name="ipaddress"></param>
        /// <returns></returns>
        private bool TryExtractURLAddress(string urladdress, out string ipaddress)
        {
            ipaddress = null;
            if (Uri.TryCreate(string.Format(@"http://{0}", urladdress), UriKind.Absolute, out Uri uri))
            {
                if (IPAddress.TryParse(uri.Host, out IPAddress ip))
                {
                    // The address in the form IPAddress writes it, compared as text against
                    // resolved addresses in TestConnection.
                    ipaddress = ip.ToString();
                    return true;
                }
            }
            return false;
        }




        /// <summary>
        /// Disposes the validator, then the pool, then undoes any impersonation held in
        /// _impersonator. All three share one try whose catch swallows everything, so a failure in
        /// one step skips the steps after it.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_MonitorResources != null)
                {
                    _MonitorResources.Dispose();
                }

                if (_RunspacePool != null)
                {
                    // Unlike CloseRunspacePool, this closes without checking the pool state.
                    _RunspacePool.Close();
                    _RunspacePool.Dispose();
                }
                if (_impersonator != null)
                {
                    _impersonator.UndoImpersonation();
                    _impersonator = null;
                }
            }
            catch
            {

            }
        }
        #endregion
        #region private methods

        /// <summary>
        /// Decides from Get-ConfigSite whether the site supports the OData path. The answer is true
        /// for a PLT edition or a product version above 7.13, false when no site record has
        /// arrived, and true when anything throws. The pool is closed in finally on every path.
        /// </summary>
        public bool ShouldTryOData(out float siteVersion, out string licenseServerName)
        {
            siteVersion = 0.0f;
            licenseServerName = null;

            try
            {
                if (CreateRunspacePool())
                {
                    XdAdminDataUnit result = new XdAdminDataUnit();
                    // Uses the stored Url and credentials, so ApplyConnectionParameters must have
                    // run first.
                    string command = string.Format("Get-ConfigSite -AdminAddress {0}", QuoteForPowerShell(Url));

                    XDAdminExecutionContext client = new XDAdminExecutionContext(command, managmentConnectionCreds, _RunspacePool, result, runPSCommandsSync);

                    var task = client.RunAdminCommand(GetConfigSitePropertiesReader);

                    // Waits at most 10 seconds, and the result is read whether or not the wait
                    // succeeded; a site whose record has not arrived yet is treated like no site
                    // and gives false.
                    var result1 = task.WaitOne(10000);

                    if (result != null)
                    {
                        if (result.Sites != null)
                        {
                            if (result.Sites.Count > 0)
                            {
                                var x = result.Sites.First().Value;
                                if (x != null)
                                {
                                    // Both out values are set from the site before the decision,
                                    // so callers get them even when the method returns false.
                                    siteVersion = x.ProductVersion;
                                    licenseServerName = x.LicenseServerName;

                                    _log.Debug(string.Format("siteVersion={0}; license={1}; productVersion={2}", siteVersion, x.License, x.ProductVersion));

                                    // The version test is a float comparison, so 7.13 itself fails
                                    // while 7.14 passes.
                                    if (x.License == InertSiteDefinition.licenseVersion.PLT || x.ProductVersion > 7.13f)
                                    {
                                        return true;
                                    }

                                }


                            }

                        }
                    }


                }
                return false;
            }
            catch (Exception ex)
            {
                _log.Error("Failed at ShouldTryOData", ex);
                // A failed probe answers true, so the caller is told to try OData.
                return true;
            }
            finally
            {
                CloseRunspacePool();

            }
        }

        /// <summary>
        /// Reader for Get-ConfigSite records: stores one site with its edition, parsed version and
        /// license server in the data unit's Sites. The map is keyed by the site key, so a repeated
        /// key replaces the earlier site.
        /// </summary>
        private void GetConfigSitePropertiesReader(PSObject record, object result)
        {
            XdAdminDataUnit inertAdmin = result as XdAdminDataUnit;
            if (inertAdmin != null && record != null)
            {
                InertSiteDefinition.InertSiteBuilder builder = new InertSiteDefinition.InertSiteBuilder();

                // SiteGuid is unboxed directly, so a record without it throws out of the reader.
                Guid uuid = (Guid)GetPowerShellProperty(record, "SiteGuid");
                SiteAllData sideData = new SiteAllData(GetPowerShellProperty(record, "SiteName") as string, uuid);

                // The version string is read with a dot decimal whatever the culture. If parsing
                // fails, or the string is empty, the version stays 0.0, which never passes the
                // greater-than-7.13 check.
                string version = Convert.ToString(GetPowerShellProperty(record, "ProductVersion"));
                float productVer = 0.0f;
                if (!string.IsNullOrEmpty(version))
                {
                    float.TryParse(version, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out productVer);
                }

                string productEdition = Convert.ToString(GetPowerShellProperty(record, "ProductEdition"));
                var license = InertSiteDefinition.licenseVersion.NOTPLT;

                // Exact, case-sensitive match; any other edition, or none, counts as NOTPLT.
                if (!string.IsNullOrEmpty(productEdition) && productEdition == "PLT")
                {
                    license = InertSiteDefinition.licenseVersion.PLT;
                }
                InertSiteDefinition site = builder.WithAll(sideData).Build();
                site.License = license;
                site.ProductVersion = productVer;

                string licenseServer = Convert.ToString(GetPowerShellProperty(record, "LicenseServerName"));
                // An empty or missing name leaves LicenseServerName as the builder produced it.
                if (!string.IsNullOrEmpty(licenseServer))
                {
                    site.LicenseServerName = licenseServer;
                }


                inertAdmin.Sites[site.Key] = site;
                // Parameters are passed by value, so this assignment stays local; the caller sees
                // the data only through the changes made to inertAdmin above.
                result = inertAdmin;
            }
            else
            {
                _log.Error("Error in XD -RetriveConfigSitesReader, obj is probably null");
            }

        }


        /// <summary>
        /// Collects one snapshot into a new data unit. The commands started are the four templates
        /// minus one when oDataSupport is set and minus one more when collectPubApps is clear,
        /// always dropped from the end. Flags (true, true) and (false, false) run groups, sites and
        /// applications; (true, false) runs groups and sites; (false, true) runs all four.
        /// </summary>
        public XdAdminDataUnit GetData(bool onStart, bool collectPubApps, bool oDataSupport)
        {
            XdAdminDataUnit result = new XdAdminDataUnit();


            List<ManualResetEvent> events = new List<ManualResetEvent>();

            DateTime t1 = DateTime.Now;

            // Throws when no pool can be built, for example when the session state was never
            // created.
            if (!CreateRunspacePool())
            {
                throw new Exception("Runspace failed to open.");
            }
            List<XDAdminExecutionContext> context = new List<XDAdminExecutionContext>();

            int numberOfCommands = actions.Length;

            if (oDataSupport)
            {
                numberOfCommands--;
            }
            if (!collectPubApps)
            {
                numberOfCommands--;
            }

            // Each context writes into the shared result and returns the event this method waits
            // on.
            for (int i = 0; i < numberOfCommands; i++)
            {
                var client = new XDAdminExecutionContext(string.Format(commandstrings[i], QuoteForPowerShell(Url)), managmentConnectionCreds, _RunspacePool, result, runPSCommandsSync);
                events.Add(client.RunAdminCommand(actions[i]));
                context.Add(client);
            }

            WaitHandle[] waitHandles = events.ToArray();
            // Waits for all commands together for up to 80 seconds; completed is false if any
            // command is still running when the time runs out.
            bool completed = WaitHandle.WaitAll(waitHandles, collectionTimeOutInMS, false);
            events.Clear();

            // Time of the parallel batch only, measured before the controller health step.
            result.LastRetrievalTime = DateTime.Now.Subtract(t1).TotalSeconds;

            // A failure recorded by any context outranks partial data: the pool is closed and the
            // stored exception is rethrown.
            if (result.failed)
            {
                CloseRunspacePool();
                throw result.exception;
            }

            // Controllers and their health are gathered only when every command finished in time;
            // otherwise Controllers is not filled by this call.
            if (completed)
            {
                GetIndividualBrokerHealthData(_settings, result, onStart);
            }

            CloseRunspacePool();


            // Runs after the pool is closed, because it only joins data already collected.
            UpdateApplicationWithDGNames(result);

            return result;
        }

        /// <summary>
        /// Updates the applications Instances with Application Name information.
        /// </summary>
        /// <param name="result"></param>
        private void UpdateApplicationWithDGNames(XdAdminDataUnit result)
        {
            // Copies Name and PublishedName from the application whose ApplicationId matches each
            // instance, using the same Guid string form that RetrivePublishedOnReader stores.
            // Instances whose application was not collected, as when GetData skipped applications,
            // keep the names they had.
            foreach (var appInstance in result.ApplicationInstances)
            {
                PSApplicationInstance applicationInstance = appInstance.Value;

                if (applicationInstance == null) continue;

                if (result.Applications.TryGetValue(applicationInstance.ApplicationId.ToString(), out PSApplication app))
                {
                    applicationInstance.Name = app.Name;
                    applicationInstance.PublishedName = app.PublishedName;
                }
            }
        }

        #region  Reader delegates
        //these are functions to be used in defining the execution context
        //parameters are specific to the reader we are writing
        private void TryAddCommands(string commandName, object result, bool TaskChange, List<ManualResetEvent> events, string uuid = null)
        {
            BrokerCommandInfo commandInfo;
            if ((commandInfo = CheckCommandAvailability(commandName)) != null)
            {
                if (!commandInfo.isPenalty(uuid))
                {
                    events.Add(RunTaskForDictionary(commandInfo.CommandAction, result, TaskChange));
                }
            }
        }

        private BrokerCommandInfo CheckCommandAvailability(string commandName)
        {
            return null;
        }

        /// <summary>
        /// Looks a property up by name and returns its value, or null when the record is null, the
        /// property is absent or reading it throws, the throw being logged. Callers treat null as
        /// missing and pick defaults; for example Convert.ToInt32(null) gives 0.
        /// </summary>
        private object GetPowerShellProperty(PSObject record, string propertyName)
        {
            try
            {
                PSPropertyInfo obj;
                if (record != null && (obj = record.Properties[propertyName]) != null)
                {
                    return obj.Value;
                }
                return null;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Adds one controller to a dictionary keyed by Guid, and replaces any earlier entry with
        /// the same key. Any missing enum or time property becomes None or DateTime.MinValue.
        /// </summary>
        private void RetriveBrokerControllerReader(PSObject record, object result)
        {
            Dictionary<Guid, BrokerHealthInfoPrivate> controllers = result as Dictionary<Guid, BrokerHealthInfoPrivate>;
            if (controllers != null && record != null)
            {
                BrokerHealthInfoPrivate controllerHealth = new BrokerHealthInfoPrivate();
                // Convert.ToInt32 turns a missing count into 0.
                controllerHealth.Info.DesktopsRegistered = Convert.ToInt32(GetPowerShellProperty(record, "DesktopsRegistered"));
                controllerHealth.Info.LastActivityTime = (GetPowerShellProperty(record, "LastActivityTime") != null) ? (DateTime)GetPowerShellProperty(record, "LastActivityTime") : DateTime.MinValue;
                controllerHealth.Info.LastLicensingServerEvent = (GetPowerShellProperty(record, "LastLicensingServerEvent") != null) ? (LicensingServerEvent)GetPowerShellProperty(record, "LastLicensingServerEvent") : LicensingServerEvent.None;

                // Details are joined with semicolons only when they arrive as a string array, so a
                // and b become a;b; a value of any other type leaves the field unset.
                object details = GetPowerShellProperty(record, "LastLicensingServerEventDetails");
                if (details != null && details is string[])
                {
                    controllerHealth.Info.LastLicensingServerEventDetails = string.Join(";", details as string[]);
                }

                controllerHealth.Info.LastLicensingServerEventTime = (GetPowerShellProperty(record, "LastLicensingServerEventTime") != null) ? (DateTime)GetPowerShellProperty(record, "LastLicensingServerEventTime") : DateTime.MinValue;
                controllerHealth.Info.LastStartTime = (GetPowerShellProperty(record, "LastStartTime") != null) ? (DateTime)GetPowerShellProperty(record, "LastStartTime") : DateTime.MinValue;

                // Reason names are joined with semicolons, so two reasons give Name1;Name2, and a
                // missing property gives an empty string.
                LicensingGracePeriodReason[] reasons = (GetPowerShellProperty(record, "LicensingGracePeriodReasons") != null) ? (LicensingGracePeriodReason[])GetPowerShellProperty(record, "LicensingGracePeriodReasons") : new LicensingGracePeriodReason[0];
                if (reasons != null)
                {
                    List<string> reasonNames = reasons.Select(reason => reason.ToString()).ToList();
                    if (reasonNames != null)
                    {
                        controllerHealth.Info.LicensingGracePeriodReasons = string.Join(";", reasonNames.ToArray());
                    }
                }

                // Each TimeSpan uses its default text form, so 2 days and 3 hours become
                // 2.03:00:00.
                TimeSpan[] timesRemaining = GetPowerShellProperty(record, "LicensingGracePeriodTimesRemaining") as TimeSpan[];
                if (timesRemaining != null)
                {
                    controllerHealth.Info.LicensingGracePeriodTimesRemaining = string.Join(";", timesRemaining.Select(time => time.ToString()).ToArray());
                }

                controllerHealth.Info.LicensingGraceState = (GetPowerShellProperty(record, "LicensingGraceState") != null) ? (LicensingGraceState)GetPowerShellProperty(record, "LicensingGraceState") : LicensingGraceState.None;
                controllerHealth.Info.LicensingServerState = (GetPowerShellProperty(record, "LicensingServerState") != null) ? (LicensingServerState)GetPowerShellProperty(record, "LicensingServerState") : LicensingServerState.None;
                controllerHealth.Info.Name = GetPowerShellProperty(record, "DNSName") as string;
                controllerHealth.Info.OSType = GetPowerShellProperty(record, "OSType") as string;
                controllerHealth.Info.State = (GetPowerShellProperty(record, "State") != null) ? (ControllerState)GetPowerShellProperty(record, "State") : ControllerState.None;

                // A non-empty UUID is used as it is; otherwise the integer UID, 0 when missing, is
                // turned into a Guid with ToGuid.
                if (GetPowerShellProperty(record, "UUID") != null && (Guid)GetPowerShellProperty(record, "UUID") != Guid.Empty)
                {
                    controllerHealth.Info.UUid = (Guid)GetPowerShellProperty(record, "UUID");
                }
                else
                {
                    controllerHealth.Info.UUid = Convert.ToInt32(GetPowerShellProperty(record, "UID")).ToGuid();
                }

                controllerHealth.Info.DNSName = GetPowerShellProperty(record, "DNSName") as string;
                controllerHealth.Info.OSVersion = GetPowerShellProperty(record, "OSVersion") as string;
                controllers[controllerHealth.Info.UUid] = controllerHealth;
                result = controllers;
            }
            else
            {
                _log.Error("Error in XD -RetriveBrokerControllerReader, obj is probably null");
            }
        }

        /// <summary>
        /// Reader for Get-LogServiceStatus records, used by the per-broker health checks through
        /// brokerHealthActions; a missing ServiceStatus becomes Unknown. Like the other status
        /// readers, it writes into the BrokerHealthInfoPrivate passed as result and logs an error
        /// when either argument is null.
        /// </summary>
        private void RetriveConfigurationLoggingServiceStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.ConfigurationLoggingServiceStatus = (ServiceStatus)(((GetPowerShellProperty(record, "ServiceStatus") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "ServiceStatus"))));

                result = controllerHealth;
            }
            else
            {
                _log.Error("Error in XD -RetriveConfigurationLoggingServiceStatusReader, obj is probably null");
            }

        }


        /// <summary>
        /// Reader for Get-LogDataStore records; the data store result sits in the Status property
        /// rather than ServiceStatus, and Unknown covers its absence.
        /// </summary>
        private void RetriveConfigurationLoggingDatabaseStateReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.ConfigurationLoggingDatabaseState = (ServiceStatus)(((GetPowerShellProperty(record, "Status") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "Status"))));
                result = controllerHealth;
            }
            else
            {
                _log.Error("Error in XD -RetriveConfigurationLoggingDatabaseStateReader, obj is probably null");
            }

        }

        /// <summary>
        /// Reader for Get-MonitorServiceStatus, filed under the Monitor Service name in
        /// InitBrokerHealthActions.
        /// </summary>
        private void RetriveMonitorServiceStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.MonitorServiceStatus = (ServiceStatus)(((GetPowerShellProperty(record, "ServiceStatus") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "ServiceStatus"))));
                result = controllerHealth;


            }
            else
            {
                _log.Error("Error in XD -RetriveMonitorServiceStatusReader, obj is probably null");
            }

        }


        /// <summary>
        /// Reader for Get-MonitorDataStore; like the logging data store reader, it reads Status.
        /// </summary>
        private void RetriveMonitorDatabaseStateReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.MonitorDatabaseState = (ServiceStatus)(((GetPowerShellProperty(record, "Status") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "Status"))));
                result = controllerHealth;


            }
            else
            {
                _log.Error("Error in XD -RetriveMonitorDatabaseStateReader, obj is probably null");
            }

        }

        /// <summary>
        /// Reader for Get-ProvServiceStatus, which InitBrokerHealthActions files under the Machine
        /// Creation Services name.
        /// </summary>
        private void RetriveMachineCreationServicesStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.MachineCreationServicesStatus = (ServiceStatus)(((GetPowerShellProperty(record, "ServiceStatus") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "ServiceStatus"))));
                result = controllerHealth;

            }
            else
            {
                _log.Error("Error in XD -RetriveMachineCreationServicesStatusReader, obj is probably null");
            }

        }


        /// <summary>
        /// Reader for Get-configServiceStatus, filed under the Central Configuration Service name.
        /// </summary>
        private void RetriveGetCentralConfigServiceStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.CentralConfigServiceStatus = ((GetPowerShellProperty(record, "ServiceStatus") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "ServiceStatus")));
                result = controllerHealth;

            }
            else
            {
                _log.Error("Error in XD -RetriveGetCentralConfigServiceStatusReader, obj is probably null");
            }

        }

        /// <summary>
        /// Reader for Get-brokerServiceStatus, the first entry in InitBrokerHealthActions.
        /// </summary>
        private void RetriveBrokerServiceStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.BrokerServiceStatus = ((GetPowerShellProperty(record, "ServiceStatus") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "ServiceStatus")));
                result = controllerHealth;

            }
            else
            {
                _log.Error("Error in XD -RetriveBrokerServiceStatusReader, obj is probably null");
            }

        }

        /// <summary>
        /// Second reader of GetData, for Get-BrokerSite. Each record becomes a site stored under
        /// site.Key; a missing BrokerServiceGroupUid gives Guid.Empty, and a license server name is
        /// set only when present.
        /// </summary>
        private void RetriveSitesReader(PSObject record, object result)
        {
            var inertAdmin = result as XdAdminDataUnit;
            if (inertAdmin != null && record != null)
            {
                InertSiteDefinition.InertSiteBuilder builder = new InertSiteDefinition.InertSiteBuilder();

                Guid u = (GetPowerShellProperty(record, "BrokerServiceGroupUid") != null) ? ((Guid)GetPowerShellProperty(record, "BrokerServiceGroupUid")) : Guid.Empty;

                SiteAllData sideData = new SiteAllData(GetPowerShellProperty(record, "Name") as string, u);

                InertSiteDefinition site = builder.WithAll(sideData).Build();

                string licenseServer = Convert.ToString(GetPowerShellProperty(record, "LicenseServerName"));
                if (!string.IsNullOrEmpty(licenseServer))
                {
                    site.LicenseServerName = licenseServer;
                }

                inertAdmin.Sites[site.Key] = site;
                result = inertAdmin;

            }

            else
            {
                _log.Error("Error in XD -RetriveSitesReader, obj is probably null");
            }
        }

        /// <summary>
        /// Third reader of GetData, for Get-BrokerApplication: stores each application under its
        /// UUID string and records which delivery groups publish it. Any exception, such as a
        /// missing UUID whose empty text new Guid rejects, is logged and skips only that record.
        /// </summary>
        private void RetrivePublishedOnReader(PSObject record, object result)
        {
            try
            {
                XdAdminDataUnit inertAdmin = result as XdAdminDataUnit;
                if (inertAdmin != null)
                {
                    if (record != null)
                    {
                        object Name = GetPowerShellProperty(record, "Name");
                        object PublishedName = GetPowerShellProperty(record, "PublishedName");
                        object Enabled = GetPowerShellProperty(record, "Enabled");
                        object UUID = GetPowerShellProperty(record, "UUID");

                        object ApplicationType = GetPowerShellProperty(record, "ApplicationType");
                        object AdminFolder = GetPowerShellProperty(record, "AdminFolderName");

                        object AssociatedDesktopGroupUUIDs = GetPowerShellProperty(record, "AllAssociatedDesktopGroupUUIDs");

                        List<String> DesktopGroupsUUIDs = new List<String>();

                        // When AllAssociatedDesktopGroupUUIDs is absent,
                        // AssociatedDesktopGroupUUIDs is read instead and Is76SnapIn is set; when
                        // it is present, Is76SnapIn is cleared.
                        if (AssociatedDesktopGroupUUIDs == null)
                        {
                            AssociatedDesktopGroupUUIDs = (GetPowerShellProperty(record, "AssociatedDesktopGroupUUIDs") as Guid[]);
                            Is76SnapIn = true;
                        }
                        else
                            Is76SnapIn = false;


                        if (AssociatedDesktopGroupUUIDs != null)
                        {
                            // A value of any type other than Guid[] throws here, and the catch
                            // skips the record.
                            Guid[] uids = (Guid[])AssociatedDesktopGroupUUIDs;

                            var applicationID = Convert.ToString(GetPowerShellProperty(record, "UUID"));

                            if ((applicationID != null) && (uids != null))
                            {
                                foreach (var uid in uids)
                                    DesktopGroupsUUIDs.Add(uid.ToString());

                                // The same list object is stored here and in the application's
                                // DesktopGroups, so two group UUIDs give one two-entry list seen
                                // through both.
                                inertAdmin.ApplicationToDesktopGroups[applicationID] = DesktopGroupsUUIDs;
                            }
                        }

                        // ApplicationType is Desktop when the reported type text contains Desktop,
                        // and Application otherwise; a missing Enabled converts to false.
                        PSApplication appInfo = new PSApplication
                        {
                            AdminFolder = Convert.ToString(AdminFolder),
                            ApplicationType = Convert.ToString(ApplicationType).Contains("Desktop") ? CommonLibrary.CommonClass.ApplicationType.Desktop : CommonLibrary.CommonClass.ApplicationType.Application,
                            Enabled = Convert.ToBoolean(Enabled),
                            ApplicationId = new Guid(Convert.ToString(UUID)),
                            Name = Convert.ToString(Name),
                            PublishedName = Convert.ToString(PublishedName),
                            DesktopGroups = DesktopGroupsUUIDs
                        };

                        // Keyed by the Guid's string form, the key that
                        // UpdateApplicationWithDGNames looks up.
                        inertAdmin.Applications[appInfo.ApplicationId.ToString()] = appInfo;
                    }
                }
                else
                {
                    _log.Error("Error in XD -RetrivePublishedOnReader, obj is probably null");
                }
            }
            catch (Exception ex)
            {
                _log.Error("Exception in XD -RetrivePublishedOnReader", ex);
            }
        }

        #endregion

        /// <summary>
        /// executes command to retrieve Group record with XD connection parameters
        /// </summary>
        /// <param name="result"></param>
        private void RetriveGroups(object result)
        {
            XdAdminDataUnit inertAdmin = result as XdAdminDataUnit;
            CalnoRix.General.sxImpersonator impersonator = null;
            try
            {
                // Runs under net-only impersonation of the stored user, which finally undoes even
                // on failure.
                impersonator = CalnoRix.General.sxImpersonator.CreateNetOnlyImpersonator(User, Domain, Password);
                impersonator.Impersonate();

                var started = DateTime.Now;

                using (PowerShell powershell = PowerShell.Create())
                {

                    powershell.RunspacePool = _RunspacePool;

                    // Unlike the GetData template, this command passes no MaxRecordCount.
                    string commandText = string.Format("Get-BrokerDesktopGroup -AdminAddress {0}", QuoteForPowerShell(Url));
                    PSCommand retrieveCommand = powershell.Commands.AddScript(commandText);


                    Collection<PSObject> PSOutput = powershell.Invoke();

                    // The first error record's exception is thrown. The catch turns it into the
                    // failed flag and exception on the data unit, the pair GetData checks.
                    Collection<ErrorRecord> errors = powershell.Streams.Error.ReadAll();
                    if (errors.Count() > 0)
                        throw errors.First().Exception;

                    foreach (PSObject PSItem in PSOutput)
                    {
                        RetriveGroupsReader(PSItem, inertAdmin);
                    }
                    powershell.Stop();
                }
                // Measures the command and parsing, not the impersonation set-up.
                inertAdmin.LastRetrievalDesktopGroupsTime = DateTime.Now.Subtract(started).TotalSeconds;

            }
            catch (Exception ex)
            {
                _log.Error(ex);
                inertAdmin.failed = true;
                inertAdmin.exception = ex;
            }
            finally
            {
                try
                {
                    if (impersonator != null)
                        impersonator.UndoImpersonation();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// First reader of GetData, for Get-BrokerDesktopGroup: each record becomes a delivery
        /// group keyed by its builder key. Missing counts become 0 and missing flags false. Missing
        /// enums fall back to None, Private or SingleSession, and a missing UUID becomes
        /// Guid.Empty.
        /// </summary>
        private void RetriveGroupsReader(PSObject record, object result)
        {
            var inertAdmin = result as XdAdminDataUnit;
            if (inertAdmin != null && record != null)
            {
                InertDeliveryGroupDefinition.InertDeliveryGroupBuilder builder = new InertDeliveryGroupDefinition.InertDeliveryGroupBuilder();


                DesktopGroupData group = new DesktopGroupData()
                {
                    DeliveryType = (DeliveryType)((GetPowerShellProperty(record, "DeliveryType") != null) ? ((DeliveryType)GetPowerShellProperty(record, "DeliveryType")) : DeliveryType.None),
                    DesktopKind = ((GetPowerShellProperty(record, "DesktopKind") != null) ? ((DesktopKind)GetPowerShellProperty(record, "DesktopKind")) : DesktopKind.Private),
                    DesktopsAvailable = Convert.ToInt32(GetPowerShellProperty(record, "DesktopsAvailable")),
                    DesktopsDisconnected = Convert.ToInt32(GetPowerShellProperty(record, "DesktopsDisconnected")),
                    DesktopsInUse = Convert.ToInt32(GetPowerShellProperty(record, "DesktopsInUse")),
                    DesktopsNeverRegistered = Convert.ToInt32(GetPowerShellProperty(record, "DesktopsNeverRegistered")),
                    DesktopsPreparing = Convert.ToInt32(GetPowerShellProperty(record, "DesktopsPreparing")),
                    DesktopsUnregistered = Convert.ToInt32(GetPowerShellProperty(record, "DesktopsUnregistered")),
                    Enabled = Convert.ToBoolean(GetPowerShellProperty(record, "Enabled")),
                    InMaintenanceMode = Convert.ToBoolean(GetPowerShellProperty(record, "InMaintenanceMode")),
                    IsRemotePC = Convert.ToBoolean(GetPowerShellProperty(record, "IsRemotePC")),
                    MinimumFunctionalLevel = GetPowerShellProperty(record, "MinimumFunctionalLevel")?.ToString(),
                    Name = GetPowerShellProperty(record, "Name") as String,
                    Sessions = Convert.ToInt32(GetPowerShellProperty(record, "Sessions")),
                    SessionSupport = (SessionSupport)((GetPowerShellProperty(record, "SessionSupport") != null) ? ((SessionSupport)GetPowerShellProperty(record, "SessionSupport")) : SessionSupport.SingleSession),
                    TotalApplications = Convert.ToInt32(GetPowerShellProperty(record, "TotalApplications")),
                    UUID = GetPowerShellProperty(record, "UUID") != null ? (Guid)GetPowerShellProperty(record, "UUID") : Guid.Empty,
                    TotalDesktops = Convert.ToInt32(GetPowerShellProperty(record, "TotalDesktops"))
                };

                InertDeliveryGroupDefinition definition = builder.WithAll(group).Build();
                inertAdmin.DesktopGroups[definition.Key] = definition;

                result = inertAdmin;

            }
            else
            {
                _log.Error("Error in XD -RetriveGroupsReader, obj is probably null");
            }
        }


        /// <summary>
        /// Synchronous site collection, filed as RetrieveSites in CreateBrokerDictionary. It parses
        /// like RetriveSitesReader, but also times the call and records any failure on the data
        /// unit.
        /// </summary>
        private void RetriveSites(object result)
        {
            var inertAdmin = result as XdAdminDataUnit;
            CalnoRix.General.sxImpersonator impersonator = null;

            try
            {
                impersonator = CalnoRix.General.sxImpersonator.CreateNetOnlyImpersonator(User, Domain, Password);
                bool impersonated = impersonator.Impersonate();

                var started = DateTime.Now;
                using (PowerShell powershell = PowerShell.Create())
                {

                    powershell.RunspacePool = _RunspacePool;

                    string commandText = string.Format("Get-BrokerSite -AdminAddress {0}", QuoteForPowerShell(Url));

                    PSCommand retrieveCommand = powershell.Commands.AddScript(commandText);
                    Thread.CurrentThread.Name = "XD RetrieveSites";

                    Collection<PSObject> PSOutput = powershell.Invoke();

                    Collection<ErrorRecord> errors = powershell.Streams.Error.ReadAll();
                    if (errors.Count() > 0)
                        throw errors.First().Exception;


                    foreach (PSObject PSItem in PSOutput)
                    {
                        InertSiteDefinition.InertSiteBuilder builder = new InertSiteDefinition.InertSiteBuilder();

                        Guid u = (GetPowerShellProperty(PSItem, "BrokerServiceGroupUid") != null) ? ((Guid)GetPowerShellProperty(PSItem, "BrokerServiceGroupUid")) : Guid.Empty;
                        SiteAllData sideData = new SiteAllData(GetPowerShellProperty(PSItem, "Name") as string, u);

                        InertSiteDefinition site = builder.WithAll(sideData).Build();

                        string licenseServer = Convert.ToString(GetPowerShellProperty(PSItem, "LicenseServerName"));
                        if (!string.IsNullOrEmpty(licenseServer))
                        {
                            site.LicenseServerName = licenseServer;
                        }

                        inertAdmin.Sites[site.Key] = site;
                    }
                    inertAdmin.LastRetrievalSitesTime = DateTime.Now.Subtract(started).TotalSeconds;
                    powershell.Stop();
                }

            }

            catch (Exception ex)
            {
                _log.Error(ex);
                inertAdmin.failed = true;
                inertAdmin.exception = ex;
            }

            finally
            {
                try
                {
                    if (impersonator != null)
                        impersonator.UndoImpersonation();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Fills result.Controllers from the controller listing and stores the cost of this step in
        /// LastRetrievalBrokerHealthTime. Exceptions are only logged, so GetData still returns
        /// groups and sites when this step fails.
        /// </summary>
        private void GetIndividualBrokerHealthData(XDCollectingSettings settings, XdAdminDataUnit result, bool startUp)
        {
            try
            {
                var started = DateTime.Now;

                var res = GetIndividualBrokerHealth(result.Sites, settings, result, startUp);

                // Runs after GetIndividualBrokerHealth has written each fresh Info, so for a UUID
                // present in both, the stored health entry replaces the fresh one.
                foreach (var child in res.Values)
                {
                    result.Controllers[child.UUid] = child;
                }

                result.LastRetrievalBrokerHealthTime = DateTime.Now.Subtract(started).TotalSeconds;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Lists controllers with Get-BrokerController, prunes the cross-cycle health map, queues
        /// per-broker checks outside start-up, and returns the map.
        /// </summary>
        private Dictionary<string, BrokerHealthInfo> GetIndividualBrokerHealth(Dictionary<string, InertSiteDefinition> dic, XDCollectingSettings settings, XdAdminDataUnit result, bool startUp)
        {
            List<ManualResetEvent> events = new List<ManualResetEvent>();

            // The site's controller list is read anew each cycle, so one the site no longer lists
            // is not reported again.
            brokerHeathCollection.Clear();
            // Fills brokerHeathCollection through RetriveBrokerControllerReader, keyed by
            // controller UUID.
            var client = new XDAdminExecutionContext(string.Format("Get-BrokerController -AdminAddress {0}", QuoteForPowerShell(Url)), managmentConnectionCreds, _RunspacePool, brokerHeathCollection, runPSCommandsSync);


            events.Add(client.RunAdminCommand(RetriveBrokerControllerReader));

            WaitHandle[] waitHandles = events.ToArray();

            bool completed = WaitHandle.WaitAll(waitHandles, collectionTimeOutInMS, false);

            // Abort runs after the wait whether or not the listing finished.
            client.Abort();



            events.Clear();

            // On timeout nothing is pruned or refreshed: the validator gets the settings and the
            // URL's command table, and the map from the last cycle is returned unchanged.
            if (completed == false)
            {
                this._MonitorResources.ValidateCollection(settings, CreateBrokerDictionary(Url));
                return brokerAndConnectionHeathCollection;
            }




            // Keys are strings while the listing uses Guids, so each key is compared with a Guid's
            // default text form; a controller dropped from the site since the last cycle loses its
            // entry here. ToList copies the keys first, because removing entries while enumerating
            // the dictionary would throw.
            foreach (string gone in brokerAndConnectionHeathCollection.Keys.Where(key => !brokerHeathCollection.Keys.Any(uuid => uuid.ToString() == key)).ToList())
            {
                brokerAndConnectionHeathCollection.Remove(gone);
            }

            // At start-up no per-broker checks are queued, so the returned map holds only what
            // earlier cycles stored.
            if (!startUp)
            {
                // The checks queued here run on the thread pool and are not awaited, so their
                // results reach the map after this method returns and are copied by a later cycle.
                CollectHealthForOneBroker(settings, brokerAndConnectionHeathCollection, brokerHeathCollection);
            }

            // Adds the per-task times of the listed controllers into result.
            CollectPerTaskExecutionsTimes(result, brokerHeathCollection);

            foreach (KeyValuePair<Guid, BrokerHealthInfoPrivate> p in brokerHeathCollection)
            {
                result.Controllers[p.Value.Info.UUid] = p.Value.Info;
            }

            return brokerAndConnectionHeathCollection;
        }

        /// <summary>
        /// For each listed controller, queues a health check only when settings.BrokerController is
        /// on and that controller's checker reports it can connect; checkers are looked up by the
        /// controller's Name, its DNS name.
        /// </summary>
        private void CollectHealthForOneBroker(XDCollectingSettings settings, Dictionary<string, BrokerHealthInfo> brokerAndConnectionHeathCollection, Dictionary<Guid, BrokerHealthInfoPrivate> brokerHeathCollection)
        {

            List<ManualResetEvent> events = new List<ManualResetEvent>();

            foreach (BrokerHealthInfoPrivate info in brokerHeathCollection.Values)
            {
                if (settings.BrokerController)
                {
                    if (GetIndividualBrokerHealth(info.Info.Name).CanSyncConnectToBroker())
                    {
                        SetBrokerHealthCollection(settings, brokerAndConnectionHeathCollection, info);
                    }
                }


            }
        }

        /// <summary>
        /// Queues the full health check for one controller on the thread pool, with its own command
        /// table. Exceptions are logged inside the work item, since nothing waits for it.
        /// </summary>
        private void SetBrokerHealthCollection(XDCollectingSettings settings, Dictionary<string, BrokerHealthInfo> brokerAndConnectionHeathCollection, BrokerHealthInfoPrivate info)
        {
            ThreadPool.QueueUserWorkItem(
                (t) =>
                {
                    try
                    {
                        string dnsName = info.Info.Name;
                        GetIndividualBrokerHealth(dnsName).GetOneBrokerHealth(settings, brokerAndConnectionHeathCollection, info, CreateBrokerDictionary(dnsName));
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                });
        }

        /// <summary>
        /// Returns the command dictionary kept for the given broker, creating it on first use.
        /// </summary>
        /// <param name="site"></param>
        /// <returns></returns>
        private Dictionary<string, BrokerCommandInfo> CreateBrokerDictionary(string site)
        {

            // Two calls with ddc01.corp.local return the same table, so state kept in its
            // BrokerCommandInfo objects carries over between cycles until the next Init.
            if (!dictionaryOfBrokers.ContainsKey(site))
            {
                dictionaryOfBrokers.Add(site, CreateBrokerDictionary());
            }
            return dictionaryOfBrokers[site];
        }

        /// <summary>
        /// Returns the cached checker for a controller name, creating it on first use; the cache
        /// lives until the next Init.
        /// </summary>
        private IndividualBrokerHealth GetIndividualBrokerHealth(String site)
        {
            if (!dictionaryOfBrokerHealthchecks.ContainsKey(site))
            {
                dictionaryOfBrokerHealthchecks.Add(site, CreateIndividualBrokerHealth(site));
            }
            return dictionaryOfBrokerHealthchecks[site];
        }

        /// <summary>
        /// Each checker shares this collector's health names, registry exclusions, session state
        /// and actions, and gets the credentials current at creation; ApplyConnectionParameters
        /// replaces them later.
        /// </summary>
        private IndividualBrokerHealth CreateIndividualBrokerHealth(String site)
        {

            return new IndividualBrokerHealth(dictionaryOfHealthCommands, dictionaryOfBrokerHealthcheckRegistry, managmentConnectionCreds, _defaultSessionState, brokerHealthActions, site, runPSCommandsSync);


        }

        /// <summary>
        /// Returns an event for the caller to wait on. With TaskChange the action runs on the
        /// thread pool and the event is set after it returns; without it the event is set at once
        /// and the action never runs.
        /// </summary>
        private ManualResetEvent RunTaskForDictionary(Action<object> action, object result, bool TaskChange)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            if (TaskChange)
            {
                ThreadPool.QueueUserWorkItem(
                    (t) =>
                    {
                        action(result);
                        done.Set();
                    });
            }
            else
            {
                done.Set();
            }
            return done;
        }

        /// <summary>
        /// Adds each controller's per-task seconds to the matching totals on result; broker status
        /// times of 1.5 and 2.0 on two controllers add 3.5 to BrokerServiceStatusTime.
        /// </summary>
        private void CollectPerTaskExecutionsTimes(XdAdminDataUnit result, Dictionary<Guid, BrokerHealthInfoPrivate> brokerHeathCollection)
        {
            foreach (BrokerHealthInfoPrivate info in brokerHeathCollection.Values)
            {
                result.ADIdentityServiceStatusTime += info.ADIdentityServiceStatusTime;
                result.BrokerControllerTime += info.BrokerControllerTime;
                result.BrokerHypervisorConnectionStatusTime += info.BrokerHypervisorConnectionStatusTime;
                result.BrokerServiceStatusTime += info.BrokerServiceStatusTime;
                result.CentralConfigServiceStatusTime += info.CentralConfigServiceStatusTime;
                result.ConfigurationLoggingDatabaseStateTime += info.ConfigurationLoggingDatabaseStateTime;
                result.DelegatedAdminServiceStatusTime += info.DelegatedAdminServiceStatusTime;
                result.HostingUnitServiceStatusTime += info.HostingUnitServiceStatusTime;
                result.MachineCreationServicesStatusTime += info.MachineCreationServicesStatusTime;
                result.MonitorDatabaseStateTime += info.MonitorDatabaseStateTime;
                result.MonitorServiceStatusTime += info.MonitorServiceStatusTime;
            }
        }




        /// <summary>
        /// Reader for Get-HypServiceStatus, filed under the Hosting Unit Service name.
        /// </summary>
        private void RetriveHostingUnitServiceStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.HostingUnitServiceStatus = (ServiceStatus)(((GetPowerShellProperty(record, "ServiceStatus") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "ServiceStatus"))));
                result = controllerHealth;

            }
            else
            {
                _log.Error("Error in XD -RetriveHostingUnitServiceStatusReader, obj is probably null");
            }

        }



        /// <summary>
        /// Reader for Get-AdminServiceStatus, filed under the Delegated Admin Service name.
        /// </summary>
        private void RetriveDelegatedAdminServiceStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.DelegatedAdminServiceStatus = (ServiceStatus)(((GetPowerShellProperty(record, "ServiceStatus") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "ServiceStatus"))));
                result = controllerHealth;


            }
            else
            {
                _log.Error("Error in XD -RetriveDelegatedAdminServiceStatusReader, obj is probably null");
            }

        }


        /// <summary>
        /// Reader for Get-AcctServiceStatus, filed under the AD Identity Service name.
        /// </summary>
        private void RetriveADIdentityServiceStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                controllerHealth.Info.ADIdentityServiceStatus = (ServiceStatus)(((GetPowerShellProperty(record, "ServiceStatus") == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(record, "ServiceStatus"))));
                result = controllerHealth;

            }
            else
            {
                _log.Error("Error in XD -RetriveADIdentityServiceStatusReader, obj is probably null");
            }

        }


        /// <summary>
        /// Fourth reader of GetData, for Get-BrokerApplicationInstance: stores each instance under
        /// its Uid. Unlike the application reader it rethrows errors; a missing SessionKey gives an
        /// empty string that new Guid rejects.
        /// </summary>
        private void RetriveAppInstancesReader(PSObject record, object result)
        {
            try
            {
                XdAdminDataUnit inertAdmin = result as XdAdminDataUnit;
                if (inertAdmin != null)
                {
                    if (record != null)
                    {
                        Guid ApplicationUUID = new Guid(Convert.ToString(GetPowerShellProperty(record, "ApplicationUUID")));
                        // A missing Uid converts to 0, so such instances share key 0 and the last
                        // one wins.
                        long AppInstanceId = Convert.ToInt64(GetPowerShellProperty(record, "Uid"));

                        //These properties seems not to be in the v7.
                        int Instances = Convert.ToInt32(GetPowerShellProperty(record, "Instances"));
                        Guid SessionKey = new Guid(Convert.ToString(GetPowerShellProperty(record, "SessionKey")));
                        string MachineName = Convert.ToString(GetPowerShellProperty(record, "MachineName"));

                        PSApplicationInstance appInfo = new PSApplicationInstance
                        {
                            ApplicationId = ApplicationUUID,
                            InstanceId = AppInstanceId,
                            Instances = Instances,
                            SessionKey = SessionKey,
                            MachineName = MachineName
                        };

                        inertAdmin.ApplicationInstances[appInfo.InstanceId] = appInfo;

                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reader for Get-BrokerHypervisorConnection. It appends each connection's name and a
        /// semicolon to HypervisorsFailed when the state is Unavailable or PingFailed, and to
        /// HypervisorsOK otherwise. Two healthy connections H1 and H2 give H1;H2; with the trailing
        /// separator kept. A State that is missing or not an enum skips the record.
        /// </summary>
        private void RetriveFillHypervisorStatusReader(PSObject record, object result)
        {
            BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
            if (controllerHealth != null && record != null)
            {
                object state = GetPowerShellProperty(record, "State");
                if (state != null && state.GetType().IsEnum)
                {
                    if ((((HypervisorConnectionState)state) == HypervisorConnectionState.Unavailable) || (((HypervisorConnectionState)state) == HypervisorConnectionState.PingFailed))
                    {
                        BrokerHealthInfo Info1 = controllerHealth.Info;
                        Info1.HypervisorsFailed = Info1.HypervisorsFailed + Convert.ToString(GetPowerShellProperty(record, "Name")) + ";";

                    }
                    else
                    {
                        BrokerHealthInfo Info = controllerHealth.Info;
                        Info.HypervisorsOK = Info.HypervisorsOK + Convert.ToString(GetPowerShellProperty(record, "Name")) + ";";

                    }
                }
                result = controllerHealth;
            }
            else
            {
                _log.Error("Error in XD -RetriveFillHypervisorStatusReader, obj is probably null");
            }
        }

        /// <summary>
        /// Runs one status command under impersonation on the current pool and reads key from the
        /// first output object. No output gives Unknown, and any error record or exception gives
        /// Failed. timeTaken is set in finally, so it covers every path.
        /// </summary>
        private ServiceStatus TryGetServiceStatus(string psCmd, string key, out double timeTaken)
        {
            var started = DateTime.Now;
            CalnoRix.General.sxImpersonator impersonator = null;

            try
            {
                impersonator = CalnoRix.General.sxImpersonator.CreateNetOnlyImpersonator(User, Domain, Password);
                impersonator.Impersonate();


                using (PowerShell powershell = PowerShell.Create())
                {

                    powershell.RunspacePool = _RunspacePool;

                    string commandText = psCmd;
                    PSCommand retrieveCommand = powershell.Commands.AddScript(commandText);


                    Collection<PSObject> PSOutput = powershell.Invoke();

                    Collection<ErrorRecord> errors = powershell.Streams.Error.ReadAll();
                    if (errors.Count() > 0)
                        throw errors.First().Exception;

                    // Returns on the first object and ignores any others; the using block still
                    // disposes the pipeline.
                    foreach (PSObject PSItem in PSOutput)
                    {
                        return (ServiceStatus)(((GetPowerShellProperty(PSItem, key) == null) ? ServiceStatus.Unknown : ((ServiceStatus)GetPowerShellProperty(PSItem, key))));

                    }
                    powershell.Stop();
                    return ServiceStatus.Unknown;
                }

            }

            catch (Exception ex)
            {
                _log.Error(ex);
                return ServiceStatus.Failed;
            }

            finally
            {
                try
                {
                    if (impersonator != null)
                        impersonator.UndoImpersonation();
                }
                catch
                {

                }
                timeTaken = (DateTime.Now.Subtract(started)).TotalSeconds;
            }

        }

        /// <summary>
        /// Action behind XD Configuration Logging Database: runs Get-LogDataStore against the
        /// controller named in Info.Name and stores the Status result and its time. The status
        /// actions below follow the same shape with the cmdlet and property shown in each.
        /// </summary>
        private void RetriveConfigurationLoggingDatabaseState(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                // TryGetServiceStatus returns Failed rather than throwing when the command fails,
                // so this catch mainly covers a result that is not a BrokerHealthInfoPrivate.
                controllerHealth.Info.ConfigurationLoggingDatabaseState = TryGetServiceStatus(string.Format("Get-LogDataStore -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "Status", out timeTaken);
                controllerHealth.ConfigurationLoggingDatabaseStateTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD Monitor Database, reading Status from Get-MonitorDataStore.
        /// </summary>
        private void RetriveMonitorDatabaseState(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.MonitorDatabaseState = TryGetServiceStatus(string.Format("Get-MonitorDataStore -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "Status", out timeTaken);
                controllerHealth.MonitorDatabaseStateTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD Monitor Service, reading ServiceStatus from Get-MonitorServiceStatus.
        /// </summary>
        private void RetriveMonitorServiceStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.MonitorServiceStatus = TryGetServiceStatus(string.Format("Get-MonitorServiceStatus -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "ServiceStatus", out timeTaken);
                controllerHealth.MonitorServiceStatusTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD Machine Creation Services Service, using Get-ProvServiceStatus.
        /// </summary>
        private void RetriveMachineCreationServicesStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.MachineCreationServicesStatus = TryGetServiceStatus(string.Format("Get-ProvServiceStatus -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "ServiceStatus", out timeTaken);
                controllerHealth.MachineCreationServicesStatusTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD Configuration Logging Service, using Get-LogServiceStatus.
        /// </summary>
        private void RetriveConfigurationLoggingServiceStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.ConfigurationLoggingServiceStatus = TryGetServiceStatus(string.Format("Get-LogServiceStatus -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "ServiceStatus", out timeTaken);
                controllerHealth.ConfigurationLoggingServiceStatusTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD Hosting Unit Service, using Get-HypServiceStatus.
        /// </summary>
        private void RetriveHostingUnitServiceStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.HostingUnitServiceStatus = TryGetServiceStatus(string.Format("Get-HypServiceStatus -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "ServiceStatus", out timeTaken);
                controllerHealth.HostingUnitServiceStatusTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD Delegated Admin Service, using Get-AdminServiceStatus.
        /// </summary>
        private void RetriveDelegatedAdminServiceStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.DelegatedAdminServiceStatus = TryGetServiceStatus(string.Format("Get-AdminServiceStatus -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "ServiceStatus", out timeTaken);
                controllerHealth.DelegatedAdminServiceStatusTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD AD Identity Service, using Get-AcctServiceStatus.
        /// </summary>
        private void RetriveADIdentityServiceStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.ADIdentityServiceStatus = TryGetServiceStatus(string.Format("Get-AcctServiceStatus -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "ServiceStatus", out timeTaken);
                controllerHealth.ADIdentityServiceStatusTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD Central Configuration Service; the lower-case cmdlet name works because
        /// PowerShell command names ignore case.
        /// </summary>
        private void RetriveCentralConfigServiceStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.CentralConfigServiceStatus = TryGetServiceStatus(string.Format("get-configServiceStatus -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "ServiceStatus", out timeTaken);
                controllerHealth.CentralConfigServiceStatusTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Action behind XD Broker Service, using Get-brokerServiceStatus.
        /// </summary>
        private void RetriveBrokerServiceStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                double timeTaken = 0;
                controllerHealth.Info.BrokerServiceStatus = TryGetServiceStatus(string.Format("Get-brokerServiceStatus -AdminAddress {0}", QuoteForPowerShell(controllerHealth.Info.Name)), "ServiceStatus", out timeTaken);
                controllerHealth.BrokerServiceStatusTime = timeTaken;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Synchronous controller listing, filed as BrokerController in CreateBrokerDictionary,
        /// that fills a dictionary keyed by the UUID string. Unlike RetriveBrokerControllerReader,
        /// missing enum and array properties are not defaulted: unboxing or joining null throws,
        /// and the per-record catch logs and skips that controller. A missing UUID becomes
        /// Guid.Empty, so all such controllers share one key.
        /// </summary>
        private void RetriveBrokerControllers(object result)
        {
            CalnoRix.General.sxImpersonator impersonator = null;
            try
            {
                impersonator = CalnoRix.General.sxImpersonator.CreateNetOnlyImpersonator(User, Domain, Password);
                bool impersonated = impersonator.Impersonate();

                var started = DateTime.Now;
                Dictionary<string, BrokerHealthInfoPrivate> controllers = result as Dictionary<string, BrokerHealthInfoPrivate>;

                using (PowerShell powershell = PowerShell.Create())
                {
                    powershell.RunspacePool = _RunspacePool;

                    string commandText = string.Format("Get-BrokerController -AdminAddress {0}", QuoteForPowerShell(Url));
                    PSCommand retrieveCommand = powershell.Commands.AddScript(commandText);

                    Collection<PSObject> PSOutput = powershell.Invoke();

                    Collection<ErrorRecord> errors = powershell.Streams.Error.ReadAll();
                    if (errors.Count() > 0)
                        throw errors.First().Exception;

                    foreach (PSObject PSItem in PSOutput)
                    {
                        try
                        {
                            BrokerHealthInfoPrivate controllerHealth = new BrokerHealthInfoPrivate();
                            controllerHealth.Info.DesktopsRegistered = Convert.ToInt32(GetPowerShellProperty(PSItem, "DesktopsRegistered"));
                            controllerHealth.Info.LastActivityTime = (GetPowerShellProperty(PSItem, "LastActivityTime") != null) ? (DateTime)GetPowerShellProperty(PSItem, "LastActivityTime") : DateTime.MinValue;
                            controllerHealth.Info.LastLicensingServerEvent = (LicensingServerEvent)GetPowerShellProperty(PSItem, "LastLicensingServerEvent");
                            controllerHealth.Info.LastLicensingServerEventDetails = string.Join(";", (string[])GetPowerShellProperty(PSItem, "LastLicensingServerEventDetails"));
                            controllerHealth.Info.LastLicensingServerEventTime = (GetPowerShellProperty(PSItem, "LastLicensingServerEventTime") != null) ? (DateTime)GetPowerShellProperty(PSItem, "LastLicensingServerEventTime") : DateTime.MinValue;
                            controllerHealth.Info.LastStartTime = (GetPowerShellProperty(PSItem, "LastStartTime") != null) ? (DateTime)GetPowerShellProperty(PSItem, "LastStartTime") : DateTime.MinValue;

                            List<string> reasonNames = ((LicensingGracePeriodReason[])GetPowerShellProperty(PSItem, "LicensingGracePeriodReasons")).Select(reason => reason.ToString()).ToList();
                            controllerHealth.Info.LicensingGracePeriodReasons = string.Join(";", reasonNames.ToArray());

                            TimeSpan[] timesRemaining = GetPowerShellProperty(PSItem, "LicensingGracePeriodTimesRemaining") as TimeSpan[];
                            if (timesRemaining != null)
                            {
                                controllerHealth.Info.LicensingGracePeriodTimesRemaining = string.Join(";", timesRemaining.Select(time => time.ToString()).ToArray());
                            }

                            controllerHealth.Info.LicensingGraceState = (LicensingGraceState)GetPowerShellProperty(PSItem, "LicensingGraceState");
                            controllerHealth.Info.LicensingServerState = (LicensingServerState)GetPowerShellProperty(PSItem, "LicensingServerState");
                            controllerHealth.Info.Name = GetPowerShellProperty(PSItem, "DNSName") as string;
                            controllerHealth.Info.OSType = GetPowerShellProperty(PSItem, "OSType") as string;
                            controllerHealth.Info.State = (ControllerState)GetPowerShellProperty(PSItem, "State");
                            controllerHealth.Info.UUid = GetPowerShellProperty(PSItem, "UUID") != null ? (Guid)GetPowerShellProperty(PSItem, "UUID") : Guid.Empty;
                            controllerHealth.Info.DNSName = GetPowerShellProperty(PSItem, "DNSName") as string;
                            controllerHealth.Info.OSVersion = GetPowerShellProperty(PSItem, "OSVersion") as string;
                            // Seconds from the start of the command to this record, so later
                            // records show larger times.
                            controllerHealth.BrokerControllerTime = DateTime.Now.Subtract(started).TotalSeconds;
                            controllers[controllerHealth.Info.UUid.ToString()] = controllerHealth;
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                    powershell.Stop();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            finally
            {
                try
                {
                    if (impersonator != null)
                        impersonator.UndoImpersonation();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Lists hypervisor connections into the two name lists, trims the trailing separator so
        /// H1;H2; becomes H1;H2, and records the time in finally. A record without State fails the
        /// enum unboxing; the inner catch logs it, and the records after it are not read.
        /// </summary>
        private void RetriveHypervisorConnectionStatus(object result)
        {
            try
            {
                BrokerHealthInfoPrivate controllerHealth = result as BrokerHealthInfoPrivate;
                var started = DateTime.Now;
                CalnoRix.General.sxImpersonator impersonator = null;
                try
                {
                    try
                    {
                        impersonator = CalnoRix.General.sxImpersonator.CreateNetOnlyImpersonator(User, Domain, Password);
                        bool impersonated = impersonator.Impersonate();

                        using (PowerShell powershell = PowerShell.Create())
                        {
                            powershell.RunspacePool = _RunspacePool;
                            powershell.AddCommand("Get-BrokerHypervisorConnection");

                            Collection<PSObject> PSOutput = powershell.Invoke();

                            Collection<ErrorRecord> errors = powershell.Streams.Error.ReadAll();
                            if (errors.Count() > 0)
                                throw errors.First().Exception;

                            foreach (PSObject PSItem in PSOutput)
                            {
                                HypervisorConnectionState state = (HypervisorConnectionState)GetPowerShellProperty(PSItem, "State");
                                if (state == HypervisorConnectionState.Unavailable || state == HypervisorConnectionState.PingFailed)
                                {
                                    BrokerHealthInfo Info1 = controllerHealth.Info;
                                    Info1.HypervisorsFailed = Info1.HypervisorsFailed + Convert.ToString(GetPowerShellProperty(PSItem, "Name")) + ";";
                                }
                                else
                                {
                                    BrokerHealthInfo Info = controllerHealth.Info;
                                    Info.HypervisorsOK = Info.HypervisorsOK + Convert.ToString(GetPowerShellProperty(PSItem, "Name")) + ";";
                                }
                            }
                            powershell.Stop();
                        }

                        if (!string.IsNullOrEmpty(controllerHealth.Info.HypervisorsFailed))
                        {
                            controllerHealth.Info.HypervisorsFailed = controllerHealth.Info.HypervisorsFailed.TrimEnd(';');
                        }
                        if (!string.IsNullOrEmpty(controllerHealth.Info.HypervisorsOK))
                        {
                            controllerHealth.Info.HypervisorsOK = controllerHealth.Info.HypervisorsOK.TrimEnd(';');
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                finally
                {
                    try
                    {
                        if (impersonator != null)
                            impersonator.UndoImpersonation();
                    }
                    catch
                    {

                    }
                    controllerHealth.BrokerHypervisorConnectionStatusTime = DateTime.Now.Subtract(started).TotalSeconds;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }



        /// <summary>
        /// True only when all eight snap-ins that CreateDefaultSessionState imports are registered.
        /// Names are compared in lower case, and any error counts as false.
        /// </summary>
        public Boolean ValidateSnapIns()
        {
            try
            {
                var snapIns = GetSnapIns();

                foreach (var snapInName in (new string[]{
                    "Citrix.AdIdentity.Admin.V2",
                    "Citrix.Broker.Admin.V2",
                    "Citrix.Configuration.Admin.V2",
                    "Citrix.ConfigurationLogging.Admin.V1",
                    "Citrix.DelegatedAdmin.Admin.V1",
                    "Citrix.Host.Admin.V2",
                    "Citrix.MachineCreation.Admin.V2",
                    "Citrix.Monitor.Admin.V1"
                }).ToList())
                {
                    if (!snapIns.ContainsKey(snapInName.ToLower()))
                        return false;

                }

                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Lists registered snap-ins from a plain runspace, which works before the Citrix session
        /// state exists. Keys are lower-cased names, and the value 1 only marks presence.
        /// </summary>
        public Dictionary<string, int> GetSnapIns()
        {
            var result = new Dictionary<string, int> { };

            using (PowerShell powershell = PowerShell.Create())
            {
                powershell.Runspace = RunspaceFactory.CreateRunspace();
                powershell.Runspace.Open();



                powershell.Commands.AddScript("Get-PSSnapin -Registered");

                foreach (var psObject in powershell.Invoke())
                {
                    var name = GetPowerShellProperty(psObject, "Name");
                    if (name != null)
                    {
                        var snapInName = Convert.ToString(name);
                        if (snapInName != null) result[snapInName.ToLower()] = 1;
                    }
                }
                powershell.Stop();
            }

            return result;
        }

        /// <summary>
        /// Probes Url with Get-BrokerController on the current pool, so CreateRunspacePool must
        /// have succeeded first. Missing credentials or PowerShell errors give false with a
        /// message; an exception is logged, its message stored and the exception rethrown.
        /// </summary>
        public bool TryConnection(out string ErrorMsg)
        {
            CalnoRix.General.sxImpersonator impersonator = null;
            ErrorMsg = "";

            try
            {
                if (User == null || Domain == null || Password == null)
                {
                    ErrorMsg = "User name or password is incorrect";
                    return false;
                }


                impersonator = CalnoRix.General.sxImpersonator.CreateNetOnlyImpersonator(User, Domain, Password);
                impersonator.Impersonate();

                using (PowerShell powershell = PowerShell.Create())
                {
                    powershell.RunspacePool = _RunspacePool;


                    string commandText = string.Format("Get-BrokerController -AdminAddress {0}", QuoteForPowerShell(Url));
                    PSCommand retrieveRecordCommand = powershell.Commands.AddScript(commandText);


                    Collection<PSObject> PSOutput = powershell.Invoke();
                    Collection<ErrorRecord> errors = powershell.Streams.Error.ReadAll();

                    powershell.Stop();
                    if (errors.Count() > 0)
                    {
                        ErrorRecord x = errors.First();
                        // A security negotiation failure inside the error is reported as a bad
                        // user name or password; any other error is reported by its
                        // FullyQualifiedErrorId.
                        if (x.Exception != null && x.Exception.InnerException != null
                            && x.Exception.InnerException is System.ServiceModel.Security.SecurityNegotiationException)
                        {
                            ErrorMsg = "User name or password is incorrect";
                        }
                        else
                        {
                            ErrorMsg = errors.First().FullyQualifiedErrorId;

                        }
                        return false;
                    }

                    return true;
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
                ErrorMsg = ex.Message;
                throw;
            }

            finally
            {
                try
                {
                    if (impersonator != null)
                        impersonator.UndoImpersonation();
                }
                catch
                {

                }
            }

        }


        ///<summary>
        /// Tries to open a TCP connection to port 80 of the given host.
        /// All errors cause the function to return false.
        ///</summary>
        public bool TryConnect(string dnsName)
        {
            try
            {
                // Cuts off any :port, so ddc01:443 gives ddc01, because the connection always uses
                // port 80.
                int idx = dnsName.IndexOf(':');

                if (idx != -1)
                {
                    dnsName = dnsName.Substring(0, idx);
                }

                IPAddress[] ip = Dns.GetHostAddresses(dnsName);



                // The socket is IPv4 only, so a first resolved address of another family makes
                // Connect throw and the method return false; an empty address list also ends in
                // false.
                using (Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    sock.Connect(ip[0], vmwarebrokervalue);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Enables or disables a published application by name with Set-BrokerApplication, using
        /// the per-call credentials. Returns true only when the command finishes within 80 seconds
        /// and no failure was recorded; any exception gives false.
        /// </summary>
        public Boolean RunActionForPublishedApp(string appName, bool enable, string username, string domain, SecureString password)
        {
            var result = false;

            try
            {
                AdminCollectorCreds creds = new AdminCollectorCreds(username, domain, password);
                List<ManualResetEvent> events = new List<ManualResetEvent>();
                // enable formats as True or False after the literal $, giving -Enabled $True or
                // -Enabled $False.
                String commandText = string.Format(@"Set-BrokerApplication -Name {0} -Enabled ${1} -AdminAddress {2}", QuoteForPowerShell(appName), enable, QuoteForPowerShell(Url));
                if (CreateRunspacePool())
                {
                    // These per-call credentials are used instead of the collector's own, which
                    // are left unchanged.
                    // The context records a failed command on the data unit.
                    var outcome = new XdAdminDataUnit();
                    var client = new XDAdminExecutionContext(commandText, creds, _RunspacePool, outcome, runPSCommandsSync);

                    events.Add(client.RunAdminCommand(RetrivePublishedAppOnReader));

                    WaitHandle[] waitHandles = events.ToArray();
                    result = WaitHandle.WaitAll(waitHandles, collectionTimeOutInMS, false) && !outcome.failed;
                    events.Clear();

                    CloseRunspacePool();
                }
            }

            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Output records are discarded; the outcome comes only from the wait and the failed flag.
        /// </summary>
        private void RetrivePublishedAppOnReader(PSObject record, object result)
        {

        }


        #endregion
    }
}
