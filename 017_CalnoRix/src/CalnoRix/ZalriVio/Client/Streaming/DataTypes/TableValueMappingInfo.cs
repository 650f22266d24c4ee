/*
 * Names an entity and holds its column mappings. The constructor creates an empty ColumnsMap so
 * that entries can be added right away.
 */
#region Imports

using System.Collections.ObjectModel;

#endregion Imports

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class TableValueMappingInfo
	{
		#region Constructors

		public TableValueMappingInfo()
		{
			ColumnsMap = new Collection<ColumnMappingInfo>();
		}

		#endregion Constructors

		#region Public Properties
		public string EntityName { get; set; }
		public Collection<ColumnMappingInfo> ColumnsMap { get; set; }

		#endregion Public Properties
	}
}
