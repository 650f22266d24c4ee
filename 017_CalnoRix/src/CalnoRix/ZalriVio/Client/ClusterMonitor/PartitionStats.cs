/*
 * Counts partitions and partition-to-record rows from a records database and how many of each have
 * a node assigned. Reset() zeroes all six counters. Reset(db) then recounts the four available and
 * allocated values, while the two operation counters stay at zero.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public class PartitionStats
	{
		public PartitionStats()
		{
		}

		public void Reset()
		{
			this.AvailableDataSources = (this.AllocatedDataSources = (this.DataSourceOperations = (this.AvailablePartitions = (this.AllocatedPartitions = (this.PartitionOperations = 0)))));
		}

		public void Reset(IRecordsDB db)
		{
			this.Reset();
			// Both tables are read into arrays once so that each table is queried only once and
			// then counted twice.
			PartitionDataAccessor[] availablePartitionsArr = (from record in db.Query("Partition")
			select new PartitionDataAccessor(record)).ToArray<PartitionDataAccessor>();
			PartitionToRecordAccessor[] availableRecordsArr = (from record in db.Query("PartitionToRecord")
			select new PartitionToRecordAccessor(record)).ToArray<PartitionToRecordAccessor>();
			this.AvailableDataSources = availableRecordsArr.Length;
			this.AvailablePartitions = availablePartitionsArr.Length;
			this.AllocatedDataSources = (from c in availableRecordsArr
			where !string.IsNullOrEmpty(c.NodeId)
			select c).Count<PartitionToRecordAccessor>();
			// A row counts as allocated when its NodeId is neither null nor empty. For example, 3
			// partitions of which 2 have a NodeId give AvailablePartitions 3 and
			// AllocatedPartitions 2.
			this.AllocatedPartitions = (from c in availablePartitionsArr
			where !string.IsNullOrEmpty(c.NodeId)
			select c).Count<PartitionDataAccessor>();
		}

		public int AvailableDataSources;

		public int AllocatedDataSources;

		public int DataSourceOperations;

		public int AvailablePartitions;

		public int AllocatedPartitions;

		public int PartitionOperations;
	}
}
