/*
 * Holds a site name and a set of empty tables, one for each XDRepositoryTables value it registers,
 * each a dictionary keyed by string.
 */
using CommonLibrary.CommonClass;
using CommonLibrary.ConvertedCommonClasses;
using System.Collections;
using System.Collections.Generic;
using XenDesktopAccessor.DataUnits;

namespace XenDesktopAccessor
{
  public class XDInternalCalculationsRep
  {
    private string siteName;
    /// <summary>
    /// The tables are stored as non-generic IDictionary so that value types can differ within one
    /// map. Callers must cast to the exact type added in the constructor, and Controllers here is
    /// keyed by string, so a cast to a Guid-keyed dictionary fails.
    /// </summary>
    public Dictionary<XDRepositoryTables, IDictionary> tablesByType = new Dictionary<XDRepositoryTables, IDictionary>();

    /// <summary>
    /// Registers nine tables and no Sites entry, so reading Sites through the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public XDInternalCalculationsRep()
    {
      tablesByType.Add(XDRepositoryTables.Machines, new Dictionary<string, FluentMachineDefinition>());
      tablesByType.Add(XDRepositoryTables.DesktopGroups, new Dictionary<string, InertDeliveryGroupDefinition>());
      tablesByType.Add(XDRepositoryTables.Controllers, new Dictionary<string, BrokerHealthInfo>());
      tablesByType.Add(XDRepositoryTables.Sessions, new Dictionary<string, FluentSessionDefinition>());
      tablesByType.Add(XDRepositoryTables.Users, new Dictionary<string, FluentAccountsDefinition>());
      tablesByType.Add(XDRepositoryTables.AppInstances, new Dictionary<string, FluentApplicationInstancesDefinition>());
      tablesByType.Add(XDRepositoryTables.PublishedApplications, new Dictionary<string, FluentPublishedAppsDefinition>());
      tablesByType.Add(XDRepositoryTables.ConnectionFailureLogs, new Dictionary<string, FluentConnectionFailureLogDefinition>());
      tablesByType.Add(XDRepositoryTables.Connections, new Dictionary<string, FluentConnectionDefinition>());
    }

    public string SiteName
    {
      get
      {
        return this.siteName;
      }
      set
      {
        this.siteName = value;
      }
    }
  }
}
