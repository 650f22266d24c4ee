/*
 * Resolves an association record to one of its members when the request asks for Machine or one of
 * the MachineScoped types. The member chosen is the first whose type equals the type given to the
 * constructor, not the requested type, and it is reported under the association's KN("NodeId")
 * string. Unsupported requests give null, and a supported request with no such member gives a
 * RemoteRelation with nothing set.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using System.Collections.Generic;

namespace paClient.Core
{
	internal class AssociationMemberRelationFinder : RemoteRelationFinderAbs
	{
		/// <summary>
		/// This is the type looked for among the members and reported as InputEntityType. The
		/// requested type only decides whether the request is supported.
		/// </summary>
		private readonly eEntityType outputEntryType;

		public AssociationMemberRelationFinder(eEntityType outputEntityType)
		{
			this.outputEntryType = outputEntityType;
		}

		private bool IsSupported(paRecord record, eEntityType atomic)
		{
			if (record != null && record.EntityType == EntityTypes.Association)
			{
				if (atomic == EntityTypes.MachineScoped32 || atomic == EntityTypes.MachineScoped16384 || atomic == EntityTypes.MachineScoped131072 || atomic == EntityTypes.MachineScoped268435456 || atomic == EntityTypes.Machine || atomic == EntityTypes.MachineScoped4611686018427387904)
				{
					return true;
				}
			}
			return false;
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
			paRecord paRecord = null;
			if (associationRecord != null)
			{
				foreach (paRecord paRecord2 in associationRecord.Records)
				{
					if (paRecord2.EntityType == this.outputEntryType)
					{
						paRecord = paRecord2;
						break;
					}
				}
			}
			if (paRecord != null)
			{
				string text = associationRecord.KN("NodeId").ToString();
				dictionary.Add(text, new List<string>
				{
					paRecord.ID
				});
				if (dictionary.Count > 0)
				{
					remoteRelation.Nodes2IDs = dictionary;
					remoteRelation.InputEntityType = this.outputEntryType;
				}
			}
			return remoteRelation;
		}
	}
}
