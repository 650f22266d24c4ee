/*
 * Serves the "actions-metadata" web-socket API. Each JSON query names an action, and Execute sends
 * it to one of three handlers. One reads an instruction's properties, one asks the local node to
 * validate graph data, and one runs a relation query on cluster nodes and merges their answers.
 * The cluster given to the constructor supplies both the node list and the local node. Exceptions
 * from the handlers reach the caller as JSON values, not as thrown exceptions.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.Instructions.Shared.Schema;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.DynamicSchema;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.WebSocket;
using CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class InstructionMetadataProvider : WebSocketProvider
    {
        private MonitorCluster _cluster;

        public InstructionMetadataProvider(IPresetResolver presetResolver, MonitorCluster cluster) : base(presetResolver, LogManager.GetLogger("InstructionMetadataProvider"))
        {
            APIName = "actions-metadata";
            _cluster = cluster;
        }

        /// <summary>
        /// Parsing and conversion happen before the try, so a query that is not a JSON object
        /// throws out of Execute instead of producing an error object. A missing action becomes the
        /// empty string, which matches no case and, like any unknown action, yields null.
        /// </summary>
        protected override object Execute(object query)
        {
            var input = JObject.Parse(query?.ToString() ?? "");
            var request1 = input.ToObject<ListInstructionsRequest>();

            var action = request1.action ?? String.Empty;
            try
            {
                switch (action)
                {
                    case "list-props":
                        {
                            return QueryInstructionProperties(request1.id);
                        }
                    case "test-graph":
                        {
                            return ValidateGraphData(request1);
                        }
                    case "query-graph":
                        {
                            return QueryGraph(request1);
                        }
                }

                return null;
            }
            catch (Exception e)
            {
                // An exception from any handler is returned as an object holding the exception's
                // type name, message and stack trace.
                return JToken.FromObject(new { type = e.GetType().Name, error = e.Message, stackTrace = e.StackTrace });
            }
        }

        /// <summary>
        /// Builds one relation request from the request's table, id, target and fields and sends it
        /// to the chosen nodes in parallel. Paths and records from all nodes are merged into one
        /// object with "paths" and "data", plus "errors" when a failing node reports them.
        /// </summary>
        private JObject QueryGraph(ListInstructionsRequest request)
        {
            var relationRequest = new RelationQueryRequest
            {
                Subject = new EntityInstanceId
                {
                    TableName = request.table,
                    Id = request.id,
                },
                TargetTable = request.target,
                Fields = request.fields,
            };
            var result = new JObject();
            try
            {
                IEnumerable<ClusterNode> nodes;
                // Relations of Folders are asked only of the node found for the FolderAggregation
                // role; every other table is queried on all cluster nodes.
                if (relationRequest.Subject.TableName == "Folders")
                {
                    nodes = _cluster.Controller.FindSingleRole(eRole.FolderAggregation).ItemToList(true);
                }
                else
                {
                    nodes = _cluster.Nodes.ToArray();
                }
                // Concurrent bags are used because the parallel loop adds to them from several
                // threads at once. The order of nodes and items is not kept.
                var records = new ConcurrentBag<ZalriVioRecordData>();
                var paths = new ConcurrentBag<string>();

                Parallel.ForEach(nodes, n =>
                {
                    var proxy = n.GetOrCreateClient<IGraphConnectorService>("GraphConnector", true).Proxy;
                    var relationResult = proxy.QueryRelations(relationRequest);

                    // Paths are kept even when a node reports failure, while records are taken
                    // only from nodes that report success.
                    if (relationResult.Paths != null)
                    {
                        relationResult.Paths.ForEach(p => paths.Add(p));
                    }

                    if (relationResult.Success)
                    {
                        relationResult.Data.ForEach(r => records.Add(r));
                    }
                    else
                    {
                        if (relationResult.HasError)
                        {
                            if (relationResult.Errors != null)
                            {
                                result["errors"] = JToken.FromObject(relationResult.Errors);
                            }
                        }

                    }
                });

                // A null field list becomes an empty one, so each merged record is mapped with an
                // empty field selection.
                var converter = new QueryJsonConverter(null, null, null);
                var queryParams = new QueryParams
                {
                    Fields = (request.fields ?? Array.Empty<string>()).Select(f => new QueryFieldsParams { FieldName = f }).ToArray()
                };
                var queryJsonOptions = new QueryJsonOptions();
                var mapped = records.Select(r => converter.Map(r, queryParams, queryJsonOptions, CounterOptionsFlag.None));
                var partialData = new JArray();
                mapped.ForEach(p => partialData.Add(p));

                result["paths"] = JToken.FromObject(paths.ToArray());
                result["data"] = partialData;
            }
            catch (Exception e)
            {
                // Parallel.ForEach wraps a node's exception in an AggregateException, so the
                // message stored here may be that wrapper's. In that case "paths" and "data" are
                // not set.
                result["error"] = JToken.FromObject(e.Message);
                result["stacktrace"] = JToken.FromObject(e.StackTrace);
            }

            return result;
        }

        private object ValidateGraphData(ListInstructionsRequest request)
        {
            // Validation runs on the local node alone, and its result is returned unchanged.
            var proxy = _cluster.LocalNode.GetOrCreateClient<IGraphConnectorService>("GraphConnector", true).Proxy;
            var result = proxy.Validate();

            return result;
        }

        private JObject QueryInstructionProperties(string id)
        {
            var factory = InstructionFactory.CreateFactory();
            var instruction = factory.GetInstruction(id);

            // The properties are the values of the default property bag created by the
            // instruction's action event handler, wrapped as {"properties": [...]}.
            var token = JToken.FromObject(new { properties = instruction.GetActionEventHandler().CreateDefaultActionPropertyBag().Values.ToList() });

            // For script-based instructions, the argument descriptors of the SBA execution
            // descriptor are added under "sba". Each step of that chain may be null.
            if (instruction.IsSBA)
            {
                var sbaVersion = instruction.Tag as SBAVersion;
                var sbaDescriptor = sbaVersion?.SBADescriptor;
                var sbaArgumentDescriptors = sbaDescriptor?.ExecutionDescriptor?.Arguments?.Values?.ToList();
                var jsonProperties = (JObject)token;
                jsonProperties["sba"] = JToken.FromObject(sbaArgumentDescriptors);
            }
            return (JObject)token;
        }
    }
}
