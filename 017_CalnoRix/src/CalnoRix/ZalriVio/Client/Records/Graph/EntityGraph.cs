/*
 * Registry of entity nodes keyed both by table name and by entity type, plus one serializer per
 * traversal operation. It also holds the records DB, the association manager and the repository
 * tree that the hops reach through Source.Graph. ProcessAllNodes wires the nodes together in three
 * ordered passes.
 */
using System.Linq;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
	public class EntityGraph
	{
        internal Dictionary<string, EntityNode> NodesByTable = new Dictionary<string, EntityNode>();
		internal Dictionary<CalnoRix.ZalriVio.eEntityType, EntityNode> NodesByType = new Dictionary<CalnoRix.ZalriVio.eEntityType, EntityNode>();
		internal Dictionary<TraverseOperation, ITraversalOperationSerializer> SerializersByOperation = new Dictionary<TraverseOperation, ITraversalOperationSerializer>();

		public EntityGraph()
		{ }

		CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB _RecordsDB;
		public CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB RecordsDB
		{
			get { return _RecordsDB; }
			set { _RecordsDB = value; }
		}

        CalnoRix.ZalriVio.Client.Records.Associations.IAssociationNodeManager _AssociationManager;
        public CalnoRix.ZalriVio.Client.Records.Associations.IAssociationNodeManager AssociationManager
        {
            get { return _AssociationManager; }
            internal set { _AssociationManager = value; }
        }

        IRepositoryTree _RepositoryTree;
        public IRepositoryTree RepositoryTree
        {
            get { return _RepositoryTree; }
            internal set { _RepositoryTree = value; }
        }

        /// <summary>
        /// Three full passes in turn: register incoming hops, link branch nodes, then link
        /// associations. Each pass finishes on every node before the next pass begins.
        /// </summary>
        internal void ProcessAllNodes()
        {
            var nodes = GetNodes();

            nodes.ForEach(n => n.RegisterIncomingHops());
            nodes.ForEach(n => n.LinkBranchNodes());
            nodes.ForEach(n => n.LinkAssociations());
        }

        public List<EntityNode> GetNodes()
        {
            // Returns a new list built from the table-keyed dictionary, so entries only in
            // NodesByType are not included.
            return NodesByTable.Values.ToList();
        }
        
        public EntityNode GetNode(paRecord record)
		{
			EntityNode node;
			// The lookup tries the record's table name first and falls back to its entity type; it
			// returns null if neither matches.
			if (NodesByTable.TryGetValue(record.EntityName, out node) || NodesByType.TryGetValue(record.EntityType, out node))
			{
				return node;
			}
			return null;
        }

        public EntityNode GetNode(string table)
        {
            EntityNode node;
            // Leaves node null when the table is not registered.
            NodesByTable.TryGetValue(table, out node);
            return node;
        }

        public ITraversalOperationSerializer GetOperationSerializer(TraverseOperation op)
		{
			ITraversalOperationSerializer ser;
			// Returns null when no serializer is registered for the operation.
			SerializersByOperation.TryGetValue(op, out ser);
			return ser;
		}
	}
}
