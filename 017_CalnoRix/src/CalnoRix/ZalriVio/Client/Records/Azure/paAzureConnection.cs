/*
 * Represents an Azure connection as a non-movable folder record in the client tree and tracks its
 * live connection status. Status arrives through SetStatus, which stores the data collector id and
 * name, normalizes the state against the registry-only AVD disable flag, and raises StateChanged
 * and then ConnectionErrorChanged when values change. CreateConnectionSpec builds the settings for
 * the agent from the cuAzureConnectionTreeItem held as the record's tree item, and
 * GetConnectionAlternatives reads the same item. The record returns itself as its Connection and
 * reads IsConnected from its own property bag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.ConnectionMonitor;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Azure.Enums;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System.Linq;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Schema.Properties;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public class paAzureConnection : paFolderRecord, IChildrenProvider, IExtensionConnectionRecord
    {
        private string _connectionError;

        public paAzureConnection(FolderRecordCreationParams param)
            :base(param)
        {
            // Marks the record as not movable within the folder tree.
            IsMovable = false;
        }

        public override eEntityType EntityType
        {
            get { return eEntityType.AzureConnection; }
        }

        protected override eFolderType GetFolderType()
        {
            return eFolderType.AzureConnection;
        }
        public override ICollection<paRecord> GetChildrens()
        {
            // ToList returns a new list, so callers get a snapshot of the current children rather
            // than a live view.
            return Children.Values.Cast<paRecord>().ToList();
        }

        public event EventHandler ConnectionErrorChanged;

        public event EventHandler StateChanged;

        private string _connectionName;

        public string CurrentInfoSourceName
        {
            get
            {
                return _connectionName;
            }

            private set
            {
                _connectionName = value;
            }
        }

        public bool IsVolatile
        {
            get
            {
                return false;
            }
        }

        private ExtensionConnectionState _informationSourceState;

        public ExtensionConnectionState State
        {
            get
            {
                return _informationSourceState;
            }

            private set
            {
                _informationSourceState = value;
            }
        }

        public paRepositoryRecord Connection
        {
            get
            {
                return this;
            }
        }

        private ConnectionType _connectionType;

        public ConnectionType ConnectionType
        {
            get
            {
                return _connectionType;
            }
            set
            {
                _connectionType = value;
            }
        }

        public string ConnectionError
        {
            get
            {
                return _connectionError;
            }
            set
            {
                // Setting the error reuses the current state, so the registry note is added when
                // that state is ConnectedWithWarning, and the event fires only if the text
                // differs.
                SetStateInternal(State, value);
            }
        }

        private DateTime _lastTimeStateChanged;

        public DateTime LastTimeStateChnged
        {
            get
            {
                return _lastTimeStateChanged;
            }

            private set
            {
                _lastTimeStateChanged = value;
            }

        }

        private DateTime _timeStamp;

        public DateTime LastUpdateTimestamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }


        private Guid _informationSource;

        public override Guid GetDataCollectorId()
        {
            return _informationSource;
        }

        private int _connectAttempts;

        /// <summary>
        /// True once IncrementConnectionAttempts has run at least once; nothing in this class
        /// resets the counter.
        /// </summary>
        public bool HadConnectAttempts
        {
            get
            {
                return _connectAttempts != 0;
            }
        }

        public void IncrementConnectionAttempts()
        {
            _connectAttempts++;
        }


        private string AppendDisabledMessageIfNecessary(string str)
        {
            // StringBuilder treats a null input as empty, so a null error with AVD disabled
            // becomes just the registry note; the trailing newline from AppendLine is removed
            // later by the Trim in SetStateInternal.
            StringBuilder sb = new StringBuilder(str);

            if (isDisabled)
            {
                sb.AppendLine(@"AVD is disabled via registry.");
            }

            return sb.ToString();
        }

        private ExtensionConnectionState NormalizeConnectionState(ExtensionConnectionState state)
        {
            // A Connected state is never kept as-is: it becomes Disabled when the registry flag is
            // set and NoAVDConnection otherwise; every other state passes through unchanged.
            if (state == ExtensionConnectionState.Connected)
            {
                state = isDisabled ? ExtensionConnectionState.Disabled : ExtensionConnectionState.NoAVDConnection;
            }

            return state;
        }

        private void SetStateInternal(ExtensionConnectionState state, string error)
        {
            // On the SetStatus path the state is already normalized, so Connected cannot arrive
            // from there; ConnectedWithWarning still gets the note.
            if (state == ExtensionConnectionState.Connected || state == ExtensionConnectionState.ConnectedWithWarning)
            {
                error = AppendDisabledMessageIfNecessary(error);
            }

            if (_connectionError != error)
            {
                // The field is updated before the event is raised, so handlers reading
                // ConnectionError see the new trimmed text.
                _connectionError = error?.Trim();
                ConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null arguments leave the stored source id and name unchanged. They are applied before
        /// the state, so StateChanged handlers already see the new source. LastTimeStateChnged and
        /// StateChanged change only when the normalized state differs; the error is processed on
        /// every call, after the state event.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, Guid? informationSource = null)
        {
            if (informationSource != null)
            {
                _informationSource = informationSource.Value;
            }

            if (informationSourceName != null)
            {
                CurrentInfoSourceName = informationSourceName;
            }

            state = NormalizeConnectionState(state);
            if (State != state)
            {
                LastTimeStateChnged = DateTime.Now;
                State = state;

                StateChanged?.Invoke(this, EventArgs.Empty);
            }

            SetStateInternal(state, error);
        }

        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName)
        {
        }

        public cuAzureConnectionTreeItem AzureConfiguration
        {
            get
            {
                return treeItem as cuAzureConnectionTreeItem;
            }
        }

        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            var list = AzureConfiguration.GetConnectionAlternatives();

            // When the tree item offers no via-settings, a local entry is added so callers always
            // get at least one alternative.
            if (list.Count == 0)
            {
                list.Add(HypervisorConnectViaSettings.CreateLocal());
            }

            return list.Cast<IExtensionViaSettings>().ToList();
        }

        private AgentAzureIdentityType ToPrivatTypes(AzureIdentityType identityType)
        {
            // ServicePrincipal and Msi map to their agent counterparts; User and any other value
            // fall back to User.
            switch (identityType)
            {
                case AzureIdentityType.ServicePrincipal:
                    return AgentAzureIdentityType.ServicePrincipal;
                case AzureIdentityType.Msi:
                    return AgentAzureIdentityType.Msi;
                case AzureIdentityType.User:
                default:
                    return AgentAzureIdentityType.User;
            }
        }


        public VMConnectionSettings CreateConnectionSpec()
        {
            // Builds a new settings object on each call: the subscription id becomes the root
            // container, the access key the user, and the record's oGuid the connection id.
            // Credentials are referenced by preference key rather than passed inline.
            // AzureConnectionType is converted by its underlying numeric value, so both enums must
            // keep matching numbers.
            cuAzureConnectionTreeItem psConfig = AzureConfiguration;

            AzureVMConnectionSettings settings = new AzureVMConnectionSettings()
            {
                RootContainer = psConfig.SubscriptionId,
                Name = psConfig.sName,
                User = psConfig.AccessKey,
                Url = psConfig.ServiceUrl,
                ConnectionId = oGuid.ToString(),
                ExtensionType = (byte)eExtensionType.AzureManager,
                KeyForCreds = psConfig.CredsPreferenceId,                
                ProxySettings = psConfig.ProxySettings?.ToProxySettings(KeyChainFactory.Instance),
                IsAvdCollectionDisabled = psConfig.IsAvdCollectionDisabled,
                AzureConnectionType = (CalnoRix.ZalriVio.Azure.Enums.AzureConnectionType)psConfig.AzureConnectionType,
                AzureIdentityType = ToPrivatTypes(psConfig.IdentityType)
            };

            return settings;
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
        }

        public override bool IsConnected
        {
            get
            {
                RecordProperty connected;
                // A missing IsConnected property counts as not connected.
                return Properties.TryGetValue("IsConnected", out connected) && (bool)connected.Value;
            }
        }

        /// <summary>
        /// True only when the property value is boolean true; a null value or null property counts
        /// as not disabled.
        /// </summary>
        private bool isDisabled => (bool?)Properties["IsAvdDisabledViaRegistryOnly"]?.Value == true;

        string IExtensionConnectionRecord.EntityName
        {
            get
            {
                return EntityName;
            }
        }

    }
}
