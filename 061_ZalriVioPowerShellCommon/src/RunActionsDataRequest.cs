/*
 * Carries the arguments of a run-actions call as a DataContract message, including the target
 * records, any user input, an operation id and credentials.
 */
using System;
using System.Security.Permissions;
using System.Security;
using System.Management.Automation;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common
{
	[DataContract]
	public class RunActionsDataRequest
	{
		[DataMember]
		public string Inst { get; set; }

		[DataMember]
		public string Table { get; set; }

		[DataMember]
		public string[] Records { get; set; }

		[DataMember]
		public object UserInput { get; set; }

		[DataMember]
		public string OperationId { get; set; }

		[DataMember]
		public TimeSpan Timeout { get; set; } = new TimeSpan(0, 0, 30); // 30 sec by default

		[DataMember]
		public long RequestTime { get; set; }

		[DataMember]
		public CredentialsInfo Credentials { get; set; }
	}

}
