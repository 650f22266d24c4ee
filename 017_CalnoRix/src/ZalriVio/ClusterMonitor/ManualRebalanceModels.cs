/*
 * Models for planning a manual rebalance of partitions across cluster nodes. Node loads, movable
 * partitions and thresholds come in through RebalanceInput. Each WorkingNode tracks one node's
 * planned usage as weight is moved off or onto it, and each PlannedMove links a source and target
 * WorkingNode. The moves and final node loads are collected in a RebalancePlan.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ClusterMonitor
{
    public class NodeLoad
    {
        public string NodeId { get; set; }

        public string Name { get; set; }

        public float Capacity { get; set; }

        public float CurrentUsage { get; set; }

        public NodeLoadState State { get; set; }
    }

    public class MovablePartition
    {
        public int PartitionId { get; set; }

        public string NodeId { get; set; }

        public float Weight { get; set; }

        public int RecordCount { get; set; }
    }

    public class WorkingNode
    {
        private readonly RebalanceThresholds _thresholds;

        public WorkingNode(NodeLoad node, RebalanceThresholds thresholds)
        {
            Node = node;
            _thresholds = thresholds;
            // All three usage figures start from the node's current usage, but only PlannedUsage
            // is changed by RemoveWeight and AddWeight.
            OriginalUsage = PlannedUsage = Actualusage = node.CurrentUsage;
            MovablePartitions = new List<MovablePartition>();
            State = node.State;

            // Runs here so the ratio, excess and absorbable figures are valid before any move is
            // planned.
            RecalculateThresholds();
        }

        public NodeLoad Node { get; }

        public string NodeId => Node.NodeId;

        public NodeLoadState State { get; }

        public float OriginalUsage { get; private set; }

        public float PlannedUsage { get; private set; }

        public float Actualusage { get; set; }

        public float LoadRatioAfterMoves { get; private set; }

        public float OverloadExcessWeight { get; private set; }

        public float AbsorbableWeight { get; private set; }

        public List<MovablePartition> MovablePartitions { get; set; }

        public bool HasNoMovablePartitions { get; set; }

        public void RemoveWeight(float weight)
        {
            PlannedUsage -= weight;
            RecalculateThresholds();
        }

        public void AddWeight(float weight)
        {
            PlannedUsage += weight;
            RecalculateThresholds();
        }

        private void RecalculateThresholds()
        {
            // Float division, so a zero Capacity gives infinity or NaN rather than throwing.
            LoadRatioAfterMoves = PlannedUsage / Node.Capacity;
            // Example with Capacity 100 and UpperThreshold 0.8: planned 95 gives excess 15 and
            // absorbable 0, while planned 60 gives excess -20 and absorbable 20. Excess can be
            // negative, but absorbable is clamped at zero.
            OverloadExcessWeight = PlannedUsage - _thresholds.UpperThreshold * Node.Capacity;
            AbsorbableWeight = Math.Max(0, _thresholds.UpperThreshold * Node.Capacity - PlannedUsage);
        }
    }

    public class PlannedMove
    {
        public int PartitionId { get; set; }

        public float Weight { get; set; }

        public int RecordCount { get; set; }

        public WorkingNode FromNode { get; set; }

        public WorkingNode ToNode { get; set; }
    }

    public class RebalanceInput
    {
        public IReadOnlyCollection<NodeLoad> Nodes { get; set; }

        public IReadOnlyCollection<MovablePartition> MovablePartitions { get; set; }

        public RebalanceThresholds Thresholds { get; set; }
    }

    public class RebalancePlan
    {
        private float _plannedMoveWeight;

        public RebalanceStatus Status { get; set; }

        public List<PlannedMove> Moves { get; set; } = new List<PlannedMove>();

        public List<NodeLoad> Nodes { get; set; } = new List<NodeLoad>();

        public float WeightToMove { get; set; }

        public float TotalAbsorbableWeight { get; set; }

        public float PlannedMoveWeight => _plannedMoveWeight;

        public float RemainingOverloadWeight { get; set; }

        public void RecalculatePlannedWeight()
        {
            // Sums the weights of all moves, giving 0 when Moves is empty. PlannedMoveWeight is
            // not updated until this is called again after Moves changes.
            _plannedMoveWeight = Moves.Sum(move => move.Weight);
        }
    }
}
