/*
 * Represents an AWS compute instance as a record under an AWS connection. It reads the instance
 * id, IP addresses and state from stored property values. AssociateToParent moves the record into
 * a connection, and sFolderPath follows that parent. Security and partitioning are delegated to
 * the connection, and the "Status" property is rewritten whenever properties change.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Client.Records.AWS
{
	public class paAwsComputerResourceRecord : paRecord, IExtensionMachine
	{
		public paAwsComputerResourceRecord(AwsResourceCreationParam param) : base(param)
		{
			// This connection also acts as SecurableRecord, PartitionAbleRecord and the fallback
			// parent in AssociateToParent.
			Connection = param.Connection;
		}

		public paAwsConnection Connection { get; private set; }

		/// <summary>
		/// Stays null until AssociateToParent runs, and sFolderPath uses Connection's path
		/// meanwhile.
		/// </summary>
		public paFolderRecord Parent { get; private set; }

		public override string Identity => $"Instance Id: {Convert.ToString(Properties["AwsInstanceId"].Value)}";

		public override ISecurableRecord SecurableRecord => Connection;

		public override eEntityType EntityType => eEntityType.eAwsComputer;

		public VMStatus Status { get; set; }

		private string InternalIPAddress
		{
			get
			{
				object obj = GetValue("AwsPrivateIP");
				if (obj == null) return "";
				return obj.ToString().Replace("\r\n", ";");
			}
		}

		private string ExternalIPAddress
		{
			get
			{
				object obj = GetValue("AwsPublicIp");
				if (obj == null) return "";
				return obj.ToString().Replace("\r\n", ";");
			}
		}

		public InstanceState GetInstanceState()
		{
			InstanceState state;
			// If the stored text names no InstanceState member, state keeps the enum's zero value.
			Enum.TryParse(Convert.ToString(GetValue("AwsState")), out state);
			return state;
		}

		public override paRecord GetConnectionRecord()
		{
			return Connection;
		}

		public void AssociateToParent(paAwsConnection connection)
		{
			// A null argument means the record's own Connection.
			if (connection == null)
			{
				connection = Connection;
			}

			// Reference comparison: re-associating with the current parent returns early, with no
			// remove and re-add.
			if (connection == Parent)
			{
				return;
			}

			// The old parent drops this record before the new connection receives it.
			DisassociateFromParent();

			connection.PutRecord(this);

			Parent = connection;
		}

		/// <summary>
		/// Removal happens only when Parent is a paAwsConnection, and a null Parent is skipped.
		/// </summary>
		private void DisassociateFromParent()
		{
			(Parent as paAwsConnection)?.RemoveRecord(this);
		}

		public override string NameColumn => Properties["sName"]?.Value?.ToString();

		public override string ObjectName => NameColumn;

		public string GetConnectionAddress()
		{
			var privateIP = InternalIPAddress;
			var publicIP = ExternalIPAddress;
			var address = $"{(privateIP == "" ? "" : privateIP + ";")}{publicIP}";
			return address;
		}

		public string GetStatusString()
		{
			return EnumUtils.GetDescription(Status);
		}

		public override string sFolderPath
		{
			// Null when neither Parent nor Connection is set.
			get => Parent?.Path ?? Connection?.Path;
			set => base.sFolderPath = value;
		}

		protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
		{
			base.OnAfterPropertiesChanged(context, result);

			// Runs after base handling so the "Status" property carries the description of the
			// current Status.
			UpdateProperty("Status", GetStatusString(), context, result);
		}

		public bool IsPendingInstallStatus()
		{
			// True only when a private IP is stored and IsWindowsRecord holds.
			return !string.IsNullOrEmpty(InternalIPAddress) && IsWindowsRecord;
		}

		public override IPartitionAbleRecord PartitionAbleRecord => Connection;
	}
}
