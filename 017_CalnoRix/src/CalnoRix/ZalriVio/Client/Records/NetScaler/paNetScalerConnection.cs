/*
 * Keeps the client-side state of one NetScaler connection and connects it to the extension
 * connection framework through IExtensionConnectionRecord. Connection details are read from the
 * attached cuNetScalerConnectionTreeItem. The constructor copies the name and management IP into
 * record properties, and later ManagementIP edits are queued back onto the tree item. SetStatus is
 * the only path that changes State and the current information source, and it raises StateChanged
 * and ConnectionErrorChanged. Resource records use GetDataCollectorId to reach the information
 * source stored here.
 */
using CUSDKExtension.Entities;
using CUSDKExtension.Enums;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.UserInterface;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client.DesktopClient.Extensions;

namespace CalnoRix.ZalriVio.Client.Records.NetScaler
{
    /// <summary>
    /// Acts as both a tree node that can be moved between NetScaler folders and the record the
    /// connection framework queries for settings and status.
    /// </summary>
    public class paNetScalerConnection : paTreeContainerEntityRecord, IExtensionConnectionRecord
    {
        // backing-fields
        private string _connectionError;
        private ExtensionConnectionState _state;
        private EventHandler _EntityConnectionErrorChanged;
        private EventHandler _EntityStateChanged;
        private DateTime _lastTimeStateChnged;
        private DateTime _lastUpdateTimestamp;
        private ConnectionType _ConnectionType;
        private string _currentInfoSourceName;
        private int _connectionAttempts;
        private Guid _currentInfoSource;
        #region Constructor

        /// <summary>
        /// IsMovable is set before the properties are filled. UpdateRecordProperties reads
        /// NetScalerConfiguration, so the tree item must already be a cuNetScalerConnectionTreeItem
        /// at this point.
        /// </summary>
        public paNetScalerConnection(NetScalerConnectionCreationParams p) : base(p)
        {
            this.IsMovable = true;
            UpdateRecordProperties();
        }

        public override eEntityType EntityType => eEntityType.NetScaler;

        #endregion Constructor
        public override string Identity => "NetScaler: " + Convert.ToString(Properties["NetScalerName"].Value);
        /// <summary>
        /// Reading returns the record's Path, so a value written here does not come back from the
        /// getter.
        /// </summary>
        public override string sFolderPath { get => Path; set => base.sFolderPath = value; }

        /// <summary>
        /// Anything but an empty string will indicate a connection failure
        /// </summary>
        public string ConnectionError
        {
            // Setting this directly does not raise ConnectionErrorChanged. Only SetStatus raises
            // that event.
            get => _connectionError;
            set => _connectionError = value;
        }


        public bool IsVolatile => false;
        public override bool IsConnected
        {
            get
            {
                // Returns false when there is no IsConnected property. When it exists, its value
                // must be a bool or the cast throws.
                return Properties.TryGetValue("IsConnected", out var prop) && (bool)prop.Value;
            }
        }
        /// <summary>
        /// Gets/Sets the current state of the connection
        /// </summary>
        public ExtensionConnectionState State
        {
            get => _state;
            // The private setter means State only changes through SetStatus, which also stamps
            // LastTimeStateChnged and raises StateChanged.
            private set => _state = value;
        }

        /// <summary>
        /// Occurs every time the ConnectionError property is changed
        /// </summary>
        public event EventHandler ConnectionErrorChanged
        {
            add => _EntityConnectionErrorChanged += value;
            remove => _EntityConnectionErrorChanged -= value;
        }

        /// <summary>
        /// Occirs every time the State property is changed
        /// </summary>
        public event EventHandler StateChanged
        {
            add => _EntityStateChanged += value;
            remove => _EntityStateChanged -= value;
        }

        public DateTime LastTimeStateChnged
        {
            get => _lastTimeStateChnged;
            private set => _lastTimeStateChnged = value;
        }

        public DateTime LastUpdateTimestamp { get => _lastUpdateTimestamp; set => _lastUpdateTimestamp = value; }


        /// <summary>
        /// Returns a cuNetScalerConnectionTreeItem instance.
        /// </summary>
        public cuNetScalerConnectionTreeItem NetScalerConfiguration
        {
            // Gives null when the tree item is missing or is another type. Every member that reads
            // connection settings goes through this property.
            get { return treeItem as cuNetScalerConnectionTreeItem; }
        }


        /// <summary>
        /// interface. ExtensionConnectionRecord TreeitemName is the same as name
        /// </summary>
        public paRepositoryRecord Connection => this;


        /// <summary>
        /// Specifies the key to be used for connection when connecting using this settings
        /// </summary>
        public ConnectionType ConnectionType
        {
            get => _ConnectionType;
            set => _ConnectionType = value;
        }

        public string CurrentInfoSourceName
        {
            get => _currentInfoSourceName;
            private set => _currentInfoSourceName = value;
        }

