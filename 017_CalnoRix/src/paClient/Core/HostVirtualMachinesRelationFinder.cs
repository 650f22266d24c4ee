/*
 * Answers a request from a host record for associations. For each virtual machine on the host, it
 * asks the "ComputerView" association observer which association owns that machine and on which
 * node, then groups the owner IDs by node. The records database comes from the service director's
 * IServiceProvider cast to paConsoleEngine. Unsupported requests give null, and a host with no
 * virtual machines gives a RemoteRelation with nothing set.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using System;
using System.Collections.Generic;

namespace paClient.Core
{
	internal class HostVirtualMachinesRelationFinder : RemoteRelationFinderAbs
	{
		public HostVirtualMachinesRelationFinder()
		{
		}

		private bool IsSupported(paRecord record, eEntityType atomic)
		{
			// This matches a record typed Folder that asks for Association; the record is then
			// read as a host record.
			return record != null && record.EntityType == EntityTypes.Folder && atomic == EntityTypes.Association;
		}

		public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
		{
			if (!this.IsSupported(record, atomic))
			{
				return null;
			}
			RemoteRelation remoteRelation = new RemoteRelation();
			Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
			paHostRecord paHostRecord = record as paHostRecord;
			CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB recordsDB = (CalnoRix.Services.ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine).RecordsDB;
			foreach (paVirtualMachineRecord paVirtualMachineRecord in paHostRecord.VirtualMachines.Values)
			{
				CalnoRix.ZalriVio.Client.Records.DB.IAssociationObserver associationObserver;
				recordsDB.AssociationManager.TryGetObserver("ComputerView", out associationObserver);
				// Each lookup passes the machine ID, 0 and the local node ID. The returned info
				// carries the owning association's Id and its NodeId.
				CalnoRix.ZalriVio.Client.Records.Associations.AssociationIdInfo associationIdInfo = (associationObserver as CalnoRix.ZalriVio.Client.Records.Associations.IAssociationNode).GetMemberOwner(new CalnoRix.ZalriVio.Client.Records.Associations.AssociationIdInfo(paVirtualMachineRecord.ID, 0, base.LocalID));
				// This groups owners by node: two machines owned by A and B on node N1 give {N1:
				// [A, B]}. Owner IDs are not deduplicated, so two machines under A list A twice.
				if (dictionary.ContainsKey(associationIdInfo.NodeId))
				{
					dictionary[associationIdInfo.NodeId].Add(associationIdInfo.Id);
				}
				else
				{
					dictionary.Add(associationIdInfo.NodeId, new List<string>
					{
						associationIdInfo.Id
					});
				}
			}
			if (dictionary.Count > 0)
			{
				remoteRelation.Nodes2IDs = dictionary;
				remoteRelation.InputEntityType = EntityTypes.Association;
			}
			return remoteRelation;
		}
	}
}
