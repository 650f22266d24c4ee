/*
 * Base for hops that resolve related records themselves. TraverseAsync takes the context's current
 * record, gets its related records from the subclass and passes them with the handler to
 * TraverseLocally.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public abstract class LocalRelationHop : RelationHop
    {

        protected abstract IEnumerable<paRecord> GetRelatedRecords(paRecord current);

        public override async Task<List<T>> TraverseAsync<T>(TraversalContext traversalContext, ITraversalOperationHandler<T> operationHandler)
        {
            paRecord current = traversalContext.Current;
            IEnumerable<paRecord> related = GetRelatedRecords(current);
            return await TraverseLocally<T>(traversalContext, operationHandler, related);
        }
    }
}
