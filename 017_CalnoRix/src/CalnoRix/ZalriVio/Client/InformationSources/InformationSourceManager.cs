/*
 * Decides which repository records (extension connections and machines) are connected through an
 * information-source engine, and reconnects them when credentials, security policy, folder tree or
 * organization settings change. As a repetitive job it runs AutoConnect every AutoConnectInterval.
 * AutoConnect walks the repository tree pre-order, so each folder's auto-connect and
 * monitor-exclusion settings are worked out before its children inherit them. OnStarting starts
 * the engine before it subscribes to key chain and policy events, and OnStopping unsubscribes
 * before it stops the engine. A penalty timestamp, set through DisconnectAll, blocks automatic and
 * list-based connects for a while.
 */
using Common.Logging;
using ZalriVio.PowerShell.Configuration;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Events;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.WCFConnector.Engines;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.WCFConnector.Engines;

// ReSharper disable once CheckNamespace

namespace CalnoRix.ZalriVio.Client.InformationSources
{

  public partial class InformationSourceManager : RepetitiveJob, IInformationSourceManager
  {
    #region Data Members

    private readonly IInformationSourceEngine _engine;

    private readonly IPublicConfiguration _publicConfiguration;
    private readonly IFolderTreeComponent _folderTreeComponent;
    private readonly IOrganizationSettingsComponent _organizationComponent;
    private readonly paConsoleEngine _paConsoleEngine;
    private readonly IConfigurationService _configurationService;

    /// <summary>
    /// Default job interval in minutes. The constructor turns it into AutoConnectInterval, so
    /// AutoConnect runs every 5 minutes unless the property is changed.
    /// </summary>
    private const int _AUTO_CONNECT_INTERVAL_MINUTES_DEFAULT = 5;
    /// <summary>
    /// Serves as the poll count in ReconnectSync (10 polls of 2 seconds) and, in SetPenalty, as the
    /// penalty length in minutes.
    /// </summary>
    private const int _EXTENSION_RECONNECT_RETRY_MAX = 10;
    /// <summary>
    /// Starts at DateTime's default (its minimum value), so IsInPenalty is false until SetPenalty
    /// runs.
    /// </summary>
    public DateTime PenaltyTimeStamp = new DateTime();
    /// <summary>
    /// With this role, ConnectIfShouldConnect connects every record that is not excluded from
    /// monitoring and never connects an excluded one. It also lets ConnectRecordAndChildren skip
    /// machines that are ready for outbound communication.
    /// </summary>
    private bool _hasMonitorRole;
    private TimeSpan _autoConnectInterval;
    private bool _enableAutoConnect;
    /// <summary>
    /// Guards the write of PenaltyTimeStamp in SetPenalty.
    /// </summary>
    private readonly object AutoReconnectLock = new object();

    private static readonly ILog Log4Net = LogManager.GetLogger("CalnoRix.ZalriVio.Client.InformationSources.InformationSourceManager");

    #endregion

    #region Properties
    public bool HasMonitorRole
    {
      get { return _hasMonitorRole; }
      set
      {
        _hasMonitorRole = value;
      }
    }

    public IInformationSourceEngine Engine
    {
      get { return _engine; }
    }

    public TimeSpan AutoConnectInterval
    {
      get { return _autoConnectInterval; }
      set { _autoConnectInterval = value; }
    }

    public bool EnableAutoConnect
    {
      get { return _enableAutoConnect; }
      set { _enableAutoConnect = value; }
    }

    #endregion

    #region methods

    /// <summary>
    /// Visits the record and every descendant pre-order. ConnectRecordAndChildren acts on each
    /// extension connection and machine and ignores other records.
    /// </summary>
    public void Connect(paRepositoryRecord record)
    {
      _engine.RepositoryTree.PreOrder(record, ConnectRecordAndChildren);
    }

    public void Disconnect(paRepositoryRecord record)
    {
      _engine.RepositoryTree.PreOrder(record, DisconnectRecordAndChildren);
    }

    /// <summary>
    /// Only extension connections in the subtree are reconnected, because
    /// ReConnectRecordAndChildren passes over machine records.
    /// </summary>
    public void ReConnect(paRepositoryRecord record)
    {
      _engine.RepositoryTree.PreOrder(record, ReConnectRecordAndChildren);
    }


