/*
 * Carries the filters for a list-actions call as a DataContract message. IsSba is a nullable bool,
 * so a caller can leave it unset instead of sending false.
 */
using System;
using System.Security.Permissions;
using System.Security;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common
{
	[DataContract]
	public class ListActionsDataRequest
	{
		[DataMember]
		public string Action { get; set; }

		[DataMember]
		public string Id { get; set; }

		[DataMember]
		public string Table { get; set; }

		[DataMember]
		public bool? IsSba { get; set; }

		[DataMember]
		public string Category { get; set; }

		[DataMember]
		public string Target { get; set; }
	}

}
