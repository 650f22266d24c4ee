/*
 * Polls an AWS provider on a timer and reports what changed between polls. The constructor stores
 * credentials and reads three polling intervals from the registry. Start checks the connection,
 * creates an idle one-shot timer and runs a first refresh before starting the provider. Each
 * refresh fetches items with retries and diffs them against the previous snapshot into Add, Update
 * and Delete changes. It then raises RepositoryRefreshed, or CollectionError on failure, and
 * rearms the timer. _syncRoot serializes refresh, start and disposal, and the proxy is static, so
 * every instance of one closed generic type shares it.
 */
namespace AwsAccessor.Collectors.Base;

using AwsCollector;

using AwsCollector.DataUnits;

using log4net;

using Microsoft.Win32;

using CalnoRix.Communication;

using CalnoRix.ZalriVio.ValvaRex.Contracts;

using CalnoRix.Core.Services;

using CalnoRix.Common;

using System;

using System.Collections.Generic;

using System.Net;

using System.Reflection;

using System.Threading;

public abstract class AwsDataCollectorBase<TAwsItemWrapper, TAwsItem, TAwsFolderWrapper, TAwsFolder> where TAwsItemWrapper : IAwsRecordWrapper where TAwsFolder : new()
{
    /// <summary>
    /// Default intervals, in seconds, used when no registry value is configured or a value fails
    /// validation.
    /// </summary>
    private const int DefaultMetadataInterval = 20;
    private const int DefaultDetailedInterval = 60;
    private const int DefaultNonDetailedInterval = 300;
    /// <summary>
    /// Sentinel returned by ReadIntervalFromRegistry when no usable value was found.
    /// </summary>
    private const int NotConfigured = -1;
    private const string MetadataKeyName = "AWS Metadata Data Collection";
    private const string CloudWatchKeyName = "AWS CloudWatch Data Collection";
    private const string CloudWatchDetailedKeyName = "AWS CloudWatch Detailed Data Collection";
    private const int MinMetadataInterval = 5;
    private const int MinDetailedInterval = 5;
    private const int MinNonDetailedInterval = 5;
    /// <summary>
    /// Exclusive upper bound for any configured interval: one day in seconds.
    /// </summary>
    private const int MaxInterval = 86400;
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
    /// <summary>
    /// Namespace from which UpdateChanges derives each wrapper's CreatedGUID by item key.
    /// </summary>
    private Guid _namespaceGuid = new Guid("EE070A93-F81C-4D84-AA51-A65EBAB4948A");
    private object _syncRoot = new object();
    /// <summary>
    /// Static, so the most recently constructed instance's UseProxy setting governs CreateProxy for
    /// all instances of this closed generic type.
    /// </summary>
    private static bool _useProxy;
    public static AwsCollector.Proxy proxy;
    /// <summary>
    /// Created idle with -1 due time and period; RefreshData rearms it for one firing at a time, so
    /// refreshes never overlap.
    /// </summary>
    private Timer? _timer;
    private TimeSpan _metadataInterval;
    private bool _disposed;
    /// <summary>
    /// Snapshot of the previous refresh keyed by item key. UpdateChanges diffs the current items
    /// against it.
    /// </summary>
    private Dictionary<string, TAwsItem> _lastItems;
    protected AwsCollector.IAwsProvider<TAwsItem, TAwsFolder> _provider;
    protected string _accessKey;
    protected string _secretKey;
    protected string _serviceUrl;
    protected string _regionDisplay;
    protected int _detailedInterval;
    protected int _nonDetailedInterval;
    /// <summary>
    /// Replaced with a new list at the start of every refresh, and handed to RepositoryRefreshed
    /// subscribers as is.
    /// </summary>
    private List<AwsChanges<TAwsItemWrapper>> _collectionChanges;
    public List<AwsChanges<TAwsItemWrapper>> CollectionChanges
    {
        get
        {
            return _collectionChanges;
        }

        set
        {
            _collectionChanges = value;
        }
    }

    private EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>? _repositoryRefreshed;

