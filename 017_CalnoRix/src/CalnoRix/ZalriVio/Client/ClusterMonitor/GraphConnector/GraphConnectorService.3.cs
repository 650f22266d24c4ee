/*
 * Turns a graph request into a traversal of the schema graph that starts at the node for the
 * current record's entity and heads toward the request's target table. Both entry points build the
 * same kind of traversal context from the trace's direction and node path, starting at path index
 * 0, and honour the request's recursion flag. They differ only in operation type and in the
 * transformer that shapes the results: created action descriptors built with the service's
 * provider, or record data limited to the requested fields.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector
{
    public partial class GraphConnectorService : IGraphConnectorService
    {
        public async Task<List<CreatedActionDescriptor>> CreateActions(RecordDescriptor current, GraphTrace trace, RequestContext requestContext)
        {
            var context = new TraversalContext
            {
                Current = current,
                TargetNode = schemaGraph.GetNode(requestContext.TargetTable),
                AllowRecursion = requestContext.AllowRecursion,
                Direction = trace.Direction,
                Path = trace.GetNodes().ToArray(),
                PathIndex = 0,
                OperationType = TraverseOperation.ActionCreation
            };

            var transformer = new GraphActionsTransformer
            {
                RequestContext = requestContext,
                Provider = provider
            };

            // The start node is looked up by the current record's entity name; the context's
            // operation type and the transformer decide what the traversal collects.
            var actions = await schemaGraph.GetNode(context.Current.EntityName)
                .TraverseAsync<CreatedActionDescriptor>(context, transformer);

            return actions;
        }

        public async Task<List<ZalriVioRecordData>> Query(RecordDescriptor current, GraphTrace trace, RequestContext requestContext)
        {
            var context = new TraversalContext {
                Current = current,
                TargetNode = schemaGraph.GetNode(requestContext.TargetTable),
                AllowRecursion = requestContext.AllowRecursion,
                Direction = trace.Direction,
                Path = trace.GetNodes().ToArray(),
                PathIndex = 0,
                OperationType = TraverseOperation.Query,
            };

            // The query handler receives only the requested fields; unlike action creation, it
            // gets neither the request context nor the provider.
            var transformer = new QueryOperationHandler
            {
                Fields = requestContext.Fields,
            };

            var result = await schemaGraph
                .GetNode(context.Current.EntityName)
                .TraverseAsync<ZalriVioRecordData>(context, transformer);

            return result;
        }
    }
}
