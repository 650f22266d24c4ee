/*
 * Answers a request from a partition record for machines. It asks a partition-to-node query
 * executor where each of the record's machines sits and keeps only those on other nodes. The
 * executor is built in the constructor from the base class's Controller, and results come back as
 * machine-to-node pairs that are grouped by node.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryExecutors;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace paClient.Core
{
	internal class PartitionMachinesRelationFinder : RemoteRelationFinderAbs
	{
		public PartitionMachinesRelationFinder()
		{
			this.entityToNodeQueryExecutor = new PartitionToNodeQueryExecutor(this.Controller);
		}

		private bool IsSupported(paRecord record, eEntityType atomic)
		{
			return record != null && record.EntityType == EntityTypes.Partition && atomic == EntityTypes.Machine;
		}

		public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
		{
			if (!this.IsSupported(record, atomic))
			{
				return null;
			}

			// Both Nodes2IDs and InputEntityType are set up front, so a supported request with no
			// remote machines still returns an empty map.
			var remoteRelation = new RemoteRelation
			{
				InputEntityType = EntityTypes.Machine,
				Nodes2IDs = new Dictionary<string, List<string>>()
			};

			var paFolderRecord = record as paFolderRecord;
			var partitions = paFolderRecord is null ? null : paFolderRecord.Machines.Values.Select(x => x.ObjectGuid).ToList();
			var results = this.entityToNodeQueryExecutor.QueryEntityToNodeAllocation(partitions, true);

			foreach (KeyValuePair<string, string> keyValuePair in results)
			{
				// Node names are compared with LocalID ignoring case, but grouping uses the
				// dictionary's default case-sensitive keys. With LocalID N1 and results {g1: n1,
				// g2: N2, g3: N2}, the outcome is {N2: [g2, g3]}.
				if (!string.Equals(LocalID, keyValuePair.Value, StringComparison.InvariantCultureIgnoreCase))
				{
					if (remoteRelation.Nodes2IDs.ContainsKey(keyValuePair.Value))
					{
						remoteRelation.Nodes2IDs[keyValuePair.Value].Add(keyValuePair.Key);
					}
					else
					{
						remoteRelation.Nodes2IDs.Add(keyValuePair.Value, new List<string>
						{
							keyValuePair.Key
						});
					}
				}
			}
			return remoteRelation;
		}

		private readonly IEntityToNodeQueryExecutor entityToNodeQueryExecutor;
	}
}
