/*
 * Holds the state of one step of a graph traversal: the record being visited, the target node, the
 * direction, the operation and an optional fixed path. Each Hop builds a fresh context for the
 * next record. The result is either a local TraversalContext or a serializable
 * TraversalContextDescriptor for a remote instance. It copies the shared settings and advances
 * PathIndex when the table changes.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Schema;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Web;
using ProtoBuf;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Security;
using CalnoRix.ZalriVio.Client.Utils;

// ReSharper disable ConvertIfStatementToSwitchStatement

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class TraversalContext
    {
        public TraversalContext()
        {
        }

        public paRecord Current { get; set; }

        public EntityNode TargetNode { get; set; }

        public string PreviousNode { get; set; }

        public bool AllowRecursion { get; set; }

        public TraverseDirection Direction { get; set; }

        public TraverseOperation OperationType { get; set; }

        public ZalriVioRecordData OriginData { get; set; }

        public EntityNode[] Path { get; set; }

        /// <summary>
        /// Minus one means no fixed path is being followed; both Hop overloads advance the index
        /// only when it is zero or more.
        /// </summary>
        public int PathIndex { get; set; } = -1;

        public bool IsTargetNode(EntityNode target)
        {
            // Compares by reference, so a different EntityNode instance describing the same table
            // does not count as the target.
            return ReferenceEquals(this.TargetNode, target);
        }

        public TraversalContext Hop(paRecord next)
        {
            var newContext = new TraversalContext();
            newContext.PreviousNode = this.Current.EntityName;
            newContext.Current = next;
            newContext.TargetNode = this.TargetNode;
            newContext.OriginData = this.OriginData;
            newContext.Direction = this.Direction;
            newContext.OperationType = this.OperationType;
            newContext.AllowRecursion = this.AllowRecursion;
            // The Path array is shared with the new context, not copied.
            newContext.Path = this.Path;
            newContext.PathIndex = this.PathIndex;

            // Example: with PathIndex 0, a hop from Folders to Sites gives 1, and a further hop
            // from Sites to Sites keeps 1.
            if (newContext.PathIndex >= 0)
            {
                if (next.EntityName != newContext.PreviousNode)
                {
                    newContext.PathIndex++;
                }
            }

            return newContext;
        }

        public TraversalContextDescriptor Hop(EntityInstanceId next)
        {
            var newContext = new TraversalContextDescriptor();

            // PreviousTableName stays null when next is the very instance being visited, with the
            // same table and the same ID.
            if (next.TableName != this.Current.EntityName || next.Id != this.Current.ID)
            {
                newContext.PreviousTableName = this.Current.EntityName;
            }

            newContext.Current = next;
            newContext.TargetTableName = this.TargetNode.TableName;
            newContext.OriginData = this.OriginData;
            newContext.Direction = (int)this.Direction;
            newContext.OperationType = (int)this.OperationType;
            newContext.AllowRecursion = this.AllowRecursion;
            // EntityNode entries are reduced to table names for serialization, and a null Path
            // becomes an empty array.
            newContext.Path = this.Path?.Select(c => c.TableName).ToArray() ?? Array.Empty<string>();
            newContext.PathIndex = this.PathIndex;
            if (newContext.PathIndex >= 0)
            {
                if (next.TableName != newContext.PreviousTableName)
                {
                    newContext.PathIndex++;
                }
            }

            return newContext;
        }

        private string DebugDescribe()
        {
            return $"table={this.Current.EntityName} id={this.Current.ID} caption={this.Current.Identity}";
        }

        internal bool IsPreviousNodeTable(EntityNode node)
        {
            // Returns false for a null or empty PreviousNode; otherwise it does a case-sensitive
            // string comparison against the node's table name.
            return !string.IsNullOrEmpty(this.PreviousNode)
                && string.Compare(this.PreviousNode, node.TableName) == 0;
        }
    }
}
