/*
 * Plans how to move partitions off nodes whose usage-to-capacity ratio is above the upper
 * threshold and onto nodes below the lower threshold. Plan drops nodes without positive capacity
 * and wraps the rest as working nodes. It returns early when no node is overloaded or no node is
 * underloaded. Otherwise it gives each overloaded node its partitions, then loops: it picks the
 * source with the highest post-move ratio, chooses one of its partitions, places it on the
 * least-loaded target with room, and records the move. Working-node weights are updated as each
 * move is planned, so later choices see earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ClusterMonitor
{
    public static class InboundRebalancePlanner
    {
        public static float CurrentLoadRatio(NodeLoad node)
        {
            // Zero or negative capacity yields a ratio of 0 instead of dividing; for example,
            // usage 30 on capacity 40 gives 0.75.
            return node.Capacity > 0f ? node.CurrentUsage / node.Capacity : 0f;
        }

        public static NodeLoadState ClassifyByLoad(NodeLoad node, RebalanceThresholds thresholds)
        {
            var currentLoad = CurrentLoadRatio(node);
            // Both comparisons are strict, so a ratio exactly equal to either threshold counts as
            // Normal.
            if (currentLoad > thresholds.UpperThreshold)
                return NodeLoadState.Overloaded;
            if (currentLoad < thresholds.LowerThreshold)
                return NodeLoadState.Underloaded;
            return NodeLoadState.Normal;
        }

        public static bool IsOverloaded(NodeLoad node, RebalanceThresholds thresholds)
        {
            return ClassifyByLoad(node, thresholds) == NodeLoadState.Overloaded;
        }

        public static RebalancePlan Plan(RebalanceInput input)
        {
            var thresholds = input.Thresholds;
            // Nodes without positive capacity are left out of the plan, including the reported
            // node list, so they are never sources or targets.
            var allNodes = input.Nodes.Where(n => n.Capacity > 0).ToList();

            var result = new RebalancePlan
            {
                Nodes = allNodes
            };

            // Convert to working model (classification by load ratio)
            var workingNodes = allNodes
                .Select(n => new WorkingNode(n, thresholds))
                .ToList();

            var overloadedNodes = workingNodes
                .Where(n => n.State == NodeLoadState.Overloaded)
                .ToList();

            if (overloadedNodes.Count == 0)
            {
                result.Status = RebalanceStatus.NoAction;
                return result;
            }

            result.WeightToMove = overloadedNodes.Sum(n => n.OverloadExcessWeight);

            var underloadedNodes = workingNodes
                .Where(n => n.State == NodeLoadState.Underloaded)
                .ToList();

            if (underloadedNodes.Count == 0)
            {
                result.Status = RebalanceStatus.NoUnderloadedNodes;
                // With no targets nothing can move, so the whole excess is reported as remaining.
                result.RemainingOverloadWeight = result.WeightToMove;
                return result;
            }

            result.TotalAbsorbableWeight = underloadedNodes.Sum(n => n.AbsorbableWeight);

            AttachPartitionsToOverloaded(input.MovablePartitions, overloadedNodes);

            // Main loop: pick the most overloaded node, take its smallest excess-range partition,
            // place it on the least-loaded candidate.
            while (true)
            {
                // Only sources with excess left that are not yet marked exhausted are eligible.
                // Each pass either removes a partition from the source or marks it, so the loop
                // always ends.
                var source = overloadedNodes
                    .Where(n => n.OverloadExcessWeight > 0 && !n.HasNoMovablePartitions)
                    .OrderByDescending(n => n.LoadRatioAfterMoves)
                    .FirstOrDefault();

                if (source == null) break;

                if (!TryPickPartitionForNode(source, underloadedNodes, out var partition))
                {
                    source.HasNoMovablePartitions = true;
                    continue;
                }

                var target = PickLeastLoadedFittingTarget(underloadedNodes, partition.Weight);
                if (target == null)
                {
                    source.HasNoMovablePartitions = true;
                    continue;
                }

                // Removing the partition from the source's list keeps it from being picked again.
                source.MovablePartitions.Remove(partition);
                source.RemoveWeight(partition.Weight);
                target.AddWeight(partition.Weight);

                result.Moves.Add(new PlannedMove
                {
                    PartitionId = partition.PartitionId,
                    Weight = partition.Weight,
                    RecordCount = partition.RecordCount,
                    FromNode = source,
                    ToNode = target
                });
            }

            // Negative excess from overshooting a node is clamped to zero, so it cannot offset
            // leftover weight on other nodes.
            result.RemainingOverloadWeight =
                overloadedNodes.Sum(n => Math.Max(0, n.OverloadExcessWeight));

            result.Status = result.Moves.Count == 0
                ? RebalanceStatus.NoTransferableUnits
                : result.RemainingOverloadWeight > 0
                    ? RebalanceStatus.PartiallyResolved
                    : RebalanceStatus.Resolved;

            result.RecalculatePlannedWeight();
            return result;
        }

        private static void AttachPartitionsToOverloaded(
            IReadOnlyCollection<MovablePartition> movablePartitions,
            List<WorkingNode> overloadedNodes)
        {
            // NodeId matching ignores case. An overloaded node with no partitions gets an empty
            // list, and partitions belonging to nodes that are not overloaded are ignored.
            var byNode = movablePartitions.ToLookup(p => p.NodeId, StringComparer.OrdinalIgnoreCase);
            foreach (var node in overloadedNodes)
                node.MovablePartitions = byNode[node.NodeId].ToList();
        }

        private static bool TryPickPartitionForNode(
            WorkingNode overloadedNode,
            List<WorkingNode> workingNodes,
            out MovablePartition result)
        {
            // Max does not meet an empty list here, because Plan returns before this point when
            // there are no underloaded nodes.
            var maxTargetAbsorbable = workingNodes.Max(w => w.AbsorbableWeight);
            var excess = overloadedNode.OverloadExcessWeight;

            // Exclude partitions whose weight exceeds every target's room (would overshoot on every target).
            var candidates = overloadedNode.MovablePartitions
                .Where(p => p.Weight <= maxTargetAbsorbable)
                .OrderByDescending(p => p.Weight)
                .ToList();

            // Candidates are sorted heaviest first, so the last one at or above the excess is the
            // smallest that clears it; if none clears it, the heaviest is taken. For example,
            // excess 5 with weights 8, 6, 3 picks 6, and excess 10 picks 8.
            result = candidates.LastOrDefault(p => p.Weight >= excess) ?? candidates.FirstOrDefault();
            return result != null;
        }

        private static WorkingNode PickLeastLoadedFittingTarget(
            List<WorkingNode> workingNodes,
            float weight)
        {
            // Targets with equal ratios keep their list order, because OrderBy is stable.
            return workingNodes
                .Where(w => w.AbsorbableWeight >= weight)
                .OrderBy(w => w.LoadRatioAfterMoves)
                .FirstOrDefault();
        }
    }
}
