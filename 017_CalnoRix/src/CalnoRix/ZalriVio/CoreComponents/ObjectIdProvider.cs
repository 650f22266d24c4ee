/*
 * Produces a new sequential GUID string, hyphenated "D" format, per read.
 */
using SequentialGuid;

namespace CalnoRix.ZalriVio.CoreComponents
{
	public static class ObjectIdProvider
	{
		public static string NewObjectId => SequentialGuidGenerator.Instance.NewGuid().ToString("D");
	}
}
