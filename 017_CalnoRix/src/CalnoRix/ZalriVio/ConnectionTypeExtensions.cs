/*
 * Converts a ConnectionType to its enum member name, which is the value stored for records.
 */
namespace CalnoRix.ZalriVio
{
	public static class ConnectionTypeExtensions
	{
		public static string ToRecordsDBValue(this ConnectionType connectionType)
		{
			return connectionType.ToString();
		}
	}
}
