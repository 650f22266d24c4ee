/*
 * Fallback record with an undefined entity type, identified as entity name and ID, e.g. "Host -
 * 42".
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records.DB.DynamicSchema
{
	[Serializable]
	public class GeneralRecord : paRecord
	{
		public GeneralRecord(RecordCreationParams param) : base(param)
		{
		}

		public override eEntityType EntityType => eEntityType.eUndefined;

		public override string Identity => $"{EntityName} - {ID}";
	}
}
