/*
 * Polls an AWS account on a self-rescheduling timer. Each poll's instance records become Add,
 * Update and Delete changes against the previous poll, and these are published with an
 * account-level cost summary through RepositoryRefreshed, or failures through CollectionError. The
 * constructor reads credentials and three interval settings from the local machine registry and
 * builds an AwsCollectorProvider. Start checks the connection, runs the first collection on the
 * caller's thread and then lets the timer repeat it. DoCollect, CreateCollectionChanges and
 * Dispose share state under one lock object, while the proxy and its UseProxy switch are static
 * and so shared by every collector in the process.
 */
namespace AWSAccessor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    using Amazon.CloudWatch.Model;

    using AwsCollector;
    using AwsCollector.DataUnits;

    using log4net;

    using Microsoft.Win32;

    using CalnoRix.Common;
    using CalnoRix.ZalriVio.ValvaRex.Contracts;
    using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

    /// <summary>
    /// Driven by Start and Stop; Init and ChangeSettings push a new access key and proxy to the
    /// provider without touching the timer.
    /// </summary>
    public class AwsDataCollector
    {

        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set by Dispose and cleared again by Start; DoCollect checks it under the lock, so a
        /// cycle that begins after disposal does nothing and does not rearm the timer.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Guards disposed, the timer, the change list and the previous-records snapshot; Monitor
        /// locks are re-entrant, so Start calling DoCollect while holding it, and DoCollect locking
        /// again in its finally block, do not deadlock.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Replaced by a new list at the start of every DoCollect; CreateCollectionChanges appends
        /// to whatever list this holds, so it must be set first.
        /// </summary>
        private List<AWSChanges> m_CollectionChanges;

        /// <summary>
        /// Static, so the most recently constructed collector decides whether createProxy does
        /// anything for every instance and for the static TestConnection.
        /// </summary>
        private static bool UseProxy;

        /// <summary>
        /// Fixed namespace GUID that is combined with each record key to give the GUID identifying
        /// an instance record to consumers.
        /// </summary>
        private Guid awsRootGuidCreateBase = new Guid("EE070A93-F81C-4D84-AA51-A65EBAB4948A");

        private string accessKey;

        private string secretKey;

        private string serviceUrl;

        private string region;

        private int detailedCollectionInterval;

        /// <summary>
        /// Holds the value read from the "AWS CloudWatch Data Collection" node, not the timer
        /// interval; it is only passed to the provider.
        /// </summary>
        private int regularCollectionInterval;

        /// <summary>
        /// Keys and records from the previous successful cycle, used to choose Add versus Update
        /// and to detect Delete.
        /// </summary>
        private Dictionary<string, AwsUnit> m_pastCollectionRecords;

        private AwsCollectorProvider collectorProvider;

        /// <summary>
        /// Shared by all instances; createProxy replaces it only when the proxy settings differ
        /// from it.
        /// </summary>
        public static Proxy proxy;

        /// <summary>
        /// Counts down from MAXIMUM_CONSECUTIVE_RETRIES_UPON_ERROR within a single DoCollect call.
        /// </summary>
        private int numberOfRetries;

        private const int DEFAULT_REGULAR_COLLECTION_INTERVAL_SECONDS = 20; //20 seconds

        private const int DEFAULT_DETAILED_COLLECTION_INTERVAL_SECONDS = 60; //60 seconds

        private const int DEFAULT_DETAILED_COLLECTION_INTERVAL_SECONDS_WINLOGBEAT_INSTALLED = 5 * 60; //5 * 60 = 5 minutes

        /// <summary>
        /// The value -1 serves both as the "not set" result of the registry reader and as the timer
        /// period, where it equals Timeout.Infinite and makes each arming one-shot.
        /// </summary>
        private const int DEFAULT_PAUSE_BETWEEN_COLLECTIONS_FOLLOWING_ERRORS = -1;

        private const string RegularCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled = "AWS Metadata Data Collection";

        private const string DetailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled = "AWS CloudWatch Data Collection";

        private const string DetailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatNotInstalled =
            "AWS CloudWatch Detailed Data Collection";

        /// <summary>
        /// Registry values below this fall back to the node's default.
        /// </summary>
        private const int MIN_ALLOWED_INTERVAL_SECONDS = 5;

        /// <summary>
        /// Registry values at or above this also fall back to the node's default.
        /// </summary>
        private const int MAX_ALLOWED_INTERVAL_SECONDS = 60 * 60 * 24;  //1 day as seconds

        private const int MAXIMUM_CONSECUTIVE_RETRIES_UPON_ERROR = 5;

        /// <summary>
        /// Created in Start with infinite due time and period, so it never fires until DoCollect's
        /// finally block arms it for a single run.
        /// </summary>
        private System.Threading.Timer m_Timer;

        /// <summary>
        /// Delay from the end of one cycle to the start of the next, taken from the "AWS Metadata
        /// Data Collection" value (default 20 seconds).
        /// </summary>
        private TimeSpan m_latencyTimeSpan;

        private EventHandler<AWSRepositoryRefreshEventArgs> repositoryRefreshedEvent;

        private System.IO.ErrorEventHandler collectionErrorEvent;

        /// <summary>
        /// Handlers are combined or removed with a compare-and-swap loop on a snapshot of the
        /// field, so concurrent subscriptions are not lost and no lock is taken.
        /// </summary>
        public event EventHandler<AWSRepositoryRefreshEventArgs> RepositoryRefreshed
        {
            add
            {
                EventHandler<AWSRepositoryRefreshEventArgs> handler = this.repositoryRefreshedEvent;
                EventHandler<AWSRepositoryRefreshEventArgs> oldHandler;
                do
                {
                    oldHandler = handler;
                    EventHandler<AWSRepositoryRefreshEventArgs> newHandler = (EventHandler<AWSRepositoryRefreshEventArgs>)Delegate.Combine(oldHandler, value);
                    // CompareExchange returns the value it found; if that is not the snapshot,
                    // another thread wrote first, nothing was stored, and the loop retries with
                    // the newer value.
                    handler = System.Threading.Interlocked.CompareExchange(ref this.repositoryRefreshedEvent, newHandler, oldHandler);
                }
                while (handler != oldHandler);
            }
            remove
            {
                EventHandler<AWSRepositoryRefreshEventArgs> handler = this.repositoryRefreshedEvent;
                EventHandler<AWSRepositoryRefreshEventArgs> oldHandler;
                do
                {
                    oldHandler = handler;
                    EventHandler<AWSRepositoryRefreshEventArgs> newHandler = (EventHandler<AWSRepositoryRefreshEventArgs>)Delegate.Remove(oldHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.repositoryRefreshedEvent, newHandler, oldHandler);
                }
                while (handler != oldHandler);
            }
        }

        /// <summary>
        /// Same lock-free pattern as RepositoryRefreshed; handlers receive the exception that ended
        /// a cycle.
        /// </summary>
        public event System.IO.ErrorEventHandler CollectionError
        {
            add
            {
                System.IO.ErrorEventHandler handler = this.collectionErrorEvent;
                System.IO.ErrorEventHandler oldHandler;
                do
                {
                    oldHandler = handler;
                    System.IO.ErrorEventHandler newHandler = (System.IO.ErrorEventHandler)Delegate.Combine(oldHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.collectionErrorEvent, newHandler, oldHandler);
                }
                while (handler != oldHandler);
            }
            remove
            {
                System.IO.ErrorEventHandler handler = this.collectionErrorEvent;
                System.IO.ErrorEventHandler oldHandler;
                do
                {
                    oldHandler = handler;
                    System.IO.ErrorEventHandler newHandler = (System.IO.ErrorEventHandler)Delegate.Remove(oldHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.collectionErrorEvent, newHandler, oldHandler);
                }
                while (handler != oldHandler);
            }
        }

        /// <summary>
        /// Refreshes the static proxy from current settings first, so the provider receives the
        /// up-to-date proxy along with the stored keys and the catalogs.
        /// </summary>
        public void Init(CUExternalCatalogs catalogs)
        {
            createProxy();
            this.collectorProvider.ChangeSettings(accessKey, secretKey, proxy, catalogs);
        }

        /// <summary>
        /// Any failure while storing settings, reading intervals or building the provider is logged
        /// and rethrown, so no partly built instance is returned.
        /// </summary>
        public AwsDataCollector(
            AwsDataCollectorCreationParams args)
        {
            try
            {
                accessKey = args.AccessKey;

                serviceUrl = args.ServiceUrl;

                // Writing this static field changes proxy behaviour for every other collector in
                // the process.
                UseProxy = args.UseProxy;

                secretKey = args.SecretKey;

                // Built before the provider so its constructor receives the current proxy.
                createProxy();

                int regularCollectionInterval, detailedCollectionInterval, detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled;

                // With none of the registry nodes present the three outputs are 20, 60 and 300
                // seconds.
                GetCollectionIntervalsFromRegistrySafe(out regularCollectionInterval, out detailedCollectionInterval, out detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled);

                m_latencyTimeSpan = TimeSpan.FromSeconds(regularCollectionInterval);

                //Initialize Collection Provider
                region = args.RegionDisplayName;

                this.detailedCollectionInterval = detailedCollectionInterval;

                // The provider's regular interval receives the third output, from the "AWS
                // CloudWatch Data Collection" node, while the timer delay above uses the first.
                this.regularCollectionInterval = detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled;

                //Create Provider
                this.collectorProvider = new AwsCollectorProvider(accessKey, secretKey, region, serviceUrl, proxy, this.detailedCollectionInterval, this.regularCollectionInterval);

                collectorProvider.Critical = true;

                // Starts empty, so every non-terminated record of the first successful cycle is
                // reported as Add.
                m_pastCollectionRecords = new Dictionary<string, AwsUnit>();

            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception in AWSDataCollector ctor", ex);
                throw;
            }
        }

        public List<AWSChanges> CollectionChanges
        {
            get { return m_CollectionChanges; }
            set { m_CollectionChanges = value; }
        }

        /// <summary>
        /// One cycle: fetch with retries, diff against the previous cycle, raise
        /// RepositoryRefreshed, and in every case rearm the timer unless disposed. The whole cycle
        /// runs under the lock, so handlers run while it is held and Dispose or Start wait until it
        /// ends.
        /// </summary>
        private void DoCollect()
        {
            // Reset per cycle so failures in an earlier cycle do not shorten this one's retries.
            numberOfRetries = MAXIMUM_CONSECUTIVE_RETRIES_UPON_ERROR;

            lock (locker)
            {
                if (disposed) return;

                try
                {
                    // A fresh list per cycle means event arguments raised earlier keep their own
                    // list.
                    CollectionChanges = new List<AWSChanges>();

                    // Handed to GetData and then wrapped for the event as the account folder
                    // summary.
                    FolderUnit mainFolderCreated = new FolderUnit();

                    Dictionary<string, AwsUnit> units = null;

                    while (true)
                    {
                        try
                        {
                            units = collectorProvider.GetData(mainFolderCreated);

                            break;
                        }
                        catch (System.Exception ex)
                        {
                            // Post-decrement: the checks see 5, 4, 3, 2 and 1 and retry, then 0
                            // stops, so GetData runs at most six times with five 12-second pauses,
                            // about a minute of waiting with the lock held.
                            if (numberOfRetries-- < 1)
                            {
                                Logger.Error("Exception at AwsDataCollector, tries over. breaking the connection", ex);
                                // Goes to the outer catch, which raises CollectionError; the
                                // snapshot is left as it was, so the next successful cycle is
                                // compared with the last good one.
                                throw;
                            }

                            Logger.Error("HeekUp On AwsDataCollector, trying again", ex);

                            Thread.Sleep(12 * 1000);
                        }
                    }

                    // Reached only with units from a successful GetData call.
                    CreateCollectionChanges(units);

                    RaiseRepositoryRefreshedEvent(new AWSRepositoryRefreshEventArgs(CollectionChanges, new AwsFolderWrapper(mainFolderCreated, serviceUrl)));
                }
                catch (System.Exception ex)
                {
                    Logger.Error("Exception in AWSDataCollector in RefreshData", ex);

                    RaiseCollectionErrorEvent(ex);
                }
                finally
                {
                    // Because the lock is held for the whole cycle, only code on this thread, such
                    // as a handler calling Stop, can have set disposed since the check at the top.
                    lock (locker)
                    {
                        if (!disposed)
                        {
                            // Period -1 makes the arming one-shot: the next cycle starts
                            // m_latencyTimeSpan after this one ends, so cycles never overlap.
                            // Example: a 20-second interval and a 50-second cycle put the next
                            // start 70 seconds after this one began.
                            if (m_Timer != null)
                                m_Timer.Change((int)m_latencyTimeSpan.TotalMilliseconds, DEFAULT_PAUSE_BETWEEN_COLLECTIONS_FOLLOWING_ERRORS);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: previous {a, b}, current {b, c, d} with c terminated gives Update b, Add d,
        /// Delete a and nothing for c; the snapshot then becomes {b, c, d}.
        /// </summary>
        private void CreateCollectionChanges(Dictionary<string, AwsUnit> currentCollection)
        {
            AwsUnitWrapper wrapper;

            foreach (KeyValuePair<string, AwsUnit> record in currentCollection)
            {
                // Terminated records are still copied into the snapshot below, so they get no
                // Delete while reported as terminated, and a Delete only once they vanish from the
                // results.
                if (record.Value.State == "terminated")
                    continue;

                wrapper = new AwsUnitWrapper(record.Value);

                // Derived only from the fixed root GUID and the record key.
                wrapper.CreatedGUID = GuidUtils.CreateByName(awsRootGuidCreateBase, record.Key);

                if (!m_pastCollectionRecords.ContainsKey(record.Key))
                    m_CollectionChanges.Add(new AWSChanges(wrapper, EnumClass.AWSChangesType.Add));
                else
                    m_CollectionChanges.Add(new AWSChanges(wrapper, EnumClass.AWSChangesType.Update));
            }

            // Keys present last cycle but absent now become Delete changes that wrap the stored
            // old record.
            foreach (KeyValuePair<string, AwsUnit> pastRecord in m_pastCollectionRecords)
            {
                if (!currentCollection.ContainsKey(pastRecord.Key))
                {
                    wrapper = new AwsUnitWrapper(pastRecord.Value);

                    wrapper.CreatedGUID = GuidUtils.CreateByName(awsRootGuidCreateBase, pastRecord.Key);

                    m_CollectionChanges.Add(new AWSChanges(wrapper, EnumClass.AWSChangesType.Delete));
                }
            }

            // A new dictionary rather than a reference to currentCollection, so later changes to
            // that dictionary do not alter the snapshot; keys are unique, so Add cannot meet a
            // duplicate.
            m_pastCollectionRecords = new Dictionary<string, AwsUnit>();

            foreach (KeyValuePair<string, AwsUnit> record in currentCollection)
            {
                m_pastCollectionRecords.Add(record.Key, record.Value);
            }
        }

        /// <summary>
        /// Runs synchronously on the collecting thread inside DoCollect's lock; an exception from a
        /// handler is caught by DoCollect and reported through CollectionError, after the snapshot
        /// was already updated.
        /// </summary>
        private void RaiseRepositoryRefreshedEvent(AWSRepositoryRefreshEventArgs args)
        {
            if (repositoryRefreshedEvent != null)
                repositoryRefreshedEvent(this, args);
        }

        /// <summary>
        /// Called from DoCollect's catch; an exception thrown by a handler here leaves DoCollect,
        /// though its finally block still rearms the timer first.
        /// </summary>
        private void RaiseCollectionErrorEvent(Exception ex)
        {
            if (collectionErrorEvent != null)
                collectionErrorEvent(this, new ErrorEventArgs(ex));
        }

        /// <summary>
        /// For each of the three nodes, -1 selects that node's default and any other value goes
        /// through the range check with the same default.
        /// </summary>
        private void GetCollectionIntervalsFromRegistrySafe(out int regularCollectionInterval, out int detailedCollectionInterval, out int detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled)
        {
            int regularCollectionIntervalFromRegistry = GetCollectionIntervalFromRegistry(RegularCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled);

            // Example: unset gives 20, 3 gives 20 (below 5), 3600 stays 3600, and 86400 gives 20.
            regularCollectionInterval = regularCollectionIntervalFromRegistry == DEFAULT_PAUSE_BETWEEN_COLLECTIONS_FOLLOWING_ERRORS ? DEFAULT_REGULAR_COLLECTION_INTERVAL_SECONDS : RoundSecondsValueBetweenAllowedLimits(regularCollectionIntervalFromRegistry, MIN_ALLOWED_INTERVAL_SECONDS, DEFAULT_REGULAR_COLLECTION_INTERVAL_SECONDS);

            int detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalledFromRegistry = GetCollectionIntervalFromRegistry(DetailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled);

            detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalled = detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalledFromRegistry == DEFAULT_PAUSE_BETWEEN_COLLECTIONS_FOLLOWING_ERRORS ? DEFAULT_DETAILED_COLLECTION_INTERVAL_SECONDS_WINLOGBEAT_INSTALLED : RoundSecondsValueBetweenAllowedLimits(detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatInstalledFromRegistry, MIN_ALLOWED_INTERVAL_SECONDS, DEFAULT_DETAILED_COLLECTION_INTERVAL_SECONDS_WINLOGBEAT_INSTALLED);

            int detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatNotInstalledFromRegistry = GetCollectionIntervalFromRegistry(DetailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatNotInstalled);

            // Falls back to 60 seconds when the node or value is missing.
            detailedCollectionInterval = detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatNotInstalledFromRegistry == DEFAULT_PAUSE_BETWEEN_COLLECTIONS_FOLLOWING_ERRORS ? DEFAULT_DETAILED_COLLECTION_INTERVAL_SECONDS : RoundSecondsValueBetweenAllowedLimits(detailedCollectionIntervalRegistryKeyNodeCommonForWinlogbeatNotInstalledFromRegistry, MIN_ALLOWED_INTERVAL_SECONDS, DEFAULT_DETAILED_COLLECTION_INTERVAL_SECONDS);
        }

        /// <summary>
        /// Get collection interval from registry. Return -1 if it is not set
        /// </summary>
        private int GetCollectionIntervalFromRegistry(string Node)
        {
            // Any failure, such as denied access or a value that cannot be converted to Int32,
            // becomes -1, the same result as a missing setting.
            try
            {
                // Reads below HKEY_LOCAL_MACHINE with the node name appended; OpenSubKey returns
                // null for a missing subkey rather than throwing.
                using (RegistryKey keyxPath = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Agent\AWS\" + Node))
                {
                    if (keyxPath == null)
                        return -1;

                    // A missing value yields the supplied default of -1; Convert.ToInt32 accepts a
                    // DWORD value or a numeric string such as "30".
                    return Convert.ToInt32(keyxPath.GetValue("Data Collection Interval (seconds)", DEFAULT_PAUSE_BETWEEN_COLLECTIONS_FOLLOWING_ERRORS));
                }
            }
            catch (Exception)
            {
                return DEFAULT_PAUSE_BETWEEN_COLLECTIONS_FOLLOWING_ERRORS;
            }
        }

        /// <summary>
        /// Despite its name, allowedMaximum is the fallback returned for out-of-range input, not an
        /// upper clamp; the real upper bound is MAX_ALLOWED_INTERVAL_SECONDS. Example with minimum
        /// 5 and fallback 60: 4 gives 60, 600 stays 600, 86400 gives 60.
        /// </summary>
        private int RoundSecondsValueBetweenAllowedLimits(int intervalSeconds, int allowedMinimum, int allowedMaximum)
        {
            //Rounds - value between allowedMinimum and allowedMaximum
            if (intervalSeconds < allowedMinimum || intervalSeconds >= MAX_ALLOWED_INTERVAL_SECONDS)
                return allowedMaximum; //Default value

            return intervalSeconds;
        }

        /// <summary>
        /// A second call returns at once. The timer is disposed but its reference kept, so Start
        /// sees disposed and creates a new timer.
        /// </summary>
        public void Dispose()
        {
            lock (locker)
            {
                if (disposed)
                    return;

                disposed = true;

                if (m_Timer != null)
                    m_Timer.Dispose();
            }
        }

        /// <summary>
        /// The first cycle runs synchronously on the caller's thread, so Start can block for the
        /// whole retry time; the provider is started only after it.
        /// </summary>
        public void Start()
        {
            string errorMessage;

            string accountId;

            // The boolean result is not used; success is judged only by whether the message text
            // contains "OK".
            TestConnection(this.accessKey, this.secretKey, this.serviceUrl, out errorMessage, out accountId);

            if (!errorMessage.Contains ("OK"))
            {
                throw new Exception(errorMessage);
            }

            lock (locker)
            {
                // Covers the first Start and a restart after Stop; an existing, undisposed timer
                // is reused.
                if (m_Timer == null || disposed)
                {
                    m_Timer = new System.Threading.Timer(TimerCallback, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    // Must be cleared before DoCollect, which would otherwise return at once
                    // without arming the timer.
                    disposed = false;
                }
                // Collection failures do not throw from here: DoCollect catches them, raises
                // CollectionError, and the provider is still started.
                DoCollect();
                collectorProvider.Start();
            }
        }

        /// <summary>
        /// Same as Dispose; Start may be called again afterwards.
        /// </summary>
        public void Stop()
        {
            Dispose();
        }

        /// <summary>
        /// typeof never yields null, so this returns true whenever it runs; referencing the
        /// CloudWatch model type means a missing AWS assembly shows up as an exception instead.
        /// </summary>
        public static bool HasDLLS()
        {
            return typeof(GetMetricStatisticsRequest) != null;
        }

        /// <summary>
        /// Static: it refreshes the shared proxy and builds a throwaway provider with no region.
        /// WebException and other failures get different message prefixes, both return false, and
        /// accountId then stays empty.
        /// </summary>
        public static bool TestConnection(string accessKey, string secretKey, string serviceUrl, out string errorMsg, out string accountId)
        {
            accountId = String.Empty;

            try
            {
                errorMsg = string.Empty;

                createProxy();

                return new AwsCollectorProvider(accessKey, secretKey, null, serviceUrl, proxy).CheckConnection(accessKey, secretKey, out errorMsg, out accountId, proxy, serviceUrl);
            }
            catch (System.Net.WebException ex)
            {
                errorMsg = "WebException " + ex.Message;

                Logger.Error(errorMsg, ex);

                return false;
            }
            catch (Exception ex)
            {
                errorMsg = "Unknown exception" + ex.Message;

                Logger.Error(errorMsg, ex);

                return false;
            }
        }

        /// <summary>
        /// Replaces only the access key; the secret key, region and intervals stay as set at
        /// construction.
        /// </summary>
        public void ChangeSettings(
            string accessKey,
            CUExternalCatalogs catalog)
        {
            this.accessKey = accessKey;

            createProxy();

            this.collectorProvider.ChangeSettings(accessKey, this.secretKey, proxy, catalog);
        }

        /// <summary>
        /// Looks the key up in the shared and primary key chain and returns its plain password, or
        /// an empty string when no item matches.
        /// </summary>
        private static string ConvertToString(string key)
        {
            string res = string.Empty;

            KeyChainItem keyItem = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimary(key);

            if (keyItem != null)
                res = keyItem.Creds.GetPlainPassword();

            return res;
        }

        /// <summary>
        /// Passes the instance identifiers to the provider; exceptions propagate unchanged.
        /// </summary>
        public void StartInstances(List<string> startingInstances)
        {
            try
            {
                collectorProvider.StartInstance(startingInstances);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread each time the one-shot timer fires.
        /// </summary>
        private void TimerCallback(object state)
        {
            DoCollect();
        }

        /// <summary>
        /// Updates the process-wide proxy; when UseProxy is false or no proxy settings exist it
        /// returns without change, leaving any earlier proxy in place.
        /// </summary>
        public static void createProxy()
        {
            if (!UseProxy)
            {
                return;
            }

            var settingsControllerProxySettings = CalnoRix.Core.Services.WebServicesController.Controller.ProxySettings;

            if (settingsControllerProxySettings != null)
            {
                string serversAddress = settingsControllerProxySettings.sProxyAddress;

                int serversPort = settingsControllerProxySettings.iProxyPort;

                var creds = settingsControllerProxySettings.GetCredentials();

                var proxyType = (Proxy.ProxyType)settingsControllerProxySettings.eProxyType;

                // The existing proxy is kept when address, port, credentials and type all match;
                // credentials are compared with ==.
                if (proxy != null && proxy.IpAddress == serversAddress && proxy.Port == serversPort && proxy.Credentials == creds && proxy.Type == proxyType)
                {
                    return;
                }

                if (creds == null)
                {
                    Logger.Debug("Creds in AwsDataCollector are null");

                }

                // Built even when the credentials are null; that case is only logged above.
                proxy = new Proxy(serversAddress, serversPort, creds, proxyType);

            }
        }
    }

    /// <summary>
    /// Bundle of constructor inputs whose setters are private, so values are fixed once created.
    /// </summary>
    public class AwsDataCollectorCreationParams
    {
        public AwsDataCollectorCreationParams(
            string accessKey,
            string secretKey,
            string regionDisplayName,
            string serviceUrl,
            bool useProxy)
        {
            SecretKey = secretKey;

            AccessKey = accessKey;

            RegionDisplayName = regionDisplayName;

            ServiceUrl = serviceUrl;

            UseProxy = useProxy;
        }


        public string AccessKey { get; private set; }

        public string RegionDisplayName { get; private set; }

        public string ServiceUrl { get; private set; }

        public string SecretKey { get; private set; }

        public bool UseProxy { get; private set; }
    }

    /// <summary>
    /// Carries one cycle's change list and account folder summary to RepositoryRefreshed handlers;
    /// the list is the same object the collector filled during that cycle.
    /// </summary>
    public class AWSRepositoryRefreshEventArgs : EventArgs
    {
        private List<AWSChanges> chaneges;

        private AwsFolderWrapper folder;

        public AWSRepositoryRefreshEventArgs(List<AWSChanges> changes, AwsFolderWrapper folder)
        {
            this.CollectionChanges = changes;

            this.FolderChanges = folder;
        }

        public List<AWSChanges> CollectionChanges
        {
            get
            {
                return this.chaneges;
            }
            set
            {
                this.chaneges = value;
            }
        }

        public AwsFolderWrapper FolderChanges
        {
            get
            {
                return this.folder;
            }
            set
            {
                this.folder = value;
            }
        }
    }

    /// <summary>
    /// One change entry: a wrapped instance record and whether it was added, updated or deleted
    /// relative to the previous cycle.
    /// </summary>
    public class AWSChanges
    {
        private AwsUnitWrapper changeData;
        public EnumClass.AWSChangesType Type { get; set; }

        public AWSChanges(AwsUnitWrapper data, EnumClass.AWSChangesType type)
        {
            this.Data = data;

            this.Type = type;
        }

        public AwsUnitWrapper Data
        {
            get
            {
                return this.changeData;
            }
            set
            {
                this.changeData = value;
            }
        }
    }

    /// <summary>
    /// Shape shared by the wrappers sent to consumers: each exposes its identity as a GUID string.
    /// </summary>
    public interface IAwsRecordWrapper
    {
        string GUID { get; }
    }

    /// <summary>
    /// EnumMember marks the values for data contract serialization; the numbers 0, 1 and 2 are
    /// explicit, so reordering the names does not change them.
    /// </summary>
    public class EnumClass
    {
        public enum AWSChangesType
        {
            [System.Runtime.Serialization.EnumMember]
            Add = 0,
            [System.Runtime.Serialization.EnumMember]
            Update = 1,
            [System.Runtime.Serialization.EnumMember]
            Delete = 2
        }
    }

    /// <summary>
    /// Read-only view over an AwsUnit; every property reads the wrapped unit on access. A few names
    /// differ from the source: DetailedMonitoring reads MonitoringEnabled, VirtualNetwork reads
    /// VPC_ID, Price reads CatalogPrice.
    /// </summary>
    public class AwsUnitWrapper : IAwsRecordWrapper
    {
        private AwsUnit unit;

        private Guid currentGuid;

        public AwsUnitWrapper(AwsUnit unit)
        {
            this.unit = unit;
        }

        /// <summary>
        /// Guid.Empty until the collector assigns the GUID derived from the record key.
        /// </summary>
        public Guid CreatedGUID { get { return this.currentGuid; } set { this.currentGuid = value; } }

        public string GUID { get { return this.CreatedGUID.ToString(); } }

        public int CpuCount { get { return unit.Cpu; } }

        public double Memory { get { return unit.Memory; } }

        public string AccountName { get { return unit.AccountName; } }

        public string Affinity { get { return unit.Affinity; } }

        public int AlarmOk { get { return unit.alarmOk; } }

        public int AlarmData { get { return unit.alarmData; } }

        public int AlarmAlarm { get { return unit.alarmAlarm; } }

        public string AMI_ID { get { return unit.AMI_ID; } }

        public int AMI_LaunchIndex { get { return unit.AMI_LaunchIndex; } }

        public string AvailabilityZone { get { return unit.AvailabilityZone; } }

        public string ClassicLink { get { return unit.ClassicLink; } }

        public double CPUUtilization { get { return unit.CPUUtilization; } }

        public double DiskReadOps { get { return unit.DiskReadOps; } }

        public double DiskWriteOps { get { return unit.DiskWriteOps; } }

        public bool EBSOptimized { get { return unit.EBSOptimized; } }

        public string ElasticIp { get { return unit.ElasticIp; } }

        public string HostId { get { return unit.HostId; } }

        public string IAM_Role { get { return unit.IAM_Role; } }

        public string InstanceId { get { return unit.InstanceId; } }

        public string InstanceStatus { get { return unit.InstanceStatus; } }

        public string InstanceType { get { return unit.InstanceType; } }

        public string KernelID { get { return unit.KernelID; } }

        public string KeyName { get { return unit.KeyName; } }

        public DateTime LaunchTime { get { return unit.LaunchTime; } }

        public string LifeCycle { get { return unit.LifeCycle; } }

        public string DetailedMonitoring { get { return unit.MonitoringEnabled; } }

        public string Name { get { return unit.Name; } }

        public double NetworkIn { get { return unit.NetworkIn; } }

        public string NetworkInterfaces { get { return unit.NetworkInterfaces; } }

        public string NetworkInterfacesAttachment { get { return unit.NetworkInterfacesAttachment; } }

        public string NetworkInterfacesDescription { get { return unit.NetworkInterfacesDescription; } }

        public string NetworkInterfacesMac { get { return unit.NetworkInterfacesMac; } }

        public string NetworkInterfacesStatus { get { return unit.NetworkInterfacesStatus; } }

        public double NetworkOut { get { return unit.NetworkOut; } }

        public string Owner { get { return unit.Owner; } }

        public string PlacementGroup { get { return unit.PlacementGroup; } }

        public string Platform { get { return unit.Platform; } }

        public string PrivateDNS { get { return unit.PrivateDNS; } }

        public string PrivateIP { get { return unit.PrivateIP; } }

        public string PublicDNS { get { return unit.PublicDNS; } }

        public string PublicIp { get { return unit.PublicIp; } }

        public string RAM_Disk_ID { get { return unit.RAM_Disk_ID; } }

        public string Region { get { return unit.Region; } }

        public string Reservation { get { return unit.Reservation; } }

        public string RootDeviceName { get { return unit.RootDeviceName; } }

        public int RootDeviceSize { get { return unit.RootDeviceSize; } }

        public string RootDeviceType { get { return unit.RootDeviceType; } }

        public string ScheduledEventCode { get { return unit.ScheduledEventCode; } }

        public string ScheduledEventDescription { get { return unit.ScheduledEventDescription; } }

        public DateTime ScheduledEventsDate { get { return unit.ScheduledEventsDate; } }

        public string SecurityGroupsID { get { return unit.SecurityGroupsID; } }

        public string SecurityGroupsName { get { return unit.SecurityGroupsName; } }

        public string SourceDestCheck { get { return unit.SourceDestCheck; } }

        public string State { get { return unit.State; } }

        public string StateTransitionReason { get { return unit.StateTransitionReason; } }

        public string SubnetId { get { return unit.SubnetId; } }

        public string SystemStatus { get { return unit.SystemStatus; } }

        public string Tags { get { return unit.Tags; } }

        public string Tenancy { get { return unit.Tenancy; } }

        public string TerminationProtection { get { return unit.TerminationProtection; } }

        public string Virtualization { get { return unit.Virtualization; } }

        public string VirtualNetwork { get { return unit.VPC_ID; } }

        public double Price { get { return unit.CatalogPrice; } }

        public double EC2Cost { get { return unit.EC2Cost; } }

        public double StorageCost { get { return unit.StorageCost; } }

        public double SnapshotCost { get { return unit.SnapshotCost; } }

        public double ElasticIpCost { get { return unit.ElasticIPCost; } }

        public double RiCost { get { return unit.RICost; } }

        public int DaysToExperation { get { return unit.NumberOfDaysToExperation; } }

        public DateTime ExperationDate { get { return unit.ExperationDate; } }

        public DateTime StartDate { get { return unit.StartDate; } }

        public double TotalCostPerHour { get { return unit.TotalCostPerHour; } }
    }

    /// <summary>
    /// Account-level summary over the FolderUnit from a collection cycle; cost values are converted
    /// to float on each read.
    /// </summary>
    public class AwsFolderWrapper : IAwsRecordWrapper
    {
        private FolderUnit currentFolder;
        private Guid cGuid;

        public AwsFolderWrapper(FolderUnit unit, string serviceUrl)
        {
            currentFolder = unit;

            // The identity input is the account name concatenated with the service URL, so one
            // account reached through different service URLs gets different inputs.
            CreatedGUID = GuidUtils.CreateAwsFolder(unit.AccountName + serviceUrl);
        }

        public Guid CreatedGUID { get { return cGuid; } set { cGuid = value; } }

        public string GUID { get { return cGuid.ToString(); } }

        public float EC2Cost => (float)currentFolder.EC2Cost;

        public float StorageCost => (float)currentFolder.StorageCost;

        public float DetachedStorage => (float)currentFolder.DetachedStorage;

        public float DetachedSnapshots => (float)currentFolder.DetachedSnapshots;

        public float SnapshotCost => (float)currentFolder.SnapshotCost;

        public float ElasticIPCost => (float)currentFolder.ElasticIPCost;

        public float DetachedElasticIp => (float)currentFolder.DetachedElasticIp;

        public float RIUpFrontCOST => (float)currentFolder.RIUpFrontCOST;

        public int DaysToExpiration => currentFolder.DaysToExpiration;

        public int NumOfUnUtilized => currentFolder.NumOfUnUtilized;

        public float CostOfUnUtilized => (float)currentFolder.CostOfUnUtilized;

        public DateTime NextRiExpiration => currentFolder.NextRiExpiration;

        public float TotalCostPerHour => (float)currentFolder.TotalCostPerHour;
    }
}
