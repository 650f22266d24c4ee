/*
 * Two serializable enums: message kind (Simple or Url) and text format (Simple or RTF).
 */
using System.Runtime.Serialization;


namespace UserManagement.DataContracts
{
	[DataContract]
	public enum ZalriVioMessageType
	{
		[EnumMember]
		Simple,
		[EnumMember]
		Url
	}

	[DataContract]
	public enum ZalriVioMessageTextType
	{
		[EnumMember]
		Simple,
		[EnumMember]
		RTF
	}
}
