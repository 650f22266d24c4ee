using System.Linq;
using Xunit;
using ZalriVio.ClusterMonitor;

namespace CalnoRix.Tests.ClusterMonitor
{
    // Partition rebalancing: weight moves from nodes above the upper threshold to nodes below the
    // lower one, partition by partition, as the inbound rebalancer plans it.
    public class InboundRebalancePlannerTests
    {
        private static readonly RebalanceThresholds Thresholds = new RebalanceThresholds(0.8f, 0.5f);

        private static RebalancePlan Plan(float busyUsage, float idleUsage, params float[] partitionWeights)
        {
            var nodes = new[]
            {
                new NodeLoad { NodeId = "busy", Capacity = 100, CurrentUsage = busyUsage },
                new NodeLoad { NodeId = "idle", Capacity = 100, CurrentUsage = idleUsage },
            };
            foreach (var node in nodes)
            {
                // As the rebalancer does before planning.
                node.State = InboundRebalancePlanner.ClassifyByLoad(node, Thresholds);
            }
            // Partitions name their node in any case.
            var partitions = partitionWeights
                .Select((weight, i) => new MovablePartition { PartitionId = i + 1, NodeId = "BUSY", Weight = weight, RecordCount = 1 })
                .ToList();
            return InboundRebalancePlanner.Plan(new RebalanceInput { Nodes = nodes, MovablePartitions = partitions, Thresholds = Thresholds });
        }

        [Fact]
        public void TheSmallestPartitionCoveringTheExcessMovesToTheIdleNode()
        {
            // 95 of 100 is 15 above the 0.8 threshold: of 9, 6 and 20 only 20 covers it.
            var plan = Plan(95, 30, 9, 6, 20);

            Assert.Equal(RebalanceStatus.Resolved, plan.Status);
            var move = Assert.Single(plan.Moves);
            Assert.Equal(3, move.PartitionId);
            Assert.Equal("busy", move.FromNode.NodeId);
            Assert.Equal("idle", move.ToNode.NodeId);
            Assert.Equal(0f, plan.RemainingOverloadWeight);
        }

        [Theory]
        [InlineData(95, 70, new float[] { 6 }, RebalanceStatus.NoUnderloadedNodes)]
        [InlineData(95, 30, new float[] { 6 }, RebalanceStatus.PartiallyResolved)]
        [InlineData(95, 30, new float[] { 60 }, RebalanceStatus.NoTransferableUnits)]
        [InlineData(70, 30, new float[] { 6 }, RebalanceStatus.NoAction)]
        public void WhatCannotMoveIsReported(float busyUsage, float idleUsage, float[] weights, RebalanceStatus expected)
        {
            var plan = Plan(busyUsage, idleUsage, weights);

            Assert.Equal(expected, plan.Status);
        }
    }
}
