/*
 * Answers a request from an association record for a folder by naming the node that holds the
 * association and the first folder among its members. FindRemoteRelation returns null for any
 * other pair of record type and requested type, so callers can tell a request not handled here
 * apart from a result.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;

namespace paClient.Core
{
	internal class AssociationFolderRelationFinder : RemoteRelationFinderAbs
	{
		public AssociationFolderRelationFinder()
		{
		}

		private bool IsSupported(paRecord record, eEntityType atomic)
		{
			return record != null && record.EntityType == EntityTypes.Association && atomic == EntityTypes.Folder;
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
			paFolderRecord paFolderRecord = null;
			if (associationRecord != null)
			{
				// Only the first folder member counts, because the loop breaks on it.
				foreach (paRecord paRecord in associationRecord.Records)
				{
					if (paRecord.EntityType == EntityTypes.Folder)
					{
						paFolderRecord = (paRecord as paFolderRecord);
						break;
					}
				}
			}
			string text = associationRecord.KN("NodeId").ToString();
			dictionary.Add(text, new List<string>
			{
				paFolderRecord.ID
			});
			// The Add just above leaves one entry, so this branch always runs.
			if (dictionary.Count > 0)
			{
				remoteRelation.Nodes2IDs = dictionary;
				remoteRelation.InputEntityType = EntityTypes.Folder;
			}
			return remoteRelation;
		}
	}
}
