/*
 * Empty subclass, so only the base response fields are serialized.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
	[DataContract]
	public class SendMeTShirtResponse : BaseResponse
	{
		public SendMeTShirtResponse()
		{

		}
	}
}
