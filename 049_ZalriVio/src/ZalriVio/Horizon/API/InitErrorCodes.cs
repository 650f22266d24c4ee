/*
 * Initialization error codes with explicit values 1 and 500.
 */
namespace ZalriVio.Horizon.API
{
	public enum InitErrorCodes
	{
		VersionNotSupported = 1,
		Unexpected = 500
	}
}