    /// <summary>
    /// Of the engine's connected computers, only those reporting IsReady are returned.
    /// </summary>
    public List<paMachineRecord> GetConnectedComputers()
    {
      return _engine.GetConnectedComputers().Where(c => c.IsReady).ToList();
    }

    public List<paMachineRecord> GetAllComputers()
    {
      return _engine.GetAllComputers();
    }

    /// <summary>
    /// Called from DoJob on each interval. It returns early when disabled, during a penalty, or
    /// when the tree has no root. Otherwise every record in the tree is a candidate and the walk
    /// never stops early.
    /// </summary>
    private void AutoConnect()
    {
      if (!EnableAutoConnect)
      {
        return;
      }

      Log4Net.Info("**AutoConnect entered.");

      if (IsInPenalty())
      {
        return;
      }

      paFolderRecord root = _engine.RepositoryTree.GetRootFolder();

      if (root == null)
      {
        return;
      }

      Log4Net.Info("**AutoConnect.ConnectIfShouldConnect started.");

      ConnectIfShouldConnect(root, delegate { return true; }, () => false);
    }

    /// <summary>
    /// Connects only the listed records (matched by ObjectGuid) that the tree's auto-connect rules
    /// also say should be connected. Duplicate GUIDs make ToDictionary throw. An empty list makes
    /// the done check true at once, so nothing is connected.
    /// </summary>
    public void ConnectToRecords(List<paRepositoryRecord> records)
    {
      if (IsInPenalty())
      {
        return;
      }


      paFolderRecord root = _engine.RepositoryTree.GetRootFolder();

      if (root == null)
      {
        return;
      }

      // Each GUID starts as false and becomes true when the walk reaches that record, so the walk
      // can stop once all of them have been seen.
      var recordsToConnect = records.ToDictionary(d => d.ObjectGuid, d => false);

      ConnectIfShouldConnect(root, record =>
      {
        if (recordsToConnect.ContainsKey(record.ObjectGuid))
        {
          recordsToConnect[record.ObjectGuid] = true;
          return true;
        }
        return false;
      },
        () =>
        {

          return recordsToConnect.Values.All(v => v); //return true if all records should be connected(i.e. all values are true)
        });
    }

    /// <summary>
    /// Decides for each record under startPoint whether it should be connected, from its own
    /// settings and those already worked out for its parent folder. The dictionary maps each
    /// visited folder to (should be connected, excluded from monitor) for its children to inherit.
    /// Pre-order stores each parent before its children are visited.
    /// </summary>
    private void ConnectIfShouldConnect(
        paFolderRecord startPoint,
        Func<paRepositoryRecord, bool> shouldConnectFunc,
        Func<bool> isDoneFunc)
    {
      var root = startPoint;
      var foldersWithMonitorSettings = new Dictionary<paFolderRecord, Tuple<bool, bool>>();
      // The root is seeded from its own flags only. Because record == root selects the root as its
      // own parent, this entry is read for the root and then replaced with its computed values.
      foldersWithMonitorSettings[root] = new Tuple<bool, bool>(root.eAutoConnect == AutoConnectState.True, root.eExcludeFromMonitor == AutoConnectState.True);
      _engine.RepositoryTree.PreOrder(root, (record, context) =>
      {
        // Checked before each record, so Break stops the whole traversal.
        if (isDoneFunc())
        {
          context.Break();
          return;
        }

        Tuple<bool, bool> monitorSettings;
        paFolderRecord parent = record == root ? root : record.Parent;
        // A record whose parent folder has no entry is skipped. A skipped folder is not stored
        // either, so its whole subtree is skipped.
        if (parent == null || !foldersWithMonitorSettings.TryGetValue(parent, out monitorSettings))
        {
          context.Continue();
          return; // This record isn't part of the 'monitored' sub tree.
        }
        // Example: a record set to Inherit under a folder stored as excluded is excluded as well.
        bool excludeFromMonitor = record.eExcludeFromMonitor == AutoConnectState.True || (record.eExcludeFromMonitor == AutoConnectState.Inherit && monitorSettings.Item2);
        // && binds tighter than ||. With the monitor role, any non-excluded record qualifies, and
        // an explicit AutoConnect True always qualifies. The next step adds Inherit records under
        // a folder that should be connected.
        bool shouldBeConnected = HasMonitorRole && !excludeFromMonitor || record.eAutoConnect == AutoConnectState.True;
        shouldBeConnected = shouldBeConnected || (monitorSettings.Item1 && record.eAutoConnect == AutoConnectState.Inherit);
        // Folders are stored even when they are not connected, so their children can still inherit
        // from them.
        if (record is paFolderRecord)
        {
          foldersWithMonitorSettings[(paFolderRecord)record] = new Tuple<bool, bool>(shouldBeConnected, excludeFromMonitor);
        }
        if (shouldConnectFunc(record) && shouldBeConnected)
        {
          // With the monitor role, an excluded record stays disconnected even when its AutoConnect
          // is True.
          if (!HasMonitorRole || !excludeFromMonitor)
          {
            ConnectRecordAndChildren(record);
          }
        }
      });
    }

