/*
 * Common result shape: a success flag plus error message, verbose text and code.
 */
namespace CalnoRix.Configuration.Communicaton
{
	public interface IResponseObject
	{
		bool IsSuccess { get; }
		string Message { get; set; }
		string Verbose { get; set; }
		int ErrorCode { get; set; }
		bool ExternalError { get; set; }
	}
}
