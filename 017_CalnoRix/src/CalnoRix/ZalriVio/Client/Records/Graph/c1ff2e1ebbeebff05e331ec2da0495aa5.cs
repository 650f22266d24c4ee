/*
 * Runs a cluster-action traversal from a protobuf-encoded request and returns the created action
 * descriptors as a DataContract-serialized buffer. ConnectAndRun decodes an ActionRequestContext
 * from the incoming stream. It pairs that context with the serializer's provider in a
 * GraphActionsTransformer and passes the transformer to the starting node's TraverseAsync. The
 * collected descriptors and their count go into the TraversalResult. SerializeHandler produces the
 * protobuf bytes that ConnectAndRun expects, and DeserializeResult reads its buffer back, so the
 * three methods form one encode, run and decode path. RelationQueryRequest is a message type that
 * carries both protobuf field numbers and DataContract members.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records.Associations;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class GraphActionSerializer : ITraversalOperationSerializer
    {
        /// <summary>
        /// Set once in the constructor and handed to every transformer that ConnectAndRun builds.
        /// </summary>
        private IClusterActionProvider provider;

        public GraphActionSerializer(IClusterActionProvider actionProvider)
        {
            Provider = actionProvider;
        }

        public IClusterActionProvider Provider
        {
            get { return provider; }
            private set { provider = value; }
        }

        /// <summary>
        /// Failures are reported through result.Errors rather than thrown. Success is set to true
        /// only after the buffer is written, so on failure it keeps whatever value result already
        /// had.
        /// </summary>
        public async Task ConnectAndRun(EntityNode startingPoint, TraversalContext context, Stream operationData, TraversalResult result)
        {
            try
            {
                // operationData must hold a protobuf ActionRequestContext, such as the bytes
                // returned by SerializeHandler.
                var requestContext = ProtoBuf.Serializer.Deserialize<ActionRequestContext>(operationData);
                GraphActionsTransformer handler = new GraphActionsTransformer { RequestContext = requestContext, Provider = provider };

                var results = await startingPoint.TraverseAsync(context, handler);
                // The count is recorded before serialization, so it is set even if writing the
                // buffer then fails.
                result.ItemCount = results.Count;

                using (MemoryStream ms = new MemoryStream())
                {
                    // The serializer's root type must match the List<T> that
                    // DeserializeResult<CreatedActionDescriptor> uses to read the buffer.
                    var resultSerializer = new DataContractSerializer(typeof(List<CreatedActionDescriptor>));
                    resultSerializer.WriteObject(ms, results);

                    result.Buffer = ms.ToArray();
                    result.Success = true;
                }
            }
            catch (AggregateException aex)
            {
                // Each inner exception becomes one entry of its message and stack trace joined by
                // CRLF, so an aggregate of three failures yields three entries.
                result.Errors = aex.InnerExceptions.Select(ie => ie.Message + "\r\n" + ie.StackTrace).ToArray();
                return;
            }
            catch (Exception ex)
            {
                // Any other exception yields a single-entry array.
                result.Errors = new[] { ex.Message + "\r\n" + ex.StackTrace };
                return;
            }
        }

        /// <summary>
        /// T must be the element type that ConnectAndRun serialized, CreatedActionDescriptor, or
        /// ReadObject will not match the root type.
        /// </summary>
        public List<T> DeserializeResult<T>(TraversalResult res)
        {
            var ms = new MemoryStream(res.Buffer);
            var ser = new DataContractSerializer(typeof(List<T>));
            var results = (List<T>)ser.ReadObject(ms);
            return results; 
        }
        /// <summary>
        /// Only the request context of a GraphActionsTransformer is encoded, giving the protobuf
        /// form that ConnectAndRun decodes.
        /// </summary>
        public byte[] SerializeHandler<T>(ITraversalOperationHandler<T> handler)
        {
            var convertedHandler = (handler as GraphActionsTransformer);
            MemoryStream ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, convertedHandler.RequestContext);
            return ms.ToArray();
        }
    }

    public class GraphActionsTransformer : ITraversalOperationHandler<CreatedActionDescriptor>
    {
        private IClusterActionProvider provider;
        private ActionRequestContext requestContext;

        public GraphActionsTransformer()
        {
        }

        public IClusterActionProvider Provider
        {
            get { return provider; }
            set { provider = value; }
        }

        public ActionRequestContext RequestContext
        {
            get { return requestContext; }
            set { requestContext = value; }
        }

        /// <summary>
        /// Produces one descriptor per record, in input order, from the provider using the shared
        /// request context.
        /// </summary>
        public List<CreatedActionDescriptor> Transform(IEnumerable<paRecord> records)
        {
            return records.Select(r => Provider.CreateAtomicAction(r, RequestContext)).ToList<CreatedActionDescriptor>();
        }
    }

    /// <summary>
    /// Protobuf field numbers 1 to 5 identify members on the wire, so renumbering them breaks
    /// reading of previously encoded data.
    /// </summary>
    [ProtoBuf.ProtoContract]
    [DataContract]
    public class RelationQueryRequest
    {
        [DataMember]
        [ProtoBuf.ProtoMember(1)]
        public EntityInstanceId Subject { get; set; }
        [DataMember]
        [ProtoBuf.ProtoMember(2)]
        public string TargetTable { get; set; }
        [ProtoBuf.ProtoMember(3)]
        [DataMember]
        public string[] Fields { get; set; }
        [DataMember]
        [ProtoBuf.ProtoMember(4)]
        public bool AllowRecursion { get; set; }
        [ProtoBuf.ProtoMember(5)]
        [DataMember]
        public int Direction { get; set; }



    }
}
