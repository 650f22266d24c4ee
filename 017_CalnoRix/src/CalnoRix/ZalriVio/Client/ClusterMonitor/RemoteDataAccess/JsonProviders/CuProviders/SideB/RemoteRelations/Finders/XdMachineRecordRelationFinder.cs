/*
 * Finds the desktop pool that owns a machine record by asking the "ComputerView" association node
 * for the record's owner. Five machine-like entity types are accepted, each only with
 * DesktopsPoolEntityType as the target; any other pair, or a null record, gives null. The records
 * database comes from the engine registered with the service director.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.Services;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.CuProviders.SideB.RemoteRelations.Finders
{
	internal class XdMachineRecordRelationFinder : RemoteRelationFinderAbs
	{
		private const eEntityType VirtualMachineEntityType = (eEntityType)32L;

		private const eEntityType XenDesktopMachineEntityType = (eEntityType)16384L;

		private const eEntityType EsxEntityType = (eEntityType)131072L;

		private const eEntityType XenAppEntityType = (eEntityType)268435456L;

		private const eEntityType XenEntityType = (eEntityType)256L;

		private const eEntityType DesktopsPoolEntityType = (eEntityType)70368744177664L;

		public XdMachineRecordRelationFinder() : base()
		{

		}

		/// <summary>
		/// Plain virtual machines are compared as enum values and the other four types as long
		/// values; either way it is the same equality test.
		/// </summary>
		private bool IsRelevant(paRecord record, eEntityType atomic)
		{
			if (record != null)
			{
				if (record.EntityType == VirtualMachineEntityType || (long)record.EntityType == (long)XenDesktopMachineEntityType || (long)record.EntityType == (long)EsxEntityType || (long)record.EntityType == (long)XenAppEntityType || (long)record.EntityType == (long)XenEntityType)
				{
					if ((long)atomic == (long)DesktopsPoolEntityType)
					{
						return true;
					}
				}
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
			paConsoleEngine paEngine = ServiceDirector.GetService<System.IServiceProvider>() as paConsoleEngine;
			IRecordsDB recordsDB = (paEngine as paConsoleEngine)?.RecordsDB;
			IAssociationObserver node4dvOb;
			recordsDB.AssociationManager.TryGetObserver("ComputerView", out node4dvOb);
			IAssociationNode node4dv = node4dvOb as IAssociationNode;
			// The lookup uses the record's own ID with LocalID, so the result holds one owner ID
			// on one node.
			AssociationIdInfo node4dvInfo = node4dv.GetMemberOwner(new AssociationIdInfo(record.ID, 0, LocalID));
			nodesWithIds.Add(node4dvInfo.NodeId, new List<string>() { node4dvInfo.Id });
			// After the single Add above the count is one, so both fields are set whenever this
			// line is reached.
			if (nodesWithIds.Count > 0)
			{
				remoteRelation.Nodes2IDs = nodesWithIds;
				remoteRelation.InputEntityType = DesktopsPoolEntityType;
			}

			return remoteRelation;
		}
	}
}
