/*
 * Maps a XenDesktop session record to a session entity through the record's "XDSessionUUID"
 * property, returning one LocalID entry that holds that UUID.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.CuProviders.SideB.RemoteRelations.Finders
{
	internal class XdSessionRecordRelationFinder : RemoteRelationFinderAbs
	{
		private const eEntityType XenDesktopSessionEntityType = (eEntityType)32768L;

		private const eEntityType SessionEntityType = (eEntityType)4096L;

		public XdSessionRecordRelationFinder() : base()
		{

		}

		/// <summary>
		/// False unless the record is a XenDesktop session and the requested type is
		/// SessionEntityType.
		/// </summary>
		private bool IsRelevant(paRecord record, eEntityType atomic)
		{
			if (record != null && (long)record.EntityType == (long)XenDesktopSessionEntityType && (long)atomic == (long)SessionEntityType)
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
			paXDSessionRecord virtualMachine = record as paXDSessionRecord;
			// Starting empty means that a record of another class, or a missing or empty UUID,
			// skips the Add and returns a relation with no Nodes2IDs.
			string tableUUID = string.Empty;
			if (virtualMachine != null)
			{
				tableUUID = virtualMachine.GetPropertyData<string>("XDSessionUUID");
			}

			if (!string.IsNullOrEmpty(tableUUID))
			{
				nodesWithIds.Add(LocalID, new List<string>());
				nodesWithIds[LocalID].Add(tableUUID);

				// Always true here, since LocalID was just added.
				if (nodesWithIds.Count > 0)
				{
					remoteRelation.Nodes2IDs = nodesWithIds;
					remoteRelation.InputEntityType = SessionEntityType;
				}
			}
			
			return remoteRelation;
		}
	}
}
