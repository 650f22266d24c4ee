/*
 * Models one AWS compute instance as a record tied to a paAwsConnection, which also acts as its
 * securable record, its partition record and its connection record. AssociateToParent moves the
 * record into a connection's computer set, first taking it out of any earlier parent connection;
 * sFolderPath then follows that parent, or the connection when no parent is set. The connection
 * address comes from the stored private and public IP properties, with multi-line values joined by
 * semicolons. After each property update, the Status property is rewritten from the in-memory
 * VMStatus description.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Enforcers;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Common;


namespace CalnoRix.ZalriVio.Client.Records.AWS
{
    public class paAwsComputerResourceRecord : paRecord, IExtensionMachine
    {
        private paAwsConnection _Connection;
        private paFolderRecord _Parent;
        private VMStatus _Status;
        /// <summary>
        /// The connection comes from the creation parameter, but Parent stays null until
        /// AssociateToParent runs.
        /// </summary>
        public paAwsComputerResourceRecord(AwsResourceCreationParam param) : base(param)
        {
            Connection = param.Connection;
        }

        public paAwsConnection Connection
        {
            get { return _Connection; }
            private set { _Connection = value; }
        }

        public paFolderRecord Parent
        {
            get { return _Parent; }
            private set { _Parent = value; }
        }                

        public override string Identity
        {
            // Convert.ToString turns a null instance id value into an empty string, so the text
            // can end in "Instance Id: " with nothing after it.
            get { return $"Instance Id: {Convert.ToString(Properties["AwsInstanceId"].Value)}"; }
        }

        public override SecurityPolicy.ISecurableRecord SecurableRecord
        {
            get { return Connection; }
        }

        public override eEntityType EntityType
        {
            get { return (eEntityType.AWSComputer); }
        }

        public VMStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }


        private string _PrivateIp
        {
            get
            {
                object privateIps = GetPropertyValue("AwsPrivateIP");
                if (privateIps == null)
                {
                    return string.Empty;
                }
                return privateIps.ToString().Replace("\r\n", ";");
            }
        }

        private string _PublicIp
        {
            get
            {
                object publicIps = GetPropertyValue("AwsPublicIp");
                if (publicIps == null)
                {
                    return string.Empty;
                }
                return publicIps.ToString().Replace("\r\n", ";");
            }
        }

        public InstanceState GetInstanceState()
        {
            // A missing state becomes an empty string, and any text that fails to parse leaves
            // instanceState at the enum's default value, which is what gets returned.
            Enum.TryParse<InstanceState>(Convert.ToString(GetPropertyValue("AwsState")), out var instanceState);
            return instanceState;
        }

        public override paRecord GetConnectionRecord()
        {
            return Connection;
        }

        /// <summary>
        /// A null argument falls back to Connection. If the target is already the parent, the
        /// method returns so the record is not added twice. Otherwise the record leaves its old
        /// connection's set before joining the new one, and Parent is updated last.
        /// </summary>
        public void AssociateToParent(paAwsConnection connection)
        {
            if (connection == null)
            {
                connection = Connection;
            }
            if (connection == Parent)
            {
                return;
            }

            DisassociateFromParent();
            connection.AddComputer(this);
            Parent = connection;
        }

        private void DisassociateFromParent()
        {
            // Parent may be any folder record, but only a connection parent keeps a computer set
            // to remove from.
            paAwsConnection parentAsConnection = Parent as paAwsConnection;
            if (parentAsConnection != null)
            {
                parentAsConnection.RemoveComputer(this);
            }
        }

        public override string NameColumn
        {
            get
            {
                var col = Properties["sName"];
                // A null entry or a null value gives a null name rather than an exception.
                return col?.Value?.ToString();
            }
        }

        public override string ObjectName
        {
            get { return NameColumn; }
        }

        public string GetConnectionAddress()
        {
            string privateIp = _PrivateIp;
            string publicIp = _PublicIp;

            return ((privateIp == string.Empty ? "" : privateIp + ";")) + publicIp;
        }

        public string GetStatusString()
        {
            return _Status.GetDescription();
        }

        public override string sFolderPath
        {
            // A value written to this property goes to the base class, but reading always uses
            // Parent's path first and then Connection's.
            get { return Parent?.Path ?? Connection?.Path; }
            set
            {
                base.sFolderPath = value;
            }
        }

        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            base.OnAfterPropertiesChanged(context, result);
            // The base update runs first, then Status is written from the current _Status, so the
            // stored property follows the in-memory status.
            UpdateProperty("Status", GetStatusString(), context, result);
        }

        /// <summary>
        /// Returns true only when a private IP is known and the record is a Windows record.
        /// </summary>
        public bool IsPendingInstallStatus()
        {
            if (!string.IsNullOrEmpty(_PrivateIp))
            {
                return IsWindowsRecord;
            }

            return false;
        }

        public override IPartitionAbleRecord PartitionAbleRecord
        {
            get { return Connection; }
        }
    }
}
