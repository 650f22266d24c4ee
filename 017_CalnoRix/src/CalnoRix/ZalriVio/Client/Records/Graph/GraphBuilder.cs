/*
 * Builds an EntityGraph whose nodes are schema tables and named associations, and whose edges are
 * typed hops that say how to get from records of one table to related records of another. Build
 * copies the shared services onto the graph, installs the serializers, reads the schema to create
 * nodes, and then registers every hop through a fluent chain. Each chain call changes the cursor
 * fields _source, _to and _direction, so From and To must run before the hop method. The direction
 * is never reset by From or To, so it carries over from the previous chain. Finished hops are
 * filed into the source node's Upwards, Downwards, Sideways or Loopback list, and ProcessAllNodes
 * runs once at the end.
 */
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.SQLite;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class GraphBuilder
    {
        private IRepositoryTree _tree;
        private IAssociationNodeManager _associations;
        private IRecordsDB _mainorPreviewDB;
        private IClusterController _controller;
        private EntityGraph _graph;
        /// <summary>
        /// Maps each association name to its descriptor. ReadSchema fills it, and AddNode reads it,
        /// so ReadSchema must run before any node is added.
        /// </summary>
        private Dictionary<string, NamedAssociationDescriptor> _ass;
        /// <summary>
        /// Maps each member table name to the name of its association. If a table belongs to
        /// several associations, the last one read wins.
        /// </summary>
        private Dictionary<string, string> _tToAss;
        private IClusterActionProvider _actionsProvider;
        /// <summary>
        /// Cursor node that the next hop starts from. From sets it, and every hop method reads it.
        /// </summary>
        private EntityNode _source;

        public GraphBuilder()
        {
            // The builder creates one graph, and Build fills that same instance and returns it.
            _graph = new EntityGraph();
        }

        public IRepositoryTree RepositoryTree
        {
            get => _tree;
            internal set => _tree = value;
        }

        public IAssociationNodeManager AssociationManager
        {
            get => _associations;
            internal set => _associations = value;
        }

        public IRecordsDB RecordsDB
        {
            get => _mainorPreviewDB;
            internal set => _mainorPreviewDB = value;
        }

        public IClusterController Controller
        {
            get => _controller;
            internal set => _controller = value;
        }

        public IClusterActionProvider ActionProvider
        {
            get => _actionsProvider;
            internal set => _actionsProvider = value;
        }
        public void ReadSchema()
        {
            var ass = ZalriVioSchemaFactory.Schema.GetNamedAssoications();
            _ass = ass.ToDictionary(p => p.Name);

            _tToAss = new Dictionary<string, string>();
            // Indexer assignment is used rather than Add, so a table listed under two associations
            // overwrites the earlier entry instead of throwing.
            foreach (var a in ass)
                foreach (var m in a.Memebers)
                    _tToAss[m.Table] = a.Name;

            //Build Nodes
            foreach (var a in ass)
                AddNode(a.Name);

            // Association nodes are created first and member tables second. A name in both sets
            // ends up with the member-table node.
            foreach (var m in _tToAss.Keys)
                AddNode(m);
        }

        /// <summary>
        /// Add node to graph
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public EntityNode AddNode(string table)
        {
            var node = new EntityNode
            {
                TableName = table,
                Entity = ZalriVioSchema.TableNameToEntityType(table),
                IsAssociation = _ass.ContainsKey(table),
                Graph = _graph
            };

            node.Upwards = new List<RelationHop>();
            node.Downwards = new List<RelationHop>();
            node.Sideways = new List<RelationHop>();
            node.Loopback = new List<RelationHop>();

            // Adding a table that already exists replaces its node, along with its empty hop
            // lists. NodesByType is keyed by entity type, so tables that map to the same type
            // leave only the last one there.
            _graph.NodesByTable[table] = node;
            _graph.NodesByType[node.Entity] = node;
            return node;
        }

        /// <summary>
        /// Cursor target and direction for the fluent chain. _direction keeps its last value until
        /// Up or Down is called again.
        /// </summary>
        EntityNode _to;
        TraverseDirection _direction;

        /// <summary>
        /// Add node to traverse from or create new
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public GraphBuilder From(string table)
        {
            // An existing node is reused, so hops registered in separate chains build up on the
            // same node.
            if (!_graph.NodesByTable.TryGetValue(table, out _source))
                _source = AddNode(table);

            return this;
        }

        /// <summary>
        /// Add node to traverse to or create new
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public GraphBuilder To(string table)
        {
            if (!_graph.NodesByTable.TryGetValue(table, out _to))
                _to = AddNode(table);

            return this;
        }

        public GraphBuilder Up()
        {
            _direction = TraverseDirection.Up;
            return this;
        }

        public GraphBuilder Down()
        {
            _direction = TraverseDirection.Down;
            return this;
        }

        /// <summary>
        /// Registers a hop that takes the value of valueField on a source record and looks up
        /// target records whose indexedField matches it. The optional filter receives both records
        /// and can reject a pair.
        /// </summary>
        public GraphBuilder DoIndexQuery(string valueField, string indexedField, Func<paRecord, paRecord, bool> filter = null)
        {
            var hop = new QueryRelationHop()
            {
                Source = _source,
                Target = _to,
                ValueFieldOnSource = valueField,
                IndexedFieldOnTarget = indexedField,
                Direction = _direction,
                Filter = filter
            };

            AddHopToNode(hop);

            return this;
        }

        /// <summary>
        /// Side hops skip AddHopToNode, so they always land in Sideways, even when source and
        /// target are the same node.
        /// </summary>
        public GraphBuilder AddSideHop(RelationHop hop)
        {
            hop.Source = _source;
            hop.Target = _to;
            hop.Direction = TraverseDirection.Side;
            hop.Source.Sideways.Add(hop);
            return this;
        }

        public GraphBuilder DoLambda<T>(System.Linq.Expressions.Expression<Func<T, IEnumerable<paRecord>>> mapper)
            where T : paRecord
        {
            // The expression is compiled once, when the hop is registered, rather than on every
            // traversal.
            var map = mapper.Compile();

            var hop = new LamdaRelationHop()
            {
                Source = _source,
                Target = _to,
                Direction = _direction,
                Mapper = r => map(r as T)
            };

            AddHopToNode(hop);


            return this;
        }

        /// <summary>
        /// For Up, the target is forced to Folders, overriding any earlier To call. For Down, the
        /// current _to is kept. For any other direction, nothing is registered.
        /// </summary>
        public GraphBuilder TreeHop()
        {
            if (this._direction == TraverseDirection.Up)
            {
                this.To("Folders");
                AddHopToNode(new UpTheTreeRelationHop(RepositoryTree, Controller)
                {
                    Source = this._source,
                    Target = this._to,
                    Direction = this._direction
                });
            }
            else if (this._direction == TraverseDirection.Down)
            {
                AddHopToNode(new DownTheTreeRelationHop(RepositoryTree, Controller)
                {
                    Source = this._source,
                    Target = this._to,
                    Direction = this._direction
                });
            }
            else
                return this;

            return this;
        }

        /// <summary>
        /// Single-record overload: the one mapped record is wrapped into a sequence with
        /// ItemToList, so it can share the hop type used for sequence mappers.
        /// </summary>
        public GraphBuilder DoLambda<T>(System.Linq.Expressions.Expression<Func<T, paRecord>> mapper) where T : paRecord
        {
            var map = mapper.Compile();

            var hop = new LamdaRelationHop()
            {
                Source = _source,
                Target = _to,
                Direction = _direction,
                Mapper = r => (map(r as T) as paRecord).ItemToList(true)
            };

            AddHopToNode(hop);


            return this;
        }

        /// <summary>
        /// A hop whose source and target are the same node goes to Loopback whatever its direction.
        /// Otherwise only Up and Down are filed, so any other direction adds nothing here.
        /// </summary>
        private static void AddHopToNode(RelationHop hop)
        {
            if (hop.Source == hop.Target)
            {
                hop.Source.Loopback.Add(hop);
                return;
            }
            switch (hop.Direction)
            {
                case TraverseDirection.Up:
                    hop.Source.Upwards.Add(hop);
                    break;
                case TraverseDirection.Down:
                    hop.Source.Downwards.Add(hop);
                    break;
            }
        }

        public EntityGraph Build()
        {
            // The services are attached before any hop is built, so hops can reach them through
            // the graph.
            _graph.RecordsDB = _mainorPreviewDB;
            _graph.AssociationManager = _associations;
            _graph.RepositoryTree = _tree;

            _graph.SerializersByOperation[TraverseOperation.Query] = new GraphQuerySerializer();
            _graph.SerializersByOperation[TraverseOperation.ActionCreation] = new GraphActionSerializer(ActionProvider);

            // Schema nodes must exist before the association loop below looks up _ass.
            ReadSchema();
            //Add Side Hops to associations
            foreach (var a in _ass.Values)
                foreach (var m in a.Memebers)
                {
                    // Each association–member pair gets two side hops: one from the association to
                    // the member table, and one back.
                    From(a.Name).To(m.Table).AddSideHop(new AssociationToMemberRelationHop(Controller, AssociationManager, a, m.Table));
                    From(m.Table).To(a.Name).AddSideHop(new MemberToAssociationRelationHop(Controller, AssociationManager, a));
                }

            // For example, a Computers record's objectId value is matched against the parentId
            // index of Processes, which yields that computer's processes.
            From("Computers").Down().To("Sessions").DoIndexQuery("objectId", "parentId");
            From("Computers").Down().To("Processes").DoIndexQuery("objectId", "parentId");
            From("Computers").Down().To("LogicalDisks").DoIndexQuery("objectId", "parentId");
            From("Computers").Down().To("Citrix Licenses").DoIndexQuery("objectId", "parentId");

            From("Sessions").Up().To("Computers").DoLambda<paMachineResourceRecord>(m => m.oMachine);
            From("Processes").Up().To("Computers").DoLambda<paMachineResourceRecord>(m => m.oMachine);
            From("LogicalDisks").Up().To("Computers").DoLambda<paMachineResourceRecord>(m => m.oMachine);
            From("Citrix Licenses").Up().To("Computers").DoLambda<paMachineResourceRecord>(m => m.oMachine);
            From("Services").Up().To("Computers").DoLambda<paMachineResourceRecord>(m => m.oMachine);

            // Sessions and processes on the same computer share parentId. The filter then keeps
            // only the pairs whose iSessionID values are equal.
            From("Sessions").Down().To("Processes").DoIndexQuery("parentId", "parentId", (a, b) => a.GetPropertyData<int>("iSessionID") == b.GetPropertyData<int>("iSessionID"));
            From("Processes").Up().To("Sessions").DoLambda<paProcessRecord>(m => m.SessionRecord);


            From("NetScalers").Down().To("NICs").DoIndexQuery("ObjectGuid", "NetScalerParentGuid");
            From("NetScalers").Down().To("LoadBalancers").DoIndexQuery("ObjectGuid", "NetScalerParentGuid");
            From("NetScalers").Down().To("Gateways").DoIndexQuery("ObjectGuid", "NetScalerParentGuid");
            From("NetScalers").Down().To("HDXSessions").DoIndexQuery("ObjectGuid", "NetScalerParentGuid");

            From("LoadBalancers").Down().To("LBServiceGroups").DoIndexQuery("ObjectGuid", "LBGuid");
            From("LBServiceGroups").Down().To("LBServices").DoIndexQuery("ObjectGuid", "ServiceGroupGuid");
            From("Gateways").Down().To("STAs").DoIndexQuery("ObjectGuid", "GatewayGuid");

            // Up hops swap the field roles of the matching Down hop: the child's reference field
            // is looked up in the parent's ObjectGuid index.
            From("STAs").Up().To("Gateways").DoIndexQuery("GatewayGuid", "ObjectGuid");
            From("LBServices").Up().To("LBServiceGroups").DoIndexQuery("ServiceGroupGuid", "ObjectGuid");
            From("LBServiceGroups").Up().To("LoadBalancers").DoIndexQuery("LBGuid", "ObjectGuid");
            From("NICs").Up().To("NetScalers").DoIndexQuery("NetScalerParentGuid", "ObjectGuid");
            From("LoadBalancers").Up().To("NetScalers").DoIndexQuery("NetScalerParentGuid", "ObjectGuid");
            From("Gateways").Up().To("NetScalers").DoIndexQuery("NetScalerParentGuid", "ObjectGuid");
            From("HDXSessions").Up().To("NetScalers").DoIndexQuery("NetScalerParentGuid", "ObjectGuid");

            From("Hosts").Down().To("VMs").DoIndexQuery("ObjectGuid", "HostKey");
            From("VMs").Down().To("vDisks").DoIndexQuery("ObjectGuid", "VMGuid");
            From("vDisks").Up().To("VMs").DoIndexQuery("VMGuid", "ObjectGuid");
            From("VMs").Up().To("Hosts").DoIndexQuery("HostKey", "ObjectGuid");
            // Datastores gets only this upward hop from vDisks; no downward hop back is
            // registered.
            From("vDisks").Up().To("Datastores").DoIndexQuery("DatastoreGuid", "ObjectGuid");

            From("AvdWorkspaces").Down().To("AvdHostPools").DoIndexQuery("ObjectGuid", "AvdWorkspaceGuid");
            From("AvdWorkspaces").Down().To("AvdApplicationGroups").DoIndexQuery("ObjectGuid", "AvdWorkspaceGuid");

            // Only makes sure a ProcessGroups node exists (and moves the cursor); no hop is added.
            From("ProcessGroups");

            // Source and target are both Folders, so both folder tree hops end up in the Folders
            // node's Loopback list.
            From("Folders").Up().To("Folders").TreeHop();
            From("Folders").Down().To("Folders").TreeHop();

            //computers -folders
            var comps = _ass.GetValueOrDefault("ComputerView");
            // Each ComputerView member table gets an upward tree hop to Folders, and TreeHop
            // itself sets the target to Folders.
            comps.Memebers.ForEach(m => From(m.Table).Up().To("Folders").TreeHop());


            From("Hosts").Up().To("Folders").TreeHop();
            From("NetScalers").Up().To("Folders").TreeHop();
            // The reverse direction: a downward tree hop from Folders to each ComputerView member
            // table.
            comps.Memebers.ForEach(m => From("Folders").Down().To(m.Table).TreeHop());
            From("Folders").Down().To("Hosts").TreeHop();
            From("Folders").Down().To("NetScalers").TreeHop();


            // This runs last, so that every hop registered above is seen when the nodes are processed.
            _graph.ProcessAllNodes();

            // The same graph instance created in the constructor is returned, now with services,
            // serializers, nodes and processed hops.
            return _graph;
        }

    }
}
