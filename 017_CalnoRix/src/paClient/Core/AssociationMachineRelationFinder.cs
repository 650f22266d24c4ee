/*
 * Answers a request from an association record for a machine by naming the node that holds the
 * association and the first machine among its members. FindRemoteRelation returns null for any
 * other pair of record type and requested type, so callers can tell a request not handled here
 * apart from a result.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using System.Collections.Generic;

namespace paClient.Core
{
	internal class AssociationMachineRelationFinder : RemoteRelationFinderAbs
	{
		public AssociationMachineRelationFinder()
		{
		}

		private bool IsSupported(paRecord record, eEntityType atomic)
		{
			return record != null && record.EntityType == EntityTypes.Association && atomic == EntityTypes.Machine;
		}


		public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
		{
			if (!this.IsSupported(record, atomic))
			{
				return null;
			}
			RemoteRelation remoteRelation = new RemoteRelation();
			Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
			AssociationRecord associationRecord = record as AssociationRecord;
			paMachineRecord paMachineRecord = null;
			if (associationRecord != null)
			{
				// Only the first machine member counts, because the loop breaks on it.
				foreach (paRecord paRecord in associationRecord.Records)
				{
					if (paRecord.EntityType == EntityTypes.Machine)
					{
						paMachineRecord = (paRecord as paMachineRecord);
						break;
					}
				}
			}
			// The KN("NodeId") value of the association, as a string, becomes the only key, mapped
			// to a one-item list holding the machine's ID.
			string text = associationRecord.KN("NodeId").ToString();
			dictionary.Add(text, new List<string>
			{
				paMachineRecord.ID
			});
			if (dictionary.Count > 0)
			{
				remoteRelation.Nodes2IDs = dictionary;
				remoteRelation.InputEntityType = EntityTypes.Machine;
			}
			return remoteRelation;
		}
	}
}
