/*
 * Handles requests from a machine record for one of the MachineScoped types and leaves the lookup
 * to the base class's InternalFindRemoteRelation. Other requests give null, including a machine
 * asking for Machine.
 */
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;

namespace paClient.Core
{
	internal class MachineRelationFinder : RemoteRelationFinderAbs
	{
		private readonly eEntityType outputEntityType;

		public MachineRelationFinder(eEntityType outputEntityType)
		{
			this.outputEntityType = outputEntityType;
		}

		private bool IsSupported(paRecord record, eEntityType atomic)
		{
			if (record != null && record.EntityType == EntityTypes.Machine)
			{
				if (atomic == EntityTypes.MachineScoped16384 || atomic == EntityTypes.MachineScoped32 || atomic == EntityTypes.MachineScoped131072 || atomic == EntityTypes.MachineScoped268435456 || atomic == EntityTypes.MachineScoped4611686018427387904)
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
			// The requested type only decides support; the lookup uses the type fixed at
			// construction.
			return base.InternalFindRemoteRelation(record, this.outputEntityType);
		}
		
	}
}
