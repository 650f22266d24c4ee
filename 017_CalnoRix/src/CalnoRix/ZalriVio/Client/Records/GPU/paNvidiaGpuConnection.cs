/*
 * Represents a GPU extension connection as a folder record and tracks its connection lifecycle for
 * IExtensionConnectionRecord. SetStatus updates the state, the error text and the information
 * source, and raises StateChanged and ConnectionErrorChanged only when that value actually
 * changes. Whether the connection is live is read from the "IsConnected" property.
 * CreateConnectionSpec builds the settings for this connection from the GPU tree item.
 * GetConnectionAlternatives offers only local collection, and a counter of connect attempts backs
 * HadConnectAttempts.
 */
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Enum;
using ZalriVio.Mechanics.Common;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.GPU
{
    public class paNvidiaGpuConnection : paFolderRecord, IExtensionConnectionRecord
    {
        #region Instance Methods

        public paNvidiaGpuConnection(FolderRecordCreationParams p):
            base(p)
        {

        }
        #endregion
        #region Props
        public override eEntityType EntityType
        {
            get { return eEntityType.Gpu; }
        }
        /// <summary>
        /// Reads come from Path, while writes go to the base sFolderPath.
        /// </summary>
        public override string sFolderPath
        {
            get { return Path; }
            set { base.sFolderPath = value; }
        }

        private string sConnectionError;
        public string ConnectionError
        {
            get { return sConnectionError; }
            set { sConnectionError = value; }
        }
    

        public bool IsVolatile
        {
            get { return false; }
        }
        /// <summary>
        /// Returns false when the property is absent; a null or non-bool value throws when it is
        /// unboxed to bool.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                if (Properties.TryGetValue("IsConnected", out var IsConnectedProp))
                    return (bool)IsConnectedProp.Value;
                return false;
            }
        }
        public ExtensionConnectionState State
        {
            get { return eState; }
            private set { eState = value; }

        }
        public event EventHandler ConnectionErrorChanged;
        public event EventHandler StateChanged;

        /// <summary>
        /// Field to hold the start time for not disconnected state calculation
        /// </summary>
        public DateTime LastTimeStateChnged { get; private set; }

        public DateTime LastUpdateTimestamp { get; set; }
        /// <summary>
        /// The record acts as its own repository record for the connection.
        /// </summary>
        public paRepositoryRecord Connection
        {
            get { return this; }
        }
        public ConnectionType ConnectionType
        {
            get { return eConnectionType; }
            set { eConnectionType = value; }
        }
        public string CurrentInfoSourceName { get; private set; }
        /// <summary>
        /// Becomes true after the first IncrementConnectionAttempts call, and nothing in this class
        /// resets the counter.
        /// </summary>
        public bool HadConnectAttempts => iConnectAttempts != 0;
        /// <summary>
        /// This is null when treeItem is not a cuGpuConnectionTreeItem; CreateConnectionSpec
        /// dereferences it without a check.
        /// </summary>
        public Client.Folders.Gpu.cuGpuConnectionTreeItem GpuConfiguration => treeItem as Client.Folders.Gpu.cuGpuConnectionTreeItem;
        #endregion
        #region Members
        private ExtensionConnectionState eState;
        private ConnectionType eConnectionType;
        private int iConnectAttempts;
        /// <summary>
        /// Changed only by SetStatus when a source id is passed, and returned by
        /// GetDataCollectorId.
        /// </summary>
        private Guid dataInformationSourceId;
        #endregion
        #region Methods       
        public void IncrementConnectionAttempts()
        {
            iConnectAttempts++;
        }
        public VMConnectionSettings CreateConnectionSpec()
        {
            VMConnectionSettings retval = new VMConnectionSettings();
            Client.Folders.Gpu.cuGpuConnectionTreeItem treeItem = GpuConfiguration;

            // The connection id is this record's oGuid as a string, while host, name and change
            // set come from the GPU tree item.
            retval.ConnectionId = oGuid.ToString();
            retval.ExtensionType = 13;
            retval.Url = treeItem.Host;
            retval.Name = treeItem.sName;
            retval.ChangeSetId = treeItem.LastChangeSet;

            return retval;
        }
        public List<IExtensionViaSettings> GetConnectionAlternatives()
        {
            List<IExtensionViaSettings> retval = new List<IExtensionViaSettings>();          

            // No data gathered yet, we'll try to gather data "locally" 
            if (retval.Count == 0)
            {
                // The result always has exactly one entry, the local via-settings.
                retval.Add(HypervisorConnectViaSettings.CreateLocal());
            }

            return retval.Cast<IExtensionViaSettings>().ToList();
        }
        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
            /* Do nothing by default */
            return;
        }
        public override Guid GetDataCollectorId()
        {
            return dataInformationSourceId;
        }
        /// <summary>
        /// Each optional argument applies only when it is given, so a null informationSourceName or
        /// informationSource keeps the stored value. The state timestamp is recorded before
        /// StateChanged is raised, so handlers see the new time and state. The error is compared
        /// separately. For example, going from Connected with error "x" to Connected with null
        /// raises no StateChanged, but it clears the error and raises ConnectionErrorChanged.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, Guid? informationSource = null)
        {
            if (informationSource.HasValue)
            {
                dataInformationSourceId = informationSource.Value;
            }
            if (informationSourceName != null)
            {
                CurrentInfoSourceName = informationSourceName;
            }
            if (State != state)
            {
                // DateTime.Now gives local time.
                LastTimeStateChnged = DateTime.Now;
                State = state;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
            if (ConnectionError == error)
            {
                return;
            }
            ConnectionError = error;
            ConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
        }
        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName)
        {
            //Do nothing
        }

        /// <summary>
        /// The explicit interface member exposes the base EntityName to IExtensionConnectionRecord
        /// callers.
        /// </summary>
        string IExtensionConnectionRecord.EntityName => base.EntityName;
        #endregion
    }
}