    public event EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>> RepositoryRefreshed
    {
        add
        {
            EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>? previous;
            EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>? current = _repositoryRefreshed;
            // Lock-free subscribe: combine with the value just read and swap it in only if the
            // field is unchanged, otherwise retry with what another thread stored.
            do
            {
                previous = current;
                EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>? value2 = (EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref _repositoryRefreshed, value2, previous);
            }
            while (current != previous);
        }
        remove
        {
            EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>? previous;
            EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>? current = _repositoryRefreshed;
            do
            {
                previous = current;
                EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>? value2 = (EventHandler<AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>>)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref _repositoryRefreshed, value2, previous);
            }
            while (current != previous);
        }
    }

    private System.IO.ErrorEventHandler? _collectionError;

    public event System.IO.ErrorEventHandler CollectionError
    {
        add
        {
            System.IO.ErrorEventHandler? previous;
            System.IO.ErrorEventHandler? current = _collectionError;
            do
            {
                previous = current;
                System.IO.ErrorEventHandler? value2 = (System.IO.ErrorEventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref _collectionError, value2, previous);
            }
            while (current != previous);
        }
        remove
        {
            System.IO.ErrorEventHandler? previous;
            System.IO.ErrorEventHandler? current = _collectionError;
            do
            {
                previous = current;
                System.IO.ErrorEventHandler? value2 = (System.IO.ErrorEventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref _collectionError, value2, previous);
            }
            while (current != previous);
        }
    }

    /// <summary>
    /// Refreshes the proxy first so the provider receives the current one along with the stored
    /// keys and the catalogs.
    /// </summary>
    public void Init(CUExternalCatalogs? catalogs)
    {
        CreateProxy();
        _provider.ChangeSettings(_accessKey, _secretKey, proxy, catalogs);
    }
    
    protected abstract TAwsItemWrapper CreateAwsWrapper(TAwsItem item);
    
    protected abstract TAwsFolderWrapper CreateAwsFolderWrapper(TAwsFolder item, string uri);
    
    /// <summary>
    /// Any failure is logged and rethrown. _useProxy must be assigned before CreateProxy runs,
    /// because CreateProxy reads it.
    /// </summary>
    public AwsDataCollectorBase(AwsDataCollectorCreationParams args)
    {
        try
        {
            _accessKey = args.AccessKey;
            _serviceUrl = args.ServiceUrl;
            _useProxy = args.UseProxy;
            _secretKey = args.SecretKey;
            _regionDisplay = args.RegionDisplayName;
            CreateProxy();
            ReadIntervals(out var metadataInterval, out var detailedInterval, out var nonDetailedInterval);
            _metadataInterval = TimeSpan.FromSeconds(metadataInterval);
            _detailedInterval = detailedInterval;
            _nonDetailedInterval = nonDetailedInterval;
            // Starts empty, so the first refresh reports every item as Add.
            _lastItems = new Dictionary<string, TAwsItem>();
        }
        catch (Exception exception)
        {
            Log.Error("Exception in AwsDataCollector ctor", exception);
            throw;
        }
    }
    
    /// <summary>
    /// Up to six GetData attempts, five retries with a 12 second sleep before each: retries counts
    /// 5,4,3,2,1 on failures, and the sixth failure sees 0 and rethrows to the outer catch. The
    /// lock stays held during the sleeps, so Dispose and Start wait for them.
    /// </summary>
    private void RefreshData()
    {
        int retries = 5;
        lock (_syncRoot)
        {
            if (_disposed)
            {
                return;
            }
            try
            {
                CollectionChanges = new List<AwsChanges<TAwsItemWrapper>>();
                // A fresh folder object goes into GetData and is then wrapped with the service URL
                // for the event.
                TAwsFolder folder = new TAwsFolder();
                Dictionary<string, TAwsItem> items;
                while (true)
                {
                    try
                    {
                        items = _provider.GetData(folder);
                        break;
                    }
                    catch (Exception exception)
                    {
                        if (retries-- < 1)
                        {
                            Log.Error("Exception at AwsDataCollector, tries over. breaking the connection", exception);
                            throw;
                        }
                        Log.Error("HeekUp On AwsDataCollector, trying again", exception);
                        Thread.Sleep(12000);
                    }
                }
                UpdateChanges(items);
                
                // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
                // between the check and the call.
                var eventChange = _repositoryRefreshed;
                if(eventChange is not null)
                    eventChange(this, new AwsRepositoryRefreshEventArgs<TAwsItemWrapper, TAwsFolderWrapper>(CollectionChanges, CreateAwsFolderWrapper(folder, _serviceUrl)));
            }
            catch (Exception exception2)
            {
                Log.Error("Exception in AWSDataCollector in RefreshData", exception2);
                
                var EventCollectionError = _collectionError;
                if(EventCollectionError is not null)
                    EventCollectionError(this, new System.IO.ErrorEventArgs(exception2));
            }
            finally
            {
                // Monitor locks are re-entrant, so taking _syncRoot again on the same thread
                // succeeds. The timer is rearmed after success and failure alike, unless Dispose
                // ran; a 20 second interval gives Change(20000, -1), one firing.
                lock (_syncRoot)
                {
                    if (!_disposed && _timer != null)
                    {
                        _timer.Change((int)_metadataInterval.TotalMilliseconds, -1);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Example: previous keys {a,b} and current {b,c} give c Add, b Update and a Delete.
    /// ShouldUpdate only filters Add and Update, and Update is emitted whether or not the data
    /// changed. Filtered items still enter the new snapshot, and Delete is reported for every
    /// vanished key.
    /// </summary>
    private void UpdateChanges(Dictionary<string, TAwsItem> currentItems)
    {
        foreach (KeyValuePair<string, TAwsItem> item in currentItems)
        {
            if (ShouldUpdate(item.Value))
            {
                var wrapper = CreateAwsWrapper(item.Value);
                wrapper.CreatedGUID = GuidUtils.CreateByName(this._namespaceGuid, item.Key);
                if (!_lastItems.ContainsKey(item.Key))
                {
                    CollectionChanges.Add(new AwsChanges<TAwsItemWrapper>(wrapper, AwsChangesType.Add));
                    continue;
                }
                CollectionChanges.Add(new AwsChanges<TAwsItemWrapper>(wrapper, AwsChangesType.Update));
            }
        }
        foreach (KeyValuePair<string, TAwsItem> item2 in _lastItems)
        {
            if (!currentItems.ContainsKey(item2.Key))
            {
                var wrapper2 = CreateAwsWrapper(item2.Value);
                wrapper2.CreatedGUID = GuidUtils.CreateByName(this._namespaceGuid, item2.Key);
                CollectionChanges.Add(new AwsChanges<TAwsItemWrapper>(wrapper2, AwsChangesType.Delete));
            }
        }
        // Entries are copied into a new dictionary, so later changes to the dictionary returned by
        // the provider cannot alter the snapshot.
        _lastItems = new Dictionary<string, TAwsItem>();
        foreach (KeyValuePair<string, TAwsItem> item3 in currentItems)
        {
            _lastItems.Add(item3.Key, item3.Value);
        }
    }
    
    private void ReadIntervals(out int metadataInterval, out int detailedInterval, out int nonDetailedInterval)
    {
        int metadataValue = ReadIntervalFromRegistry(MetadataKeyName);
        // A configured value is kept only if it is at least 5 and below 86400, else the default
        // applies. For example, 3 becomes 20, 30 stays 30 and 90000 becomes 20.
        metadataInterval = ((metadataValue != NotConfigured) ? ValidateInterval(metadataValue, 5, 20) : DefaultMetadataInterval);
        int cloudWatchValue = ReadIntervalFromRegistry(CloudWatchKeyName);
        nonDetailedInterval = ((cloudWatchValue != NotConfigured) ? ValidateInterval(cloudWatchValue, 5, 300) : DefaultNonDetailedInterval);
        int detailedValue = ReadIntervalFromRegistry(CloudWatchDetailedKeyName);
        detailedInterval = ((detailedValue != NotConfigured) ? ValidateInterval(detailedValue, 5, 60) : DefaultDetailedInterval);
    }
    
    /// <summary>
    /// Returns -1 when the key or value is absent, or when anything throws, such as Convert.ToInt32
    /// on a non-numeric string.
    /// </summary>
    private int ReadIntervalFromRegistry(string keyName)
    {
        try
        {
            using RegistryKey registryKey = Registry.LocalMachine.OpenSubKey($"SOFTWARE\\CalnoRix\\ZalriVio\\Agent\\AWS\\{keyName}");
            
            return registryKey != null
                ? Convert.ToInt32(registryKey.GetValue("Data Collection Interval (seconds)", -1))
                : -1;
        }
        catch (Exception)
        {
        }
        
        return -1;
    }
    
    private int ValidateInterval(int value, int minValue, int defaultValue)
    {
        if (value >= minValue && value < MaxInterval)
        {
            return value;
        }
        return defaultValue;
    }
    
    /// <summary>
    /// Hook for derived types to suppress Add and Update changes for some items; the default keeps
    /// all of them.
    /// </summary>
    protected virtual bool ShouldUpdate(TAwsItem awsItem)
    {
        return true;
    }
    
    /// <summary>
    /// Idempotent. Setting _disposed makes a waiting RefreshData return at once and keeps its
    /// finally block from rearming the timer.
    /// </summary>
    public void Dispose()
    {
        lock (_syncRoot)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }
    }
    
    /// <summary>
    /// The boolean result is ignored: Start proceeds only if the returned message contains "OK",
    /// else it throws with that message. A null or disposed timer is replaced, so Start works again
    /// after Stop. The first refresh runs synchronously under the lock, and only then is
    /// _provider.Start called.
    /// </summary>
    public void Start()
    {
        TestConnection(_accessKey, _secretKey, _serviceUrl, out var errorMsg, out var _);
        if (!errorMsg.Contains("OK"))
        {
            throw new Exception(errorMsg);
        }
        lock (_syncRoot)
        {
            if (_timer == null || _disposed)
            {
                _timer = new Timer(OnTimer, null, -1, -1);
                _disposed = false;
            }
            RefreshData();
            _provider.Start();
        }
    }
    
    public void Stop()
    {
        Dispose();
    }

    /// <summary>
    /// typeof is never null, so this returns true whenever the CloudWatch type can be resolved; if
    /// its assembly cannot be loaded, the runtime throws instead of returning false.
    /// </summary>
    public static bool HasDLLS()
    {
        return typeof(Amazon.CloudWatch.Model.GetMetricStatisticsRequest) is not null;
    }
    
    /// <summary>
    /// Both out values are set before the provider call, and the catches overwrite errorMsg, so
    /// callers always get a message. Exceptions are turned into false plus a logged message.
    /// </summary>
    public bool TestConnection(string accessKey, string secretKey, string serviceUrl, out string errorMsg, out string accountId)
    {
        accountId = string.Empty;
        try
        {
            errorMsg = string.Empty;
            CreateProxy();
            return _provider.CheckConnection(accessKey, secretKey, out errorMsg, out accountId, proxy, serviceUrl);
        }
        catch (WebException ex)
        {
            errorMsg = "WebException " + ex.Message;
            Log.Error(errorMsg, ex);
            return false;
        }
        catch (Exception ex2)
        {
            errorMsg = "Unknown exception" + ex2.Message;
            Log.Error(errorMsg, ex2);
            return false;
        }
    }
    
    /// <summary>
    /// Only the access key is replaced; the stored secret key is passed along unchanged.
    /// </summary>
    public void ChangeSettings(string accessKey, CUExternalCatalogs catalog)
    {
        _accessKey = accessKey;
        CreateProxy();
        _provider.ChangeSettings(accessKey, _secretKey, proxy, catalog);
    }
    
    /// <summary>
    /// Leaves the existing proxy untouched when proxying is off or no proxy settings exist. A proxy
    /// with the same address, port, credentials and type is reused, and anything else builds a new
    /// one. Null credentials are only logged; the proxy is still created.
    /// </summary>
    public static void CreateProxy()
    {
        if (!_useProxy)
        {
            return;
        }
        if (WebServicesController.Controller.ProxySettings != null)
        {
            string address = WebServicesController.Controller.ProxySettings.sProxyAddress;
            int port = WebServicesController.Controller.ProxySettings.iProxyPort;
            var credentials = WebServicesController.Controller.ProxySettings.GetCredentials();
            Proxy.ProxyType type = (Proxy.ProxyType)WebServicesController.Controller.ProxySettings.eProxyType;
            if (proxy != null && proxy.IpAddress == address && proxy.Port == port)
            {
                if (proxy.Credentials == credentials && proxy.Type == type)
                {
                    return;
                }
            }
            if (credentials is null)
            {
                Log.Debug("Creds in AwsDataCollector are null");
            }
            proxy = new Proxy(address, port, credentials, type);
        }
    }
    
    /// <summary>
    /// Runs on a thread-pool thread each time the one-shot timer fires.
    /// </summary>
    private void OnTimer(object state)
    {
        RefreshData();
    }
}
