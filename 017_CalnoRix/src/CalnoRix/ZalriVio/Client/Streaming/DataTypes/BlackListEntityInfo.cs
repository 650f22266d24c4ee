/*
 * Pairs an entity name with an array of black-list maps in a plain data object.
 */
using System.Runtime;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class BlackListEntityInfo
	{


		#region Properties

		public string EntityName { get; set; }

		public BlackListInfoMap[] BlackListMaps { get; set; }

		#endregion
	}
}
