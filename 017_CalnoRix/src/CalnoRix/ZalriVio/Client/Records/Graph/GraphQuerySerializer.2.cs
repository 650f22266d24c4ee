using ProtoBuf;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.Graph;

/// <summary>
/// this class know how to parse QueryOperationHandler sent from client and
/// how to serialize the query result to be sent back to the client
/// </summary>
/// <seealso cref="ITraversalOperationSerializer" />
public partial class GraphQuerySerializer : ITraversalOperationSerializer
{
    public async Task HandleQueryOperationHandler([NotNull] System.IO.Stream traversalPattern, [NotNull] IRecordGraph graph, [NotNull] Traversal traversal, [NotNull] TraversalOperationData data)
    {
        try
        {
            // The stream must hold a protobuf-serialized QueryOperationHandler.
            var handlers = Serializer.Deserialize<QueryOperationHandler>(traversalPattern);

            var Records = await graph.TraverseAsync<ZalriVioRecordData>(traversal, handlers);

            // ItemCount is set before serializing, so a failure later in the block can leave it
            // set without Success.
            data.ItemCount = Records.Count;

            var ms = new MemoryStream();

            Serializer.Serialize(ms, Records);

            data.Buffer = ms.ToArray();
            // Success is set only after the buffer is filled; on error it stays unset.
            data.Success = true;
        }
        catch (AggregateException ae)
        {
            // Only the inner messages are kept, one error entry per inner exception.
            data.Errors = ae.InnerExceptions.Select(inner => inner.Message).ToArray();
        }
        catch (Exception ex)
        {
            // A single entry carrying message and stack trace, separated by CRLF.
            data.Errors = [$"{ex.Message}\r\n{ex.StackTrace}"];
        }
    }
}
