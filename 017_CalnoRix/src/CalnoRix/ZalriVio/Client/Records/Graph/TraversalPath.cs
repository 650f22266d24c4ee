/*
 * Records a walk through entity nodes as a source plus an ordered list of relation hops, along
 * with the last node reached and the table names visited. Append leaves the path it is called on
 * unchanged and returns an extended copy, so branches from one prefix stay independent. GetNodes
 * yields Source and then each hop's Target, and ToString and ShowAssociationHopsInPath build their
 * text from that sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class TraversalPath
    {
        private EntityNode m_source;
        private List<RelationHop> m_hops = new List<RelationHop>();

        public TraversalPath(EntityNode source, TraverseDirection dir)
        {
            Source = source;
            Last = source;
            m_names = new HashSet<string>();

            m_names.Add(source.TableName);

            Direction = dir;
        }

        /// <summary>
        /// The hop list and name set are copied so the new path grows independently, while the hop
        /// objects themselves are shared.
        /// </summary>
        public TraversalPath(TraversalPath path)
        {
            Source = path.Source; 
            Hops = new List<RelationHop>(path.Hops);
            Last = path.Last;
            m_names = new HashSet<string>(path.m_names);
            Direction = path.Direction;
        }

        public EntityNode Source
        {
            get => m_source;
            set => m_source = value;
        }
        /// <summary>
        /// Setting Hops directly leaves Last and the name set unchanged; only Append keeps them in
        /// step.
        /// </summary>
        public List<RelationHop> Hops
        {
            get => m_hops;
            set => m_hops = value;
        }
        public EntityNode Last { get;private set; }
        public TraverseDirection Direction { get;private set; }

        public EntityNode GetPathEndForComparison()
        {
            // An association end is replaced by the final hop's Source, and with no hops the
            // association itself is returned.
            if (Last.IsAssociation)
            {
                if (Hops.Count > 0)
                {
                    return Hops[Hops.Count - 1].Source;
                }

            }

            return Last;
        }

        public string ShowAssociationHopsInPath()
        {
            StringBuilder sb = new StringBuilder();
            EntityNode[] nodes = GetNodes().ToArray();
            for (int i = 0; i < nodes.Length; i++)
            {
                EntityNode node = nodes[i];
                if (!node.IsAssociation)
                {
                    continue;
                }

                // Each association node is written with its neighbours; for example, nodes A, AB,
                // B with AB an association give "A.AB.B.".
                if (i > 0)
                {
                    sb.Append(nodes[i-1].TableName).Append(".");
                }
                sb.Append(node.TableName).Append(".");
                if (i < nodes.Length - 1)
                {
                    sb.Append(nodes[i + 1].TableName).Append(".");
                }
            }

            return sb.ToString();
        }

        public bool Contains(EntityNode node)
        {
            // Matches by table name only, so two nodes sharing a table count as the same.
            return m_names.Contains(node.TableName);
        }

        private HashSet<string> m_names;
        public TraversalPath Append(RelationHop hop)
        {
            TraversalPath next = new TraversalPath(this);
            next.Hops.Add(hop);
            next.Last = hop.Target;
            next.m_names.Add(next.Last.TableName);
            return next;
        }

        public override string ToString()
        {

            var path = string.Join("\\", GetNodes().Select(c => c.TableName).ToArray());
            {
                return path;
            }
        }


        public IEnumerable<EntityNode> GetNodes()
        {
            yield return Source;
            foreach (var hop in Hops)
            {
                yield return hop.Target;
            }
        }
    }
}
