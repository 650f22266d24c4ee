/*
 * Models an AWS workspace as a machine record, attached to a connection's workspace set the same
 * way a computer record is attached to its computer set. It is simpler than the computer record:
 * there is no connection address, it always reports pending install, and its identity comes from
 * the "Id" property. sFolderPath and PartitionAbleRecord follow the parent or the connection.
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
    public class paAwsWorkspaceRecord : paRecord, IExtensionMachine
    {
        private paAwsConnection _Connection;
        private paFolderRecord _Parent;
        private VMStatus _Status;

        /// <summary>
        /// Unlike the computer record, the constructor does not set Connection.
        /// </summary>
        public paAwsWorkspaceRecord(RecordCreationParams creationParam) : base(creationParam) { }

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

        public VMStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public override string Identity
        {
            // Convert.ToString turns a null id into an empty string.
            get { return $"Id: {Convert.ToString(Properties["Id"].Value)}"; }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.AwsWorkspace; }
        }

        /// <summary>
        /// A workspace offers no address, so callers get an empty string.
        /// </summary>
        public string GetConnectionAddress()
        {
            return string.Empty;
        }

        public string GetStatusString()
        {
            return _Status.GetDescription();
        }

        public bool IsPendingInstallStatus()
        {
            // A workspace always counts as pending install, whatever its properties hold.
            return true;
        }

        /// <summary>
        /// A null argument falls back to Connection. If the target is already the parent, the
        /// method returns before any add. Otherwise the workspace leaves its old connection's set,
        /// joins the new one, and Parent is set last.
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
            connection.AddWorkspace(this);
            Parent = connection;
        }

        private void DisassociateFromParent()
        {
            // Only a connection parent keeps a workspace set to remove from.
            paAwsConnection parentAsConnection = Parent as paAwsConnection;
            if (parentAsConnection != null)
            {
                parentAsConnection.RemoveWorkspace(this);
            }
        }

        public override string sFolderPath
        {
            // Reading uses Parent's path, then Connection's; a value written here goes to the base
            // class.
            get { return Parent?.Path ?? Connection?.Path; }
            set
            {
                base.sFolderPath = value;
            }
        }

        public override IPartitionAbleRecord PartitionAbleRecord
        {
            get { return Connection; }
        }
    }
}
