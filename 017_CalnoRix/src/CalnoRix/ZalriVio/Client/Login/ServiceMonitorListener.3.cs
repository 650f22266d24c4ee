/*
 * Builds the cached monitor settings from key-chain credentials, domain identities and proxy
 * settings, and answers a few listener requests. Key-chain items are merged so that only new or
 * changed entries with a non-empty password survive, and the cached item set then decides which
 * domain identities are kept. Proxy credentials are looked up through each proxy's CredentialsKey,
 * and proxy settings are resolved by a shared-config synchronizer when one is registered. Other
 * methods read SMTP servers and AD connections from the console configuration and directory cache,
 * and page through the cluster's AssignedSources table.
 */
namespace CalnoRix.ZalriVio.Client.Login;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;

using CalnoRix.Communication;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Login.Api;
using CalnoRix.ZalriVio.Client.WcfClientProxy;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor.Server;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents.ConfigurationMapper.CustomLocationMapper;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Collections;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Interfaces;

using global::ZalriVio.ClusterMonitor.Shared.DataStructure;

using log4net;

public partial class ServiceMonitorListener : IDisposable
{
    /// <summary>
    /// Appends the given items to the cached list, or creates the list on first use, and then
    /// rebuilds AllIdentities from scratch. Items are appended without removing duplicates, so the
    /// same KeyChainId can appear more than once in the cache.
    /// </summary>
    private static void UpdateCachedSettings(IEnumerable<MonitorDomainIdentity> domainIdentities, IEnumerable<MonitorKeyChainItem> keyChainItems, MonitorCachedSettings cachedSettings)
    {
        if (cachedSettings.MonitorKeyChainItems is null)
        {
            cachedSettings.MonitorKeyChainItems = new Collection<MonitorKeyChainItem>(keyChainItems.ToList());
        }
        else
        {
            cachedSettings.MonitorKeyChainItems.AddMany(keyChainItems.ToList());
        }
        
        Collection<MonitorKeyChainItem> cachedItems = cachedSettings.MonitorKeyChainItems;
        // The id set covers the whole cached collection, including items cached by earlier calls,
        // not only the ones just added.
        HashSet<string> keyChainIds = cachedItems.Select(item => item.KeyChainId).ToHashSet();
        // Identities with a null or empty KeyChainId are always dropped, as are those whose id has
        // no cached key-chain item.
        IEnumerable<MonitorDomainIdentity> identities = domainIdentities.Where(CreateIdentityFilter(keyChainIds));
        cachedSettings.AllIdentities = new Collection<MonitorDomainIdentity>(identities.ToList());
    }
    
    /// <summary>
    /// The proxy settings are always replaced. The cached key-chain items are replaced only when
    /// proxy items exist, and the replacement discards every item cached earlier. An empty list
    /// leaves the cache untouched.
    /// </summary>
    private void ApplyProxySettings(string configId, IDictionary<string, ProxySettings> proxies, string siteId, List<MonitorKeyChainItem> proxyKeyChainItems, MonitorCachedSettings cachedSettings)
    {
        cachedSettings.ProxySettings = this.GetProxySettings(configId, siteId, proxies);
        if (proxyKeyChainItems.Any())
        {
            cachedSettings.MonitorKeyChainItems = new Collection<MonitorKeyChainItem>(proxyKeyChainItems);
        }
    }
    
    private static IEnumerable<MonitorKeyChainItem> GetKeyChainItemsForProxies(Dictionary<string, MonitorKeyChainItem> keyChainItemsById, IDictionary<string, ProxySettings> proxies, Collection<MonitorKeyChainItem> existingItems)
    {
        IEnumerable<MonitorKeyChainItem> credentialItems = CollectCredentialItems(keyChainItemsById, proxies);
        // A null existing collection is treated as empty, so every found credential item with a
        // non-empty password passes the merge.
        return MergeKeyChainItems(existingItems ?? new Collection<MonitorKeyChainItem>(), credentialItems);
    }
    
    private static IEnumerable<MonitorKeyChainItem> CollectCredentialItems(Dictionary<string, MonitorKeyChainItem> keyChainItemsById, IDictionary<string, ProxySettings> proxies)
    {
        List<MonitorKeyChainItem> result = new List<MonitorKeyChainItem>();
        using (IEnumerator<KeyValuePair<string, ProxySettings>> enumerator = proxies.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, ProxySettings> entry = enumerator.Current;
                
                // Proxies with an empty CredentialsKey, or with a key absent from the dictionary,
                // are skipped without error. Two proxies sharing one key add the same item twice.
                if (!string.IsNullOrEmpty(entry.Value.CredentialsKey))
                {
                    MonitorKeyChainItem item;
                    if (keyChainItemsById.TryGetValue(entry.Value.CredentialsKey, out item))
                    {
                        result.Add(item);
                    }
                }
            }
        }
        
