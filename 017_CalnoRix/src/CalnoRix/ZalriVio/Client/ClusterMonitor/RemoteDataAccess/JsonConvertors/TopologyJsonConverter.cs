/*
 * Translates between topology drill-down traffic and JSON in two directions.
 * Map(TopologyJsonRequest) turns an incoming request into DrilldownParams by resolving the object
 * type to a backend table, applying a per-technology table override, and setting the entity key.
 * It throws DrilldownException when the type cannot be resolved. The record-side Map groups
 * EntityRecordData by category and writes each record as a JSON object, renaming backend property
 * names through a lookup table. GetJsonOfEntity builds each of those objects.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Exceptions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors
{
    public class TopologyJsonConverter : ITopologyJsonConverter
    {
        protected IPresetResolver _presetResolver;
        /// <summary>
        /// Maps each drill-down category to the backend table it is queried from, and several
        /// categories share "Folders" or "ComputerView". A category absent here, such as disks,
        /// makes Map(request) fail with the "not mapped to table" message.
        /// </summary>
        private readonly Dictionary<eDrillDownObjectCategory, string> objectTypeTable =
            new Dictionary<eDrillDownObjectCategory, string>()
            {
                {eDrillDownObjectCategory.dataCenters, "Folders"},
                {eDrillDownObjectCategory.clusters, "Folders"},
                {eDrillDownObjectCategory.hosts, "Hosts"},
                {eDrillDownObjectCategory.dataStores, "Datastores"},
                {eDrillDownObjectCategory.machines, "ComputerView"},
                {eDrillDownObjectCategory.sessions, "SessionsView"},
                {eDrillDownObjectCategory.azSubscriptions, "Folders"},
                {eDrillDownObjectCategory.azResourceGroups, "Folders"},
                {eDrillDownObjectCategory.eucSites, "Folders"},
                {eDrillDownObjectCategory.deliveryGroups, "Folders"},
                {eDrillDownObjectCategory.desktopPools, "Folders"},
                {eDrillDownObjectCategory.farms, "Folders"},
                {eDrillDownObjectCategory.publishedApps, "ProcessGroups"},
                {eDrillDownObjectCategory.applicationPools, "ProcessGroups"},
                {eDrillDownObjectCategory.avdRemoteApps, "ProcessGroups"},
                {eDrillDownObjectCategory.netScalers, "NetScalers"},
                {eDrillDownObjectCategory.loadBalancers, "LoadBalancers"},
                {eDrillDownObjectCategory.gateways, "Gateways"},
                {eDrillDownObjectCategory.cloudConnectors, "ComputerView"},
                {eDrillDownObjectCategory.brokers, "ComputerView"},
                {eDrillDownObjectCategory.connectionServers, "ComputerView"},
                {eDrillDownObjectCategory.avdWorkspaces, "AvdWorkspaces"},
                {eDrillDownObjectCategory.avdApplicationGroups, "AvdApplicationGroups"},
                {eDrillDownObjectCategory.avdHostPools, "AvdHostPools"},
                {eDrillDownObjectCategory.gpus, "GPUs"},
                {eDrillDownObjectCategory.vgpus, "vGPUs"},
                {eDrillDownObjectCategory.UnifiedAccessGateway, "UAGs"}
            };
        /// <summary>
        /// Renames backend property names to the names the JSON output uses. VMHostCount and
        /// VMCount both become "vms", so an entity holding both ends up with only one of them.
        /// </summary>
        private readonly Dictionary<string, string> topologyPropertiesPatchedToBackend = new Dictionary<string, string>() {
                { "Machines", "allComputers" },
                { "ManagedComputerCount", "agents" },
                { "VMHostCount", "vms"},
                { "vdaMachines", "vdas"},
                { "AwsInstances", "awsInstances"},
                {"VMCount", "vms"},
                {"TotalSessions", "sessions"},
                {"UserSessions", "userSessions"},
                { "HzTotalUserSessions", "hzSessions"},
                { "HostCount", "hosts"},
                { "DatastoreCount", "datastores"},
                { "DatastoreName", "name"},
                { "GPUs", "gpus"},
                { "vGPUs", "vgpus"}
        };

        public TopologyJsonConverter(IPresetResolver presetResolve)
        {
            _presetResolver = presetResolve;
        }
        /// <summary>
        /// Overrides for particular category and technology pairs. For example, eucSites with Avd
        /// reads "AvdWorkspaces" instead of the generic "Folders".
        /// </summary>
        private static readonly Dictionary<(eDrillDownObjectCategory, DrillDownTechnology), string> objectTypeSpecificTable = new Dictionary<(eDrillDownObjectCategory, DrillDownTechnology), string> {
            { (eDrillDownObjectCategory.eucSites, DrillDownTechnology.Avd), "AvdWorkspaces" },
        };

        //changing backend prop name to FE
        private string GetCuPropertyToJson(string backendName)
        {
            var result = backendName;
            // Names without an entry pass through unchanged: "HostCount" becomes "hosts", while
            // any unlisted name keeps its original spelling.
            if (topologyPropertiesPatchedToBackend.TryGetValue(backendName, out string value))
            {
                result = value;
            }
            return result;
        }

        //Returns jobject of the entity datastructure, returns null if no properties found
        private JObject GetJsonOfEntity(EntityRecordData e, bool excludeZeroValues = false)
        {
            var newObject = new JObject();

            // Properties whose value is null are dropped entirely rather than written as JSON
            // null.
            foreach (var item in e.Record.Properties)
            {
                JToken token = new JObject();
                if (item.Value != null)
                {
                    // Performance counters are reduced to their current value; with
                    // excludeZeroValues set, a counter reading 0 is omitted from the output.
                    if (item.Value is PerfData)
                    {
                        var value = ((PerfData)item.Value).fCurrentValue;
                        if (excludeZeroValues && value == 0)
                            continue;

                        // Enter perfcounter value to expected token value
                        token = JToken.FromObject(value);
                    }
                    else
                        token = JToken.FromObject(item.Value);


                    var propertyName = GetCuPropertyToJson(item.PropertyName);
                    // The indexer overwrites, so when two backend names rename to the same key,
                    // the property enumerated later wins.
                    newObject[propertyName] = token;
                }
            }

            // No values found
            if (newObject.Count == 0)
                return null;


            // Type, info and nodeId are added only after the empty check above, so an entity with
            // metadata but no surviving properties yields null and is omitted by the callers.
            newObject["type"] = e.RelationType.ToString();

            if (e.Info != null)
            {
                var info = new JObject();
                foreach (var item in e.Info) info.Add(item.Key, JToken.FromObject(item.Value));

                newObject["info"] = info;
            }

            if (!string.IsNullOrEmpty(e.NodeId))
            {
                newObject["nodeId"] = e.NodeId;
            }

            return newObject;
        }

        //Visualizer desires show all categories and not reduce/group them
        private bool ShouldSkipMapping(eDrillDownObjectCategory category, eRelationType realtionType)
        {
            // Example: a machines record related as a neighbor returns true and is nested under
            // "items"; the same record in a hierarchy relation returns false and is written flat.
            var result = (category == eDrillDownObjectCategory.sessions ||
                category == eDrillDownObjectCategory.machines ||
                category == eDrillDownObjectCategory.disks) && realtionType != eRelationType.hierarchy;

            return result;
        }

        //Key is the category of the EntityRecordData object. 
        //Values are the properties of the EntityRecordData
        private void Map(IEnumerable<EntityRecordData> data, JObject json)
        {
            // Serialize the select data to json objec
            var groupedData = data.Select(e => Tuple.Create(EntityToCategoryMappers.GetCategory(e.EntityType), e)).GroupBy(item => item.Item1);
            // Groups come from EntityToCategoryMappers.GetCategory, so different entity types can
            // share one category group.
            groupedData.ForEach(ca =>
            {
                var arrayEntity = ca.ToList();
                if (arrayEntity != null && arrayEntity.Count > 0)
                {
                    // Only the first record's relation type decides how the whole group is
                    // written.
                    if (ShouldSkipMapping(ca.Key, arrayEntity.First().Item2.RelationType))
                    {
                        var hierarchy = new JObject();
                        arrayEntity.ForEach(l =>
                        {
                            // Zero counters are always excluded for these nested records, and each
                            // is keyed by its EntityType; JObject.Add throws if two records share
                            // an EntityType.
                            var entityJson = GetJsonOfEntity(l.Item2, true);
                            if (entityJson != null && entityJson.Count > 0)
                                hierarchy.Add(l.Item2.EntityType.ToString(), entityJson);
                        });


                        if (hierarchy?.Count > 0)
                        {
                            var result = new JObject();
                            result.Add("items", hierarchy);
                            // The wrapper is labelled hierarchy even though this branch is taken
                            // only for non-hierarchy relations.
                            result.Add("type", eRelationType.hierarchy.ToString());

                            json.Add(ca.Key.ToString(), result);
                        }
                    }
                    else
                    {
                        arrayEntity.ForEach(l =>
                        {
                            // Neighbor records drop zero-valued counters, while hierarchy records
                            // keep them.
                            var neighbor = l.Item2.RelationType != eRelationType.hierarchy;


                            var item = GetJsonOfEntity(l.Item2, neighbor);
                            if (item != null && item.Count > 0)
                                json.Add(l.Item1.ToString(), item);
                        });
                    }
                }
            });
        }


        /// <summary>
        /// Builds the result only from the records; ddParams, options and flag do not influence the
        /// output.
        /// </summary>
        public JObject Map(IEnumerable<EntityRecordData> data, DrilldownParams ddParams, QueryJsonOptions options, CounterOptionsFlag flag = CounterOptionsFlag.None)
        {
            JObject json = new JObject();
            Map(data, json);
            return json;

        }

        public DrilldownParams Map(TopologyJsonRequest req)
        {
            // Headers are read before the body check, so a request without headers or a user fails
            // here regardless of its body.
            var ddParams = new DrilldownParams()
            {
                Schema = "Main",
                Upn = req.headers.user.upn,
                UserContext = PrincipleContext.FromUserAuthObject(req.headers.user, null, req.headers.roles),
                requestId = req.headers.requestId
            };

            if (req.body != null)
            {
                // Errors accumulate into this message and are thrown together after the
                // object-type checks.
                var errorMessage = string.Empty;
                // Set drill down parametes
                if (!Enum.TryParse(req.body.objectType, true, out eDrillDownObjectCategory objectType))
                    errorMessage += $"The object type [{req.body.objectType}] is not recognized.";
                else if (!objectTypeTable.ContainsKey(objectType))
                    errorMessage += $"The given object [{objectType}] is not mapped to table.";
                else
                {
                    // Every resolved type except machines and sessions is queried as a single
                    // node; Options is created first if absent.
                    if (!objectType.Equals(eDrillDownObjectCategory.machines) && !objectType.Equals(eDrillDownObjectCategory.sessions))
                    {
                        if (ddParams.Options == null) ddParams.Options = new QueryOptions();
                        ddParams.Options.SingleNodeQuery = true;
                    }

                    // The parse result is not checked, so an unrecognized or missing technology
                    // leaves technology at its enum default, and that default is used for the
                    // override lookup and GetCuEntity.
                    var tech = Enum.TryParse(req.body.objectTechnology, true, out DrillDownTechnology technology);
                    ddParams.Table = objectTypeTable[objectType];

                    if (objectTypeSpecificTable.TryGetValue((objectType, technology), out string specificTable))
                    {
                        ddParams.Table = specificTable;
                    }

                    ddParams.cuEntityType = EntityToCategoryMappers.GetCuEntity(objectType, technology);
                    ddParams.KeyValue = req.body.objectGuid;
                    ddParams.KeyName = "ObjectGuid";
                }

                // Thrown with the DrilldownNotFoundObject code; when the body is null no table or
                // key is set and no error is raised.
                if (!string.IsNullOrEmpty(errorMessage))
                    throw new DrilldownException(errorMessage, Convert.ToInt32(SolveMonitorErrorCode.DrilldownNotFoundObject));

            }

            // The null-conditional allows a missing body here; node ids are included if either
            // mapNodes or showNodeId is set.
            if(req.body?.options != null)
            {
                ddParams.IncludeNodeId = req.body.options.mapNodes || req.body.options.showNodeId;
                ddParams.ExptectedNode = req.body.options.drillDownOrigin;
            }
            return ddParams;
        }
    }
}
