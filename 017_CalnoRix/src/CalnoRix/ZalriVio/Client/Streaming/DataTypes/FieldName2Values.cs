/*
 * Pairs an entity field name with the array of values filtered for it, both freely settable.
 */
using System.Runtime;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class FieldName2Values
	{
		public FieldName2Values()
		{
		}


		#region Properties

		public string EntityFieldName { get; set; }

		public string[] FilteredValues { get; set; }

		#endregion
	}
}