        return result;
    }
    
    /// <summary>
    /// Returns true only when the merge yielded at least one item. The out value is set even when
    /// the method returns false.
    /// </summary>
    private static bool TryMergeKeyChainItems(IEnumerable<MonitorKeyChainItem> newItems, PrivateConfigurationSettings privateSettings, out IEnumerable<MonitorKeyChainItem> keyChainItems)
    {
        Collection<MonitorKeyChainItem> storedItems = privateSettings.MonitorKeyChainItems;
        keyChainItems = MergeKeyChainItems(storedItems ?? new Collection<MonitorKeyChainItem>(), newItems);
        return HasItems(keyChainItems);
    }
    
    private static bool HasItems(IEnumerable<MonitorKeyChainItem> items)
    {
        return items.Any();
    }
    
    /// <summary>
    /// The result holds only entries from newItems; existing items are used for comparison and are
    /// never copied into it. Example: stored A has password p and timestamp 5. A new A with p at 3
    /// is skipped, a new A with p at 7 is kept, and a new A with another password at 1 is kept.
    /// </summary>
    private static List<MonitorKeyChainItem> MergeKeyChainItems(IEnumerable<MonitorKeyChainItem> existingItems, IEnumerable<MonitorKeyChainItem> newItems)
    {
        List<MonitorKeyChainItem> result = new List<MonitorKeyChainItem>();
        using (IEnumerator<MonitorKeyChainItem> enumerator = newItems.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                var targetItem = enumerator.Current;
                
                // The first stored item with the same KeyChainId is used, found by a linear search
                // for each new item.
                MonitorKeyChainItem existingItem = existingItems.FirstOrDefault(item => item.KeyChainId == targetItem.KeyChainId);
                if (existingItem is not null)
                {
                    // Passwords are compared through their ToString output. Two null passwords
                    // count as equal, so a null new item that is not newer is skipped here.
                    if (string.Equals(existingItem.Password?.ToString(), targetItem.Password?.ToString()) && existingItem.TimeStamp >= targetItem.TimeStamp)
                    {
                        // The stored copy has the same password and is not older.
                        continue;
                    }
                }
                
                // Any new item with a null or empty password is dropped, even when its id is new.
                if (targetItem.Password is not null && !targetItem.Password.IsEmpty)
                {
                    result.Add(targetItem);
                }
            }
        }
        
        return result;
    }
    
    private static Func<MonitorDomainIdentity, bool> CreateIdentityFilter(HashSet<string> keyChainIds)
    {
        return delegate(MonitorDomainIdentity identity)
        {
            return !string.IsNullOrEmpty(identity.KeyChainId) && keyChainIds.Contains(identity.KeyChainId);
        };
    }
    
    private ProxySettings GetProxySettings(string configId, string siteId, IDictionary<string, ProxySettings> proxies)
    {
        // When no synchronizer is registered, the method returns ProxySettings.Default and never
        // uses the proxies.
        var synchronizer = ServiceDirector.GetService<IMonitorSharedConfigSynchronizer>();
        if (synchronizer == null)
            return ProxySettings.Default;
        // Keys are compared case-insensitively, so two proxy names that differ only in case would
        // collide and make ToDictionary throw.
        var proxySettings = proxies.ToDictionary(x => x.Key, x => x.Value.ToProxySettingsModel(), StringComparer.OrdinalIgnoreCase);
        return synchronizer.GetProxySettingsFromConfig(siteId, configId, proxySettings);
    }
    
    public SimulateLoginResponse SimulateLogIn(SimulateLoginRequest req)
    {
        // The response is returned empty. The only effect of the call is SimulateLogin on the
        // current session.
        var resp = new SimulateLoginResponse();
        this.consoleEngine.CurrentSession.SimulateLogin();
        return resp;
    }

    private Collection<LocalSMTPServerSettings> GetSmtpServers()
    {
        try
        {
            Collection<LocalSMTPServerSettings> servers = new Collection<LocalSMTPServerSettings>();
            // A null settings collection yields an empty result rather than an error.
            if (this.consoleEngine.ConfigurationManager.PrivateConfig.SMTPServerSettingsCollection != null)
            {
                // The stored collection is cast to SynchronizedDictionary. A different runtime
                // type throws here, and the catch block logs and wraps that exception.
                using (IEnumerator<LocalSMTPServerSettings> enumerator = ((SynchronizedDictionary<string, LocalSMTPServerSettings>)this.consoleEngine.ConfigurationManager.PrivateConfig.SMTPServerSettingsCollection.SMTPServerSettingsCollection).Values.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        LocalSMTPServerSettings server = enumerator.Current;
                        
                        servers.Add(server);
                    }
                }
            }
            
            return servers;
        }
        catch (Exception e)
        {
            ServiceMonitorListener.errorLog.Error(e);
            // Every failure is logged and rethrown inside a generic Exception, with the original
            // kept as the inner exception.
            throw new Exception("Error during get all SMTP Servers.", e);
        }
    }

    private Collection<MonitorDomainIdentity> GetDomainIdentities()
    {
        try
        {
            Collection<MonitorDomainIdentity> identities = new Collection<MonitorDomainIdentity>();
            foreach (ADConnection connection in dsCache.Domains.GetADConnections())
            {
                MonitorDomainIdentity identity = this.CreateDomainIdentity(connection);
                // Connections whose credential key is not found in the primary key chain produce
                // null and are left out.
                if (identity != null)
                {
                    identities.Add(identity);
                }
            }
            
            return identities;
        }
        catch (Exception ex)
        {
            ServiceMonitorListener.errorLog.Error(ex);
            throw new Exception("Error during get all identities.", ex);
        }
    }
    
    /// <summary>
    /// IsPrimary is decided by reference equality with the cache's primary connection object, not
    /// by comparing names.
    /// </summary>
    private MonitorDomainIdentity CreateDomainIdentity(ADConnection connection)
    {
        MonitorDomainIdentity identity = new MonitorDomainIdentity()
        {
            ConfigKey = string.Empty,
            ComputerDomainFQDN = connection.FQDN,
            FriendlyName = connection.FriendlyName,
            IsPrimary = ReferenceEquals(dsCache.Domains.GetPrimaryADConnection(), connection),
            KeyChainId = connection.CredentialKey
        };
        
        // A connection without a credential key still yields an identity, but with no user name,
        // user domain or password.
        if (!string.IsNullOrEmpty(connection.CredentialKey))
        {
            KeyChainItem keyChainItem = KeyChainFactory.PrimaryChain.GetItem(connection.CredentialKey);
            if (keyChainItem is null)
            {
                // A missing key-chain item discards the whole connection, not just its
                // credentials.
                return null;
            }
            
            identity.UserName = keyChainItem.UserName;
            identity.UserDomainFQDN = keyChainItem.UserDomain;
            identity.SetPassword(keyChainItem.Creds.GetSecurePassword());
        }
        
        return identity;
    }

    public AssignedSourcesResponse GetAssignedSources()
    {
        LocalClusterNode localNode = ServiceDirector.GetService<IClusterController>().Cluster.LocalNode;
        // Pages of 1000 rows are read in turn. For a Total of 2500, the loop queries offsets 0,
        // 1000 and 2000 and stops once the offset reaches 2500.
        int offset = 0;
        List<AssignedSourceInfo> sources = new List<AssignedSourceInfo>();

        QueryParams query = new QueryParams()
        {
            Schema = "Runtime",
            Table = "AssignedSources",
            Fields = new[]
            {
                new QueryFieldsParams() {FieldName = "Node"},
                new QueryFieldsParams() {FieldName = "SourceId"}
            },
            Page = new QueryPageParams()
            {
                PageSize = 1000
            }
        };

        int total;
        do
        {
            // The same query object is reused for every page, and only its Offset changes.
            query.Page.Offset = offset;
            QueryResponse response = localNode?.QueryCluster(query);
            List<AssignedSourceInfo> pageSources = response?.Dataset?.Select(CreateAssignedSourceInfo).ToList() 
                                         ?? new List<AssignedSourceInfo>();
            sources.AddMany(pageSources);
            
            // The offset advances by the number of rows actually returned rather than by PageSize,
            // so a short page is followed by a query for the rows that remain.
            offset += response.Response.Returned;
            total = response.Response.Total;
        }
        while (offset < total);

        return new AssignedSourcesResponse
        {
            Sources = sources
        };
    }

    /// <summary>
    /// One AssignedSources row: its Node field names the monitor, its SourceId field the source.
    /// </summary>
    private static AssignedSourceInfo CreateAssignedSourceInfo(ZalriVioRecordData row)
    {
        // Both property values are stored as their ToString text, so the monitor and source
        // identifiers reach the response as strings.
        return new AssignedSourceInfo
        {
            MonitorGuidId = row.Properties["Node"].Value.ToString(),
            SourceGuid = row.Properties["SourceId"].Value.ToString()
        };
    }
}
