/*
 * Result of an alerts dispatcher test: success flag and message.
 */
namespace CalnoRix.ZalriVio.Client.StressSettings
{
	public class AlertsDispatcherTestResult
	{
		public bool IsSuccess { get; set; }
		public string Message { get; set; }
	}
}
