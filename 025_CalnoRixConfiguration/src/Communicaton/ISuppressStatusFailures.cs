/*
 * Holds a settable retry count for status calls.
 */
namespace CalnoRix.Configuration.Communicaton
{
	public interface ISuppressStatusFailures
	{
		int StatusRetries { get; set; }
	}
}
