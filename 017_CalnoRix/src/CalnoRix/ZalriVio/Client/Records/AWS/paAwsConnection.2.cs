/*
 * Represents an AWS connection in the record tree and keeps two record sets, one of computer
 * records and one of workspace records, which child records join and leave through the internal
 * attach and detach methods. Connection settings come from the linked tree item.
 * CreateConnectionSpec copies its region, URL, access key, name, change set and connection type
 * into a VMConnectionSettings. GetConnectionAlternatives falls back to a local via-setting when
 * the tree item lists none. SetStatus stores state, error and information source, and raises
 * StateChanged and ConnectionErrorChanged only when the matching value actually differs.
 * GetChildrens merges both record sets into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.AWS.Enums;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.ConfigurationModels.Products;
using CalnoRix.ZalriVio.Core;
using CalnoRix.ZalriVio.Core.Connection;
using CalnoRix.ZalriVio.Core.Connection.Comm;
using CalnoRix.ZalriVio.Core.Crypto;
using CalnoRix.ZalriVio.Core.Schema;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.ConfigurationModels.Core;
using CalnoRix.ZalriVio.Client.Records.BaseClasses;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Contracts;

namespace CalnoRix.ZalriVio.Client.Records.AWS
{
    public partial class paAwsConnection : paAwsContainer, IExtensionConnectionRecord
    {
        /// <summary>
        /// Both record sets are created here, so the attach, detach and GetChildrens calls can use
        /// them straight after construction; the connection is also marked as not movable.
        /// </summary>
        public paAwsConnection(FolderRecordCreationParams param)
            : base(param)
        {
            _awsComputers = new paRecordSet<paAwsComputerResourceRecord>();
            _awsWorkspaces = new paRecordSet<paAwsWorkspaceRecord>();
            this.IsMovable = false;
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.AWSConnection; }
        }

        protected override eFolderType GetFolderType()
        {
            return eFolderType.AwsConnection;
        }

        public paRecordSet<paAwsComputerResourceRecord> AwsComputers
        {
            get { return _awsComputers; }
            private set { _awsComputers = value; }
        }

        public paRecordSet<paAwsWorkspaceRecord> AwsWorkspaces
        {
            get { return _awsWorkspaces; }
            private set { _awsWorkspaces = value; }
        }
        /// <summary>
        /// The as-cast gives null when treeItem is not a cuAwsConnectionTreeItem, and
        /// CreateConnectionSpec and GetConnectionAlternatives read members of this value directly,
        /// so they need such a tree item to be linked.
        /// </summary>
        public cuAwsConnectionTreeItem AwsConfiguration => this.treeItem as cuAwsConnectionTreeItem;

        /// <summary>
        /// SetStatus sets this to local DateTime.Now, and only when the state changes.
        /// </summary>
        public DateTime LastTimeStateChnged
        {
            get { return _lastTimeStateChnged; }
            private set { _lastTimeStateChnged = value; }
        }

        public DateTime LastUpdateTimestamp { get => _lastUpdateTimestamp; set => _lastUpdateTimestamp = value; }

        public string CurrentInfoSourceName {
            get => _currentInfoSourceName;
            private set => _currentInfoSourceName = value;
        }

        /// <summary>
        /// The connection here is the record itself, so this returns this.
        /// </summary>
        public paRepositoryRecord Connection
        {
            get { return this; }
        }

        public string ConnectionError
        {
            get { return _connectionError; }
            set { _connectionError = value; }
        }

        public bool IsVolatile => false;

        /// <summary>
        /// True only when the property bag has an IsConnected entry whose value is true; a missing
        /// entry gives false, and the stored value must be a boxed bool for the cast to succeed.
        /// </summary>
        public override bool IsConnected => Properties.TryGetValue("IsConnected", out RecordProperty val) && (bool)val.Value == true;

        public event EventHandler ConnectionErrorChanged;

        public event EventHandler StateChanged;

        /// <summary>
        /// Becomes true after the first call to IncrementConnectionAttempts.
        /// </summary>
        public bool HadConnectAttempts => _connectionAttemps != 0;

        public void IncrementConnectionAttempts()
        {
            _connectionAttemps++;
        }

        /// <summary>
        /// The workspace record's AssociateToParent calls the workspace counterpart of this after
        /// detaching from its old parent, so a workspace moves from one connection's set to the
        /// other's.
        /// </summary>
        internal void AttachComputerAssociation(paAwsComputerResourceRecord record)
        {
            AwsComputers.Add(record);
        }

        internal void AttachWorkspaceAssociation(paAwsWorkspaceRecord record)
        {
            AwsWorkspaces.Add(record);
        }

        /// <summary>
        /// Empties the whole set in one step; the removed records keep whatever parent reference
        /// they already hold.
        /// </summary>
        internal void RemoveAwsComputers()
        {
            AwsComputers.Clear();
        }

        internal void RemoveAwsWorkspaces()
        {
            AwsWorkspaces.Clear();
        }

        internal void DetachComputerAssociation(paAwsComputerResourceRecord record)
        {
            AwsComputers.Remove(record);
        }

        internal void DetachWorkspaceAssociation(paAwsWorkspaceRecord record)
        {
            AwsWorkspaces.Remove(record);
        }

        /// <summary>
        /// ConnectionId is the record's guid as text, and the connection type, which the tree item
        /// holds as a number, is cast to the AwsConnectionType enum.
        /// </summary>
        public VMConnectionSettings CreateConnectionSpec()
        {
            VMConnectionSettings result = new VMConnectionSettings();
            var treeItem = this.AwsConfiguration;
            result.ConnectionId = this.oGuid.ToString();
            result.ExtensionType = (int)ExtensionType.AwsConnection;
            result.RegionDisplayName = treeItem.RegionDisplayName;
            result.Url = treeItem.ServiceUrl;
            result.User = treeItem.AccessKey;
            result.Name = treeItem.sName;
            result.ChangeSetId = treeItem.LastChangeSet;
            result.AwsConnectionType = (AwsConnectionType)treeItem.AwsConnectionType;
            return result;
        }
        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            var viaSettings = this.AwsConfiguration.GetConnectionAlternatives();

            // always when adding AWS connection, Local is added by default
            if (viaSettings.Count == 0)
            {
                viaSettings.Add(HypervisorConnectViaSettings.CreateLocal());
            }
            // Cast converts each via-setting to the interface type, and ToList returns a new list.
            return viaSettings.Cast<IExtensionViaSettings>().ToList();
        }

        /// <summary>
        /// Has no body, so settings pushed from the server leave this record unchanged.
        /// </summary>
        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
        }

        /// <summary>
        /// The error is compared as given, so calling without an error clears a stored one and
        /// raises ConnectionErrorChanged, while a null informationSource or informationSourceName
        /// leaves the stored value alone. Example: SetStatus(Connected) after SetStatus(Failed,
        /// "timeout") raises both events; an identical second SetStatus(Connected) raises neither.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, Guid? informationSource = null)
        {
            if (informationSource != null)
            {
                this._informationSource = informationSource.Value;
            }
            if (informationSourceName != null)
            {
                this.CurrentInfoSourceName = informationSourceName;
            }

            // The timestamp and the state are stored before StateChanged fires, so handlers read
            // the new values.
            if (this.State != state)
            {
                LastTimeStateChnged = DateTime.Now;
                this.State = state;

                StateChanged?.Invoke(this, EventArgs.Empty);
            }

            if (this.ConnectionError != error)
            {
                this.ConnectionError = error;

                ConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override ICollection<paRecord> GetChildrens()
        {
            // Union drops duplicates by default equality and lists computers before workspaces;
            // ToList takes a snapshot, so later changes to the sets do not alter the returned
            // list.
            return AwsComputers.Values.Union<paRecord>(AwsWorkspaces.Values).ToList();
        }

        /// <summary>
        /// Has no body, so vSAN status has no effect on an AWS connection.
        /// </summary>
        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName)
        {
        }

        /// <summary>
        /// Explicit interface member that always returns the base class's EntityName.
        /// </summary>
        string IExtensionConnectionRecord.EntityName => base.EntityName;
    }
}
