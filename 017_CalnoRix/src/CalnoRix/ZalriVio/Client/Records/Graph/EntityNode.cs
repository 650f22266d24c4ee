/*
 * Models one table in an entity graph and works out which other tables can be reached from it and
 * by which hops. Each node keeps its outgoing hops in four lists. RegisterIncomingHops copies Up
 * and Down hops onto their targets, and the branch walks read those inbound hops to find
 * transitive ancestors and descendants. LinkBranchNodes stores that closure in the ancestor and
 * descendant sets of other nodes, and LinkAssociations extends it across association nodes. Each
 * step reads sets that earlier steps fill on other nodes, so the three must run in that order
 * across the whole graph. TraverseAsync, Traverse and GetPossiblePaths then use these sets to
 * choose which hops to follow toward a target node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public class EntityNode
    {
        /// <summary>
        /// Holds hops owned by other nodes that point at this one. Only RegisterIncomingHops on
        /// those source nodes fills it, and the branch walks read it to move backwards along edges.
        /// </summary>
        private HashSet<RelationHop> inboundHops = new HashSet<RelationHop>();
        /// <summary>
        /// Transitive closure sets, written mostly by other nodes' LinkBranchNodes and
        /// LinkAssociations calls rather than by this node's own.
        /// </summary>
        internal HashSet<EntityNode> ancestorNodes = new HashSet<EntityNode>();
        internal HashSet<EntityNode> descendantNodes = new HashSet<EntityNode>();
        /// <summary>
        /// Filled only on a non-association node that has a sideways hop to an association, and
        /// empty otherwise, so IsPathTo's sideways check can only match on such nodes.
        /// </summary>
        internal HashSet<EntityNode> sidewaysNodes = new HashSet<EntityNode>();
        /// <summary>
        /// Populated only on association nodes. Each key is a node below (or, in the ancestor map,
        /// above) a member, and its value is the set of members that lead to that key;
        /// GetConnectingTargetNodes uses this to pick a sideways hop.
        /// </summary>
        private Dictionary<EntityNode, HashSet<EntityNode>> descendantAssociations = new Dictionary<EntityNode, HashSet<EntityNode>>();
        private Dictionary<EntityNode, HashSet<EntityNode>> ancestorAssociations = new Dictionary<EntityNode, HashSet<EntityNode>>();

        public EntityNode() { }
        public string TableName { get; set; }
        public eEntityType Entity { get; set; }
        public EntityGraph Graph { get; set; }
        public bool IsAssociation { get; set; }
        public List<RelationHop> Upwards { get; set; }
        public List<RelationHop> Downwards { get; set; }
        public List<RelationHop> Sideways { get; set; }
        public List<RelationHop> Loopback { get; set; }
        /// <summary>
        /// Must run on every node before any LinkBranchNodes call, because the branch walks on one
        /// node read inbound hops registered by others. Sideways and Loopback hops are not
        /// registered, so the branch walks never cross them.
        /// </summary>
        internal void RegisterIncomingHops()
        {
            foreach (var hop in Upwards)
            {
                hop.Target.inboundHops.Add(hop);
            }
            foreach (var hop in Downwards)
            {
                var success = hop.Target.inboundHops.Add(hop);
            }
        }
        internal void LinkBranchNodes()
        {
            // Pushes this node into other nodes' closure sets. Once every node has run this, each
            // node's ancestorNodes and descendantNodes hold all nodes reachable through chains of
            // Up or Down hops.
            GetAllBranchDecendants().ForEach(child => child.ancestorNodes.Add(this));
            GetAllBranchAncestors().ForEach(parent => parent.descendantNodes.Add(this));
        }
        /// <summary>
        /// This must execute after all direct relationships are set.
        /// </summary>
        internal void LinkAssociations()
        {
            // Associations are linked from their members' side; only members push data into the
            // association.
            if (IsAssociation)
                return;
            // Only the first association reached sideways is linked; any further association hops
            // are ignored here.
            var assoc = Sideways
                .Where(r => r.Target.IsAssociation)
                .Select(r => r.Target)
                .FirstOrDefault();
            if (assoc != null)
            {
                var otherAssocNodes = assoc.Sideways
                    .Select(r => r.Target)
                    .Where(n => n != this);
                foreach (var otherAssoc in otherAssocNodes.ToArray())
                {
                    // Each other member's ancestors gain this member's descendants, and its
                    // descendants gain this member's ancestors, so records joined through the
                    // association count as related.
                    otherAssoc.GetAllBranchAncestors()
                        .ForEach(ancestor => ancestor.AddDescendants(descendantNodes));
                    otherAssoc.GetAllBranchDecendants()
                        .ForEach(descendant => descendant.AddAncestors(ancestorNodes));
                }
                Sideways.ForEach(r => sidewaysNodes.Add(r.Target));
                EntityNode association;
                foreach (var node in descendantNodes)
                {
                    // Example: member Y with descendant T under association A gives
                    // A.descendantAssociations[T] = {Y}, so a later downward traversal from A
                    // toward T takes only the sideways hop to Y. If T is itself a member of
                    // association B, B is keyed to Y as well.
                    assoc.descendantAssociations.GetOrAdd(node, () => new HashSet<EntityNode>()).Add(this);

                    if (node.IsAssociationMember(out association))
                    {
                        assoc.descendantAssociations.GetOrAdd(association, () => new HashSet<EntityNode>()).Add(this);
                    }
                    // Makes the association an ancestor of every descendant of this member, so an
                    // upward IsPathTo from those descendants finds it.
                    node.ancestorNodes.Add(assoc);
                }
                foreach (var node in ancestorNodes)
                {
                    assoc.ancestorAssociations.GetOrAdd(node, () => new HashSet<EntityNode>()).Add(this);
                    if (node.IsAssociationMember(out association))
                    {
                        assoc.ancestorAssociations.GetOrAdd(association, () => new HashSet<EntityNode>()).Add(this);
                    }
                }
            }
        }
        /// <summary>
        /// Iterative depth-first walk backwards along Down hops, where a node with a Down hop into
        /// the tip is a parent. Results are lazy, so nothing runs until enumerated. Already-seen
        /// table names are skipped, which stops cycles and merges nodes that share a TableName.
        /// </summary>
        public IEnumerable<EntityNode> GetAllBranchAncestors()
        {
            Stack<EntityNode> branch = new Stack<EntityNode>();
            var processed = new HashSet<string>();
            var tip = this;
            while (tip != null)
            {
                foreach (var next in tip.inboundHops
                    .Where(entity => entity.Direction == TraverseDirection.Down)
                    .Select(entity => entity.Source))
                {
                    if (!processed.Add(next.TableName))
                        continue;

                    yield return next;
                    branch.Push(next);
                }
                tip = branch.Count > 0 ? branch.Pop() : null;
            }
        }

        /// <summary>
        /// Mirror of GetAllBranchAncestors, where a node with an Up hop into the tip is a child.
        /// </summary>
        public IEnumerable<EntityNode> GetAllBranchDecendants()
        {
            Stack<EntityNode> branch = new Stack<EntityNode>();
            var processed = new HashSet<string>();
            var tip = this;
            while (tip != null)
            {
                foreach (var next in tip.inboundHops
                    .Where(entity => entity.Direction == TraverseDirection.Up)
                    .Select(entity => entity.Source))
                {
                    if (!processed.Add(next.TableName))
                        continue;

                    yield return next;
                    branch.Push(next);
                }
                tip = branch.Count > 0 ? branch.Pop() : null;
            }
        }

        /// <summary>
        /// Returns plain table names for descendants plus one line per association entry, such as
        /// "Order &lt;= Customer | Supplier" when two members lead to Order. The whole list is
        /// sorted, but member order within a line follows set enumeration.
        /// </summary>
        public List<string> GetDescriptiveDescendants()
        {
            var res = descendantNodes.Select(n => n.TableName).ToList();
            res.AddRange(descendantAssociations
                .Select(x => Tuple.Create(x.Key, string.Join(" | ", x.Value.Select(n => n.TableName))))
                .Select(t => t.Item1.TableName + " <= " + t.Item2));
            res.Sort();
            return res;
        }
        /// <summary>
        /// Same format as GetDescriptiveDescendants, built from the upward sets.
        /// </summary>
        public List<string> GetDescriptiveAncestors()
        {
            var res = ancestorNodes.Select(n => n.TableName).ToList();
            res.AddRange(ancestorAssociations
                .Select(x => Tuple.Create(x.Key, string.Join(" | ", x.Value.Select(n => n.TableName))))
                .Select(t => t.Item1.TableName + " <= " + t.Item2));
            res.Sort();
            return res;
        }

        /// <summary>
        /// Nodes already present are ignored by the set.
        /// </summary>
        private void AddAncestors(IEnumerable<EntityNode> nodes)
        {
            nodes.ForEach(node => ancestorNodes.Add(node));
        }
        private void AddDescendants(IEnumerable<EntityNode> nodes)
        {
            nodes.ForEach(node => descendantNodes.Add(node));
        }
        public override string ToString()
        {
            return TableName;
        }
        /// <summary>
        /// Move along associations.
        /// </summary>
        /// <returns>List of transformed records.</returns>
        public async Task<List<T>> TraverseAsync<T>(TraversalContext traversalContext, ITraversalOperationHandler<T> operationHandler)
        {
            // Collects transformed results from this node and from every followed hop, awaiting
            // each hop in turn rather than in parallel.
            var results = new List<T>();

            // At the target the current records are transformed. The walk stops there unless
            // recursion is allowed and loopback hops exist, in which case the result is kept and
            // traversal continues.
            if (traversalContext.IsTargetNode(this))
            {
                var result = operationHandler.Transform(traversalContext.Current.ItemToList(true));
                if (traversalContext.AllowRecursion && this.Loopback.Count > 0)
                    results.AddRange(result);
                else return result;
            }

            var relations = new List<RelationHop>();
            if (traversalContext.AllowRecursion)
            {
                // Always allow continuing across loopback edges when recursion is allowed
                relations.AddRange(this.Loopback.Where(r => r.Direction == traversalContext.Direction));
            }

            // A negative PathIndex means no fixed path, so hops are chosen by whether they reach
            // the target. Otherwise only hops to the next waypoint in Path are taken, from the
            // direction's list or from Sideways.
            if (traversalContext.PathIndex < 0)
            {
                this.Traverse(traversalContext, relations);
            }
            else
            {
                var nextPathIndex = traversalContext.PathIndex + 1;
                // Once the path is used up no new hops are added, so only loopback hops, if any,
                // carry the walk on.
                if (traversalContext.Path != null && nextPathIndex < traversalContext.Path.Length)
                {
                    var pathWaypoint = traversalContext.Path[nextPathIndex];
                    var possible = (traversalContext.Direction == TraverseDirection.Up ? this.Upwards : this.Downwards)
                        .Union(this.Sideways)
                        .Where(r => r.Target == pathWaypoint);

                    // Note: No permissions checking when using path based navigation
                    relations.AddRange(possible);
                }
            }

            foreach (var relation in relations)
            {
                // Skips a hop back to the previous node's table so the walk does not immediately
                // reverse.
                if (traversalContext.IsPreviousNodeTable(relation.Target))
                    continue;

                results.AddRange(await relation.TraverseAsync(traversalContext, operationHandler));
            }
            return results;
        }

        /// <summary>
        /// Appends hops toward traversalContext.TargetNode to the caller's list instead of
        /// returning one; TraverseAsync and GetPossiblePathsInner both rely on this. A direction
        /// other than Up or Down adds no directional hops.
        /// </summary>
        private void Traverse(
            TraversalContext traversalContext,
            List<RelationHop> relations)
        {
            switch (traversalContext.Direction)
            {
                case TraverseDirection.Up:
                    relations.AddRange(this.Upwards.Where(r => r.IsPathTo(traversalContext.TargetNode, traversalContext.Direction)));
                    break;
                case TraverseDirection.Down:
                    relations.AddRange(this.Downwards.Where(r => r.IsPathTo(traversalContext.TargetNode, traversalContext.Direction)));
                    break;
            }

            if (this.Sideways.Count > 0)
            {
                // An association forwards only to members that lead to the target; directional
                // hops already added above are kept.
                if (this.IsAssociation)
                {
                    var connecting = GetConnectingTargetNodes(traversalContext);
                    relations.AddRange(this.Sideways.Where(r => connecting.Contains(r.Target)));
                    return;
                }
                else
                {
                    // A member considers only its first sideways hop that reaches an association.
                    var remaining = Sideways.FirstOrDefault(r => r.Target.IsAssociation);
                    if (remaining != null)
                    {
                        // Only use the association hop if it is the target itself,
                        // or it connects to the target through another of its members
                        if (remaining.Target == traversalContext.TargetNode ||
                            remaining.Target.GetConnectingTargetNodes(traversalContext).Where(n => n != this).Count() > 0)
                            relations.Add(remaining);
                    }
                }
            }
        }

        /// <summary>
        /// Given a target node, find the set of connecting nodes to continue traversal from for children of this node.
        /// </summary>
        private HashSet<EntityNode> GetConnectingTargetNodes(TraversalContext traversalContext)
        {
            // A direct sideways hop to the target takes priority over the lookup tables. Those
            // tables are filled only on association nodes, so on any other node only this direct
            // match can give a result.
            var directAssociationPath = Sideways.FirstOrDefault(r => r.Target == traversalContext.TargetNode);
            if (directAssociationPath != null)
            {
                var set = new HashSet<EntityNode>();
                set.Add(directAssociationPath.Target);
                return set;
            }

            HashSet<EntityNode> res;
            switch (traversalContext.Direction)
            {
                case TraverseDirection.Up:
                    ancestorAssociations.TryGetValue(traversalContext.TargetNode, out res);
                    break;
                case TraverseDirection.Down:
                    descendantAssociations.TryGetValue(traversalContext.TargetNode, out res);
                    break;
                default:
                    res = null;
                    break;
            }
            // Missing entries and unknown directions give an empty set, so callers need no null
            // check.
            return res ?? new HashSet<EntityNode>();
        }

        public List<TraversalPath> GetPossiblePaths(EntityNode target, TraverseDirection dir)
        {
            // For each distinct ShowAssociationHopsInPath value, keeps the path with the fewest
            // hops.
            return GetPossiblePathsInner(target, dir)
                .GroupBy(x => x.ShowAssociationHopsInPath())
                .Select(y => y.OrderBy(x => x.Hops.Count).First()).ToList();
        }

        private List<TraversalPath> GetPossiblePathsInner(EntityNode targetNode, TraverseDirection dir)
        {
            // Only TargetNode and Direction are set, so hops are chosen by reachability alone.
            var context = new TraversalContext
            {
                TargetNode = targetNode,
                Direction = dir
            };

            // Depth-first search over whole paths, where each stack entry is a partial path
            // extended one hop at a time.
            var stack = new Stack<TraversalPath>();
            stack.Push(new TraversalPath(this, dir));
            List<TraversalPath> results = new List<TraversalPath>();
            while (stack.Count > 0)
            {
                var path = stack.Pop();
                var nextRelations = new List<RelationHop>();
                path.Last.Traverse(context, nextRelations);
                // Reached a dead end
                if (nextRelations.Count == 0)
                {
                    // If the dead end was a valid target node, store the result
                    if (path.Last == targetNode)
                    {
                        // A path is kept only if its last node is the target and offers no further
                        // hops; a dead end anywhere else is dropped because nothing is pushed for
                        // it.
                        results.Add(path);
                        continue;
                    }
                }
                // Hops to a node already on the path are skipped, which keeps the search finite on
                // cyclic graphs.
                nextRelations.Where(r => !path.Contains(r.Target))
                    .ForEach(r => stack.Push(path.Append(r)));
            }
            return results;
        }

        public List<TraversalPath> GetPossiblePaths(EntityNode target)
        {
            // Searches both directions, then keeps the shortest path for each association-hop
            // signature.
            return GetPossiblePathsInner(target, TraverseDirection.Up)
                .Union(GetPossiblePathsInner(target, TraverseDirection.Down))
                .GroupBy(x => x.ShowAssociationHopsInPath())
                .Select(y => y.OrderBy(x => x.Hops.Count).First()).ToList();
        }

        /// <summary>
        /// Primarily determines if an entity, assocation or otherwise, has abilities to traverse to an entity.
        /// </summary>
        /// <param name="target">The node that the caller is seeking to determine a path to.</param>
        /// <param name="dir">The direction of the request being made, determines the direction of the walk.</param>
        public bool IsPathTo(EntityNode target, TraverseDirection dir)
        {
            // Compares by TableName, not by reference, so a different node with the same name also
            // counts as reached.
            if (this.TableName == target.TableName)
                return true;

            // Any direction other than Down checks the ancestor set.
            var collection = dir == TraverseDirection.Down ? this.descendantNodes : this.ancestorNodes;

            return collection.Contains(target)
                || this.sidewaysNodes.Contains(target);
        }
        public bool IsAssociationMember(out EntityNode assoc)
        {
            // Picks the first association among the sideways targets; gives null and false when
            // there is none.
            assoc = Sideways.Select(x => x.Target).Where(x => x.IsAssociation).FirstOrDefault();
            return assoc != null;
        }
    }
}
