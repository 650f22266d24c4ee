/*
 * Represents an NVIDIA GPU connection as a folder record and tracks the state, error text and
 * information source reported for it. SetStatus stores the source id, stored by this class in
 * licInformationSource and returned as the data collector id, then updates the state and error,
 * raising StateChanged and then ConnectionErrorChanged only for real changes. CreateConnectionSpec
 * builds the connection settings from the GPU tree item.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;

namespace CalnoRix.ZalriVio.Client.Records.GPU
{
    public class paNvidiaGpuConnection : paFolderRecord, IExtensionConnectionRecord
    {
        public paNvidiaGpuConnection(FolderRecordCreationParams p) : base(p)
        {
        }

        public override eEntityType EntityType => eEntityType.Fake_ConnectionDataCollectorNvidiaGpu;

        /// <summary>
        /// Reads come from Path while writes go to the base sFolderPath, so a value just set is not
        /// necessarily what the getter returns.
        /// </summary>
        public override string sFolderPath
        {
            get { return Path; }
            set { base.sFolderPath = value; }
        }

        /// <summary>
        /// Writing here changes the text without raising ConnectionErrorChanged; only SetStatus
        /// raises it.
        /// </summary>
        public string ConnectionError
        {
            get => this.connectionError;
            set => this.connectionError = value;
        }

        public bool IsVolatile => false;
        public override bool IsConnected =>
            this.Properties.TryGetValue("IsConnected", out var property) && (bool)property.Value;
        public event EventHandler ConnectionErrorChanged;
        public event EventHandler StateChanged;
        public DateTime LastTimeStateChnged { get; private set; }
        public DateTime LastUpdateTimestamp { get; set; }

        public paRepositoryRecord Connection => this;
        public string CurrentInfoSourceName { get; private set; }
        public bool HadConnectAttempts => connectionAttempts != 0;
        /// <summary>
        /// Null when the tree item is not a cuGpuConnectionTreeItem, which CreateConnectionSpec
        /// then dereferences.
        /// </summary>
        public cuGpuConnectionTreeItem GpuConfiguration => treeItem as cuGpuConnectionTreeItem;

        public void IncrementConnectionAttempts()
        {
            connectionAttempts++;
        }

        /// <summary>
        /// Passes the tree item's last change set along so the receiver can tell which settings
        /// version it holds.
        /// </summary>
        public VMConnectionSettings CreateConnectionSpec()
        {
            var settings = new VMConnectionSettings();
            var connectionTreeItem = GpuConfiguration;
            settings.ConnectionId = oGuid.ToString();
            settings.ExtensionType = (int)ExtensionType.NvidiaGpu;
            settings.Url = connectionTreeItem.Host;
            settings.Name = connectionTreeItem.sName;
            settings.ChangeSetId = connectionTreeItem.LastChangeSet;
            return settings;
        }

        /// <summary>
        /// The list starts empty, so the result is always exactly one local connect-via entry.
        /// </summary>
        public System.Collections.Generic.List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            var alternatives = new System.Collections.Generic.List<IExtensionViaSettings>();

            if (alternatives.Count == 0)
            {
                alternatives.Add(HypervisorConnectViaSettings.CreateLocal());
            }

            return alternatives.Cast<IExtensionViaSettings>().ToList();
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
        }

        public override Guid GetDataCollectorId()
        {
            return licInformationSource;
        }

        /// <summary>
        /// Unlike the state, null error is not ignored: passing no error clears a stored error and
        /// raises the change event.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null,
            Guid? informationSource = null)
        {
            if (informationSource != null)
            {
                this.licInformationSource = (Guid)informationSource;
            }

            if (informationSourceName != null)
            {
                this.CurrentInfoSourceName = informationSourceName;
            }

            // The timestamp is local time and changes only when the state actually differs.
            if (this.State != state)
            {
                this.LastTimeStateChnged = DateTime.Now;
                this.State = state;
                this.StateChanged?.Invoke(this, EventArgs.Empty);
            }

            // An exact comparison with no trimming, so whitespace differences count as a change.
            if (this.connectionError == error) return;
            this.connectionError = error;
            this.ConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetvSanStatus(System.Collections.Generic.List<paRepositoryRecord> vsan, string errorMsg,
            string clusterName)
        {
        }

        string IExtensionConnectionRecord.EntityName => this.EntityName;
    }
}
