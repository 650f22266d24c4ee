/*
 * Bundles a resource change event with the effect of that change on each table index.
 */
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Schema;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
	internal partial class RecordsDBUpdateArgs
	{
		public DBResourceChangeEventArgs ChangeArgs;
		/// <summary>The effect of the change on each table index.</summary>
		public Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect> P;
		/// <summary>
		/// Both references are stored as given, without copying.
		/// </summary>
		public RecordsDBUpdateArgs(DBResourceChangeEventArgs changeArgs, Dictionary<ZalriVioTableIndexDescriptor, IndexUpdateEffect> indexEffects)
		{
			this.ChangeArgs = changeArgs;
			this.P = indexEffects;
		}
	}
}
