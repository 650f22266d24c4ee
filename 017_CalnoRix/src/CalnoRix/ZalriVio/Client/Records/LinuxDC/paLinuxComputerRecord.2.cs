/*
 * Models a Linux computer reached through a Linux DC extension, both as a machine record and as an
 * extension connection. The parent DC passes in its user, name, poll interval and connection
 * alternatives. CreateConnectionSpec merges these with the computer's tree item into Linux
 * connection settings. Status flows both ways: SetStatus maps extension states onto the client
 * state, and the constructor's handler maps client states back into SetStatus. Server installation
 * reports switch the tree item into install mode, which changes how the next spec picks SSH.
 * FlushStateToDB writes the current status and connection type as a record update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using CalnoRix.ZalriVio.LinuxDC;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC
{
    public class paLinuxComputerRecord : paMachineRecord,
        CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.ILinuxExtensionConnectionRecord,
        IExtensionConnectionRecord {
        private string m_connectionError;
        private LinuxInstallationStatus m_InstallationStatus;
        private string m_currentInfoSourceName;
        private string parentUser;
        private string parentName;
        /// <summary>
        /// Poll interval copied into each spec built by CreateConnectionSpec; stays 0 until
        /// SetInterval is called.
        /// </summary>
        private int connectionInterval;
        private int m_connectionAttempts;
        /// <summary>
        /// Stays null until SetParntConnectionAlternatives is called, so GetConnectionAlternatives
        /// can return null.
        /// </summary>
        private List<IExtensionViaSettings> parentViaAlternatives;
        private Guid m_currentInformationSourceId;

        public paLinuxComputerRecord(MachineRecordCreationParams param)
          : base(param) {
            this.IsMovable = true;
            // Client state changes are routed to OnConnectionStateChanged, which keeps the
            // extension-side State in step with eState.
            this.StateChanded += new EventHandler(this.OnConnectionStateChanged);
        }

        /// <summary>
        /// The record is its own connection object for the extension layer.
        /// </summary>
        public paRepositoryRecord Connection {
            get {
                return this;
            }
        }

        public string ConnectionError {
            get {
                return this.m_connectionError;
            }
            set {
                this.m_connectionError = value;
            }
        }

        public ExtensionConnectionState State { get; private set; }

        public bool IsVolatile {
            get {
                return false;
            }
        }

        public LinuxInstallationStatus InstallationStatus {
            get {
                return this.m_InstallationStatus;
            }
            set {
                this.m_InstallationStatus = value;
            }
        }

        public string CurrentInfoSourceName {
            get {
                return this.m_currentInfoSourceName;
            }
            private set {
                this.m_currentInfoSourceName = value;
            }
        }

        public event EventHandler ConnectionErrorChanged;

        public event EventHandler StateChanged;

        public void SetParentUserAndName(string user, string name) {
            this.parentUser = user;
            this.parentName = name;
        }

        /// <summary>
        /// Needs oComputerItem to be set. The parent's user is the connecting user, and the tree
        /// item's user and keychain key serve as install credentials.
        /// </summary>
        public VMConnectionSettings CreateConnectionSpec() {
            cuComputerTreeItem oComputerItem = this.oComputerItem;
            LinuxConnectionSettings connectionSettings = new LinuxConnectionSettings();
            connectionSettings.ConnectionId = this.oGuid.ToString();
            // ExtensionType 9 marks a Linux computer; paLinuxDCConnection uses 8 for the DC
            // itself.
            connectionSettings.ExtensionType = 9;
            connectionSettings.Url = oComputerItem.sFQDN;
            connectionSettings.User = this.parentUser;
            connectionSettings.InstallUser = oComputerItem.UserName;
            connectionSettings.InstallUserKey = oComputerItem.KeyChainItemKey;
            connectionSettings.Name = oComputerItem.sName;
            connectionSettings.IsInstalled = oComputerItem.bInstallMode;
            connectionSettings.Interval = this.connectionInterval;
            connectionSettings.LDCName = this.parentName;
            LinuxConnectionSettings connectionSettings1 = connectionSettings;
            // If not yet installed, the password is filled from the install user and that call's
            // out flag decides IsSSH; once installed, IsSSH is worked out from the user name and
            // FQDN.
            if (!connectionSettings1.IsInstalled) {
                bool usePasswordAuthentication = false;
                connectionSettings1.CompletePasswordFromInstallUser(out usePasswordAuthentication);
                connectionSettings1.IsSSH = usePasswordAuthentication;
            }
            else
                connectionSettings1.IsSSH = connectionSettings1.GetIsSSH(oComputerItem.UserName, oComputerItem.sFQDN);
            return (VMConnectionSettings)connectionSettings1;
        }

        public bool HadConnectAttempts {
            get {
                return this.m_connectionAttempts != 0;
            }
        }

        /// <summary>
        /// Attempts only ever go up here, so HadConnectAttempts stays true after the first call.
        /// </summary>
        public void IncrementConnectionAttempts() {
            ++this.m_connectionAttempts;
        }

        public void SetParntConnectionAlternatives(List<IExtensionViaSettings> alternatives) {
            this.parentViaAlternatives = alternatives;
        }

        public void SetInterval(int interval) {
            this.connectionInterval = interval;
        }

        public List<IExtensionViaSettings> GetConnectionAlternatives() {
            return this.parentViaAlternatives;
        }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings) {
        }

        /// <summary>
        /// The status is stored whatever its state. Unknown puts the client back into Deploying
        /// over an inbound connection. Installing or Installed sets bInstallMode, so the next
        /// CreateConnectionSpec takes the installed branch. Other states change nothing more.
        /// </summary>
        public void HandleInstalltionStatusFromServer(LinuxInstallationStatus linuxInstallationStatus) {
            this.InstallationStatus = linuxInstallationStatus;
            switch (linuxInstallationStatus.InstallState) {
                case InstallState.Unknown:
                    this.eState = eClientState.Deploying;
                    this.ConnectionType = ConnectionType.Inbound;
                    break;
                case InstallState.Installing:
                case InstallState.Installed:
                    this.oComputerItem.bInstallMode = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A null db is silently skipped. Only Status and ConnectionType are written, keyed by
        /// entity name and ID.
        /// </summary>
        public void FlushStateToDB(IRecordsDB db) {
            if (db == null)
                return;
            ZalriVioRecordData zalriVioRecordData = new ZalriVioRecordData(this.EntityName, this.ID);
            zalriVioRecordData.AddOrUpdateProperty("Status", (object)this.StatusString());
            zalriVioRecordData.AddOrUpdateProperty("ConnectionType", (object)this.ConnectionTypeString());
            db.UpdateRecord(zalriVioRecordData);
        }

        public override Guid GetDataCollectorId() {
            return this.m_currentInformationSourceId;
        }

        /// <summary>
        /// Converts the client state into an extension state and passes it to SetStatus with no
        /// error. Unavailable counts as Connected, and any state without its own case becomes
        /// WaitingSnapshot. Because the error argument is null, any stored ConnectionError is
        /// cleared and ConnectionErrorChanged fires. For example, Unavailable maps to Connected; if
        /// State was something else, SetStatus then sets eState to Ready.
        /// </summary>
        private void OnConnectionStateChanged(object sender, EventArgs e) {
            ExtensionConnectionState state;
            switch (this.eState) {
                case eClientState.Disconnected:
                    state = ExtensionConnectionState.Disconnected;
                    // A disconnect clears the last error text.
                    this.sLastError = (string)null;
                    break;
                case eClientState.Error:
                    state = ExtensionConnectionState.Error;
                    break;
                case eClientState.Ready:
                    state = ExtensionConnectionState.Connected;
                    break;
                case eClientState.Unavailable:
                    state = ExtensionConnectionState.Connected;
                    break;
                default:
                    state = ExtensionConnectionState.WaitingSnapshot;
                    break;
            }
            this.SetStatus(state, (string)null, (string)null, new Guid?());
        }

        /// <summary>
        /// The source id and name are overwritten only when supplied. The timestamp, State, error
        /// text, event and client-state update all run only when the state really changes.
        /// </summary>
        public void SetStatus(
          ExtensionConnectionState state,
          string error = null,
          string informationSourceName = null,
          Guid? informationSource = null) {
            if (informationSource.HasValue)
                this.m_currentInformationSourceId = informationSource.Value;
            if (informationSourceName != null)
                this.CurrentInfoSourceName = informationSourceName;
            if (this.State != state) {
                this.LastTimeStateChnged = DateTime.Now;
                this.State = state;
                // A null or empty error never wipes sLastError here; only OnConnectionStateChanged
                // clears it, on Disconnected.
                if (!string.IsNullOrEmpty(error))
                    this.sLastError = error;
                // Subscribers run before eState and ConnectionType are updated, so they see the
                // new State next to the old client state.
                if (this.StateChanged != null)
                    this.StateChanged((object)this, EventArgs.Empty);
                this.eState = this.ToLinuxDCClientstate(state);
                this.ConnectionType = ConnectionType.Inbound;
            }
            // This check runs even when the state is unchanged. A different error, null included,
            // replaces ConnectionError and raises ConnectionErrorChanged.
            if (this.ConnectionError == error)
                return;
            this.ConnectionError = error;
            if (this.ConnectionErrorChanged == null)
                return;
            this.ConnectionErrorChanged((object)this, EventArgs.Empty);
        }

        /// <summary>
        /// Error and VMwareToolsNotRunning both become Error. Every state without its own case,
        /// such as WaitingSnapshot, becomes Pending.
        /// </summary>
        private eClientState ToLinuxDCClientstate(ExtensionConnectionState state) {
            switch (state) {
                case ExtensionConnectionState.Disconnected:
                    return eClientState.Disconnected;
                case ExtensionConnectionState.Connected:
                    return eClientState.Ready;
                case ExtensionConnectionState.Error:
                case ExtensionConnectionState.VMwareToolsNotRunning:
                    return eClientState.Error;
                default:
                    return eClientState.Pending;
            }
        }

        public void SetvSanStatus(
          List<paRepositoryRecord> vsan,
          string errorMsg,
          string clusterName) {
        }

        /// <summary>
        /// Yields one path only when the engine, the Linux DC source for this computer's extension
        /// guid, and a paLinuxDCConnection on that source can all be found. If any is missing, the
        /// result is empty, never null.
        /// </summary>
        public override IEnumerable<string> GetFolderPaths() {
            IEnumerable<string> paths = Enumerable.Empty<string>();
            IInformationSourceEngine sourceEngine = this.GetInfoSourceEngine();
            if (sourceEngine == null)
                return paths;
            AgentsManagement.InformationSources.LinuxDCSourceChannelState dcSourceByGuid = (AgentsManagement.InformationSources.LinuxDCSourceChannelState)null;
            if (sourceEngine is InformationSourceEngine informationSourceEngine)
                dcSourceByGuid = informationSourceEngine.GetLinuxDCSourceByGuid(new Guid(this.oComputerItem.ExtensionGuid));
            if (dcSourceByGuid == null)
                return paths;
            if (dcSourceByGuid.ExtensionConnection is paLinuxDCConnection extensionConnection)
                paths = (IEnumerable<string>)new string[1] {
            extensionConnection.sFolderPath
                };
            return paths;
        }

        /// <summary>
        /// A registered service is used directly only when it is the cluster engine. Otherwise the
        /// engine comes from the ISystem provider, and the result is null when the ISystem lookup
        /// gives null.
        /// </summary>
        private IInformationSourceEngine GetInfoSourceEngine() {
            IInformationSourceEngine service = ServiceDirector.TryGetService<IInformationSourceEngine>();
            if (service is CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.InformationSourceEngineCluster)
                return service;
            return ServiceDirector.TryGetService<ISystem>()?.GetProvider<IInformationSourceEngine>();
        }

    #region Implementation of IExtensionConnectionRecord

    string IExtensionConnectionRecord.EntityName {
      get {
        return this.EntityName;
      }
    }

    #endregion
  }
}
