using System;
using System.Runtime.Serialization;

namespace CalnoRix.Configuration.Communicaton
{
	/// <summary>
	/// A service reply that names the configuration version it answers for.
	/// </summary>
	[DataContract]
	public class VersionDescriptorResponse : ConfigurationVersionDescriptor, IResponseObject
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
			BaseResponseObject.OnError(this, ex);
		}
	}
}
