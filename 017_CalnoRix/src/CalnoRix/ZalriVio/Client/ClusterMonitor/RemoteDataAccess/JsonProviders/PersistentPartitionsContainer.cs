/*
 * Keeps one persistent partition per cluster node, created on first request and closed when that
 * node's record is removed from the records database. A "Nodes" records observable, opened in the
 * constructor, drives removal through OnRemoveNode. GetPartition adds entries on demand to a
 * concurrent dictionary keyed by node ID. Dispose closes every partition and then the observable.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
	public class PersistentPartitionsContainer<T> : IDisposable where T : IKeepAlive
	{
		DBRecordObservable m_DBRecordObservable;
		/// <summary>
		/// Keyed by ClusterNode.ID, and the same key is matched against the IDs of removed records.
		/// </summary>
		ConcurrentDictionary<string, PersistentPartition<T>> m_PersistentPartitionDictionary = new ConcurrentDictionary<string, PersistentPartition<T>>();
		string m_relAddress = string.Empty;

		public PersistentPartitionsContainer(MonitorCluster cluster, string relAddress)
		{
			m_relAddress = relAddress;
			#region create database connection to obtain the current [relevant] nodes
			var resourceDescriptor = new ResourceDescriptor("Nodes", RecordsDBQueryType.Records);
			m_DBRecordObservable = cluster.GetRecordsDB().CreateRecordObservable(resourceDescriptor);
			// The removal handler is registered before Activate, so removals seen once the
			// observable is active reach it.
			m_DBRecordObservable.OnRemove(OnRemoveNode);
			m_DBRecordObservable.Activate();
			#endregion
		}
		
		public T GetPartition(ClusterNode clusterNode)
		{
			T persistentPartition = default;
			// GetOrAdd builds a partition with the stored relative address only when the node ID
			// is new; later calls reuse the existing entry.
			var partition = m_PersistentPartitionDictionary.GetOrAdd(clusterNode.ID, _ => new PersistentPartition<T>(clusterNode, m_relAddress));

			// The value is read back from the dictionary, so if the entry is removed in between,
			// default(T) is returned.
			if (m_PersistentPartitionDictionary.TryGetValue(clusterNode.ID, out PersistentPartition<T> result))
			{
				persistentPartition = result.Partition;
			}
			
			return persistentPartition;
		}

		void RemovePartition(string nodeId)
		{
			// TryRemove makes removal idempotent: a node with no partition, or one already
			// removed, is ignored.
			if (m_PersistentPartitionDictionary.TryRemove(nodeId, out var partitionToClose))
			{
				partitionToClose.Close();
			}
		}
		
		public void Dispose()
		{
			foreach (var instance in m_PersistentPartitionDictionary.Values)
			{
				instance.Close();
			}
			// Clearing drops the closed partitions, and the observable is disposed last.
			m_PersistentPartitionDictionary.Clear();
			m_DBRecordObservable.Dispose();
		}

		#region events
		void OnRemoveNode(RemoveRecordEventArgs removeRecord)
		{
			RemovePartition(removeRecord.Record.ID);
		}
		#endregion
	}
}
