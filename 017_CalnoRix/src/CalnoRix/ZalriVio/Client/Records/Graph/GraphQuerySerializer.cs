/*
 * Runs a protobuf-encoded query handler against a starting entity node and packs the outcome into
 * a TraversalResult. It also provides the matching client-side steps: encoding a handler into
 * bytes and decoding a result buffer into a typed list. SerializeHandler produces the bytes that
 * ConnectAndRun reads, and ConnectAndRun fills the Buffer that DeserializeResult reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ProtoBuf;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public partial class GraphQuerySerializer :
     ITraversalOperationSerializer
    {
        public GraphQuerySerializer()
            {
            }

            public async Task ConnectAndRun(
                EntityNode startingPoint,
                TraversalContext context,
                Stream operationData,
                TraversalResult
                    result)
            {
                // Failures are not thrown to the caller. They go into result.Errors as message
                // plus stack trace, Success stays unset, and ItemCount may already have been
                // written.
                try
                {
                    QueryOperationHandler handler = Serializer.Deserialize<QueryOperationHandler>(operationData);
                   List<ZalriVioRecordData> results = await startingPoint.TraverseAsync<ZalriVioRecordData>(context,handler);
                   result.ItemCount = results.Count; 

                   var ms = new MemoryStream();
                   Serializer.Serialize(ms, results);
                   result.Buffer = ms.ToArray();
                   result.Success = true;
                }
                catch (AggregateException aggregate)
                {
                    // Each inner exception becomes its own entry.
                    result.Errors = aggregate.InnerExceptions.Select(e => e.Message + "\r\n" + e.StackTrace).ToArray();
                }
                catch (Exception ex)
                {
                    result.Errors = new string[] { ex.Message + "\r\n" + ex.StackTrace };
                }
            }


            public List<T> DeserializeResult<T>(TraversalResult res)
            {
                return Serializer.Deserialize<List<T>>(new MemoryStream(res.Buffer));
            }


            public byte[] SerializeHandler<T>(ITraversalOperationHandler<T> handler )
            {
                // Any handler that is not a QueryOperationHandler becomes null here.
                QueryOperationHandler qhandler = handler as QueryOperationHandler;
                MemoryStream ms = new MemoryStream();
                Serializer.Serialize(ms, qhandler);
                return ms.ToArray();
            }
    }
}
