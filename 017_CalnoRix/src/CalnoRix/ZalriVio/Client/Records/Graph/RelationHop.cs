/*
 * Base for one edge between two entity nodes of a graph. A subclass finds the records reached from
 * the current one, and TraverseLocally continues the traversal at the Target node for each of
 * those records in order, concatenating the results. Graph is read from Source, so Source must be
 * set before Graph is used.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public abstract partial class RelationHop
    {
        private EntityNode _sourceNode;
        private EntityNode _targetNode;
        private TraverseDirection _direction;

        public EntityNode Source { get { return _sourceNode; } set { _sourceNode = value; } }
        public EntityNode Target { get { return _targetNode; } set { _targetNode = value; } }
        public TraverseDirection Direction { get { return _direction; } set { _direction = value; } }
        public EntityGraph Graph => Source.Graph;




        public abstract Task<List<T>> TraverseAsync<T>(TraversalContext traversalContext, ITraversalOperationHandler<T> operationHandler);


        protected async Task<List<T>> TraverseLocally<T>(TraversalContext traversalContext, ITraversalOperationHandler<T> operationHandler,IEnumerable<paRecord> records) {
            var result = new List<T>();
            foreach (var record in records) {
                // Each record gets its own child context from Hop, and the hops run one after
                // another rather than in parallel.
                result.AddRange(await Target.TraverseAsync<T>(traversalContext.Hop(record), operationHandler));
            }
            return result;
        }

        public bool IsPathTo(EntityNode target, TraverseDirection dir) {
            return Target.IsPathTo(target, dir);

        }
        
    }
}
