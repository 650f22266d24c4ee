/*
 * Connects to a Horizon connection server and holds the per-connection state used to collect
 * machine, pool, farm and RDS data. Init stores the credentials, allocates the caches and reads
 * tuning values from the local-machine registry. Start then opens the session, registers a
 * certificate-approval handler and creates a new cancellation source, so Init must run before
 * Start. TestConnection opens its own separate session to check the credentials and reports pods,
 * connection server FQDNs and a hash-derived deployment id. TryCachedQuery wraps service calls and
 * falls back to the last cached result on failure, while the timeout helpers decide whether a
 * failure should abort collection.
 */
using libSecureStream;
using CalnoRix.Services;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Models;
using HorizonCommon.HorizonObjects;
using HorizonViewAccessor.ViewApiService;
using log4net;
using Microsoft.Win32;
using CalnoRix.Core;
using CalnoRix.Services.Serialization.Deserialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security;
using SecureString = System.Security.SecureString;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using CalnoRix.Common.CalnoRix.Common_Definition.ZalriVio;
using System.ServiceModel;
using System.Reflection;
using CalnoRix;
using CalnoRix.Core.CalnoRix.Crypto;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
#pragma warning disable ZalriVio_0005
using CalnoRix.Common.CalnoRix.Common_Definition.ZalriVio.Performance_Counters;
#pragma warning restore ZalriVio_0005
namespace HorizonViewAccessor
{
    public partial class HorizonViewCollectorProvider
    {
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE that InitRegKeys reads; the value-name constants
        /// below are looked up under this key.
        /// </summary>
        public const string HORIZON_REG_PATH = "SOFTWARE\\CalnoRix\\ZalriVio\\Agent\\Horizon Data Collection";
        /// <summary>
        /// Read by InitRegKeys as a count of seconds and split into minutes and seconds there.
        /// </summary>
        public const string SENDTIMEOUT_REG_KEY = "Timeout Interval(secs)";
        private const string QUERYCREATEPAGESIZE_REG_KEY = "QueryCreatePageSize";
        private const string COLLECTUSERINFO_REG_KEY = "Collect User Info";
        private const string machineInfoBatchSizeQueryInfoKey = "Machine Info Limit";
        private const string REMOVESECURITYSERVERS_REG_KEY = "Remove Security Servers";
        private const string DISCONNECTONQUERYTIMEOUT_REG_KEY = "DisconnectOnTimeout";
        private const string NOT_RESPONDING = "NOT_RESPONDING";
        public const string DISCONNECTED = "DISCONNECTED";
        public const string AVAILABLE = "AVAILABLE";
        private const string IP_ADDRESS_PATTERN = "\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}";
        private const string SESSION_NOT_AUTHENTICATED = "Session is not authenticated";
        private const string ENTITY_NOT_EXIST = "Requested entity does not exist";
        private const string QUERY_TIMED_OUT = "Query has timed out";
        private const string BAD_CHANNEL = "Bad Channel";
        private const string FAULT_EXCEPTION = "Fault Ecxeption";
        private const string NON_QUERY_ERROR = "Non Query Error";
        /// <summary>
        /// Prefix of the message written when TryCachedQuery answers from the cache after a failed
        /// call.
        /// </summary>
        private const string cachedQueryContextErrormessage = "Stale data, error on ";
        private string _viewConnectionServer;
        private string _username;
        private string _domain;
        private string _password;
        private SecureString _pass;
        private Services _viewServices;
        private static readonly ILog _dataLog = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog _errorLog = LogManager.GetLogger("HorizonViewAccessorLogger");
        private readonly IHorizonConverter converter;
        private Dictionary<string, string> _machineNamesDictionary;
        private Dictionary<string, string> _poolNamesDictionary;
        private Dictionary<string, HorizonFarm> _farmsNamesDictionary;
        private Dictionary<string, Dictionary<string, FarmHealthRDSServerHealthInfo>> _rdsHealthCache;
        private Dictionary<string, AccessGroupInfo> _AccessGroupDictionary;
        private Dictionary<string, HorizonComputer> _capturedData;
        private Dictionary<string, HorizonComputer> _capturedRDSData;
        private Dictionary<string, HorizonPool> _capturedPoolData;
        /// <summary>
        /// Maps a connection server name to its session; Start stores its session here under
        /// _viewConnectionServer.
        /// </summary>
        private Dictionary<string, Services> _viewServicesDictionary;
        private List<string> _calledApisForRetryOnTimeout;
        private Services _ViewServicesDictionary;
        private HZCachedQueries queryCache;
        private static readonly ILog cdd5e4fddc09f1d4348e2628cdcacd96f = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The expression-bodied members below read the named fields on every access, so they
        /// always return the field's current value, including values replaced by Init or Start.
        /// </summary>
        private CancellationTokenSource c6afac41f46a5bd49de28aa74bf85c6bb => CancelTokenSource;
        private Services c80bcf0092d75fd2b688421da789e2497 => _viewServices;
        private HZCachedQueries ca5ce06a9ecc559c55f95c8f732586476 => queryCache;
        private int ce6fba6f5f43198dbcca186ac86aad5cc => queryCreatePageSize;
        private int c33f5acbc7bb91d2ce606716fc0ffbf83 => machineInfoBatchSizeValue;
        private bool ce6c6978b132e35b5308684765c9bd528 => removeSecurityServers;
        private Dictionary<string, HorizonFarm> c94f6148d2e9657f05ebf3a4d6c471428 => _farmsNamesDictionary;
        private Dictionary<string, HorizonPool> c53951699dab336c02d390148abcc6789 => _capturedPoolData;
        private Dictionary<string, HorizonComputer> c43ebad8d259741cf83171638a1273225 => _capturedData;
        private Dictionary<string, HorizonComputer> c7c9f68fc9670e2b3cc0c1d37c719058d => _capturedRDSData;
        private Dictionary<string, Dictionary<string, FarmHealthRDSServerHealthInfo>> cded57cd9ac9e3bdbe9f3ac60378f373a => _rdsHealthCache;
        private readonly Dictionary<string, string> ccdf8e59a072f1523a82f1aea099d693b = new Dictionary<string, string>();
        private readonly object c49d1edef77332624c54bd2fe6a2a7a62 = new object();
        private int c099d756f1e6f360b8d3a82444baa6205;
        private const string c71a4329dcf13d86176b9a3c6be239ce4 = NOT_RESPONDING;
        private const string cad78f7839fdcf4c9ece603c7321216ed = ENTITY_NOT_EXIST;
        private const string c0654837210bee3d4d491de1a03ab77ca = SESSION_NOT_AUTHENTICATED;
        private const string c360277d1ddde43c511f96e30a881af32 = BAD_CHANNEL;
        private const string ca838d918318650b7b0a9dbc881dd06ae = QUERY_TIMED_OUT;
        private const string c1ea6ab06280308ee2c2131348b56d31b = NON_QUERY_ERROR;

