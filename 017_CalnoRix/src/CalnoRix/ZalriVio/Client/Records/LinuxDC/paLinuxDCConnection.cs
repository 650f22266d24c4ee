/*
 * Represents a Linux DC as a container record that is also an extension connection. Its connection
 * spec and alternatives come from the tree item read as cuLinuxDCConnectionTreeItem, and SetStatus
 * tracks connection state, error and information source, raising StateChanged and
 * ConnectionErrorChanged only when a value actually changes.
 */
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC
{
    public class paLinuxDCConnection : paLinuxDCContainer, IExtensionConnectionRecord
    {
        public paLinuxDCConnection(FolderRecordCreationParams p) : base(p)
        {
        }

        public event EventHandler ConnectionErrorChanged;
        public event EventHandler StateChanged;

        public override eEntityType EntityType => eEntityType.LinuxDC;
        /// <summary>
        /// Reads return Path while writes go to the base property, so a value set here need not be
        /// the one read back.
        /// </summary>
        public override string sFolderPath { get => Path; set => base.sFolderPath = value; }
        public string ConnectionError { get; set; }
        public bool IsVolatile => false;
        /// <summary>
        /// Read from the "IsConnected" property; when it is absent the result is false.
        /// </summary>
        public override bool IsConnected => Properties.TryGetValue("IsConnected", out var _isConnected) ? (bool)_isConnected.Value : false;
        public ExtensionConnectionState State { get; private set; }
        public DateTime LastTimeStateChnged { get; private set; }
        public DateTime LastUpdateTimestamp { get; set; }
        /// <summary>
        /// Null when the tree item is of another type; CreateConnectionSpec and
        /// GetConnectionAlternatives both dereference it.
        /// </summary>
        public cuLinuxDCConnectionTreeItem LinuxDCConfiguration => treeItem as cuLinuxDCConnectionTreeItem;

        public paRepositoryRecord Connection => this;
        string IExtensionConnectionRecord.EntityName => base.EntityName;
        public ConnectionType ConnectionType { get; set; }
        public string CurrentInfoSourceName { get; private set; }

        public bool HadConnectAttempts => AttemptCount != 0;

        private int AttemptCount;

        private Guid _dataCollectorId;

        public void IncrementConnectionAttempts() => AttemptCount++;

        /// <summary>
        /// The configuration name serves as both Name and Url, and LastChangeSet travels as
        /// ChangeSetId.
        /// </summary>
        public VMConnectionSettings CreateConnectionSpec()
        {
            var linuxDCConfiguration = LinuxDCConfiguration;
            return new VMConnectionSettings
            {
                ConnectionId = oGuid.ToString(),
                ExtensionType = 8,
                User = linuxDCConfiguration.UserName,
                Name = linuxDCConfiguration.sName,
                ChangeSetId = linuxDCConfiguration.LastChangeSet,
                Url = linuxDCConfiguration.sName
            };
        }

        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            // An empty list gets one local alternative, so the result holds at least one entry.
            var alternatives = LinuxDCConfiguration.GetConnectionAlternatives();
            if (alternatives.Count == 0)
                alternatives.Add(HypervisorConnectViaSettings.CreateLocal());
            return alternatives.Cast<IExtensionViaSettings>().ToList();
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
        }

        public override Guid GetDataCollectorId()
        {
            return _dataCollectorId;
        }

        /// <summary>
        /// Unlike the Linux computer record, this touches neither eState, sLastError nor
        /// ConnectionType: a state change only stamps the time, stores State and raises
        /// StateChanged. The error is compared on its own, so the same state with a new error still
        /// raises ConnectionErrorChanged.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, Guid? informationSource = null)
        {
            if (informationSource.HasValue)
                _dataCollectorId = informationSource.Value;
            if (informationSourceName != null)
                CurrentInfoSourceName = informationSourceName;
            if (State != state)
            {
                LastTimeStateChnged = DateTime.Now;
                State = state;
                StateChanged?.Invoke(this, new EventArgs());
            }
            if (ConnectionError == error)
                return;
            ConnectionError = error;
            ConnectionErrorChanged?.Invoke(this, new EventArgs());
        }

        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName) { }
    }
}
