/*
 * Reasons a configuration service can be unreachable, from channel and network errors to checksum
 * failure.
 */
namespace CalnoRix.Configuration.Exceptions
{
	public enum ServiceUnavailableReason
	{
		Unknown,
		FaultedChannel,
		NoEndpoint,
		SocketError,
		DBNotAvailable,
		WebException,
		ProxyRequired,
		TimeOut,
		ClientNotUpToDate,
		ChecksumFailure
	}
}
