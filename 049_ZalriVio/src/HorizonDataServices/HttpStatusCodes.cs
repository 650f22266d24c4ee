/*
 * Integer result codes kept as constants; callers compare against these values.
 */
namespace HorizonDataServices
{
	internal static class HttpStatusCodes
	{
		public const int Ok = 0;
		public const int BadRequest = 400;
		public const int NotFound = 404;
		public const int Conflict = 409;
	}
}
