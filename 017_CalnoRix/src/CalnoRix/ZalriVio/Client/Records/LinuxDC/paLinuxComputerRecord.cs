/*
 * Represents a Linux computer as a machine record that also serves as an extension connection,
 * keeping the record's eState and the connection's ExtensionConnectionState in step. A
 * StateChanded handler maps eState into SetStatus, and SetStatus maps a changed connection state
 * back into eState and marks the connection inbound. Parent user, parent name, interval and
 * alternatives are stored by setters and read later by CreateConnectionSpec and
 * GetConnectionAlternatives, so a spec reflects only the last setter calls. Install-status
 * messages from the server set the install mode that decides how the spec resolves SSH.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.LinuxDC;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using LogLevel = CalnoRix.ZalriVio.LogLevel;

namespace CalnoRix.ZalriVio.Client.Records.LinuxDC
{
    public class paLinuxComputerRecord : paMachineRecord, ILinuxExtensionConnectionRecord
    {
        public paLinuxComputerRecord(MachineRecordCreationParams param) : base(param)
        {
            IsMovable = true;
            // Subscribing here routes every eState change raised through StateChanded into
            // SetStatus from construction on.
            StateChanded += PLinuxComputerRecord_StateChanded;
        }

        public event EventHandler ConnectionErrorChanged;
        public event EventHandler StateChanged;

        public paRepositoryRecord Connection => this;
        string IExtensionConnectionRecord.EntityName => base.EntityName;
        public string ConnectionError { get; set; }
        public bool IsVolatile => false;
        public ExtensionConnectionState State { get; private set; }
        public LinuxInstallationStatus InstallationStatus { get; set; }
        public string CurrentInfoSourceName { get; private set; }

        /// <summary>
        /// Stays null until SetParntConnectionAlternatives runs; GetConnectionAlternatives returns
        /// it as is.
        /// </summary>
        private List<IExtensionViaSettings> _connectionsAlternatives;
        private string _parentUser;
        private string _parentName;
        private int _interval;
        private Guid _dataCollectorId;

        public void SetParentUserAndName(string user, string name)
        {
            _parentUser = user;
            _parentName = name;
        }

        public VMConnectionSettings CreateConnectionSpec()
        {
            var computerItem = oComputerItem;

            var spec = new LinuxConnectionSettings()
            {
                ConnectionId = oGuid.ToString(),
                ExtensionType = 9,
                Url = computerItem.sFQDN,
                User = _parentUser,
                InstallUser = computerItem.UserName,
                InstallUserKey = computerItem.KeyChainItemKey,
                Name = computerItem.sName,
                IsInstalled = computerItem.bInstallMode,
                Interval = _interval,
                LDCName = _parentName
            };
            // When not installed, the password is filled from the install user and that step
            // reports the SSH flag; installed machines derive it from the install user name and
            // FQDN.
            if (!spec.IsInstalled)
            {
                spec.CompletePasswordFromInstallUser(out bool isSSH);
                spec.IsSSH = isSSH;
            }
            else
                spec.IsSSH = spec.GetIsSSH(computerItem.UserName, computerItem.sFQDN);
            return spec;
        }

        /// <summary>
        /// The counter is only ever incremented, so once an attempt is recorded this stays true.
        /// </summary>
        public bool HadConnectAttempts => iConnectAttempts != 0;

        private int iConnectAttempts = 0;

        public void IncrementConnectionAttempts() => iConnectAttempts++;

        public void SetParntConnectionAlternatives(List<IExtensionViaSettings> alternatives) =>
           _connectionsAlternatives = alternatives;

        public void SetInterval(int interval)
        {
            _interval = interval;
        }

        public List<IExtensionViaSettings> GetConnectionAlternatives() => _connectionsAlternatives;


        /// <summary>
        /// A null database makes this a no-op; otherwise status and connection type are written as
        /// strings to the record with this entity name and ID.
        /// </summary>
        public void FlushStateToDB(IRecordsDB db)
        {
            if (db == null)
                return;
            var rd = new CalnoRix.ZalriVio.Schema.ZalriVioRecordData(base.EntityName, ID);
            rd.AddOrUpdateProperty("Status", StatusString());
            rd.AddOrUpdateProperty("ConnectionType", ConnectionTypeString());
            db.UpdateRecord(rd);
        }

        public override Guid GetDataCollectorId() => _dataCollectorId;

        /// <summary>
        /// Collapses eClientState into four connection states: Ready and Unavailable both count as
        /// Connected, and any other state, such as Deploying, becomes WaitingSnapshot. Entering
        /// Disconnected also clears sLastError.
        /// </summary>
        private void PLinuxComputerRecord_StateChanded(object sender, EventArgs e)
        {
            ExtensionConnectionState state;
            switch (eState)
            {
                case eClientState.Disconnected:
                    state = ExtensionConnectionState.Disconnected;
                    sLastError = null;
                    break;
                case eClientState.Ready:
                case eClientState.Unavailable:
                    state = ExtensionConnectionState.Connected;
                    break;
                case eClientState.Error:
                    state = ExtensionConnectionState.Error;
                    break;
                default:
                    state = ExtensionConnectionState.WaitingSnapshot;
                    break;
            }
            SetStatus(state);
        }

        /// <summary>
        /// Source id and name are stored whenever given. A state change stamps the time, records a
        /// non-empty error in sLastError, raises StateChanged, then writes the mapped state into
        /// eState; State is assigned first, so a SetStatus call that this write leads to sees no
        /// change. Example: eState Unavailable maps to Connected, and if that is new, eState is
        /// rewritten as Ready.
        /// </summary>
        public void SetStatus(ExtensionConnectionState state, string error = null, string informationSourceName = null, Guid? informationSource = null)
        {
            if (informationSource.HasValue)
                _dataCollectorId = informationSource.Value;
            if (!(informationSourceName is null))
                CurrentInfoSourceName = informationSourceName;
            if (State != state)
            {
                LastTimeStateChnged = DateTime.Now;
                State = state;
                if (!string.IsNullOrEmpty(error))
                    sLastError = error;
                StateChanged?.Invoke(this, new EventArgs());
                eState = MapState(state);
                ConnectionType = ConnectionType.Inbound;
            }
            // The error is compared apart from the state, so the same state with a null error
            // clears an earlier error and still raises ConnectionErrorChanged.
            if (ConnectionError == error)
                return;
            ConnectionError = error;
            ConnectionErrorChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Reverses the handler's mapping, except that WaitingSnapshot and any other value become
        /// Pending.
        /// </summary>
        private eClientState MapState(ExtensionConnectionState linuxState) =>
           linuxState switch
           {
               ExtensionConnectionState.Disconnected => eClientState.Disconnected,
               ExtensionConnectionState.Connected => eClientState.Ready,
               ExtensionConnectionState.Error => eClientState.Error,
               _ => eClientState.Pending,
           };


        public void SetvSanStatus(List<paRepositoryRecord> vsan, string errorMsg, string clusterName) { }

        public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
        {
        }

        /// <summary>
        /// Installing marks the record as deploying over an inbound connection. Installed and
        /// InstallError both set install mode, so later specs take the GetIsSSH branch. Other
        /// states only update InstallationStatus.
        /// </summary>
        public void HandleInstalltionStatusFromServer(LinuxInstallationStatus linuxInstallationStatus)
        {
            InstallationStatus = linuxInstallationStatus;
            switch (linuxInstallationStatus.InstallState)
            {
                case InstallState.Installing:
                    eState = eClientState.Deploying;
                    ConnectionType = ConnectionType.Inbound;
                    return;
                case InstallState.Installed:
                case InstallState.InstallError:
                    oComputerItem.bInstallMode = true;
                    return;
            }
        }

        /// <summary>
        /// Returns at most one path: the folder path of the Linux DC connection found through the
        /// engine by the item's ExtensionGuid. It is empty when no engine exists, the engine is not
        /// an InformationSourceEngine, no source matches, or its connection is not a
        /// paLinuxDCConnection.
        /// </summary>
        public override IEnumerable<string> GetFolderPaths()
        {
            var list = Enumerable.Empty<string>();
            var ise = GetInformationSourceEngine();
            if (ise == null)
                return list;
            LinuxDCSourceChannelState linuxDCSourceChannelState = null;
            if (ise is InformationSourceEngine engine)
                linuxDCSourceChannelState = engine.GetLinuxDCSourceByGuid(new Guid(oComputerItem.ExtensionGuid));
            if (linuxDCSourceChannelState == null)
                return list;
            if (linuxDCSourceChannelState.ExtensionConnection is paLinuxDCConnection connection)
                list = new string[] { connection.sFolderPath };
            return list;
        }

        /// <summary>
        /// A cluster engine found as a service is used directly; otherwise ISystem's provider is
        /// asked, and a missing ISystem gives null.
        /// </summary>
        private IInformationSourceEngine GetInformationSourceEngine()
        {
            var ise = ServiceDirector.TryGetService<IInformationSourceEngine>();
            if (ise is InformationSourceEngineCluster)
                return ise;
            return ServiceDirector.TryGetService<ISystem>()?.GetProvider<IInformationSourceEngine>();
        }
    }
}