    /// <summary>
    /// Connects only this record; any children are reached by the caller's walk. Extension
    /// connections always connect. A machine is skipped when all of these hold: the monitor role,
    /// an outbound-ready computer whose OutboundReadySqn is newer than the agent settings'
    /// EnableOutboundLastChangeSqn, and outbound communication enabled either globally or by the
    /// machine's Outbound connection type. Other record types do nothing.
    /// </summary>
    private void ConnectRecordAndChildren(paRepositoryRecord record)
    {
      IExtensionConnectionRecord extensionConnection = record as IExtensionConnectionRecord;
      if (extensionConnection != null)
      {
        _engine.Connect(extensionConnection);
      }
      else
      {
        var machineRecord = record as paMachineRecord;
        if (machineRecord != null && !(
            HasMonitorRole &&
            machineRecord.oComputerItem.OutboundReady &&
            machineRecord.oComputerItem.OutboundReadySqn > _paConsoleEngine.AgentSettingsComponent.AgentSettings.EnableOutboundLastChangeSqn &&
            (_paConsoleEngine.AgentSettingsComponent.AgentSettings.EnableOutboundCommunication
            || machineRecord.ConnectionType == ConnectionType.Outbound)))
        {
          _engine.Connect(machineRecord);
        }
      }
    }

    /// <summary>
    ///   Disconnects all registered connections in preparation for closing.
    /// </summary>
    public void DisconnectAll(CrossedLicense crossedLicense, bool shouldSetPenalty = false)
    {
      _engine.DisconnectAll(crossedLicense);

      // The penalty blocks AutoConnect and ConnectToRecords until it expires.
      if (shouldSetPenalty)
      {
        SetPenalty();
      }
    }

    public void ApplyExtensionConnectionChanges(IEnumerable<ExtensionConnectionSettingsChangedEventArgs> list)
    {
      if (list == null)
      {
        return;
      }

      list.ForEach(arg =>
      {
        _engine.ApplyExtensionConnectionSettings(arg.ExtensionConnection, arg);
      });
    }

    public void ApplyGPUExtensionSettings(IEnumerable<ExtensionConnectionSettingsChangedEventArgs> list)
    {
      if (list == null)
      {
        return;
      }

      list.ForEach(arg => _engine.ApplyGPUExtensionSettings(arg.ExtensionConnection));
    }
    #endregion

    #region Constructor

    /// <summary>
    /// Sets a 5-minute interval with auto-connect enabled. It gets the folder tree and organization
    /// settings components from ServiceDirector and subscribes to their update events at once. The
    /// key chain and policy events are only attached in OnStarting.
    /// </summary>
    public InformationSourceManager(IInformationSourceEngine engine, IPublicConfiguration publicConfiguration,
      IConfigurationService configurationService, paConsoleEngine paConsoleEngine)
    {
      _engine = engine;
      _publicConfiguration = publicConfiguration;
      _paConsoleEngine = paConsoleEngine;
      _configurationService = configurationService;

      AutoConnectInterval = TimeSpan.FromMinutes(_AUTO_CONNECT_INTERVAL_MINUTES_DEFAULT);
      EnableAutoConnect = true;


      _folderTreeComponent = ServiceDirector.GetService<IFolderTreeComponent>();
      _organizationComponent = ServiceDirector.GetService<IOrganizationSettingsComponent>();

      _folderTreeComponent.FolderTreeUpdated += OnFolderTreeUpdated;
      _organizationComponent.OrganizationSettingsUpdated += _organizationComponent_OrganizationSettingsUpdated;
    }

