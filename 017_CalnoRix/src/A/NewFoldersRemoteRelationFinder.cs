/*
 * Maps an association record to the node holding its folder. For an association-type record asked
 * about folder entities, it takes the first folder record inside the association. It returns a
 * RemoteRelation whose Nodes2IDs maps the association's "NodeId" value, as a string, to that
 * folder's ID.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;

namespace A
{
	internal class NewFoldersRemoteRelationFinder : RemoteRelationFinderAbs
	{
		private const long AssociationEntityType = 70368744177664L;

		private const long FolderEntityType = 2L;

		public NewFoldersRemoteRelationFinder()
		{
		}

		private bool IsSupported(paRecord record, eEntityType atomic)
		{
			return record != null && (long)record.EntityType == AssociationEntityType && (long)atomic == FolderEntityType;
		}

		public override RemoteRelation FindRemoteRelation(paRecord record, eEntityType atomic)
		{
			// Unsupported input yields null. A supported record with no folder inside yields a
			// RemoteRelation with Nodes2IDs and InputEntityType left unset, so callers can tell
			// the two cases apart.
			if (!this.IsSupported(record, atomic))
			{
				return null;
			}
			RemoteRelation remoteRelation = new RemoteRelation();
			Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
			AssociationRecord associationRecord = record as AssociationRecord;
			paFolderRecord parent = null;
			if (associationRecord != null)
			{
				foreach (paRecord paRecord in associationRecord.Records)
				{
					// Only the first folder found is used, and any later folders in the same
					// association are ignored.
					if ((long)paRecord.EntityType == FolderEntityType)
					{
						parent = paRecord as paFolderRecord;
						break;
					}
				}
			}
			if (parent != null)
			{
				string obj = associationRecord.QK("NodeId").ToString();
				dictionary.Add(obj, new List<string>
				{
					parent.ID
				});
			}
			if (dictionary.Count > 0)
			{
				remoteRelation.Nodes2IDs = dictionary;
				remoteRelation.InputEntityType = (eEntityType)FolderEntityType;
			}
			return remoteRelation;
		}
	}
}