        /// <summary>
        /// The counter starts at zero, so this is false until IncrementConnectionAttempts has been
        /// called once.
        /// </summary>
        public bool HadConnectAttempts => _connectionAttempts != 0;
        public void IncrementConnectionAttempts() => _connectionAttempts++;
        #region IExtensionConnectionRecord
        /// <summary>
        /// Each field is copied from the tree item at call time. ConnectionId is this record's
        /// oGuid as a string, so a rebuilt spec keeps the same ID.
        /// </summary>
        public VMConnectionSettings CreateConnectionSpec()
        {
            var cs = NetScalerConfiguration;
            var retVal = new VMConnectionSettings()
            {
                ConnectionId = oGuid.ToString(),
                ExtensionType = (int)global::ZalriVio.Common.Enums.ExtensionTypes.NetScaler,
                Url = cs.ServiceIP,
                User = cs.UserName,
                Name = cs.sName,
                ChangeSetId = cs.LastChangeSet,
                Protocol = cs.Protocol
            };
            return retVal;
        }
        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            var retVal = NetScalerConfiguration.GetConnectionAlternatives();
            // When the tree item offers no alternatives, a local setting is added so callers
            // always get at least one way to connect.
            if (retVal.Count == 0)
            {
                retVal.Add(HypervisorConnectViaSettings.CreateLocal());
            }
            // Every element is cast to IExtensionViaSettings. An element of another type makes
            // Cast throw InvalidCastException when the list is built.
            return retVal.Cast<IExtensionViaSettings>().ToList();
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
        }
        #endregion IExtensionConnectionRecord

        /// <summary>
        /// This is Guid.Empty until SetStatus has been given an information source. Resource
        /// records return this same value.
        /// </summary>
        public override Guid GetDataCollectorId() => _currentInfoSource;

        /// <summary>
        /// A null informationSource or informationSourceName keeps the stored value. The state
        /// event is raised before the error event. Because error defaults to null,
        /// SetStatus(Connected) with a stored error "timeout" leaves State alone but clears the
        /// error and raises ConnectionErrorChanged.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, Guid? informationSource = null)
        {
            if (informationSource != null)
            {
                _currentInfoSource = informationSource.Value;
            }

            if (informationSourceName != null)
            {
                CurrentInfoSourceName = informationSourceName;
            }

            if (State != state)
            {
                // The local time is stamped only on a real change, so repeating the same state
                // keeps the earlier timestamp.
                LastTimeStateChnged = DateTime.Now;
                State = state;
                _EntityStateChanged?.Invoke(this, EventArgs.Empty);
            }

            // An unchanged error, including null when it was already null, stops here without
            // raising an event.
            if (ConnectionError == error)
            {
                return;
            }

            ConnectionError = error;
            _EntityConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
        }

        public override ISecurableRecord SecurableRecord => this;

        #region HS-79331 Movable Items
        protected override void OnAfterPropertiesChanged(RecordPropertyUpdateContext context, RecordUpdateResult result)
        {
            // The comparison ignores case, so changing "HOST" to "host" queues nothing. Only a
            // different address is pushed onto the tree item.
            if (context.HasStringUpdate("ManagementIP", out var newManagementIP))
            {
                // Live-updating of the treeItem - for subsequent connection attempts
                if (!string.Equals(newManagementIP, NetScalerConfiguration.ManagementIP, StringComparison.OrdinalIgnoreCase))
                {
                    this.QueueUpdate(NetScalerConfiguration, c => c.ManagementIP = newManagementIP);
                }
            }
        }

        private void UpdateRecordProperties()
        {
            // The result collects the outcome of each UpdateProperty call. The context is disposed
            // once all properties from CreateTreeItemUpdate have been applied.
            RecordUpdateResult result = CreateUpdateResult();
            using (RecordPropertyUpdateContext context = CreateUpdateContext())
            {
                foreach (PropertyUpdate update in CreateTreeItemUpdate().Properties)
                {
                    UpdateProperty(update.PropertyName, update.Value, context, result);
                }
            }
        }

        /// <summary>
        /// Creates a tree item update based on the record data
        /// </summary>
        /// <returns>ZalriVioRecordData</returns>
        public ZalriVioRecordData CreateTreeItemUpdate()
        {
            // Holds only NetScalerName and ManagementIP from the tree item, keyed by this record's
            // EntityName and ID.
            ZalriVioRecordData vData = new ZalriVioRecordData(EntityName, ID);
            vData.AddOrUpdateProperty("NetScalerName", NetScalerConfiguration.sName);
            vData.AddOrUpdateProperty("ManagementIP", NetScalerConfiguration.ManagementIP);
            return vData;
        }
        public override string NameColumn => Properties["NetScalerName"].Value.ToString();

        public override string ObjectName
        {
            get
            {
                try
                {
                    return Properties["NetScalerName"].Value.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName)
        {
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Connections are leaves in the tree, so nothing can be dropped onto them.
        /// </summary>
        public override bool CanContainChildren(System.Collections.Generic.IEnumerable<paRepositoryRecord> children)
        {
            return false;
        }

        string IExtensionConnectionRecord.EntityName => EntityName;
        #endregion
    }
}
