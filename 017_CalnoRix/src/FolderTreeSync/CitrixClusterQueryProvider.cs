/*
 * Looks up Citrix delivery groups, brokers and published applications in the cluster's "Main"
 * schema and groups the results by name or property value. Each public method builds a filter tree
 * of predicates, passes it through the two TryQuery overloads to
 * ClusterQueryHelper.QueryAllRecords on the cluster from IClusterController, and then turns the
 * returned records into a read-only dictionary. Records missing any needed field are dropped, and
 * identical records are merged before grouping. When the query reports failure, each method
 * returns an empty dictionary instead of throwing.
 */
namespace FolderTreeSync
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using paClient.Core.Gcache.VirtualMachine;
    using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
    using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Schema.Properties;

    internal class CitrixClusterQueryProvider : ICitrixClusterQueryDataProvider
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger("CitrixClusterQueryDataProvider");
        /// <summary>
        /// Callers must pass a non-null collection, because Count is read for the debug log before
        /// any query runs. The filter requires FolderType 7 and xdFolderType 2, and the Name must
        /// equal any one of the given names.
        /// </summary>
        public IReadOnlyDictionary<string, IReadOnlyCollection<CitrixDeliveryGroupInfo>> QueryDeliveryGroupsInfoByName(IReadOnlyCollection<string> deliveryGroupNames)
        {
            Log.Debug($"event_name=QueryingDeliveryGroupsInfoByName deliveryGroupsCount={deliveryGroupNames.Count} deliveryGroupNames='{string.Join(", ", deliveryGroupNames)}'");

            IReadOnlyCollection<string> citrixFolderFields = new[] { "Name", "XDSiteGuid" };
            var queryParams = new QueryLogicalParams()
            {
                LogicalOperator = "and",
                Items = new QueryBooleanParams[]
                {
                    ClusterDataProvider.CreateFilter("FolderType", 7),
                    new QueryPredicate {Field = new Int32Update {PropertyName = "xdFolderType", Value = 2}, Operator = "eq" },
                    new QueryLogicalParams
                    {
                        LogicalOperator = "or",
                        Items =  deliveryGroupNames.Select(deliveryGroupName => ClusterDataProvider.CreateFilter("Name", deliveryGroupName)).ToArray()
                    }
                }
            };

            if (TryQuery("Folders", citrixFolderFields, queryParams, out var paSystemList))
            {
                // Distinct compares the anonymous records by value, so a repeated name, id and
                // site triple collapses to one entry. Grouping by name keeps every site's group:
                // records ("Sales", "A1", "S1") and ("Sales", "B7", "S2") yield the key "Sales"
                // with two infos.
                return paSystemList.Select(record => new { DeliveryGroupName = record.Properties.GetPropertyValue("Name") as string, DeliveryGroupId = record.RecordId, SiteId = record.Properties.GetPropertyValue("XDSiteGuid") as string })
                    .Where(record => !string.IsNullOrEmpty(record.DeliveryGroupName) && !string.IsNullOrEmpty(record.DeliveryGroupId) && !string.IsNullOrEmpty(record.SiteId))
                    .Distinct()
                    .GroupBy(record => record.DeliveryGroupName)
                    .ToDictionary(group => group.Key, group => (IReadOnlyCollection<CitrixDeliveryGroupInfo>)group.Select(item => new CitrixDeliveryGroupInfo(item.SiteId, item.DeliveryGroupId, item.DeliveryGroupName)).ToList());
            }

            // A failed query and a query with no matches look the same to the caller: both get an
            // empty dictionary.
            return new Dictionary<string, IReadOnlyCollection<CitrixDeliveryGroupInfo>>();
        }

        /// <summary>
        /// Every query reads one page of up to 1000 rows from offset 0, under the principal context
        /// "BelmeZo".
        /// </summary>
        private static bool TryQuery(string table, IEnumerable<string> fields, QueryBooleanParams filter, out List<ZalriVioRecordData> records)
        {
            return TryQuery(new QueryParams
            {
                Schema = "Main",
                Table = table,
                Fields = fields.Select(field => new QueryFieldsParams { FieldName = field }).ToArray(),
                Filter = filter,
                Page = new QueryPageParams
                {
                    PageSize = 1000,
                    Offset = 0
                },
                UserContext = new PrincipleContext
                {
                    PrincipleType = 1,
                    Name = "BelmeZo"
                }
            }, out records);
        }

        private static bool TryQuery(QueryParams queryParams, out List<ZalriVioRecordData> records)
        {
            records = new List<ZalriVioRecordData>();
            // The bool result of QueryAllRecords decides whether callers build a dictionary or
            // return an empty one.
            return ClusterQueryHelper.QueryAllRecords(CalnoRix.Services.ServiceDirector.GetService<IClusterController>().Cluster, queryParams, System.Threading.CancellationToken.None, out records);
        }

        /// <summary>
        /// propertyName is used twice, as a field to fetch and as the column each "like" predicate
        /// tests.
        /// </summary>
        public IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByBrokerProperty(string propertyName, IReadOnlyCollection<string> propertyValues)
        {
            Log.Debug($"event_name=QueryingSiteIdsByBroker propertyName={propertyName} propertyCount={propertyValues.Count} propertyValues='{string.Join(", ", propertyValues)}'");
            IReadOnlyCollection<string> citrixBrokerFields = new[] { propertyName, "XDSiteGuid" };
            // Appending "%" turns each value into a prefix match, so "HOST" also matches a stored
            // "HOST-01".
            var queryParams2 = new QueryLogicalParams()
            {
                LogicalOperator = "or",
                Items = propertyValues.Select(propertyValue => new QueryPredicate { Operator = "like", Field = new StringUpdate { PropertyName = propertyName, Value = propertyValue + "%" } }).ToArray()
            };

            if (TryQuery("XD_Brokers", citrixBrokerFields, queryParams2, out var paSystemList))
            {
                // Keys are the stored values after upper-casing, not the inputs. Prefix "host"
                // matching "host-01" yields key "HOST-01", so callers must match keys by the full
                // upper-cased value. Values that differ only in case merge into one key.
                return paSystemList.Select(record => new { PropertyValue = (record.Properties.GetPropertyValue(propertyName) as string)?.ToUpperCaseInvariant(), SiteId = record.Properties.GetPropertyValue("XDSiteGuid") as string })
                    .Where(record => !String.IsNullOrEmpty(record.PropertyValue) && !String.IsNullOrEmpty(record.SiteId))
                    .Distinct()
                    .GroupBy(record => record.PropertyValue)
                    .ToDictionary(group => group.Key, group => (IReadOnlyCollection<string>)group.Select(item => item.SiteId).ToList());
            }

            return new Dictionary<string, IReadOnlyCollection<string>>();
        }

        /// <summary>
        /// Precondition: applicationNames must be non-null, since its Count is logged before the
        /// query is built.
        /// </summary>
        public IReadOnlyDictionary<string, IReadOnlyCollection<string>> QuerySiteIdsByApplicationName(IReadOnlyCollection<string> applicationNames)
        {
            Log.Debug($"event_name=QueryingSiteIdsByApplicationName applicationsCount={applicationNames.Count} applicationNames='{string.Join(", ", applicationNames)}'");

            IReadOnlyCollection<string> citrixPaFields = new[] { "XDPublishedApplicationPublishedName", "XDSiteGuid" };
            // One equality filter per name, joined by "or", so any record whose published name
            // equals any input is returned.
            var queryParams = new QueryLogicalParams()
            {
                LogicalOperator = "or",
                Items = applicationNames.Select(applicationName => ClusterDataProvider.CreateFilter("XDPublishedApplicationPublishedName", applicationName)).ToArray()
            };

            if (TryQuery("ProcessGroups", citrixPaFields, queryParams, out var paSystemList))
            {
                // A name published on several sites maps to all of them. ("Word", "S1") twice plus
                // ("Word", "S2") gives "Word" → ["S1", "S2"], with the duplicate removed by
                // Distinct.
                return paSystemList.Select(record => new { ApplicationName = record.Properties.GetPropertyValue("XDPublishedApplicationPublishedName") as string, SiteId = record.Properties.GetPropertyValue("XDSiteGuid") as string })
                    .Where(record => !String.IsNullOrEmpty(record.ApplicationName) && !String.IsNullOrEmpty(record.SiteId))
                    .Distinct()
                    .GroupBy(record => record.ApplicationName)
                    .ToDictionary(group => group.Key, group => (IReadOnlyCollection<string>)group.Select(item => item.SiteId).ToList());
            }

            return new Dictionary<string, IReadOnlyCollection<string>>();
        }
    }
}
