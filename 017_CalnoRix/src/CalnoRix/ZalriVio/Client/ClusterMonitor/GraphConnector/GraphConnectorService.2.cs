/*
 * Starts graph traversals from a record's entity node toward a requested target table, either to
 * create actions or to query fields. Both methods fill a TraversalContext from the record, the
 * request and the service's direction field. They then call TraverseAsync on the graph node named
 * by the record's EntityName, passing a handler for that operation.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.MonitorData.Entities.Common.IPForm;
using CalnoRix.ZalriVio.MonitorData.Entities.Common.IPForm.Actions;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector
{
    public partial class GraphConnectorService : IGraphConnectorService
    {
        /// <summary>
        /// Returns whatever action descriptors the traversal's GraphActionsTransformer produces.
        /// </summary>
        public async Task<List<CreatedActionDescriptor>> ResolveTraverseActionCreationAsync(ZalriVioRecord record, ActionsTraverseRequestContext requestContext)
        {
            TraversalContext context = new TraversalContext();
            context.Current = record;
            // The target node is looked up by table name and only set on the context; traversal
            // starts from the record's own entity node.
            context.TargetNode = graph.GetNode(requestContext.TargetTable);
            context.AllowRecursion = requestContext.AllowRecursion;
            context.Direction = direction.Direction;
            // The path is copied into an array, and PathIndex 0 starts at its first node.
            context.Path = direction.GetNodes().ToArray();
            context.PathIndex = 0;

            // The operation type tells the traversal which kind of work to do, so it must match
            // the handler passed below.
            context.OperationType = TraverseOperation.ActionCreation;

            var actionsTransformer = new GraphActionsTransformer();
            // The transformer gets the full request context and the provider for building actions.
            actionsTransformer.RequestContext = requestContext;
            actionsTransformer.Provider = provider;

            var actions = await graph.GetNode(record.EntityName).TraverseAsync(context, actionsTransformer);

            return actions;
        }

        /// <summary>
        /// Same context setup as the action method, but returns record data gathered by a
        /// QueryOperationHandler.
        /// </summary>
        public async Task<List<ZalriVioRecordData>> ResolveTraverseQueryAsync(ZalriVioRecord record, QueryOperationRequestContext requestContext)
        {
            TraversalContext context = new TraversalContext();
            context.Current = record;
            context.TargetNode = graph.GetNode(requestContext.TargetTable);
            context.AllowRecursion = requestContext.AllowRecursion;
            context.Direction = direction.Direction;
            context.Path = direction.GetNodes().ToArray();
            context.PathIndex = 0;

            context.OperationType = TraverseOperation.Query;

            var queryOperationHandler = new QueryOperationHandler();
            // Only the requested Fields are handed to the handler.
            queryOperationHandler.Fields = requestContext.Fields;

            var fields = await graph.GetNode(record.EntityName).TraverseAsync(context, queryOperationHandler);

            return fields;

        }
    }
}
