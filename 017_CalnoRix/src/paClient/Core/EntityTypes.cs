/*
 * Gives readable names to the eEntityType values this assembly compares against, each a const cast
 * from a long. The relation finders test both record types and requested types against these, and
 * the MachineScoped names make up the lists of types they accept.
 */
using CalnoRix.ZalriVio;

namespace paClient.Core
{
	internal static class EntityTypes
	{
		public const eEntityType Folder = (eEntityType)2L;

		public const eEntityType Partition = (eEntityType)16L;

		public const eEntityType Machine = (eEntityType)256L;

		public const eEntityType Association = (eEntityType)70368744177664L;

		public const eEntityType MachineScoped32 = (eEntityType)32L;

		public const eEntityType MachineScoped16384 = (eEntityType)16384L;

		public const eEntityType MachineScoped131072 = (eEntityType)131072L;

		public const eEntityType MachineScoped268435456 = (eEntityType)268435456L;

		public const eEntityType MachineScoped4611686018427387904 = (eEntityType)4611686018427387904L;
	}
}
