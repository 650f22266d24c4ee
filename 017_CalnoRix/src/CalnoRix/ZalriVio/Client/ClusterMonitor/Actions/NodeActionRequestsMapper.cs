/*
 * Groups requests by node Id and then by action Id, using two nested dictionaries with no locking.
 * Each subclass says where the two Ids come from: the Entry of an execute-action request, or the
 * message request itself. The data can then be read per node, per action, or in chunks of a node's
 * requests.
 */
using System.Collections.Generic;
using System.Linq;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class NodeActionsRequests : NodeRequestMapper<ExecuteActionRequest>
    {
        protected override string ExtractActionId(ExecuteActionRequest req)
        {
            return req.Entry.Id;
        }

        protected override string ExtractNodeId(ExecuteActionRequest req)
        {
            return req.Entry.NodeId;
        }
    }

    public class NodeMessagesRequests : NodeRequestMapper<MessageRequestEntry>
    {
        protected override string ExtractActionId(MessageRequestEntry req)
        {
            return req.Id;
        }

        protected override string ExtractNodeId(MessageRequestEntry req)
        {
            return req.NodeId;
        }
    }

    public abstract class NodeRequestMapper<T> where T: new()  
    {
        /// <summary>
        /// The outer key is the node Id and the inner key is the action Id.
        /// </summary>
        protected Dictionary<string, Dictionary<string, T>> IndexedData =
            new Dictionary<string, Dictionary<string, T>>();

        public void Index(IEnumerable<T> requests)
        {
            requests.ForEach(req =>
            {
                var nodeId = ExtractNodeId(req);
                var actionId = ExtractActionId(req);
                // The inner dictionary is created the first time a node's request is seen.
                if (!IndexedData.TryGetValue(nodeId, out var nodeRequests))
                {
                    nodeRequests = new Dictionary<string, T>();
                    IndexedData.Add(nodeId, nodeRequests);
                }

                nodeRequests[actionId] = req; //* If an action with same id is issued, it will override the previous one
            });
        }

        public IEnumerable<string> GetNodeIds()
        {
            // Returns the live key collection, so enumerating it while Index adds a new node
            // throws InvalidOperationException.
            return IndexedData.Keys;
        }

        public IEnumerable<T> GetNodeActions(string nodeId)
        {
            if (IndexedData.TryGetValue(nodeId, out var nodeRequests))
                return nodeRequests.Values;

            // An unknown node gives an empty sequence, not null.
            return new T[0];
        }

        public T GetNodeActionById(string nodeId, string actionId)
        {
            if (IndexedData.TryGetValue(nodeId, out var nodeRequests))
            {
                if (nodeRequests.TryGetValue(actionId, out var request))
                {
                    return request;
                }
                
            }

            // Returns default(T), which is null for reference types, when either the node or the
            // action is missing.
            return default(T);
        }
        

        /// <summary>
        /// The chunks are built lazily. For example, 5 requests with chunkSize 2 give chunks of 2,
        /// 2 and 1. chunkSize must be positive: with 0, Skip never shrinks the sequence and empty
        /// chunks are yielded without end.
        /// </summary>
        public IEnumerable<IEnumerable<T>> GetNodeRequestsChunks(string nodeId, int chunkSize)
        {
            var nodeRequests = GetNodeActions(nodeId);
            while (nodeRequests.Any())
            {
                var chunk = nodeRequests.Take(chunkSize);
                yield return chunk;
                nodeRequests = nodeRequests.Skip(chunkSize);
            }
        }

        protected abstract string ExtractActionId(T req);

        protected abstract string ExtractNodeId(T req);
    }

}
