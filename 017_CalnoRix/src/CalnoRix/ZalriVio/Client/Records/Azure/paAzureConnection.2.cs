/*
 * Represents an Azure connection as a non-movable folder record whose children are the records
 * beneath it, and tracks its connection state, error text and the information source that last
 * reported on it. SetStatus is the single entry point for status reports: it records the source,
 * converts a plain Connected state into a warning or rescan-required state, raises StateChanged on
 * a real change, and then passes the error through SetError, which can append an AVD note and
 * raises ConnectionErrorChanged only when the trimmed text differs. CreateConnectionSpec and
 * GetConnectionAlternatives both read the Azure settings from the attached tree item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration.Enums;
using CalnoRix.ZalriVio.Azure.Enums;
using CalnoRix.ZalriVio.Azure.Models;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using eAgentAzureIdentityType = ZalriVio.Common.Enums.AzureIdentityType;

namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public class paAzureConnection : paFolderRecord, IChildrenProvider, IExtensionConnectionRecord
    {
        /// <summary>
        /// Connections stay where they are created, so moving is turned off as soon as the record
        /// is built.
        /// </summary>
        public paAzureConnection(DB.FolderRecordCreationParams param) : base(param)
        {
            IsMovable = false;
        }
        
        public override eEntityType EntityType => eEntityType.Fake_ConnectionDataCollectorAzure;
        protected override eFolderType GetFolderType() => eFolderType.AZConnection;

        /// <summary>
        /// Returns a new list built from the Children values, so callers can enumerate it while
        /// children change.
        /// </summary>
        public override ICollection<paRecord> GetChildrens()
        {
            return Children.Values.Cast<paRecord>().ToList();
        }

        public event EventHandler ConnectionErrorChanged;
        public event EventHandler StateChanged;
        public string CurrentInfoSourceName { get; private set; }
        public bool IsVolatile => false;
        public paRepositoryRecord Connection => this;

        /// <summary>
        /// The setter does not store the value directly: it goes through SetError with the current
        /// State, so the same trimming, AVD note and change event apply as for SetStatus.
        /// </summary>
        public string ConnectionError
        {
            get => connectionError;
            set => SetError(State, value);
        }

        public DateTime LastTimeStateChnged { get; private set; }
        public DateTime LastUpdateTimestamp { get; set; }
        public override Guid GetDataCollectorId() => informationSource;

        /// <summary>
        /// Counts up only through IncrementConnectionAttempts; any non-zero count means at least
        /// one attempt was made.
        /// </summary>
        public bool HadConnectAttempts => connectionAttempts != 0;

        public void IncrementConnectionAttempts()
        {
            connectionAttempts++;
        }

        /// <summary>
        /// The note is appended straight after the message, and its trailing newline is removed by
        /// the Trim in SetError; a null message yields just the note.
        /// </summary>
        private string AddAVDError(string message)
        {
            var sb = new System.Text.StringBuilder(message);
            if (IsAvdDisabled)
            {
                sb.AppendLine("AVD is disabled via registry.");
            }

            return sb.ToString();
        }
        
        /// <summary>
        /// After this step SetStatus never stores Connected: it becomes ConnectedWithWarning when
        /// AVD is disabled via the registry, otherwise ConnectedRescanRequired. Every other state
        /// passes through unchanged.
        /// </summary>
        private ExtensionConnectionState ChangeToConnectedWithWarning(ExtensionConnectionState extensionConnectionState)
        {
            if (extensionConnectionState == ExtensionConnectionState.Connected)
            {
                extensionConnectionState = IsAvdDisabled
                    ? ExtensionConnectionState.ConnectedWithWarning
                    : ExtensionConnectionState.ConnectedRescanRequired;
            }

            return extensionConnectionState;
        }

        private void SetError(ExtensionConnectionState state, string message)
        {
            // When called from SetStatus the state is already converted, so the AVD note is added
            // only in the ConnectedWithWarning case.
            if (state == ExtensionConnectionState.Connected || state == ExtensionConnectionState.ConnectedWithWarning)
            {
                message = AddAVDError(message);
            }

            // Comparing the trimmed text means a report that differs only in surrounding
            // whitespace raises no event.
            if (connectionError != message?.Trim())
            {
                connectionError = message?.Trim();
                ConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Null arguments leave the stored source id and source name untouched, so a caller can
        /// report a state alone.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null,
            Guid? informationSource = null)
        {
            if (informationSource != null)
            {
                this.informationSource = (Guid)informationSource;
            }

            if (informationSourceName != null)
            {
                this.CurrentInfoSourceName = informationSourceName;
            }

            state = ChangeToConnectedWithWarning(state);

            // The state is stored and StateChanged raised before the error is updated, so
            // StateChanged handlers still see the previous ConnectionError.
            if (this.State != state)
            {
                // The timestamp is local time and is set only on an actual state change.
                this.LastTimeStateChnged = DateTime.Now;
                this.State = state;
                this.StateChanged?.Invoke(this, EventArgs.Empty);
            }

            SetError(state, error);
        }

        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName)
        {
        }

        public cuAzureConnectionTreeItem AzureConfiguration => treeItem as cuAzureConnectionTreeItem;

        /// <summary>
        /// Relies on the tree item being a cuAzureConnectionTreeItem; when it lists no
        /// alternatives, a single local connect-via entry is added so the result is never empty.
        /// </summary>
        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            var alternatives = AzureConfiguration.GetConnectionAlternatives();
            if (alternatives.Count == 0)
            {
                alternatives.Add(HypervisorConnectViaSettings.CreateLocal());
            }

            return alternatives.Cast<IExtensionViaSettings>().ToList();
        }

        /// <summary>
        /// Only SystemAssigned and UserAssigned map through; any other value becomes None.
        /// </summary>
        private AgentAzureIdentityType ToAgentAzureIdentityType(eAgentAzureIdentityType agentAzureIdentityType)
        {
            switch (agentAzureIdentityType)
            {
                case eAgentAzureIdentityType.SystemAssigned:
                    return AgentAzureIdentityType.SystemAssigned;
                case eAgentAzureIdentityType.UserAssigned:
                    return AgentAzureIdentityType.UserAssigned;
                default:
                    return AgentAzureIdentityType.None;
            }
        }

        public VMConnectionSettings CreateConnectionSpec()
        {
            // The subscription id is sent as the root container and the access key as the user;
            // ProxySettings stays null when no proxy is configured.
            return new AzureVMConnectionSettings()
            {
                RootContainer = AzureConfiguration.SubscriptionId,
                Name = AzureConfiguration.sName,
                User = AzureConfiguration.AccessKey,
                Url = AzureConfiguration.ServiceUrl,
                ConnectionId = oGuid.ToString(),
                ExtensionType = (int)ExtensionType.Azure,
                KeyForCreds = AzureConfiguration.CredsPreferenceId,
                ProxySettings = AzureConfiguration.ProxySettings?.ToProxySettings(KeyChainFactory.Instance),
                IsAvdCollectionDisabled = AzureConfiguration.IsAvdCollectionDisabled,
                AzureConnectionType = (AzureConnectionType)AzureConfiguration.AzureConnectionType,
                AzureIdentityType = ToAgentAzureIdentityType((eAgentAzureIdentityType)AzureConfiguration.IdentityType)
            };
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
        }

        /// <summary>
        /// A missing IsConnected property counts as not connected.
        /// </summary>
        public override bool IsConnected =>
            this.Properties.TryGetValue("IsConnected", out var property) && (bool)property.Value;

        /// <summary>
        /// A null property value counts as AVD not disabled.
        /// </summary>
        private bool IsAvdDisabled => (bool)(Properties["IsAvdDisabledViaRegistryOnly"]?.Value ?? false);

        string IExtensionConnectionRecord.EntityName => this.EntityName;
    }
}
