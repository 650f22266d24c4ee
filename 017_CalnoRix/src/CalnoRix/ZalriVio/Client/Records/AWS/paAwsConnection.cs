/*
 * Serves as the folder record for one AWS connection and holds the computer and workspace records
 * attached to it; those records add and remove themselves through the internal methods while they
 * re-parent. It also tracks connection state, error text, information-source details and a count
 * of connect attempts. SetStatus updates these and raises StateChanged and ConnectionErrorChanged
 * only when the value really changes. CreateConnectionSpec and GetConnectionAlternatives read the
 * cuAwsConnectionTreeItem configuration to build connect settings, and GetChildrens merges both
 * record sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.AWS.Enums;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Enforcers;
using CalnoRix.ZalriVio.Client.SecurityPolicy.Enforcers.ExtensionConnection;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Diagnostics;
using CalnoRix.ZalriVio.Hypervisors;
using ConnectionType = CalnoRix.ZalriVio.ConnectionType;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.AWS
{
    public class paAwsConnection : paAwsContainer, IExtensionConnectionRecord
    {
        private paRecordSet<paAwsComputerResourceRecord> _AwsComputers;
        private paRecordSet<paAwsWorkspaceRecord> _AwsWorkspaces;
        private DateTime _LastTimeStateChanged;
        private DateTime _LastUpdateTimestamp;
        private Guid? _LastInformationSource;
        private string _CurrentInformationSourceName;
        private ExtensionConnectionState _State;
        private ConnectionType _ConnectionType;
        private string _ConnectionError;
        private int _ConnectAttempts;

        /// <summary>
        /// Both sets are created here, so the add, remove and clear methods never see null.
        /// IsMovable is false, which keeps the connection folder in place.
        /// </summary>
        public paAwsConnection(FolderRecordCreationParams param) : base(param)
        {
            AwsComputers = new paRecordSet<paAwsComputerResourceRecord>();
            AwsWorkspaces = new paRecordSet<paAwsWorkspaceRecord>();
            IsMovable = false;
        }

        public override eEntityType EntityType
        {
            get { return (eEntityType.AWSConnection); }
        }

        protected override eFolderType GetFolderType()
        {
            return (eFolderType.AwsConnection);
        }

        public paRecordSet<paAwsComputerResourceRecord> AwsComputers
        {
            get { return _AwsComputers; }
            private set { _AwsComputers = value; }
        }

        public paRecordSet<paAwsWorkspaceRecord> AwsWorkspaces
        {
            get { return _AwsWorkspaces; }
            private set { _AwsWorkspaces = value; }
        }

        /// <summary>
        /// This is null when the tree item is not a cuAwsConnectionTreeItem. CreateConnectionSpec
        /// and GetConnectionAlternatives read it directly, so they need that tree item to be
        /// present.
        /// </summary>
        public cuAwsConnectionTreeItem AwsConfiguration => treeItem as cuAwsConnectionTreeItem;

        /// <summary>
        /// Only SetStatus sets this, using local time, and only when the state actually changes.
        /// </summary>
        public DateTime LastTimeStateChnged
        {
            get { return _LastTimeStateChanged; }
            private set { _LastTimeStateChanged = value; }
        }

        public DateTime LastUpdateTimestamp
        {
            get { return _LastUpdateTimestamp; }
            set { _LastUpdateTimestamp = value; }
        }

        public event EventHandler ConnectionErrorChanged;

        public string CurrentInfoSourceName
        {
            get { return _CurrentInformationSourceName; }
            private set { _CurrentInformationSourceName = value; }
        }

        public ExtensionConnectionState State
        {
            get { return _State; }
            private set { _State = value; }
        }

        /// <summary>
        /// For the connection interface, the record itself is its own connection.
        /// </summary>
        public paRepositoryRecord Connection
        {
            get { return this; }
        }

        public ConnectionType ConnectionType
        {
            get { return _ConnectionType; }
            set { _ConnectionType = value; }
        }

        public string ConnectionError
        {
            get { return _ConnectionError; }
            set { _ConnectionError = value; }
        }

        public bool IsVolatile
        {
            get { return false; }
        }

        public override bool IsConnected
        {
            get
            {
                RecordProperty property;
                // The value found must be a boxed bool for the cast to work. A missing entry
                // counts as not connected.
                if (Properties.TryGetValue("IsConnected", out property))
                {
                    return (bool)property.Value;
                }
                return false;
            }
        }

        public event EventHandler StateChanged;

        /// <summary>
        /// Becomes true after the first IncrementConnectionAttempts call; nothing in this class
        /// resets the counter.
        /// </summary>
        public bool HadConnectAttempts => _ConnectAttempts != 0;

        public void IncrementConnectionAttempts()
        {
            _ConnectAttempts++;
        }

        /// <summary>
        /// Called from the computer record's AssociateToParent and DisassociateFromParent; calling
        /// it directly leaves that record's Parent unchanged.
        /// </summary>
        internal void AddComputer(paAwsComputerResourceRecord record)
        {
            var added = AwsComputers.Add(record);
        }

        internal void AddWorkspace(paAwsWorkspaceRecord record)
        {
            var  added = AwsWorkspaces.Add(record);
        }

        /// <summary>
        /// Empties the set only; records that were in it keep their Parent value.
        /// </summary>
        internal void ClearComputers()
        {
            AwsComputers.Clear();
        }

        internal void ClearWorkspaces()
        {            
            AwsWorkspaces.Clear();
        }

        internal void RemoveComputer(paAwsComputerResourceRecord record)
        {
            var removed = AwsComputers.Remove(record);
        }

        internal void RemoveWorkspace(paAwsWorkspaceRecord record)
        {
            var removed = AwsWorkspaces.Remove(record);
        }

        public VMConnectionSettings CreateConnectionSpec()
        {
            VMConnectionSettings connectSettings = new VMConnectionSettings();
            var configuration = AwsConfiguration;

            connectSettings.ConnectionId = oGuid.ToString();
            // The global:: prefix is needed because, inside this namespace, a bare ZalriVio would
            // resolve to CalnoRix.ZalriVio.
            connectSettings.ExtensionType = (int)global::ZalriVio.Common.Enums.ExtensionTypes.AWS;
            connectSettings.RegionDisplayName = configuration.RegionDisplayName;
            connectSettings.Url = configuration.ServiceUrl;
            // The access key is sent as the user name of the connect settings.
            connectSettings.User = configuration.AccessKey;
            connectSettings.Name = configuration.sName;
            connectSettings.ChangeSetId = configuration.LastChangeSet;
            connectSettings.AwsConnectionType = (AwsConnectionType)configuration.AwsConnectionType;
            return connectSettings;
        }

        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            List<HypervisorConnectViaSettings> alternatives = AwsConfiguration.GetConnectionAlternatives();

            // An empty list gets a local alternative, so callers always receive at least one
            // option.
            if (alternatives.Count == 0)
            {
                alternatives.Add(HypervisorConnectViaSettings.CreateLocal());
            }

            return alternatives.Cast<IExtensionViaSettings>().ToList();
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {

        }

        /// <summary>
        /// Null name or source arguments keep the earlier values. The state is stored before
        /// StateChanged fires, so handlers see the new state. The error is compared including null:
        /// for example, SetStatus(s) on a connection already in state s with error "x" raises no
        /// StateChanged, but it clears the error to null and raises ConnectionErrorChanged.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, Guid? informationSource = null)
        {
            if (informationSource.HasValue)
            {
                _LastInformationSource = informationSource.Value;
            }

            if (informationSourceName != null)
            {
                CurrentInfoSourceName = informationSourceName;
            }

            if (State != state)
            {
                LastTimeStateChnged = DateTime.Now;
                State = state;

                StateChanged?.Invoke(this, EventArgs.Empty);
            }

            if (ConnectionError != error)
            {
                ConnectionError = error;
                ConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override ICollection<paRecord> GetChildrens()
        {
            // Returns a new list with computers first, then workspaces; Union drops any record
            // that appears in both sets.
            return AwsComputers.Values.Union<paRecord>(AwsWorkspaces.Values).ToList();
        }

        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName)
        {
        }

        /// <summary>
        /// The explicit interface member returns the base class EntityName.
        /// </summary>
        string IExtensionConnectionRecord.EntityName => base.EntityName;

    }
}
