/*
 * Looks up which Citrix sites hold given delivery groups, broker property values or published
 * application names in the cluster's Main schema. Each public method logs its input, builds a
 * filter tree and passes table, fields and filter to TryQueryRecordsDictionary, which wraps them
 * in a single-page query that TryQueryRecords sends synchronously to the cluster. The returned
 * records are stripped of empty values, deduplicated and grouped into a dictionary keyed by the
 * looked-up value. A failed query yields an empty dictionary.
 */
namespace ZalriVio.Client.Common.Integration.AgentsManagement.InformationSources.CitrixSites;
using log4net;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using ZalriVio.Client.Common.Utilities.System.Text;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using System.Linq;
using System.Threading;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using System.Collections.Generic;

/// <summary>
/// Implements Citrix cluster query operations via the ZalriVio backend.
/// </summary>
internal class CitrixClusterQueryDataProvider
    : ICitrixClusterQueryDataProvider
{
    private static readonly ILog Log = LogManager.GetLogger(nameof(CitrixClusterQueryDataProvider));

    /// <summary>
    /// Only one request at offset 0 is made, asking for at most this many records; no later page is
    /// requested.
    /// </summary>
    private const int C_MaximumRecordsPageSize = 1000;
    /// <summary>
    /// Sent as the principal name in the user context of every query built by
    /// TryQueryRecordsDictionary.
    /// </summary>
    private const string C_QueryRequestUserName = "BelmeZo";

    /// <summary>
    /// Maps each found delivery group name to one entry per distinct site and record ID, since the
    /// same name can exist in several sites. Names with no match are absent from the result.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyCollection<CitrixDeliveryGroupInfo>> QueryDeliveryGroupsInfoByName(
        IReadOnlyCollection<string> deliveryGroupNames)
    {
        Log.Debug($"event_name=QueryingDeliveryGroupsInfoByName " +
                  $"deliveryGroupsCount={deliveryGroupNames.Count} " +
                  $"deliveryGroupNames='{string.Join(", ", deliveryGroupNames)}'");

        // The record ID is not requested as a field because each returned record carries it as
        // RecordId.
        var fields = new[] { nameof(Folders.Name), nameof(Folders.XDSiteGuid) };
        var filter = new QueryLogicalParams
        {
            // and ([FolderType] == 7 && 
            //      [xdFolderType] == 2 && 
            //      (
            //          [Name] == 'DG-name-01' || [Name] == 'DG-name-02'
            //      )
            //  ) 
            LogicalOperator = "and",
            Items = new QueryBooleanParams[]
            {
                ClusterDataProvider.CreateFilter(nameof(Folders.FolderType), 7),
                new QueryPredicate
                {
                    Field = new Int32Update
                    {
                        // Group folders have this property present and value of 2. 
                        // This filter makes sure you get delivery groups only, not AD groups.
                        PropertyName = nameof(Folders.xdFolderType),
                        Value = 2
                    },
                    Operator = "eq"
                },
                new QueryLogicalParams
                {
                    LogicalOperator = "or",
                    Items = deliveryGroupNames
                        .Select(name => ClusterDataProvider.CreateFilter(nameof(Folders.Name), name))
                        .ToArray<QueryBooleanParams>()
                }
            }
        };

        if (TryQueryRecordsDictionary("Folders", fields, filter, out var results))
        {
            // Records missing the name, ID or site are dropped, and Distinct removes exact repeats
            // because anonymous objects compare by value. For example, rows (DG-01, a, s1),
            // (DG-01, b, s2) and (DG-01, a, s1) give DG-01 -> [info(s1, a), info(s2, b)]. Keys use
            // default string equality, so names differing only in case become separate keys.
            return results
                .Select(x => new
                {
                    DeliveryGroupName = x.Properties.GetPropertyValue(nameof(Folders.Name)) as string,
                    DeliveryGroupId = x.RecordId,
                    SiteId = x.Properties.GetPropertyValue(nameof(Folders.XDSiteGuid)) as string,
                })
                .Where(x => !string.IsNullOrEmpty(x.DeliveryGroupName)
                            && !string.IsNullOrEmpty(x.DeliveryGroupId)
                            && !string.IsNullOrEmpty(x.SiteId))
                .Distinct()
                .GroupBy(x => x.DeliveryGroupName)
                .ToDictionary(x => x.Key,
                    x => (IReadOnlyCollection<
                            CitrixDeliveryGroupInfo>)(from record in x
                        select new CitrixDeliveryGroupInfo(record.SiteId, record.DeliveryGroupId,
                            record.DeliveryGroupName)).ToList());
        }

        // Reached when the query fails, so callers cannot tell a failed query from one with no
        // matches.
        return new Dictionary<string, IReadOnlyCollection<CitrixDeliveryGroupInfo>>();
    }

    /// <summary>
    /// Maps each stored broker property value, upper-cased, to the distinct site IDs of the brokers
    /// holding it. Keys come from the records, not from the search values passed in.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByBrokerProperty(
        string propertyName,
        IReadOnlyCollection<string> propertyValues)
    {
        Log.Debug($"event_name=QueryingSiteIdsByBroker " +
                  $"propertyName={propertyName} " +
                  $"propertyCount={propertyValues.Count} " +
                  $"propertyValues='{string.Join(", ", propertyValues)}'");

        var fields = new[]
        {
            propertyName,
            // Site GUID
            nameof(XD_Brokers.XDSiteGuid)
        };

        // Each value becomes the prefix pattern value + "%", so it also matches stored values with
        // a suffix after it. The predicates are ORed, so a broker matching any one value is
        // returned.
        var filter = new QueryLogicalParams
        {
            LogicalOperator = "or",
            Items = propertyValues
                .Select(value =>
                    new QueryPredicate
                    {
                        Operator = "like",
                        Field = new StringUpdate
                        {
                            PropertyName = propertyName,
                            // The broker's officialname in the DB ends with @@FQDN$$ 
                            Value = value + "%"
                        }
                    })
                .ToArray<QueryBooleanParams>()
        };

        if (TryQueryRecordsDictionary("XD_Brokers", fields, filter, out var results))
        {
            // Upper-casing happens before grouping, so stored values differing only in case merge
            // into one key. For example, records (Brk01X, s1), (BRK01X, s1) and (brk01x, s2) give
            // BRK01X -> [s1, s2], with the repeated pair removed by Distinct.
            return results
                .Select(x => new
                {
                    PropertyValue = (x.Properties.GetPropertyValue(propertyName)
                        as string)?.ToUpperInvariant(),
                    SiteId = x.Properties.GetPropertyValue(nameof(XD_Brokers.XDSiteGuid)) as string
                })
                .Where(x => !string.IsNullOrEmpty(x.PropertyValue)
                            && !string.IsNullOrEmpty(x.SiteId))
                .Distinct()
                .GroupBy(x => x.PropertyValue)
                .ToDictionary(x => x.Key,
                    x => (IReadOnlyCollection<string>)(from record in x select record.SiteId).ToList());
        }

        return new Dictionary<string, IReadOnlyCollection<string>>();
    }

    /// <summary>
    /// Maps each published application name found to the distinct site IDs of the process groups
    /// carrying it.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByApplicationName(
        IReadOnlyCollection<string> applicationNames)
    {
        Log.Debug($"event_name=QueryingSiteIdsByApplicationName " +
                  $"applicationsCount={applicationNames.Count} " +
                  $"applicationNames='{string.Join(", ", applicationNames)}'");

        var fields = new[]
        {
            // Use the App's published name since even hidden Apps can have failures reported
            nameof(ProcessGroups.XDPublishedApplicationPublishedName),
            // Site GUID
            nameof(ProcessGroups.XDSiteGuid)
        };

        // One filter per name comes from ClusterDataProvider.CreateFilter, and the filters are
        // ORed, so a process group matching any name is returned.
        var filter = new QueryLogicalParams
        {
            LogicalOperator = "or",
            Items = applicationNames
                .Select(name =>
                    ClusterDataProvider.CreateFilter(nameof(ProcessGroups.XDPublishedApplicationPublishedName), name))
                .ToArray<QueryBooleanParams>()
        };

        if (TryQueryRecordsDictionary("ProcessGroups", fields, filter, out var results))
        {
            // Records lacking the name or site are skipped. Two process groups with the same
            // published name in one site add that site only once.
            return results
                .Select(x => new
                {
                    ApplicationName = x.Properties.GetPropertyValue(nameof(ProcessGroups
                        .XDPublishedApplicationPublishedName)) as string,
                    SiteId = x.Properties.GetPropertyValue(nameof(ProcessGroups.XDSiteGuid)) as string
                })
                .Where(x => !string.IsNullOrEmpty(x.ApplicationName)
                            && !string.IsNullOrEmpty(x.SiteId))
                .Distinct()
                .GroupBy(x => x.ApplicationName)
                .ToDictionary(x => x.Key,
                    x => (IReadOnlyCollection<string>)(from record in x select record.SiteId).ToList());
        }

        return new Dictionary<string, IReadOnlyCollection<string>>();
    }

    #region Service Bus query methods

    /// <summary>
    /// Builds a query on the Main schema for the given table, fields and filter. It requests only
    /// the first page of C_MaximumRecordsPageSize records, under a principal context of type 1
    /// named C_QueryRequestUserName. The flag and records come straight from TryQueryRecords.
    /// </summary>
    private static bool TryQueryRecordsDictionary(
        string table,
        IEnumerable<string> fields,
        QueryBooleanParams filter,
        out List<ZalriVioRecordData> results)
    {
        return TryQueryRecords(
            new QueryParams
            {
                Schema = "Main",
                Table = table,
                Fields = fields.Select(name => new QueryFieldsParams { FieldName = name }).ToArray(),
                Filter = filter,
                Page = new QueryPageParams
                {
                    PageSize = C_MaximumRecordsPageSize,
                    Offset = 0
                },
                UserContext = new PrincipleContext
                {
                    PrincipleType = 1,
                    Name = C_QueryRequestUserName
                }
            },
            out results);
    }

    /// <summary>
    /// Fetches the cluster controller through ServiceDirector on each call and sends the query
    /// synchronously. The calling thread blocks until the helper returns, and
    /// CancellationToken.None means the wait cannot be cancelled from here.
    /// </summary>
    private static bool TryQueryRecords(
        QueryParams queryParams,
        out List<ZalriVioRecordData> finalResults)
    {
        finalResults = new List<ZalriVioRecordData>();

        return MasterDaemonHelpers.TrySendQueryRequestSync(
            ServiceDirector.GetService<IClusterController>().Cluster,
            queryParams,
            CancellationToken.None,
            out finalResults);
    }

    #endregion
}
