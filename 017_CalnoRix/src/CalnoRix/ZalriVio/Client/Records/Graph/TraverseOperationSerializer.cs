/*
 * Defines how a traversal operation travels as data. A handler that turns records into a List<T>
 * is serialized to bytes. ConnectAndRun then takes a starting EntityNode, a context, the operation
 * data as a Stream and a TraversalResult. DeserializeResult turns that TraversalResult back into a
 * List<T>.
 */
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public interface ITraversalOperationHandler<T>
    {
        List<T> Transform(IEnumerable<paRecord> records);
    }

    public interface ITraversalOperationSerializer
    {
        byte[] SerializeHandler<T>(ITraversalOperationHandler<T> handler);
        List<T> DeserializeResult<T>(TraversalResult res);
        Task ConnectAndRun(EntityNode startingPoint,
            TraversalContext context, Stream operationData,
            TraversalResult result);
    }
}
