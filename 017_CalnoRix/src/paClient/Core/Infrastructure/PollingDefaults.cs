/*
 * IntervalSeconds of 1800 equals 30 minutes; DelayMilliseconds of 5000 equals 5 seconds.
 */
namespace paClient.Core.Infrastructure
{
	internal static class PollingDefaults
	{
		public const int IntervalSeconds = 1800;
		public const int DelayMilliseconds = 5000;
	}
}