        /// <summary>
        /// Creates the converter, the fault counters and the list of API names used to shorten
        /// stale-data messages. The caches are allocated in Init, not here, so code that uses them
        /// before Init finds them null.
        /// </summary>
        public HorizonViewCollectorProvider()
        {
            converter = new HorizonConverter();
            _dataErrorCollector = new DataCollectionHorizonFaultsState();
            // cleanROUrl checks these prefixes in list order, so the order decides which short
            // name a longer API string is reported under.
            _calledApisForRetryOnTimeout = new List<string>() { "Desktop_Get", "Desktop_GetDetailView", "Farm_Get", "PodEndpoint_Get" };
            querypageCacheResetTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Set in Init to a SkipUag instance when no UAG settings are given, otherwise to a
        /// UagDataProvider built from them.
        /// </summary>
        private IHorizonUagProvider UagDataProvider { get; set; }
        public bool IsEndpointReachable
        {
            get { return _isEndpointReachable; }
            set { _isEndpointReachable = value; }
        }
        private bool removeSecurityServers;
        private int machineInfoBatchSizeValuePerformed;
        private int machineInfoBatchSizeValue;
        private int queryCreatePageSize;
        private int SupportUserIntoField;
        private int DisconnectOnQueryTimeout;
        private DateTime querypageCacheResetTime;
        private CancellationTokenSource cancelTokenSource;
        private int cancelTokenTimeoutInMinutes;
        private DataCollectionHorizonFaultsState dataErrorCollector;
        private bool getSessionPerformance;
        private PodId localPodId;
        /// <summary>
        /// Start replaces this source with a new one on each call, so a token taken before a
        /// restart does not see later cancellations.
        /// </summary>
        public virtual CancellationTokenSource CancelTokenSource { get => cancelTokenSource; set => cancelTokenSource = value; }
        /// <summary>
        /// Its counters are updated with Interlocked through ref, so they are fields on the
        /// collector object rather than properties.
        /// </summary>
        public DataCollectionHorizonFaultsState _dataErrorCollector { get => dataErrorCollector; set => dataErrorCollector = value; }
        public bool GetSessionPerformance { get => getSessionPerformance; set => getSessionPerformance = value; }
        public PodId LocalPodId { get => localPodId; set => localPodId = value; }
        /// <summary>
        /// Must run before Start and TestConnection, which rely on the stored credentials and, in
        /// Start's case, on the session dictionary created here. Calling Init again discards every
        /// cache and re-reads the registry.
        /// </summary>
        public void Init(string connectionServer, string domain, string username, SecureString password, UagSettings uagSettings, bool ignoreSslErrors)
        {
            // ServicePointManager is process-wide, so this sets TLS 1.2 for every HTTP connection
            // in the process, not only this collector's.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            _viewConnectionServer = connectionServer;
            _username = username;
            _domain = domain;
            _pass = password;
            // The SecureString is what Start and TestConnection pass to ConnectViewServer; a
            // plain-string copy is kept in _password as well.
            _password = CalnoRix.Core.CalnoRix.Crypto.PasswordStore.PasswordStore.SecureStringToString(password);
            _viewServicesDictionary = new Dictionary<string, Services>();
            _poolNamesDictionary = new Dictionary<string, string>();
            _AccessGroupDictionary = new Dictionary<string, AccessGroupInfo>();
            _farmsNamesDictionary = new Dictionary<string, HorizonFarm>();
            _rdsHealthCache = new Dictionary<string, Dictionary<string, FarmHealthRDSServerHealthInfo>>();
            _capturedRDSData = new Dictionary<string, HorizonComputer>();
            _capturedData = new Dictionary<string, HorizonComputer>();
            _capturedPoolData = new Dictionary<string, HorizonPool>();
            _machineNamesDictionary = new Dictionary<string, string>();
            // Cleared so that a pod id from an earlier connection does not carry over to the newly
            // configured server.
            LocalPodId = null;
            queryCache = new HZCachedQueries();

            UagDataProvider = uagSettings == null
                ? (IHorizonUagProvider)new SkipUag()
                : new UagDataProvider(uagSettings, ignoreSslErrors);

            // Runs last, so the registry values replace the hard-coded defaults each time Init is
            // called.
            InitRegKeys();
        }

        /// <summary>
        /// Sets defaults, then replaces each one whose registry value is present and parses as an
        /// integer. If the key or value is missing, the default stays. When the user-info value was
        /// not read, it writes that value as 0 so that it exists for later edits.
        /// </summary>
        private void InitRegKeys()
        {
            removeSecurityServers = false;
            machineInfoBatchSizeValue = 250;
            SupportUserIntoField = 0;
            queryCreatePageSize = 250;
            DisconnectOnQueryTimeout = 1;
            object regValue = null;
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(HORIZON_REG_PATH))
                {
                    if (key != null)
                    {
                        var regValueRemoveSecurityServers = key.GetValue(REMOVESECURITYSERVERS_REG_KEY);
                        if (regValueRemoveSecurityServers != null)
                        {
                            // Only the exact value 1 turns the removal on; any other number, or
                            // text that does not parse, leaves it false.
                            if (int.TryParse(regValueRemoveSecurityServers.ToString(), out int value))
                            {
                                if (value == 1)
                                {
                                    removeSecurityServers = true;
                                }
                            }
                        }
                        var machineInfoBatchSize = key.GetValue(machineInfoBatchSizeQueryInfoKey);
                        if (machineInfoBatchSize != null)
                        {
                            int value;
                            // Any integer that parses is taken as it is, with no range applied
                            // here.
                            if (int.TryParse(machineInfoBatchSize.ToString(), out value))
                            {
                                machineInfoBatchSizeValue = value;
                            }
                        }
                        // Kept outside the try block because the code after it checks this value
                        // to decide whether to create the registry value.
                        regValue = key.GetValue(COLLECTUSERINFO_REG_KEY);
                        if (regValue != null)
                        {
                            if (int.TryParse(regValue.ToString(), out int suseroff))
                            {
                                SupportUserIntoField = suseroff;
                            }
                        }
                        var qcreatevalue = key.GetValue(QUERYCREATEPAGESIZE_REG_KEY);
                        if(qcreatevalue != null)
                        {
                            int qcreatevalue_int;
                            if(int.TryParse(qcreatevalue.ToString(), out qcreatevalue_int))
                            {
                                queryCreatePageSize = qcreatevalue_int;
                            }
                        }
                        var disconnectonQtimeoutvalue = key.GetValue(DISCONNECTONQUERYTIMEOUT_REG_KEY);
                        if (disconnectonQtimeoutvalue != null)
                        {
                            int disconnectonQtimeoutvalue_int;
                            if (int.TryParse(disconnectonQtimeoutvalue.ToString(), out disconnectonQtimeoutvalue_int))
                            {
                                DisconnectOnQueryTimeout = disconnectonQtimeoutvalue_int;
                            }
                        }
                        // The key is already known to be non-null here, so the null-conditional
                        // has no effect.
                        var reg_query_timeout_value_in_mins = key?.GetValue(SENDTIMEOUT_REG_KEY);
                        TimeSpan queryTimeOut;
                        if (reg_query_timeout_value_in_mins == null)
                        {
                            queryTimeOut = new TimeSpan(0, 1, 0);
                        }
                        else
                        {
                            // The stored number is treated as seconds: 90 gives 0 hours, 1 minute
                            // and 30 seconds. A missing value gives one minute, while 0 gives a
                            // zero span. A string that is not numeric makes Convert throw into the
                            // outer catch, but the values already read above are kept.
                            int mins = Convert.ToInt32(reg_query_timeout_value_in_mins);
                            queryTimeOut = new TimeSpan(0, (mins / 60), (mins % 60));
                        }

                        // queryTimeOut is a local variable and is only written to this log line.
                        _dataLog.Debug(string.Format("queryCreate page size {0}, collect user info {1}, machine info batch size {2}, cached query valid time {3}, timeoutSet={4}",
                            queryCreatePageSize,
                            SupportUserIntoField,
                            machineInfoBatchSizeValue,
                            HZCachedQueries.maxValidTime,queryTimeOut.ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                _dataLog.Error("Failed to read from registry key: " + HORIZON_REG_PATH, e);
            }
            // regValue stays null when the key is absent, when the value is absent, or when an
            // exception happened before it was read. Each case writes a DWORD 0 and creates the
            // key if needed. This needs write access to HKLM, and a failure is only logged.
            if (regValue == null)
            {
                _dataLog.Debug("create collect user info value for agent");
                try
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(HORIZON_REG_PATH, true))
                    {
                        if(key != null)key.SetValue(COLLECTUSERINFO_REG_KEY, 0, RegistryValueKind.DWord);
                        else
                        {
                            using (RegistryKey NewKey = Registry.LocalMachine.CreateSubKey(HORIZON_REG_PATH, RegistryKeyPermissionCheck.ReadWriteSubTree))
                            {
                                NewKey?.SetValue(COLLECTUSERINFO_REG_KEY, 0, RegistryValueKind.DWord);
                            }
                        }
                    }
                }
                catch
                {
                    _dataLog.Error("create collect user info regkey value failed. Are you monitoring by agent or monitor?");
                }
            }
        }

        private readonly object cacheLock = new object();
        private readonly object agentReadWriteLock = new object();
        private bool _isEndpointReachable = true;
        object retryLock = new object();
        private string _lastErrorMessage = "";

        /// <summary>
        /// Returns true only for the three WCF connectivity exceptions; TestConnection uses this to
        /// mark the endpoint unreachable and to count a connection error. Other failures, such as
        /// bad credentials, leave reachability unchanged.
        /// </summary>
        private bool EnumerateExceptionTypes(Exception ex)
        {
            if (ex is EndpointNotFoundException ||
                ex is ChannelTerminatedException ||
                ex is CommunicationObjectFaultedException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Searches the exception tree for a TimeoutException. It follows each entry of an
        /// AggregateException and otherwise walks the InnerException chain until it reaches null,
        /// which ends the search with false.
        /// </summary>
        public static bool ExceptionHasTimeout(Exception ex)
        {
            if (ex == null)
            {
                return false;
            }

            if (ex is System.TimeoutException)
            {
                return true;
            }

            // For an AggregateException, InnerException is the first entry of InnerExceptions, so
            // checking the list covers it and the method returns without walking the chain
            // further.
            AggregateException aggregateException = ex as AggregateException;
            if (aggregateException != null)
            {
                foreach (var aEx in aggregateException.InnerExceptions)
                {
                    if (ExceptionHasTimeout(aEx))
                    {
                        return true;
                    }
                }

                return false;
            }

            return ExceptionHasTimeout(ex.InnerException);
        }
        /// <summary>
        /// Aborts collection by rethrowing only when DisconnectOnQueryTimeout is non-zero and the
        /// exception contains a timeout. In every other case it returns and the caller carries on.
        /// The default of 1 from InitRegKeys means timeouts abort unless the registry sets 0.
        /// </summary>
        private void CanTimeout(Exception ex)
        {
            if (DisconnectOnQueryTimeout == 0)
            {
                return;
            }

            if (!ExceptionHasTimeout(ex))
            {
                return;
            }

            _dataLog.Error("Cancel Collection because of timeout");
            throw ex;
        }

        /// <summary>
        /// Shortens an API string to the first listed prefix it starts with. For example,
        /// "Desktop_GetDetailView" starts with "Desktop_Get", which comes first in the list, so it
        /// is reported as "Desktop_Get". A string that matches no prefix, and a null or empty
        /// string, is returned unchanged.
        /// </summary>
        private string cleanROUrl(string calledAPI)
        {
            if (string.IsNullOrEmpty(calledAPI))
            {
                return calledAPI;
            }
            foreach (string cachedAPIMethod in _calledApisForRetryOnTimeout)
            {
                if (calledAPI.StartsWith(cachedAPIMethod))
                {
                    return cachedAPIMethod;
                }
            }
            return calledAPI;
        }

        /// <summary>
        /// Runs one service call and caches its result under calledAPI. If the call throws, it
        /// returns the cached result for that key and logs a stale-data line. If no cached result
        /// exists, the original exception is rethrown. A null delegate or an already-cancelled
        /// token returns default(T) without calling the service or the cache.
        /// </summary>
        private T TryCachedQuery<T>(Func<int, T> serviceCall, string calledAPI, CancellationToken cancelToken)
        {
            int loopCount = 0;
            T result = default(T);
            if (serviceCall == null)
            {
                _dataLog.Debug("null function on query with timeout " + calledAPI);
                return default(T);
            }
            try
            {
                // A default token can never be cancelled, so only a real token is checked.
                if (cancelToken != default(CancellationToken))
                {
                    if (cancelToken.IsCancellationRequested)
                    {
                        return result;
                    }
                }
                // loopCount is never changed, so the delegate always receives attempt number 1.
                result = serviceCall(loopCount + 1);
                // Only successful results are stored, so the cache always holds the last good
                // answer for each key.
                queryCache?.AddQuery(calledAPI, result);
            }
            catch (Exception e)
            {
                // A null cached result leads to the bare throw below, which keeps the original
                // exception and its stack trace.
                T result_cached = (T)queryCache.GetCachedQuery(calledAPI, e);
                if(result_cached != null)
                {
                    result = result_cached;
                    string queryKeytoShow = cleanROUrl(calledAPI);
                    DebugBadLine(cachedQueryContextErrormessage + queryKeytoShow);
                }
                else
                {
                    throw;
                }
            }
            return result;
        }
        /// <summary>
        /// Approves the certificate when the request address contains the configured server name,
        /// compared case-insensitively. Senders that are not HttpWebRequest and other addresses are
        /// left as they are.
        /// </summary>
        private void ServiceDirector_CertificateValidationError(object sender, CertificateValidationErrorEventArgs e)
        {
            if (sender is HttpWebRequest)
            {
                if (((HttpWebRequest)sender).Address.ToString().ToLowerInvariant().Contains(_viewConnectionServer?.ToLowerInvariant()))
                {
                    e.Approve = true;
                }
            }
        }

        /// <summary>
        /// Opens the session used for collection. If ConnectViewServer throws, the exception
        /// reaches the caller and the timestamp and cancellation source below are not updated.
        /// </summary>
        public virtual void Start()
        {
            _dataLog.Info("HORIZON - START - Connecting to " + _viewConnectionServer + " with domain: '" + _domain + "', username: '" + _username + "'.");
            // A delegate to the same instance method compares equal, so removing before adding
            // keeps a single subscription across repeated Start calls.
            ServiceDirector.CertificateValidationError -= new EventHandler<CertificateValidationErrorEventArgs>(ServiceDirector_CertificateValidationError);
            ServiceDirector.CertificateValidationError += new EventHandler<CertificateValidationErrorEventArgs>(ServiceDirector_CertificateValidationError);
            _viewServices = ClientManager.ConnectViewServer(_viewConnectionServer, _username, _domain, _pass);
            _dataLog.Info("HORIZON - START - Connect to " + _viewConnectionServer + " was successful.");
            _ViewServicesDictionary = _viewServices;
            // Relies on the dictionary created by Init; calling Start without Init fails here.
            _viewServicesDictionary[_viewConnectionServer] = _ViewServicesDictionary;
            // Ticks are written with Interlocked.Exchange because the timestamp is a shared field
            // that is read by reference elsewhere.
            Interlocked.Exchange(ref _dataErrorCollector.LastConnectHorizonTimestamp, DateTime.UtcNow.Ticks);
            cancelTokenSource = new CancellationTokenSource();

        }

        /// <summary>
        /// A deployment with no pods is treated as standard; the call depends on the session opened
        /// by Start.
        /// </summary>
        public virtual bool IsHorizonStandard()
        {
            return GetAllHorizonPodsData(_ViewServicesDictionary).Count == 0;
        }

        /// <summary>
        /// Hashes the string and uses the 16-byte digest as a Guid, so the same text always maps to
        /// the same id. The bytes come from Encoding.Default, so the result depends on the
        /// platform's default encoding. The Guid constructor requires exactly 16 bytes, which is
        /// the length of an MD5 digest.
        /// </summary>
        private Guid ConverterS2Md5(string s)
        {
            byte[] raw_bytes = Encoding.Default.GetBytes(s);
            return new Guid(SecureCryptographic.InvokeMD5Method("Create").ComputeHash(raw_bytes));
        }

        /// <summary>
        /// Matches when the authority equals the server name, ignoring case, or when the name
        /// appears in it followed by a dot. For example, a server "host" matches an authority
        /// "host.domain", since the character after "host" is '.'. A null URI or an empty
        /// thumbprint returns false.
        /// </summary>
        private bool IgnoreVCenterCertificate(Uri requestUri, string thumbprint)
        {
            if (requestUri == null || string.IsNullOrEmpty(thumbprint))
            {
                return false;
            }

            int index = -1;
            if (string.Compare(requestUri.Authority, _viewConnectionServer, true) == 0 || ((index = requestUri.Authority.IndexOf(_viewConnectionServer)) >= 0 && requestUri.Authority[index + _viewConnectionServer.Length] == '.'))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the credentials against connServer, or against the configured server when
        /// connServer is empty, using a separate session that does not replace the one opened by
        /// Start. It returns true on success. On failure it returns false, sets error to a friendly
        /// message and updates the fault counters.
        /// </summary>
        public virtual bool TestConnection(string connServer, out List<HorizonPodData> podList, out List<string> connectionServersList, out string error, out Guid HorizonId)
        {
            error = "No errors";
            HorizonId = Guid.Empty;
            podList = new List<HorizonPodData>();
            connectionServersList = new List<string>();
            try
            {
                if (connServer.IsNullOrEmpty())
                {
                    connServer = _viewConnectionServer;
                }
                _dataLog.Debug("Horizon - Test - Connecting to '" + connServer + "' with domain: '" + _domain + "', username: '" + _username + "'.");
                ServiceDirector.CertificateValidationError -= new EventHandler<CertificateValidationErrorEventArgs>(ServiceDirector_CertificateValidationError);
                ServiceDirector.CertificateValidationError += new EventHandler<CertificateValidationErrorEventArgs>(ServiceDirector_CertificateValidationError);
                var viewServices = ClientManager.ConnectViewServer(connServer, _username, _domain, _pass);
                _dataLog.Debug("Horizon - Test - Connect to '" + connServer + "' was successful.");
                podList = GetAllHorizonPodsData(viewServices);
                // Connection server FQDNs and the deployment id are gathered only when no pods are
                // found; otherwise connectionServersList stays empty and HorizonId stays
                // Guid.Empty.
                if (podList.Count == 0)
                {
                    IEnumerable<ConnectionServerInfo> fullInfoConnServers = GetConnectionServers(viewServices);

                    foreach (var fullconn in fullInfoConnServers)
                    {
                        string fqdnOfCs = GetCSFQDN(fullconn.general);

                        if (!fqdnOfCs.IsNullOrEmpty())
                        {
                            connectionServersList.Add(fqdnOfCs);
                        }
                    }
                    HorizonId = ExtractHorizonId(fullInfoConnServers);
                }
                // A successful test resets reachability, which an earlier connectivity failure may
                // have cleared.
                _isEndpointReachable = true;
                return true;
            }
            catch (Exception ex)
            {
                // Only connectivity exceptions mark the endpoint unreachable, while every failure
                // adds to TotalErrors when the collector exists.
                if (EnumerateExceptionTypes(ex))
                {
                    _isEndpointReachable = false;
                    Interlocked.Increment(ref _dataErrorCollector.ConnectionErrors);
                }
                var message = GetFriendlyExceptionMessage(ex);
                _dataLog.Error("Horizon test connection to: " + connServer + ", with user: " + _username + ", domain: " + _domain + " failed due to: " + message);
                if(_dataErrorCollector != null)
                {
                    Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                }
                else 
                {
                    _dataLog.Error("An error occured in TestConnection - _dataErrorCollector == null");
                }
                error = message;
                // The handler is removed only on failure; a successful test leaves it subscribed.
                ServiceDirector.CertificateValidationError -= new EventHandler<CertificateValidationErrorEventArgs>(ServiceDirector_CertificateValidationError);
            }
            return false;
        }

        /// <summary>
        /// Prefers the fully qualified host name and falls back to resolving the server address
        /// through GetFQDN. Null general data gives an empty string.
        /// </summary>
        private string GetCSFQDN(ConnectionServerGeneralData generalData)
        {
            string joinedData = string.Empty;
            if (generalData != null)
            {
                joinedData = generalData.fqhn;

                if (joinedData.IsNullOrEmpty())
                {
                    joinedData = GetFQDN(generalData.serverAddress);
                }
            }

            return joinedData;
        }

        /// <summary>
        /// Derives the deployment id from the first connection server's id. When splitting on '/'
        /// gives more than two parts, only the second part is hashed; for example, "a/b/c" hashes
        /// "b". Shorter ids are hashed whole, and an empty sequence gives Guid.Empty.
        /// </summary>
        private Guid ExtractHorizonId(IEnumerable<ConnectionServerInfo> InfoData)
        {
            ConnectionServerInfo serverData = InfoData.FirstOrDefault();
            if (serverData != null)
            {
                string id = serverData.id.id;
                string[] splitData = id.Split('/');
                if (splitData.Length > 2)
                {
                    return ConverterS2Md5(splitData[1]);
                }
                return ConverterS2Md5(id);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Maps known error texts, compared in lower case, to short user messages. The checks run
        /// in order and the first match wins, so a message about a channel timeout is reported as a
        /// timeout even if it also contains other keywords. An empty or unmatched message is
        /// returned unchanged.
        /// </summary>
        private static string GetFriendlyExceptionMessage(Exception exception)
        {
            string friendlyMessage = exception.Message;

            if (string.IsNullOrEmpty(friendlyMessage))
            {
                return friendlyMessage;
            }

            if (friendlyMessage.ToLower().Contains("the request channel timed out"))
            {
                return "Connection failed on timeout.";
            }

            if (friendlyMessage.ToLower().Contains("failed to create session") ||
                friendlyMessage.ToLower().Contains("no endpoint listening") ||
                friendlyMessage.ToLower().Contains("back-end server") ||
                friendlyMessage.ToLower().Contains("making the http request"))
            {
                return "There was an error accessing the service at the supplied address.";
            }

            if (friendlyMessage.ToLower().Contains("access denied") ||
                friendlyMessage.ToLower().Contains("authentication failed") ||
                friendlyMessage.ToLower().Contains("privilege") ||
                friendlyMessage.ToLower().Contains("insufficient permission") ||
                friendlyMessage.ToLower().Contains("user name or password is incorrect"))
            {
                return "User name or password is incorrect";
            }

            return friendlyMessage;
        }
    }
}
