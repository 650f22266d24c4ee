using System;
using System.Runtime.Serialization;
using CalnoRix.Configuration.Exceptions;

namespace CalnoRix.Configuration.Communicaton
{
	/// <summary>
	/// The error part of a service reply. A reply is a success until OnError records the
	/// exception that ended the call: error code 1 for a missing configuration database, 2 for a
	/// client older than the stored structure, -1 for any other failure.
	/// </summary>
	[DataContract]
	public class BaseResponseObject : IResponseObject
	{
		public bool IsSuccess
		{
			get { return ErrorCode == 0; }
		}

		[DataMember]
		public string Message { get; set; }

		[DataMember]
		public string Verbose { get; set; }

		[DataMember]
		public int ErrorCode { get; set; }

		[DataMember]
		public bool ExternalError { get; set; }

		public void OnError(Exception ex)
		{
			OnError(this, ex);
		}

		internal static void OnError(IResponseObject response, Exception ex)
		{
			response.Message = ex.Message;
			response.Verbose = ex.ToString();
			if (ex is ConfigurationDBNotFoundException)
			{
				response.ErrorCode = 1;
			}
			else if (ex is ClientNotUpToDateException)
			{
				response.ErrorCode = 2;
			}
			else
			{
				response.ErrorCode = -1;
			}
		}
	}
}
