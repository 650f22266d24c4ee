/*
 * Holds a pool id, ten typed tables addressed by XDRepositoryTables, and a separate string-keyed
 * store of arbitrary objects. Reads and writes of that store go through one lock on the store's
 * dictionary. tablesByType and PoolId have no locking, so callers that share an instance across
 * threads must guard them themselves.
 */
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using XenDesktopAccessor.DataUnits;
namespace XenDesktopAccessor
{
  public class XDRepository
  {
    private string poolId;
    /// <summary>
    /// Unlike the calculations copy, this map includes Sites and keys Controllers by Guid, so casts
    /// must use Dictionary&lt;Guid, BrokerHealthInfo&gt;.
    /// </summary>
    public Dictionary<XDRepositoryTables, IDictionary> tablesByType = new Dictionary<XDRepositoryTables, IDictionary>();
    private Dictionary<string, object> additionalDataSets = new Dictionary<string, object>();
    private object SetAdditionalDataLocker = new object();

    public XDRepository()
    {
      tablesByType.Add(XDRepositoryTables.Machines, new Dictionary<string, FluentMachineDefinition>());
      tablesByType.Add(XDRepositoryTables.Sessions, new Dictionary<string, FluentSessionDefinition>());
      tablesByType.Add(XDRepositoryTables.Sites, new Dictionary<string, InertSiteDefinition>());
      tablesByType.Add(XDRepositoryTables.Controllers, new Dictionary<Guid, BrokerHealthInfo>());
      tablesByType.Add(XDRepositoryTables.DesktopGroups, new Dictionary<string, InertDeliveryGroupDefinition>());
      tablesByType.Add(XDRepositoryTables.Users, new Dictionary<string, FluentAccountsDefinition>());
      tablesByType.Add(XDRepositoryTables.AppInstances, new Dictionary<string, FluentApplicationInstancesDefinition>());
      tablesByType.Add(XDRepositoryTables.PublishedApplications, new Dictionary<string, FluentPublishedAppsDefinition>());
      tablesByType.Add(XDRepositoryTables.ConnectionFailureLogs, new Dictionary<string, FluentConnectionFailureLogDefinition>());
      tablesByType.Add(XDRepositoryTables.Connections, new Dictionary<string, FluentConnectionDefinition>());
    }

    /// <summary>
    /// Uses the indexer, so a second call with the same key replaces the earlier object instead of
    /// throwing. A null key throws ArgumentNullException.
    /// </summary>
    public void SetAdditionalData(string key, object data)
    {
      lock (additionalDataSets)
        this.additionalDataSets[key] = data;
    }

    public object GetAdditionalData(string key)
    {
      lock (additionalDataSets)
      {
        object obj;
        // A missing key yields null, which callers cannot tell apart from a key that was stored
        // with null data.
        return this.additionalDataSets.TryGetValue(key, out obj) ? obj : (object) (string) null;
      }
    }

    public string PoolId
    {
      get
      {
        return this.poolId;
      }
      set
      {
        this.poolId = value;
      }
    }
  }
}
