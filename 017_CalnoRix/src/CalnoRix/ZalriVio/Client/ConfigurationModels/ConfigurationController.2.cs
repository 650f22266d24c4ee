/*
 * Keeps a keyed model of contract items from the server plus a mirrored client model, and queues
 * local edits for commit through a configuration adapter. Edits go into a pending buffer under
 * m_lock. CommitChanges or GetAsyncChanges drain that buffer through an audit check into a
 * ModelChanges request. AcceptCommitResponse, AcceptChanges and ApplyServerVersion feed results
 * back through the private ApplyChanges, which updates both dictionaries and raises ModelChanged.
 * Changes answered with a CacheAware status are parked in an offline buffer, which Unload and Load
 * persist through protobuf and ExitOfflineMode moves back into the pending buffer; the audit
 * service these paths call is fetched in InitializeModel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Auditing.Interfaces;
using ZalriVio.ConfigurationModels;
using ProtoBuf;
using ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ConfigurationModels
{
  public abstract partial class ConfigurationController<TClient, TContract, TEventArgs>
    where TClient : new()
    where TContract : IConfigurationContract
    where TEventArgs : ModelChangedEventArgs<TClient>, new()
  {
    /// <summary>
    /// m_lock guards the pending and offline buffers and the async flag, while m_lockEvent is held
    /// while ApplyChanges walks and edits the two model dictionaries.
    /// </summary>
    private readonly object m_lock;
    private readonly object m_lockEvent;
    private readonly IPublicConfiguration m_publicConfiguration;
    private readonly ModelDescriptor m_modelDescriptor;
    /// <summary>
    /// m_pendingChanges holds local edits not yet sent, and m_offline holds changes whose response
    /// carried CacheAware status until ExitOfflineMode, Load or ApplyServerVersion clears it.
    /// </summary>
    private readonly ModelChangesBuffer<TContract> m_pendingChanges;
    private readonly ModelChangesBuffer<TContract> m_offline;
    private bool m_hasAsyncChanges;
    private global::Auditing.Interfaces.IConfigurationControllerAudit m_auditConfigController;

    protected ConfigurationController(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter)
    {
      m_lock = new object();
      m_lockEvent = new object();
      m_publicConfiguration = publicConfiguration;
      ConfigurationAdapter = configurationAdapter;
      // These start with the default case-sensitive comparer; Load, InitializeModel,
      // ApplyServerVersion and ReadModelFromOldObject replace them with ordinal ignore-case
      // dictionaries.
      ServerModel = new Dictionary<string, TContract>();
      ClientModel = new Dictionary<string, TClient>();
      m_modelDescriptor = CreateModelDescriptor();
      Version = new ModelVersion() { ModelName = ModelDescriptor.ModelName };
      m_pendingChanges = new ModelChangesBuffer<TContract>();
      m_offline = new ModelChangesBuffer<TContract>();
    }

    protected TEventArgs CreateUpdateEvent()
    {
      return new TEventArgs();
    }

    protected Dictionary<string, TContract> ServerModel { get; set; }

    internal Dictionary<string, TClient> ClientModel { get; set; }

    public ModelDescriptor ModelDescriptor
    {
      get
      {
        return m_modelDescriptor;
      }
    }

    public ModelVersion Version { get; private set; }

    public event EventHandler<TEventArgs> ModelChanged;

    protected IPublicConfiguration PublicConfiguration
    {
      get
      {
        return m_publicConfiguration;
      }
    }

    protected IConfigurationAdapter<PublicConfiguration> ConfigurationAdapter { get; private set; }

    protected TClient Map(TContract item)
    {
      var newclientModel = new TClient();
      FillModelItem(newclientModel, item);
      return newclientModel;
    }

    public void Register()
    {
      ConfigurationAdapter.RegisterConfigurationController((IGeneralConfigurationController)this);
    }

    public void Unregister()
    {
      ConfigurationAdapter.UnregisterConfigurationController((IGeneralConfigurationController)this);
      ConfigurationAdapter = null;
    }

    [Obsolete("Use ComputersComponent instead")]
    public virtual void AddOrUpdate(TClient item)
    {
      // The item is mapped to contract form first, so its key comes from GetKey on the contract,
      // and a later update with the same key replaces the earlier one in the buffer.
      TContract configItem = Map(item);
      lock (m_lock)
      {
        m_pendingChanges.AppendUpdate(configItem.GetKey(), configItem);
      }
    }

    [Obsolete("Use ComputersComponent instead")]
    public virtual void Remove(TClient item)
    {
      TContract configItem = Map(item);
      lock (m_lock)
      {
        // AppendRemove also drops any queued update for the key, so an add followed by a remove
        // before a commit sends only the removal.
        m_pendingChanges.AppendRemove(configItem.GetKey());
      }
    }

    [Obsolete("Use ComputersComponent instead")]
    public void CommitChanges(AsyncOptions options = AsyncOptions.WaitPendingOperations, string user = null, string origin = null)
    {
      // User and origin are stamped on Version only when user is given; an origin passed without a
      // user is ignored.
      if (user != null)
      {
        Version.User = user;
        Version.Origin = origin;
      }
      ModelChanges request;
      lock (m_lock)
      {
        // With nothing queued the method returns at once and the adapter is never called.
        if (m_pendingChanges.IsEmpty) return;
        request = EmptyChangeBuffer();
        m_hasAsyncChanges = false;
      }
      TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
      ConfigurationAdapter.BeginCommit((IGeneralConfigurationController)this, new[] { request }, tcs, options);
      // Blocks until the adapter completes tcs: AcceptCommitResponse sets it to true or faults it,
      // and FailPendingChanges faults it; GetResult rethrows that fault here.
      tcs.Task.GetAwaiter().GetResult();
    }

    /// <summary>
    /// Both callers hold m_lock. The audit receives copies of the queued updates and removals plus
    /// the current ServerModel; if it refuses, the exception leaves the buffer intact, otherwise
    /// the buffer is written into the request and emptied.
    /// </summary>
    protected ModelChanges EmptyChangeBuffer()
    {
      ModelChanges request = new ModelChanges { Version = Version };
      if (!m_auditConfigController.AuditConfigurationRequest(Version, new Dictionary<string, TContract>(m_pendingChanges.PendingUpdates), new HashSet<string>(m_pendingChanges.PendingRemoval), ServerModel))
        throw new Exception("The operation has been canceled due to a failure in auditing the changes.");
      m_pendingChanges.WriteTo(request);
      m_pendingChanges.Clear();
      return request;
    }

    public void FailPendingChanges(ModelChanges changes, object state, Exception exp)
    {
      m_auditConfigController.AuditConfigurationResponse(changes.Version, false, exp.Message);
      // State is matched first as the TaskCompletionSource<bool> that CommitChanges passes, then
      // as a TaskCompletionSource<object>; any other state only records the failed audit.
      TaskCompletionSource<bool> commitTcs = state as TaskCompletionSource<bool>;
      if (commitTcs != null)
      {
        Task.Run(() => commitTcs.TrySetException(exp));
        return;
      }
      TaskCompletionSource<object> tcs = state as TaskCompletionSource<object>;
      if (tcs == null)
      {
        return;
      }
      Task.Run(() => tcs.TrySetException(exp));
    }

    public void Load(Stream cacheFile)
    {
      // Both buffers are dropped first; a null or zero-length stream resets to empty ignore-case
      // models and a fresh version holding only the model name.
      m_pendingChanges.Clear();
      m_offline.Clear();
      if (cacheFile == null || cacheFile.Length == 0)
      {
        Version = new ModelVersion { ModelName = ModelDescriptor.ModelName };
        ClientModel = new Dictionary<string, TClient>(StringComparer.OrdinalIgnoreCase);
        ServerModel = new Dictionary<string, TContract>(StringComparer.OrdinalIgnoreCase);
        return;
      }

      var cacheInfo = Serializer.Deserialize<ModelCacheFile>(cacheFile);
      Version = cacheInfo.ModelVersionDesctriptor;

      var serverItems = ConfigurationModelData<TContract>.Deserialize(cacheInfo.ServerData);

      ServerModel = serverItems.ToDictionary(x => x.GetKey(), StringComparer.OrdinalIgnoreCase);
      // ToDictionary throws on duplicate keys under the ignore-case comparer, so cached items
      // "Pc1" and "PC1" would make Load fail.
      ClientModel = serverItems.ToDictionary(x => x.GetKey(), Map, StringComparer.OrdinalIgnoreCase);

      // Cached unsent changes go back into the offline buffer, not the pending one, so they are
      // sent only after ExitOfflineMode.
      foreach (var change in ConfigurationModelData<TContract>.Deserialize(cacheInfo.PendingUpdates))
      {
        m_offline.AppendUpdate(change.GetKey(), change);
      }
      if (cacheInfo.PendingDeletion != null)
      {
        foreach (var remove in cacheInfo.PendingDeletion)
        {
          m_offline.AppendRemove(remove);
        }
      }
    }

    /// <summary>
    /// Runs once until Unload clears modelInitialized. With revision 3 and a descriptor revision of
    /// 3 SetupModel runs; with revision 2 the model is rebuilt from the PublicConfig object, where
    /// the indexer lets a later item overwrite an earlier one with the same key.
    /// </summary>
    public void InitializeModel(int revision)
    {
      if (modelInitialized)
      {
        return;
      }
      m_auditConfigController = ServiceDirector.GetService<global::Auditing.Interfaces.IConfigurationControllerAudit>();
      LoadMainModel();
      if (revision >= ModelDescriptor.ModelRevision)
      {
        SetupModel();
      }
      else
      {
        var oldModelItems = ReadModelItemsFromLDSObject(PublicConfiguration.PublicConfig);
        ServerModel = new Dictionary<string, TContract>(StringComparer.OrdinalIgnoreCase);
        ClientModel = new Dictionary<string, TClient>(StringComparer.OrdinalIgnoreCase);
        foreach (var clientModel in oldModelItems)
        {
          var model = Map(clientModel);
          var key = model.GetKey();
          ServerModel[key] = model;
          ClientModel[key] = clientModel;
        }
      }
      modelInitialized = true;
    }

    public void Unload(Stream file)
    {
      // Unload clears the initialized flag so the next InitializeModel runs fully again; only the
      // offline buffer is persisted, so edits still in the pending buffer are not written.
      modelInitialized = false;
      var cacheInfo = new ModelCacheFile
      {
        ModelVersionDesctriptor = Version,
        ServerData = ConfigurationModelData<TContract>.Serialize(ServerModel.Values.ToArray()),
        PendingUpdates = ConfigurationModelData<TContract>.Serialize(m_offline.PendingUpdates.Values.ToArray()),
        PendingDeletion = m_offline.PendingRemoval.ToArray(),
      };

      Serializer.Serialize(file, cacheInfo);
    }

    public void AcceptChanges(ModelChanges response)
    {
      var args = ApplyChanges(response);
      ModelChanged?.Invoke(this, args);
    }

    /// <summary>
    /// Applies the changes without raising ModelChanged and returns GetLDSRootObject, which is null
    /// unless a subclass overrides it.
    /// </summary>
    public object WriteChangesToLDSConfigObject(ModelChanges changes)
    {
      ApplyChanges(changes);
      return GetLDSRootObject();
    }

    protected virtual object GetLDSRootObject()
    {
      return null;
    }

    public void ApplyServerVersion(ModelData data)
    {

      // A null snapshot only marks the current version CacheAware and leaves both models
      // untouched.
      if (data == null)
      {
        Version.SetVersionStatus(ConfigurationVersionStatus.CacheAware);
        return;
      }
      lock (m_lock)
      {
        m_offline.Clear();
        m_pendingChanges.Clear();
      }
      Version = data.Version;


      var serverItems = ConfigurationModelData<TContract>.Deserialize(data.Model);
      // Before initialization the dictionaries are replaced outright and no event fires;
      // afterwards the snapshot is diffed against the client model. Example: client holds A and B,
      // server sends A and C, giving a removal of B, an update of A and an addition of C.
      if (!modelInitialized)
      {
        ServerModel = serverItems.ToDictionary(x => x.GetKey(), StringComparer.OrdinalIgnoreCase);
        ClientModel =
            serverItems.ToDictionary(x => x.GetKey(), x => Map(x), StringComparer.OrdinalIgnoreCase);
      }

      else
      {
        Dictionary<string, TContract> pendingUpdates = serverItems.ToDictionary(x => x.GetKey(), StringComparer.OrdinalIgnoreCase);
        string[] pendingDelete = ClientModel.Keys.Where(x => !pendingUpdates.ContainsKey(x)).ToArray();
        ModelChangesBuffer<TContract> fullData = new ModelChangesBuffer<TContract>();
        fullData.PendingRemoval.AddMany(pendingDelete);
        fullData.PendingUpdates = pendingUpdates;
        TEventArgs args = CreateUpdateEvent();
        // The empty buffer passed here only absorbs the confirmed-key cleanup that ApplyChanges
        // does when revert is false.
        ApplyChanges(args, fullData,new ModelChangesBuffer<TContract>(), false);
        ModelChanged?.Invoke(this, args);
      }
    }

    public void AcceptCommitResponse(ModelChanges request, ModelChanges response, object state = null)
    {
      TaskCompletionSource<bool> tcs = state as TaskCompletionSource<bool>;
      try
      {
        TEventArgs args = CreateUpdateEvent();
        if (response == null)
        {
          // A null response is handled by echoing the request back under the current Version
          // marked CacheAware, which sends it down the revert path so the edits land in the
          // offline buffer.
          response = new ModelChanges { Version = Version, DeletedItemsKeys = request.DeletedItemsKeys, ItemsChanges = request.ItemsChanges };
          response.Version.SetVersionStatus(ConfigurationVersionStatus.CacheAware);
        }

        // CacheAware means the changes are kept locally in m_offline instead of being treated as
        // confirmed by the server.
        bool revert = response.Version.GetVersionStatus() == ConfigurationVersionStatus.CacheAware;
        var fullData = new ModelChangesBuffer<TContract>();
        fullData.ReadFrom(response);
        var pendingChanges = new ModelChangesBuffer<TContract>();
        pendingChanges.ReadFrom(request);

        ApplyChanges(args, fullData, pendingChanges, revert);
        Version = response.Version;
        ModelChanged?.Invoke(this, args);
        tcs?.TrySetResult(true);
        m_auditConfigController.AuditConfigurationResponse(request.Version, true, string.Empty);
      }
      catch (Exception exp)
      {
        // Errors from applying the response or from ModelChanged handlers fault the waiting commit
        // and record a failed audit; they are not rethrown to the adapter.
        tcs?.TrySetException(exp);
        m_auditConfigController.AuditConfigurationResponse(request.Version, false, exp.Message);
      }
    }

    public void ExitOfflineMode()
    {
      lock (m_lock)
      {
        // Offline entries overwrite pending entries for the same key, so the next commit sends the
        // offline state.
        m_pendingChanges.Merge(m_offline);
        m_offline.Clear();
      }
      Version.SetVersionStatus(ConfigurationVersionStatus.NormalVersion);
    }

    /// <summary>
    /// Removals are applied before updates, and a removal is skipped for a key missing from
    /// ServerModel. AddModelItem and RemoveModelItem run only once the model is initialized, while
    /// the event args and both dictionaries are updated in either case.
    /// </summary>
    private void ApplyChanges(TEventArgs args, ModelChangesBuffer<TContract> fullData, ModelChangesBuffer<TContract> pendingChanges,  bool revert)
    {
      List<string> revertAdditions = new List<string>();
      lock (m_lockEvent)
      {
        foreach (var itemsKey in fullData.PendingRemoval)
        {
          TContract toRemove;
          if (ServerModel.TryGetValue(itemsKey, out toRemove))
          {
            TClient toRemoveModel = Map(toRemove);
            args.AppendRemoval(itemsKey, toRemoveModel);
            if (modelInitialized)
            {
              RemoveModelItem(itemsKey, toRemoveModel);
            }
            ClientModel.Remove(itemsKey);
            ServerModel.Remove(itemsKey);
            if (!revert)
            {
              ServerModel.Remove(itemsKey);
              pendingChanges.PendingRemoval.Remove(itemsKey);
            }
          }
        }

        foreach (var change in fullData.PendingUpdates)
        {
          bool isAddition = false;
          TClient oldItem;
          // A key unknown to ServerModel counts as an addition, so the event receives no old item
          // for it.
          if (!ServerModel.TryGetValue(change.Key, out TContract oldConfigItem))
          {
            isAddition = true;
            oldItem = default(TClient);
          }
          else
          {
            oldItem = Map(oldConfigItem);
          }

          var newConfigItem = change.Value;
          ServerModel[newConfigItem.GetKey()] = newConfigItem;
          if (!revert)
          {
            pendingChanges.PendingUpdates.Remove(newConfigItem.GetKey());
          }

          if (!ClientModel.TryGetValue(newConfigItem.GetKey(), out TClient clientItem))
          {
            clientItem = Map(newConfigItem);
          }
          else
          {
            // An existing client object is refilled in place, so code holding a reference to it
            // sees the new values.
            FillModelItem(clientItem, newConfigItem);
          }

          if (isAddition)
          {
            revertAdditions.Add(newConfigItem.GetKey());
            ClientModel[newConfigItem.GetKey()] = clientItem;
            if (modelInitialized)
            {
              AddModelItem(change.Key, clientItem);
            }
            args.AppendAddition(change.Key, clientItem);
          }
          else
          {
            args.AppendUpdate(newConfigItem.GetKey(), oldItem, clientItem);
          }
        }
      }

      // Every key reported in the event args is dropped from the unsent edits, so a change applied
      // here replaces a local edit for the same key.
      lock (m_lock)
      {
        foreach (string key in args.GetAllChangedItemKeys())
        {
          m_pendingChanges.DeleteKey(key);
        }

        // On revert the whole change set is parked offline; otherwise removed keys leave the
        // offline updates and added keys leave the offline removals, so an offline removal of X is
        // dropped once the server adds X.
        if (revert)
        {
          m_offline.Merge(fullData);
        }
        else
        {
          m_offline.DeleteFromPendingUpdates(fullData.PendingRemoval);
          m_offline.DeleteFromPendingRemoval(revertAdditions);
        }
      }
    }

    /// <summary>
    /// The revert flag comes from the incoming version status, and that version is adopted only
    /// after the changes are applied.
    /// </summary>
    private TEventArgs ApplyChanges(ModelChanges changes)
    {
      var eventArgs = CreateUpdateEvent();
      bool revert = changes.Version.GetVersionStatus() == ConfigurationVersionStatus.CacheAware;
      var fullData = new ModelChangesBuffer<TContract>();
      fullData.ReadFrom(changes);
      ModelChangesBuffer<TContract> pendingChanges= new ModelChangesBuffer<TContract>();
      ApplyChanges(eventArgs, fullData,pendingChanges, revert);
      Version = changes.Version;
      return eventArgs;
    }

    [Obsolete("Use ComputersComponent instead")]
    public void CommitAsync()
    {
      lock (m_lock)
      {
        // CommitAsync only raises the flag; the buffer is drained later by GetAsyncChanges.
        m_hasAsyncChanges = true;
      }
    }

    public bool HasAsyncChanges()
    {
      return m_hasAsyncChanges;
    }

    /// <summary>
    /// Returns null if CommitAsync was not called or nothing is queued; the finally block resets
    /// the flag even when the audit in EmptyChangeBuffer throws.
    /// </summary>
    public ModelChanges GetAsyncChanges()
    {
      lock (m_lock)
      {
        try
        {
          if (!m_hasAsyncChanges)
          {
            return null;
          }
          if (m_pendingChanges.IsEmpty)
          {
            return null;
          }
          return EmptyChangeBuffer();
        }
        finally
        {
          m_hasAsyncChanges = false;
        }
      }
    }

    public void ReadModelFromOldObject(object configInstance)
    {
      if (configInstance == null || !(configInstance is PublicConfiguration))
      {
        return;
      }
      // Legacy data is read only while the version status is NoVersion, so a model loaded from
      // cache or server is not overwritten.
      if (Version.GetVersionStatus() != ConfigurationVersionStatus.NoVersion)
      {
        return;
      }

      // The Select is deferred and runs again for each ToDictionary, so ClientModel holds items
      // mapped to contracts and back rather than the legacy objects.
      IEnumerable<TContract> model = ReadModelItemsFromLDSObject((PublicConfiguration)configInstance).Select(Map);
      ServerModel = model.ToDictionary(x => x.GetKey(), StringComparer.OrdinalIgnoreCase);
      ClientModel = model.ToDictionary(x => x.GetKey(), Map, StringComparer.OrdinalIgnoreCase);
    }

    protected virtual TClient[] ReadModelItemsFromLDSObject(PublicConfiguration configInstance)
    {
      return new TClient[0];
    }

    protected virtual void LoadMainModel()
    {
    }

    /// <summary>
    /// The snapshot holds the version and the serialized server items only; pending and offline
    /// edits are not included.
    /// </summary>
    public ModelData GetModel()
    {
      var model = new ModelData
      {
        Version = Version,
        Model =
            ConfigurationModelData<TContract>.Serialize(ServerModel.Values.ToArray())
      };

      return model;
    }
  }
}
