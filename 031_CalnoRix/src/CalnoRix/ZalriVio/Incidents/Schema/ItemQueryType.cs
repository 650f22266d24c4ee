/*
 * Kinds of item a query can target: folder, computer or trigger, implicitly numbered 0 to 2.
 */
namespace CalnoRix.ZalriVio.Incidents.Schema
{
	#region ItemQueryType
	public enum ItemQueryType
	{
		Folder,
		Computer,
		Trigger
	}
	#endregion //ItemQueryType
}
