/*
 * Maps a virtual disk record to the desktop pools that own the machines on its host, grouping
 * owner IDs by node ID. FindRemoteRelation first checks IsRelevant, then gets the records database
 * from the engine found through the service director and queries the "ComputerView" association
 * node once per machine.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.Services;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.CuProviders.SideB.RemoteRelations.Finders
{
	internal class VDiskRecordRelationFinder : RemoteRelationFinderAbs
	{
		private const eEntityType VDiskEntityType = (eEntityType)8388608L;

		private const eEntityType DesktopsPoolEntityType = (eEntityType)70368744177664L;

		public VDiskRecordRelationFinder() : base()
		{

		}

		/// <summary>
		/// True only when a non-null virtual disk record is paired with the desktop pool target
		/// type; both sides are compared as long values.
		/// </summary>
		private bool IsRelevant(paRecord record, eEntityType atomic)
		{
			if (record != null && (long)record.EntityType == (long)VDiskEntityType && (long)atomic == (long)DesktopsPoolEntityType)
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
			paVDiskRecord virtualMachine = record as paVDiskRecord;
			paConsoleEngine paEngine = ServiceDirector.GetService<System.IServiceProvider>() as paConsoleEngine;
			IRecordsDB recordsDB = paEngine.RecordsDB;
			// Covers every machine on the disk's host, not only the machines that use this disk.
			foreach (paVirtualMachineRecord threeDTargetState in virtualMachine.Host.VirtualMachines.Values)
			{
				IAssociationObserver node4dvOb;
				recordsDB.AssociationManager.TryGetObserver("ComputerView", out node4dvOb);
				IAssociationNode node4dv = node4dvOb as IAssociationNode;
				AssociationIdInfo node4dvInfo = node4dv.GetMemberOwner(new AssociationIdInfo(threeDTargetState.ID, 0, LocalID));
				List<string> ownerIds;
				// Machines owned on node N as a and b give N -> [a, b]; an owner that turns up
				// again is added again.
				if (!nodesWithIds.TryGetValue(node4dvInfo.NodeId, out ownerIds))
				{
					ownerIds = new List<string>();
					nodesWithIds.Add(node4dvInfo.NodeId, ownerIds);
				}
				ownerIds.Add(node4dvInfo.Id);
			}

			// A host with no machines leaves this empty, so a bare RemoteRelation comes back
			// instead of null.
			if (nodesWithIds.Count > 0)
			{
				remoteRelation.Nodes2IDs = nodesWithIds;
				remoteRelation.InputEntityType = DesktopsPoolEntityType;
			}

			return remoteRelation;
		}
	}
}