    #endregion

    protected override void DoJob(CancellationToken token)
    {
      AutoConnect();
    }

    protected override TimeSpan GetJobInterval()
    {
      return AutoConnectInterval;
    }

    protected override void OnStarting()
    {
      // Starts the engine, then attaches one handler to both key chains and one to security policy
      // changes.
      _engine.Start();
      KeyChainFactory.PrimaryChain.ListChanged += OnKeyChainListChanged;
      KeyChainFactory.SharedChain.ListChanged += OnKeyChainListChanged;
      SecurityPolicyFactory.Instance.SecurityPolicyChanged += OnSecurityPolicyChanged;
    }

    protected override void OnStopping()
    {
      // Detaches the handlers first and stops the engine last, the reverse of OnStarting.
      KeyChainFactory.PrimaryChain.ListChanged -= OnKeyChainListChanged;
      KeyChainFactory.SharedChain.ListChanged -= OnKeyChainListChanged;
      SecurityPolicyFactory.Instance.SecurityPolicyChanged -= OnSecurityPolicyChanged;
      _engine.Stop();
    }

    private void OnSecurityPolicyChanged(object sender, SecurityPolicyChangedEventArgs e)
    {
      // Only changes to these two policy entries trigger a reconnect of the affected record's
      // subtree.
      if (e.SecurityEntryId == "4279f1fd-f0ff-4691-b1b6-a6cfa9311465" ||
          e.SecurityEntryId == "2EF8313E-960E-4233-B67F-0FED736D029B")
      {
        var currentConnection = Engine.RepositoryTree.FindRecordByGuid(e.RecordId);
        ReConnect(currentConnection);
      }
    }

    private void OnKeyChainListChanged(object sender, KeyChainListChangedEventArgs e)
    {
      // Ignored until the public configuration is loaded, because the extension list below is read
      // from it.
      if (_publicConfiguration.IsPublicConfigurationLoaded == false)
      {
        return;
      }
      if (e.ChangeType != KeyChainListChangeType.Removed && e.ChangeType != KeyChainListChangeType.Added)
      {
        return;
      }

      _publicConfiguration.PublicConfig.FolderTree.GetAllExtensions().ForEach(extensionProp =>
      {
        // Each folder-tree extension whose credentials CredentialsHelper reports as touched by the
        // changed key chain item is reconnected together with its subtree.
        if (CredentialsHelper.CredentialsWereUpdated(extensionProp, e.Item))
        {
          var extensionRecord = Engine.RepositoryTree.FindRecordByGuid(extensionProp.ObjectGuid);
          ReConnect(extensionRecord);
        }
      });
    }


    #region Extension connection

    private void SetPenalty()
    {
      lock (AutoReconnectLock)
      {
        // A call at time T blocks connects until T plus 10 minutes.
        PenaltyTimeStamp = DateTime.Now.Add(TimeSpan.FromMinutes(_EXTENSION_RECONNECT_RETRY_MAX));
      }
    }

    public bool IsInPenalty()
    {
      // >= means the exact moment of expiry still counts as being in penalty.
      return PenaltyTimeStamp >= DateTime.Now;
    }
    public void RemoveLDC(Guid ldcGuid)
    {
      _engine.RemoveLDC(ldcGuid);
    }
    #endregion

