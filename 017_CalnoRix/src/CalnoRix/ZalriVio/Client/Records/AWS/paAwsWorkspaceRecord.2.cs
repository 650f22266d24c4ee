/*
 * Represents an AWS workspace machine that belongs to an AWS connection. AssociateToParent moves
 * the workspace between connections: it detaches the workspace from the current parent's workspace
 * set, attaches it to the new connection's set and stores that connection as Parent. The folder
 * path is then read from Parent, or from Connection when Parent is unset, and the partition record
 * is taken from Connection.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.ConfigurationModels.ExtensionsConfiguration.Hypervisor;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Records.AWS
{
    public partial class paAwsWorkspaceRecord : paRecord, IExtensionMachine
    {
        public paAwsWorkspaceRecord(RecordCreationParams creationParam) : base(creationParam)
        {
        }

        public paAwsConnection Connection
        {
            get { return _associatedConnection; }
            private set { _associatedConnection = value; }
        }

        public paFolderRecord Parent
        {
            get { return _parent; }
            private set { _parent = value; }
        }

        public override string Identity
        {
            // Gives "Id: " followed by the Id property as text; the indexer needs an Id property
            // to be present.
            get { return string.Format("Id: {0}", Convert.ToString(Properties["Id"].Value)); }
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.AwsWorkspace; }
        }

        public string GetConnectionAddress()
        {
            return string.Empty;
        }

        public string GetStatusString()
        {
            return Common.EnumUtils.GetDescription(Status);
        }

        /// <summary>
        /// Always reports pending install, whereas the virtual machine record checks for an address
        /// and a Windows record.
        /// </summary>
        public bool IsPendingInstallStatus()
        {
            return true;
        }

        /// <summary>
        /// A null argument falls back to the Connection property. Passing the current parent
        /// returns early, so the workspace is not detached from and reattached to the same
        /// connection.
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

            // Detaching comes before attaching, so the workspace leaves the old connection's set
            // before it joins the new one.
            RemoveFromCurrentParentAssociation();
            connection.AttachWorkspaceAssociation(this);
            Parent = connection;
        }

        private void RemoveFromCurrentParentAssociation()
        {
            var currentParent = Parent as paAwsConnection;
            if (currentParent != null)
            {
                currentParent.DetachWorkspaceAssociation(this);
            }
        }

        public override string sFolderPath
        {
            get 
            {
                // Parent takes precedence over Connection, and the result is null when neither is
                // set; the setter writes only to the base and does not change what this getter
                // returns.
                return Parent?.Path ?? Connection?.Path;
            }
            set
            {
                base.sFolderPath = value;
            }
        }

        public override IPartitionAbleRecord PartitionAbleRecord
        {
            get
            {
                return Connection;
            }
        }
    }
}
