/*
 * Maps a virtual machine record to its host: when HostEntityType is requested, FindRemoteRelation
 * returns a relation whose only node entry is LocalID, listing the host's ID.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.CuProviders.SideB.RemoteRelations.Finders
{
	internal class VmRecordRelationFinder : RemoteRelationFinderAbs
	{
		private const eEntityType VirtualMachineEntityType = (eEntityType)32L;

		private const eEntityType HostEntityType = (eEntityType)2L;

		public VmRecordRelationFinder() : base()
		{

		}

		/// <summary>
		/// Both the record's type and the requested type must match; otherwise the caller gets
		/// null.
		/// </summary>
		private bool IsRelevant(paRecord record, eEntityType atomic)
		{
			if (record != null && record.EntityType == VirtualMachineEntityType && atomic == HostEntityType)
			{
				return true;
			}
			return false;
		}

		public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
		{
			if (!IsRelevant(record, atomic))
			{
				return null;
			}

			RemoteRelation remoteRelation = new RemoteRelation();
			Dictionary<string, List<string>> nodesWithIds = new Dictionary<string, List<string>>();
			paVirtualMachineRecord virtualMachine = record as paVirtualMachineRecord;
			// If the record is not a paVirtualMachineRecord, the dictionary stays empty and the
			// relation is returned without Nodes2IDs or InputEntityType set.
			if (virtualMachine != null)
			{
				nodesWithIds.Add(LocalID, new List<string>());
				nodesWithIds[LocalID].Add(virtualMachine.Host.ID);
			}
			
			if (nodesWithIds.Count > 0)
			{
				remoteRelation.Nodes2IDs = nodesWithIds;
				remoteRelation.InputEntityType = HostEntityType;
			}

			return remoteRelation;
		}
	}
}