    #region SyncFolder
    /// <summary>
    /// Runs a one-off folder tree sync for the extension that matches the record, on a thread-pool
    /// thread.
    /// </summary>
    public async Task SyncFolder(paRepositoryRecord record, IFolderSyncApprover approver)
    {
      var resultWaiter = new TaskResultWaiter();
      var folderTreeSyncConfigProvider = new FolderTreeSyncConfigProvider(_paConsoleEngine);
      var config = folderTreeSyncConfigProvider.ReadConfiguration();
      // Single throws if no extension config, or more than one, matches record.ID. This happens
      // before the try, so that exception reaches the caller instead of being logged.
      FolderTreeExtensionConfig extensionSyncInfo = config.ExtensionConfigs.Single(e => FolderTreeSync.Utils.RecordPathEqualsToPath(e.ExtensionObjectId, record.ID));


      var publicConfigurationUpdater = new PublicConfigurationUpdater(
        _paConsoleEngine.TreeItemUpdateDispatcher,
        _paConsoleEngine.PublicConfiguration);

      var folderTreeTracker = new FolderTreeTracker(extensionSyncInfo);
      var folderSyncRunner = new FolderSyncRunner(
        _paConsoleEngine.GetProvider<IRecordsDB>(),
        _paConsoleEngine,
        _configurationService,
        publicConfigurationUpdater,
        folderTreeTracker,
        resultWaiter,
        extensionSyncInfo,
        ConnectionState2.Disconnected,
        _paConsoleEngine.GetProvider<ISiteMap>(),
        approver,
        new NullFolderSyncObserver());

      try
      {
        await Task.Run(() =>
        {
          folderSyncRunner.RunSync(
            config.OrganizationName);
        });
      }
      catch (Exception ex)
      {
        // Failures inside the sync are logged with the extension's name and ID and are not
        // rethrown, so the returned task completes normally.
        string errorMessage = "Failed to run folder tree sync value for extension '" +
                              extensionSyncInfo?.ExtensionName +
                              "' (ID: " +
                              extensionSyncInfo?.ExtensionObjectId +
                              ").";
        Log4Net.Error($"event_name=ManualFolderTreeSync description='{errorMessage}'", ex);
      }
    }

    #endregion

    /// <summary>
    /// Each listed extension connection runs its own ReconnectSync, and all of them run
    /// concurrently.
    /// </summary>
    private async void OnFolderTreeUpdated(object sender, FolderTreeUpdatedEventArgs e)
    {
      if (e.ExtensionConnectionsToReconnect.Any())
      {
        await Task.WhenAll(e.ExtensionConnectionsToReconnect.Select(ReconnectSync));
      }
    }

    /// <summary>
    /// Disconnects, then polls IsConnected every 2 seconds up to the retry limit. It connects again
    /// even if the record still reports connected; in that case it only adds a warning.
    /// </summary>
    private async Task ReconnectSync(IExtensionConnectionRecord extRecord)
    {
      _engine.Disconnect(extRecord);

      ///
      /// There is a time that needed for the client to fully disconnect.
      /// This wait time did no do any harm for most cases.
      /// But could be up to 1 minute and holding the call for this time if not disconnected.
      /// So we are no waiting more then 20 seconds while validating that client is disconnected.
      /// 
      for (int retry = 0; extRecord.IsConnected == true && retry < _EXTENSION_RECONNECT_RETRY_MAX; ++retry)
      {
        await Task.Delay(2000);
      }

      if (extRecord.IsConnected == true)
      {
        Log4Net.Warn($"Failed to reconnect connection {extRecord.Connection.sName}");
      }

      _engine.Connect(extRecord);
    }

    private void _organizationComponent_OrganizationSettingsUpdated(object sender, OrganizationSettingsUpdatedEventArgs e)
    {
      if (!e.AzureCollectingRulesModeChanged)
      {
        return;
      }

      // Only connections directly under the cloud connection root are checked. A missing root
      // means there is nothing to do.
      paFolderRecord azureRootFolder = _engine.RepositoryTree.GetCloudConnectionRootFolder();
      if (azureRootFolder == null)
      {
        return;
      }

      // ToList takes a snapshot of the children before any reconnect runs. Only Azure connections
      // that are currently connected get reconnected.
      foreach (paAzureConnection azureRec in azureRootFolder.GetChildren().OfType<paAzureConnection>().ToList())
      {
        if (azureRec.IsConnected)
        {
          ReConnect(azureRec);
        }
      }
    }

    /// <summary>
    /// Like ConnectRecordAndChildren but without the outbound check: extension connections and
    /// machines are disconnected, and other records are ignored.
    /// </summary>
    private void DisconnectRecordAndChildren(paRepositoryRecord record)
    {
      IExtensionConnectionRecord extensionConnection = record as IExtensionConnectionRecord;
      if (extensionConnection != null)
      {
        _engine.Disconnect(extensionConnection);
      }
      else
      {
        var machineRecord = record as paMachineRecord;
        if (machineRecord != null)
        {
          _engine.Disconnect(machineRecord);
        }
      }
    }

    private void ReConnectRecordAndChildren(paRepositoryRecord record)
    {
      IExtensionConnectionRecord extensionConnection = record as IExtensionConnectionRecord;
      if (extensionConnection != null)
      {
        _engine.ReConnect(extensionConnection);
      }
    }
  }
}
