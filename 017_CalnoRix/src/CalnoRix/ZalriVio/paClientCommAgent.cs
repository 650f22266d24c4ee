/*
 * Client-side end of a duplex WCF link to the agent on one remote machine. It opens the channel,
 * starting the agent through the process control object when the first attempt fails. It then
 * checks the agent's version, organization and machine name, runs an encrypted registration
 * handshake, and turns agent callbacks into .NET events. Connection work runs on thread-pool
 * threads via OpenAsync, moving _eState through Pending, Connecting (when retrying) and Loading,
 * or to Error or UpgradeNeeded on failure. The setup methods test, install, start and upgrade the
 * agent while impersonating through the process control's user context, and report stage results
 * and progress on a shared paMachineSetupItem.
 */
using System;
using System.IO;
using System.ServiceModel;
using CalnoRix.ZalriVio.WCF;
using CalnoRix.Security;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;
using System.Threading;
using System.ServiceModel.Channels;
using System.Management;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using CalnoRix.General.Timers;
using CalnoRix.ZalriVio.Communication.DataContracts;

namespace CalnoRix.ZalriVio {
	[CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = int.MaxValue, UseSynchronizationContext = false)]
	public partial class paClientCommAgent : IpaServerService, IpaClientCallBack {

		/// <summary>
		/// Last path segment of every endpoint URI built in GetUri.
		/// </summary>
		private static readonly string SERVICENAME = Utils.SERVICENAME;

		private const bool bDebugMode = true;

		/// <summary>
		/// These events are raised from the callback methods further down. The class's
		/// CallbackBehavior sets ConcurrencyMode.Multiple and turns UseSynchronizationContext off,
		/// so WCF may run handlers concurrently on its own threads rather than on a UI thread, and
		/// subscribers must marshal UI work themselves.
		/// </summary>
		public event dlgBatchProcessCreated evntBatchProcessCreated;
		public event dlgBatchProcessExited evntBatchProcessExited;
		public event dlgProcessRefreshed evntProcessRefreshed;
		public event dlgSessionsStarted evntSessionsStarted;
		public event dlgSessionsRefreshed evntSessionsRefreshed;
		public event dlgSessionsPerfData evntSessionsPerfData;
		public event dlgClientStateChanged evntClientStateChanged;
		/// <summary>
		/// Fired every X seconds. Information about machine data (like the Memory Pattern, etc...)
		/// </summary>
		public event dlgMachineDynmicInfo evntMachineRefreshed;
		public event dlgSessionExitInfo evntSessionExitInfoRecieved;
		public event dlgEventLogInfo evntEventLogEntryRecieved;
		public event dlgClientCriticalError evntCriticalError;
		/// <summary>
		/// Fired when an error occurs in the communication channel between the client and the server. Calls to client methods will fail for a long period of time.
		/// This error can occur multiple times in a row and with different remote exceptions in the same channel.
		/// Telling the difference between channel errors can be done by inheriting and overriding the paBindingElement-inherited type and using 
		/// a custom binding in the paClientCommAgasnt class. 
		/// </summary>
		public event dlgClientCriticalError evntConnectionError;
		/// <summary>
		/// Raised only through FireChannelUnavailable, which drops it once the agent has sent a
		/// managed disconnect message.
		/// </summary>
		public event EventHandler<paChannelAbortedEventArgs> evntChannelUnavailable;

		/// <summary>
		/// Sets _eState to Error before raising the event, so evntClientStateChanged subscribers
		/// see the Error state before evntCriticalError handlers run.
		/// </summary>
		private void FireCriticalError(Exception exp) {
			_eState = eClientState.Error;
			if (evntCriticalError != null) {
				evntCriticalError(this, exp);
			}
		}
		private void FireConnectionError(Exception exp) {
			if (evntConnectionError != null) {
				evntConnectionError(this, exp);
			}
		}
		private void FireClientStateChanged(eClientState eState) {
			if (evntClientStateChanged != null) {
				evntClientStateChanged(this, eState);
			}
		}
		
		#region new public events

		#region delegates declaration

		/// <summary>
		/// Private backing delegates for the explicit add/remove events ServerMessageRecieved and
		/// ConnectingToAgent below.
		/// </summary>
		private EventHandler<Client.ServerMessageEventArgs> evntServerMessageRecieved;
		private EventHandler<Client.ConnectingToAgentEventArgs> evntConnectingToAgent;

		#endregion

		#region new events declaration
				
		public event EventHandler<Client.AgentInfoEventArgs> evntAgentInfoRecieved;
		public event EventHandler<Instructions.ActionEventArgs> evntActionStatusRecieved;
		public event EventHandler<System.IO.ErrorEventArgs> evntGeneralError;
		public event EventHandler<Client.MachineConnectedEventArgs> evntMachineSnapshotRecieved;
		public event EventHandler<Client.ServerMessageEventArgs> ServerMessageRecieved {
			add { evntServerMessageRecieved += value; }
			remove { evntServerMessageRecieved -= value; }
		}
		public event EventHandler<Client.ConnectingToAgentEventArgs> ConnectingToAgent {
			add { evntConnectingToAgent += value; }
			remove { evntConnectingToAgent -= value; }
		}
		/// <summary>
		/// Event fired when current agent is too old to work with current client.
		/// Agent must upgrade its version.
		/// </summary>
		public event EventHandler<Client.AgentInfoEventArgs> evntAgentUpgradeNeeded;

		#endregion

		#region events deligation
		private void FireAgentUpgradeNeeded(Client.AgentInfoEventArgs e) {
			if (evntAgentUpgradeNeeded != null) {
				evntAgentUpgradeNeeded(this, e);
			}
		}
		private void FireAgentInfoRecieved(Client.AgentInfoEventArgs e) {
			if (evntAgentInfoRecieved != null) {
				evntAgentInfoRecieved(this, e);
			}
		}
		private void FireActionStatusRecieved(paAction oInstance) {
			if (evntActionStatusRecieved != null) {
				evntActionStatusRecieved(this, new Instructions.ActionEventArgs(oInstance));
			}
		}
		private void FireGeneralError(Exception exp) {
			if (evntGeneralError != null) {
				evntGeneralError(this, new System.IO.ErrorEventArgs(exp));
			}
		}
		private void FireServerMessageRecieved(paServerMessage message) {
			if (evntServerMessageRecieved != null) {
				evntServerMessageRecieved(this, new Client.ServerMessageEventArgs {
					Message = message,
					ClientAgent = this
				});
			}
		}
		private void FireConnectingToAgent(Client.ConnectingToAgentEventArgs e) {
			if (evntConnectingToAgent != null) {
				evntConnectingToAgent(this, e);
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// True as soon as any handler is attached to evntProcessRefreshed.
		/// </summary>
		public bool IsDBRegisterdToProcessEvents() {
			return evntProcessRefreshed != null;
		}
		#endregion
		#endregion
		#region fields and properties

		/// <summary>
		/// Duplex channel to the agent, created or replaced by OpenProxy; most public wrapper
		/// methods throw while it is still null.
		/// </summary>
		private paClientSideGatway _oProxy;

		private eClientState __eState = eClientState.Pending;
		/// <summary>
		/// The setter raises evntClientStateChanged on every assignment, even when the value is
		/// unchanged, so repeated writes of the same state produce repeated events.
		/// </summary>
		private eClientState _eState {
			get { return __eState; }
			set {
				__eState = value;
				FireClientStateChanged(__eState);
			}
		}
		private int _iPort = Utils.DEFAULT_PORT;

		/// <summary>
		/// Server agent control object (for attaching, or injecting agent)
		/// </summary>
		private Client.paProcessControl oAgentProcessControl {
			// Lazily builds the process control on first use, so setup code can call through this
			// property even when no process control has been created yet.
			get {
				if (_oAgentProcessControl == null) {
					_oAgentProcessControl = CreateProcessControlInstance();
				}

				return _oAgentProcessControl;
			}
		}

		protected string _sServerFQDN = String.Empty;
		protected string _sNetBiosName = String.Empty;
		public string sServerFQDN {
			get { return _sServerFQDN; }
			set { _sServerFQDN = value; }
		}
		/// <summary>
		/// Returns the FQDN when one is known, otherwise the name the agent was created with;
		/// CreateProcessControlInstance targets this name.
		/// </summary>
		public string FullName {
			get {
				if (!String.IsNullOrEmpty(_sServerFQDN)) {
					return _sServerFQDN;
				} else {
					return _sOriginalName;
				}
			}
		}
		public int iPort {
			get { return _iPort; }
			set { _iPort = value; }
		}
		protected Guid _oGuid;
		public Guid Guid {
			get { return _oGuid; }
		}
		protected string _sOriginalName;
		public string sOriginalName {
			get {
				return _sOriginalName;
			}
		}
		/// <summary>
		/// Writes go through the _eState setter, so they also raise evntClientStateChanged.
		/// </summary>
		public eClientState eClientState {
			get { return _eState; }
			set { _eState = value; }
		}
		private string __sLastError;
		/// <summary>
		/// Assigning a message wraps it in a new Exception and raises evntCriticalError, which also
		/// moves the client to Error; the setup catch blocks use this to report failure.
		/// </summary>
		public string sLastError {
			get { return __sLastError; }
			set {
				__sLastError = value;
				FireCriticalError(new Exception(value));
			}
		}

		private Client.paProcessControl _oAgentProcessControl;
		private bool _bSvcMode;
		public bool bSvcMode {
			get { return _bSvcMode; }
			set {
				if (_bSvcMode != value || _oAgentProcessControl == null) {
					_bSvcMode = value;
					InitProcessControl(value);
				}
			}
		}
		/// <summary>
		/// Reads the credential from _userContext. A write goes to InitProcessControl, which
		/// updates the existing process control's user context, or stores the credential in
		/// _userContext and builds a process control when none exists.
		/// </summary>
		public IsxCredential oCredentials {
			get { return _userContext.CustomCredential; }
			set { InitProcessControl(value); }
		}
		public cuAgentInfo oAgentInfo { get; set; }

		private paEncryptor __oEncryptor;
		/// <summary>
		/// Built once from the embedded paClientParams_enc resource and used in Register to decrypt
		/// the key material returned by PrepareConnection; DisposeEncryptor releases it.
		/// </summary>
		private paEncryptor _oEncryptor {
			get {
				if (__oEncryptor == null) {
					__oEncryptor = new paEncryptor(Client.Properties.Resources.paClientParams_enc);
				}
				return __oEncryptor;
			}
		}

		public paSymmetricEncryptor oSymmetricEncryptor { get; set; }

		/// <summary>
		/// False until OpenProxy has created a proxy that reports itself open.
		/// </summary>
		public bool bIsOpened { get { return _oProxy != null && _oProxy.bIsOpened; } }

		public Client.paProcessControl oProcessControl {
			get { return _oAgentProcessControl; }
		}

		/// <summary>
		/// Local UTC time minus the agent's reported system time, set by GetAgentInfo; it stays
		/// zero when the agent's time string cannot be parsed.
		/// </summary>
		private TimeSpan _timeSkew = TimeSpan.FromSeconds(0);
		public TimeSpan TimeSkew { get { return _timeSkew; } }

		/// <summary>
		/// True when _eState is the enum's default value, Error, UpgradeNeeded or Unavailable; any
		/// other state counts as busy.
		/// </summary>
		public bool bIdle {
			get {
				return _eState == default(eClientState) || _eState == eClientState.Error || _eState == eClientState.UpgradeNeeded || _eState == eClientState.Unavailable;
			}
		}

		#endregion
		#region ctor, init, dtor and dispose
		/// <summary>
		/// Only CreateEmptyClientCallback uses this constructor; the resulting instance has no user
		/// context, proxy or process control.
		/// </summary>
		private paClientCommAgent() {
		}

		/// <summary>
		/// Rejects a null record.
		/// </summary>
		public paClientCommAgent(Client.Records.paMachineRecord oComputerItem) {
			if (oComputerItem == null) {
				throw new Exception("NULL computer item was passed to create communication client agent.");
			}

			// The user context has to exist before Initialize runs, because Initialize ends in
			// CreateProcessControlInstance, which passes _userContext to paProcessControl.Create.
			_userContext = new paUserContext(oComputerItem.oUserCredentials);
			_userContext.TargetDomainDnsName = oComputerItem.DomainDnsName;
			_userContext.TargetMachineDnsName = oComputerItem.sName;
			Initialize(oComputerItem);
		}

		/// <summary>
		/// Copies the names, port, install mode and GUID from a setup item; unlike the record
		/// constructor, it does not check its argument for null.
		/// </summary>
		public paClientCommAgent(Client.paMachineSetupItem oTestRecord) {
			_sOriginalName = oTestRecord.ComputerName;
			_sServerFQDN = oTestRecord.FQDN;
			_sNetBiosName = oTestRecord.NetBios;
			_userContext = new paUserContext(oTestRecord.oCredentials);
			_userContext.TargetDomainDnsName = oTestRecord.DomainDnsName;
			_userContext.TargetMachineDnsName = oTestRecord.FQDN; 
			
			_bSvcMode = oTestRecord.bInstallMode;
			_iPort = oTestRecord.Port;
			_oGuid = oTestRecord.Guid;
			
			// Passes the FQDN, which InitProcessControl writes back into _sServerFQDN before it
			// creates the process control.
			InitProcessControl(_sServerFQDN);
		}

		/// <summary>
		/// Copies identity and connection settings from the record. Derived classes may override
		/// it, and the record constructor calls it only after _userContext is set up.
		/// </summary>
		protected virtual void Initialize(Client.Records.paMachineRecord oComputerItem) {
			_oGuid = oComputerItem.oGuid;
			_sServerFQDN = oComputerItem.FQDN;
			_sOriginalName = oComputerItem.sName;
			_sNetBiosName = oComputerItem.NetBios;
			_bSvcMode = oComputerItem.bInstallMode;
			_iPort = oComputerItem.iPort;
			// InitProcessControl stores this name in _sServerFQDN. From here on, FullName, GetUri
			// and the prerequisite tester use the record's sName instead of its FQDN.
			InitProcessControl(_sOriginalName);
		}
		/// <summary>
		/// Runs Dispose(false), which skips GC.SuppressFinalize but still disposes the process
		/// control, the encryptor and the channel.
		/// </summary>
		~paClientCommAgent() {
			Dispose(false);
		}

		/// <summary>
		/// Disposes any existing process control before replacing it with one built for the given
		/// name.
		/// </summary>
		private void InitProcessControl(string sServerName) {
			if (_oAgentProcessControl != null) {
				_oAgentProcessControl.Dispose();
			}
			_sServerFQDN = sServerName;
			_oAgentProcessControl = CreateProcessControlInstance();
		}
		private void InitProcessControl(bool bServiceMode) {
			if (_oAgentProcessControl != null) {
				_oAgentProcessControl.Dispose();
			}
			bSvcMode = bServiceMode;
			_oAgentProcessControl = CreateProcessControlInstance();
		}
		/// <summary>
		/// Throws when the existing process control is inside its user context. Otherwise the
		/// credential is set on that control's user context and no new control is built.
		/// </summary>
		private void InitProcessControl(IsxCredential oCredentials) {
			if (_oAgentProcessControl != null) {
				if (_oAgentProcessControl.oUserContext.bInUserContext) {
					throw new Exception("An attempt to switch user credentials while in the middle of impersonation process.");
				}

				_oAgentProcessControl.oUserContext.CustomCredential = oCredentials;
			}
			else {
				_userContext.CustomCredential = oCredentials;
				_oAgentProcessControl = CreateProcessControlInstance();
			}
		}

		/// <summary>
		/// The same lazy creation as the oAgentProcessControl property, exposed publicly.
		/// </summary>
		public Client.paProcessControl GetProcessControl() {
			if (_oAgentProcessControl == null) {
				_oAgentProcessControl = CreateProcessControlInstance();
			}

			return _oAgentProcessControl;
		}

		/// <summary>
		/// Constructor processControl according to server type. 
		/// Override in WS to recreate WsProcessController
		/// </summary>
		/// <returns></returns>
		protected virtual Client.paProcessControl CreateProcessControlInstance() {
			// Targets FullName with the current service-mode flag and user context, so all three
			// must be set before this runs; derived classes override it to supply another
			// controller.
			return Client.paProcessControl.Create(FullName, _bSvcMode, _userContext);
		}

		/// <summary>
		/// Returns false when the agent is already running and true after starting it. The user
		/// context entered for the check is left again in finally, even when IsRunning or Start
		/// throws.
		/// </summary>
		private bool StartAgentOnServer() {
			try {
				_oAgentProcessControl.EnterUserContext();

				if (oAgentProcessControl.IsRunning()) {
					return false;
				}

				_oAgentProcessControl.Start();
			}
			finally {
				_oAgentProcessControl.ExitUserContext();
			}

			return true;
		}

		/// <summary>
		/// Open communicatio with agent asynchronously using thread pool threads
		/// </summary>
		/// <param name="Request">Async request</param>
		public void OpenAsync(Client.ClientConnectionTrackItem connectionItem) {
			// Returns at once; the outcome is reported only through connectionItem, with
			// SetErrorResponse on failure.
			System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(OpenConnection), connectionItem);
		}

		/// <summary>
		/// The steps run in a fixed order: open the channel, read and validate the agent info, let
		/// subscribers veto through AgentInfoEventArgs.Cancel, register for callbacks, then push
		/// the optional agent config. Any failure lands in the single catch block below.
		/// </summary>
		private void OpenConnection(object state) {
			Client.ClientConnectionTrackItem connectionItem = state as Client.ClientConnectionTrackItem;
			if (connectionItem == null) {
				return;
			}

			// Abort is checked once here; the connection-aware Open overload checks it again
			// before each attempt.
			if (connectionItem.IsAborted) {
				return;
			}

			Client.OpenClientRequest Request = connectionItem.OpenRequest;
			Client.AgentInfoEventArgs e = null;
			try {
				_eState = eClientState.Pending;
				// The count of 20 applies only after the agent had to be started; the first try is
				// a single OpenProxy call.
				Open(20, connectionItem);
				oAgentInfo = GetAgentInfo();

				// get full agent info from server
				e = new Client.AgentInfoEventArgs(oAgentInfo);
				FireAgentInfoRecieved(e);
				// A subscriber that cancels here aborts the open with ClientOpenAbortedException,
				// which the catch below reports like any other error.
				if (e.Cancel) {
					throw new ClientOpenAbortedException("There is already a connection opened to " + sOriginalName);
				}

				_eState = eClientState.Loading;
				Register(connectionItem);

				if (Request.AgentConfig != null) {
					SetAgentConfig(Request.AgentConfig);
				}
			}
			catch (Exception ex) {
				// An OldVersionException gives UpgradeNeeded and raises evntAgentUpgradeNeeded;
				// every other exception gives Error. Both paths end with SetErrorResponse, so the
				// connection item always learns of the failure.
				bool b = ex is OldVersionException;
				_eState = b ? eClientState.UpgradeNeeded : eClientState.Error;
				if (b) {
					try {
						if (e == null) {
							// When GetAgentInfo itself threw the version error, e was never built.
							// The info is then read straight from the proxy, which skips the
							// version check, and stamped with this client's GUID.
							var agentInfo = _oProxy.GetAgentInfo();
							agentInfo.ClientID = Guid;
							e = new Client.AgentInfoEventArgs(agentInfo);
						}
						FireAgentUpgradeNeeded(e);
					}
					catch (Exception exp) {
						// If even the raw info cannot be read, the client drops to Error, and the
						// reported exception carries both the new message and the original version
						// error.
						_eState = eClientState.Error;
						connectionItem.SetErrorResponse(new Exception(exp.Message, ex));
						return;
					}
				}
				connectionItem.SetErrorResponse(ex);
			}
		}

		/// <summary>
		/// Makes one quick OpenProxy attempt. If that fails and the agent turns out to be running
		/// already, the failure is final; otherwise the agent is started and the retrying overload
		/// makes iNumOfTries attempts.
		/// </summary>
		private bool Open(int iNumOfTries, Client.ClientConnectionTrackItem connection) {
			try {
				OpenProxy();

				//if we manage to get proxy opened, return true
				return true;
			}
			catch (Exception) {
			}

			//If we got here, we couldn't open proxy on probably because the server is down.
			bool bAgentStarted = StartAgentOnServer();
			if (!bAgentStarted) {
				throw new Exception("Failed to open connection to the server agent.\r\nIt appears that the server agent is running on the remote machine but the first connection attempt failed because the server component was not found listening on the other side.");
			}

			return Open(iNumOfTries, bAgentStarted, connection);
		}
		/// <summary>
		/// With bAgentInjection, each attempt first waits 500 ms and a failed attempt waits another
		/// 500 ms. For 20 attempts that is about 19.5 seconds of sleeping plus the open calls.
		/// Without the flag only 5 attempts are made. The last failure is wrapped in "Failed to
		/// open connection.".
		/// </summary>
		private bool Open(int iNumOfTries, bool bAgentInjection, Client.ClientConnectionTrackItem connection) {
            _eState = eClientState.Connecting;

            int iRetries = bAgentInjection ? iNumOfTries : 5;

            while (iRetries > 0) {
                try {
                    if (connection != null && connection.IsAborted) {
                        throw new Exception("Aborted open connection.");
                    }

                    if (bAgentInjection) {
                        System.Threading.Thread.Sleep(500);
                    }

                    OpenProxy();
                    break; //if reached here, no exception was thrown. Client successfully conected to proxy
                }
                catch (Exception exp) {
                    if (--iRetries <= 0) {
                        throw new Exception("Failed to open connection.", exp);
                    }

                    Thread.Sleep(500);
                }
            }

            return true;
        }
		/// <summary>
		/// The same retry loop without abort checks, used by the setup paths and by
		/// CheckConnection.
		/// </summary>
		private bool Open(int iNumOfTries, bool bAgentInjection) {
            _eState = eClientState.Connecting;

            int iRetries = bAgentInjection ? iNumOfTries : 5;

            while (iRetries > 0) {
                try {
                    if (bAgentInjection) {
                        System.Threading.Thread.Sleep(500);
                    }

                    OpenProxy();
                    break; //if reached here, no exception was thrown. Client successfully conected to proxy
                }
                catch (Exception exp) {
                    if (--iRetries <= 0) {
                        throw new Exception("Failed to open connection.", exp);
                    }

                    Thread.Sleep(500);
                }
            }

            return true;
        }
		#endregion

		#region setup methods

		/// <summary>
		/// Throws when the setup item has been aborted; a null item passes, and otherwise the
		/// method always returns true.
		/// </summary>
		private bool CheckAborted(Client.paMachineSetupItem oState) {
			if (oState != null) {
				if (oState.IsAborted) {
					throw new Exception("Operation is aborted");
				}
			}

			return true;
		}

		/// <summary>
		/// Start the agent injection process asynchronously using a thread pool thread
		/// </summary>
		/// <param name="Request">Async request</param>
		public void RunSetupAsync(object state) {
			// Entry point for a thread-pool work item; anything that is not a paMachineSetupItem
			// is ignored silently. Past that check, the outcome is written to the item and
			// SignalMonitor runs in every path.
			Client.paMachineSetupItem oState = state as Client.paMachineSetupItem;
			if (oState == null) {
				return;
			}

			oState.Description = "";

			try {
				CheckAborted(oState);
				// Impersonation is entered here only when the item is not yet marked ready.
				if (!oState.bReady) {
					oAgentProcessControl.EnterUserContext();
				}

				if (RunSetup(oState)) {
					oState.Success = Client.eTestState.Success;
					oState.Description = "Success";
				}
				else {
					oState.Success = Client.eTestState.Failed;
					// GetProgress(-1) gives -14, the value used throughout for a failed run.
					oState.Progress = GetProgress(-1);
				}


			}
			catch (OldVersionException ex) {
				oState.Success = Client.eTestState.Failed;
				oState.Description = "An older version of the agent is currently running (version " + ex.VersionFound.ToString() + ")";
				oState.bDiferentVersionDiscovered = true;
				oState.oDiferentVersion = ex.VersionFound;
				oState.Progress = GetProgress(-1);
			}
			catch (Exception exp) {
				oState.Success = Client.eTestState.Failed;
				// Assigning sLastError also raises evntCriticalError and moves this client to
				// Error.
				sLastError = sxDebug.GetRecursiveException(exp);
				oState.Description = sLastError;
				oState.Progress = GetProgress(-1);
			}
			finally {
				oState.SignalMonitor();
				oAgentProcessControl.ExitUserContext();
			}
		}


		/// <summary>
		/// Install dot net distrebution asynchronously using a thread pool thread
		/// </summary>
		/// <param name="state">Async request</param>
		public void InstallWithDotNetDistrebution(object state) {
			// Installs .NET on the target and then runs the normal setup, all inside one user
			// context that the outer finally leaves. A failure in the .NET step signals the
			// monitor and returns before setup starts.
			Client.paMachineSetupItem oState = state as Client.paMachineSetupItem;
			if (oState == null) {
				return;
			}

			try {
				oAgentProcessControl.EnterUserContext();

				try {
					CheckAborted(oState);

					InstallDotNet(oState);

                    oState.DotNet = Client.eTestState.Success;
				}
				catch (Exception exp) {
					oState.Progress = GetProgress(-1);
					oState.Success = Client.eTestState.Failed;
					oState.DotNet = Client.eTestState.Failed;
					oState.Description = sxDebug.GetRecursiveException(exp);
					oState.SignalMonitor();
					return;
				}

				bool bSkipValue = oState.SkipPreRequisites;
				// Forces TestPreRequisites into its skip branch for this run, so the prerequisite
				// checks are not repeated after the .NET install; the caller's original flag is
				// restored in finally.
				oState.SkipPreRequisites = true;
				try {
					CheckAborted(oState);
					if (RunSetup(oState)) {
						oState.Success = Client.eTestState.Success;
						oState.Progress = 100;
						oState.Description = "Success";
					}
					else {
						// A false result from RunSetup becomes an exception carrying the stage's
						// description, so it reaches the generic catch and sLastError.
						throw new Exception(oState.Description);
					}
				}
				catch (OldVersionException ex) {
					oState.Success = Client.eTestState.Failed;
					oState.Description = "An older version of the agent is currently running (version " + ex.VersionFound.ToString() + ")";
					oState.bDiferentVersionDiscovered = true;
					oState.oDiferentVersion = ex.VersionFound;
					oState.Progress = GetProgress(-1);
				}
				catch (Exception exp) {
					oState.Success = Client.eTestState.Failed;
					sLastError = sxDebug.GetRecursiveException(exp);
					oState.Description = sLastError;
					oState.Progress = GetProgress(-1);
				}
				finally {
					oState.SkipPreRequisites = bSkipValue;
					oState.SignalMonitor();
				}

			}
			finally {
				oAgentProcessControl.ExitUserContext();
			}
		}

		/// <summary>
		/// Calculates the progress percent according to provided phase
		/// </summary>
		private int GetProgress(int iPhase) {
			// Maps seven phases to percentages, truncating toward zero: phase 1 gives 14, 2 gives
			// 28, 3 gives 42, 4 gives 57, 5 gives 71, 6 gives 85, 7 gives 100, and -1 gives -14.
			int iTotalSteps = 7;
			int iProgress = (int)(((double)iPhase / (double)iTotalSteps) * 100);
			return iProgress;
		}


		/// <summary>
		/// Checks if a we can local server component, on remote machine.
		/// If the machine is not found, this function returns false
		/// </summary>
		/// <param name="oState">Setup test object</param>
		/// <returns>true if success</returns>
		private bool TestPreRequisites(Client.paMachineSetupItem oState) {
			// Skipping jumps straight to phase 4, the point the tests below would reach.
			if (oState.SkipPreRequisites) {
				oState.Progress = GetProgress(4);
				oState.Description = "Pre-requisites phase was skipped..";
				return true;
			}

			OldVersionException exOldVersion = null;

			// The same name choice as FullName, computed locally.
			string sTargetMachine = (String.IsNullOrEmpty(_sServerFQDN) ? _sOriginalName : _sServerFQDN);
			Client.paPreRequisitesTester oTester = new Client.paPreRequisitesTester(sTargetMachine, _userContext);
			oTester.oTimeout = new TimeSpan(0, 0, 5);

			try {
				CheckAborted(oState);
				oState.Progress = 1; oState.Description = "Checking for existing ZalriVio agent";

				// Probes for a running agent with a 5-second open timeout. On success _oProxy
				// stays open for the later stages and the machine is marked ready, so
				// InstallAndStart skips its work.
				NetTcpBinding oBinding = Utils.AuthenticatebleBinding;
				oBinding.OpenTimeout = TimeSpan.FromSeconds(5);
				OpenProxy(oBinding);

				// all took place without errors, so we skip all other phases.
				oState.Ping = Client.eTestState.Skip;
				oState.Resolve = Client.eTestState.Skip;
				oState.RPC = Client.eTestState.Skip;
				oState.WMI = Client.eTestState.Skip;
				oState.DotNet = Client.eTestState.Skip;
				// If GetAgentInfo below then fails with a generic error, flow continues after the
				// catch blocks with these Skip marks still in place. In that case the ping and
				// .NET tests are bypassed, while RPC and WMI still run.
				oState.Progress = GetProgress(5);

				//Send data to server, Recive data from server
				GetAgentInfo();

				oState.Description = "Agent Found";
				oState.Success = Client.eTestState.Success;
				oState.Progress = GetProgress(7);
				oState.bReady = true;
				return true;

			}
			catch (DifferentOrganizationException ex) {
				// An organization or name mismatch ends the test without running the remaining
				// checks.
				oState.Description = ex.Message;
				oState.Success = Client.eTestState.Failed;
				return false;
			}
			catch (DnsResolveException exDns) {
				oState.Description = exDns.Message;
				oState.Success = Client.eTestState.Failed;
				return false;
			}
			catch (OldVersionException ex) {
				exOldVersion = ex;
				// A version mismatch still runs the RPC and WMI tests so their results appear on
				// the item; the exception is then rethrown to the setup caller.
				oState.Description = "Version mismatch (found " + ex.VersionFound.ToString() + ")";
				//agent is already installed and running, we didn't do very well at this point.
				oState.RPC = Client.eTestState.Waiting;
				oState.WMI = Client.eTestState.Waiting;
				string sErrMsg;

				if (oTester.TestRPC(out sErrMsg)) {
					oState.RPC = Client.eTestState.Success;
				}
				else {
					oState.Description += ", No RPC";
				}

				if (oTester.TestWMI(out sErrMsg)) {
					oState.WMI = Client.eTestState.Success;
				}
				else {
					oState.Description += ", No WMI";
				}

				throw ex;
			}
			catch (Exception) {
				// For any other exception, we try to continue...just because we can later get the error message from the RPC/WMI tests.
				// For example, if the machine does not exist, we will not get the "machine not found" error message here, but one from one of the tests that follows.
			}

			// Each test below returns false at its first failure, leaving its stage marked Failed
			// and the tester's message appended to Description.
			string sMessage = "";

			//Test Ping
			if (oState.Ping != Client.eTestState.Skip) {
				oState.Description = "Ping test";

				if (!oTester.TestPing(out sMessage)) {
					oState.Ping = Client.eTestState.Failed;
					oState.Description += ": " + sMessage;
					return false;
				}

				oState.Ping = Client.eTestState.Success;
			}
			oState.Progress = GetProgress(1);

			//Test RPC
			oState.Description = "Validating RPC availability";
			if (!oTester.TestRPC(out sMessage)) {
				oState.RPC = Client.eTestState.Failed;
				oState.Description += ": " + sMessage;
				return false;
			}

			oState.RPC = Client.eTestState.Success;
			oState.Progress = GetProgress(2);

			//Test WMI
			oState.Description = "Validating WMI availability";
			if (!oTester.TestWMI(out sMessage)) {
				oState.WMI = Client.eTestState.Failed;
				oState.Description += "Error from WMI: " + sMessage;
				return false;
			}

			oState.WMI = Client.eTestState.Success;
			oState.Progress = GetProgress(3);

			//Test .Net Framework 3.5
			oState.Description = "Validating .Net Framework 3.5";
			// This test is skipped only when the probe above opened the channel.
			if (oState.DotNet != Client.eTestState.Skip) {
				if (!oTester.TestDotNet(out sMessage)) {
					oState.DotNet = Client.eTestState.Failed;
					oState.OSVersion = QueryOSVersion();

					if (String.IsNullOrEmpty(sMessage)) {
						oState.Description += "\r\n Missing .Net Framework 3.5.";
						// The OS version is read only after a failed .NET test. A major version of
						// 6 or more adds the remote deployment hint, which QueryOSVersion's
						// fallback of 1.0 never triggers.
						if (oState.OSVersion.Major >= 6) {
							oState.Description += "\r\nFor computers running Windows Vista / Server 2008 or later versions, click “Deploy .NET Framework” to install the framework remotely.";
						}
					}
					else {
						oState.Description += "\r\n" + sMessage;
					}
					return false;
				}
				oState.DotNet = Client.eTestState.Success;
			}
			oState.Progress = GetProgress(4);

			if (exOldVersion != null) {
				throw exOldVersion;
			}

			return true;
		}

		/// <summary>
		/// Will fetch the operating system version using WMI.
		/// If an error occurs, the function returns Version 1 (windows xp)
		/// </summary>
		/// <returns></returns>
		private Version QueryOSVersion() {
			// Any error yields version 1.0, whose major number stays below the 6 that callers
			// compare against.
			try {
				string sError;
				return this.oProcessControl.GetOSVersionUsingWMI(out sError);
			}
			catch (Exception) {
				return new Version(1, 0);	//win xp
			}
		}

		/// <summary>
		/// Install and start the remote agent component using WMI and the Authenticatable binding
		/// </summary>
		/// <param name="oState">setup test object</param>
		/// <returns>true if successfull</returns>
		private bool InstallAndStart(Client.paMachineSetupItem oState) {
			// A machine already marked ready skips install, run and connection. The port check
			// only reconciles the port setting, and its errors are ignored.
			if (oState.bReady) {
				oState.Install = Client.eTestState.Skip;
				oState.Run = Client.eTestState.Skip;
				oState.Connection = Client.eTestState.Skip;

				oState.Success = Client.eTestState.Success;
				oState.Description = "The server agent is ready to use.";

				try { //in case port was changed only because of quick check.
					oAgentProcessControl.VarifyListeningPort(oState.Port);
				}
				catch (Exception) { }

				oState.Progress = GetProgress(7);
				return true;
			}

			//Install the agent pakcage using WMI
			//if the installation process fail, a message is set to the state object and the function fails
			try {
				CheckAborted(oState);
				oState.Description = "Installing remote component";
				int iExplicitPort;
				// An agent explicitly configured with another port stops the install, and that
				// port is named in the message.
				if (oAgentProcessControl.HasExplicitlyDifferentPort(oState.Port, out iExplicitPort)) {
					throw new Exception(String.Format("ZalriVio agent already exists on this machine and is configured to use port {0}. Please modify your agent deployment settings to use this port number", iExplicitPort));
				}

				// When no explicit port was found (-1), a non-default requested port is refused if
				// an agent is already running; the message names the default port for it.
				if (iExplicitPort == -1 && oState.Port != Utils.DEFAULT_PORT) {
					if (oAgentProcessControl.IsRunning()) {
						throw new Exception(String.Format("ZalriVio agent already exists on this machine and is configured to use port {0}. Please modify your agent deployment settings to use this port number", Utils.DEFAULT_PORT));
					}
				}
				
				// The port is set before installation. Any installation failure, a version error
				// included, returns false at this stage.
				oAgentProcessControl.VarifyListeningPort(oState.Port);
				oAgentProcessControl.Install();
				oState.Install = Client.eTestState.Success;
				oState.Progress = GetProgress(5);
			}
			catch (Exception exp) {
				oState.Install = Client.eTestState.Failed;
				oState.Description = "Failed to install agent. " + sxDebug.GetRecursiveException(exp);
				return false;
			}

			//Try to start the remote agent process using WMI and the authenticatable binding
			try {
				CheckAborted(oState);
				oState.Description = "Starting remote component";

				oAgentProcessControl.Start();

				oState.Run = Client.eTestState.Success;
				oState.Progress = GetProgress(6);
			}
			catch (OldVersionException) {
				// Version errors from the start or connection stage pass through to the setup
				// entry points, which report the version found.
				throw;
			}
			catch (Exception exp) {
				oState.Run = Client.eTestState.Failed;
				oState.Description = "Failed to start agent. " + sxDebug.GetRecursiveException(exp);
				return false;
			}

			//Try to open communication to the remote agent using the authenticatible binding
			try {
				oState.Description = "Validating connection";

				// Ten attempts after the fresh start, each preceded by a 500 ms pause, then
				// GetAgentInfo, which also checks organization, name and version.
				Open(10, true);
				oState.Connection = Client.eTestState.Success;
				GetAgentInfo();

				//if we got here, everything is good....
				oState.Progress = GetProgress(7);

			}
			catch (OldVersionException) {
				throw;
			}
			catch (Exception exp) {
				oState.Connection = Client.eTestState.Failed;
				oState.Description = "Failed to open connection to remote agent. " + sxDebug.GetRecursiveException(exp);
				return false;
			}

			oState.bReady = true;
			return true;
		}
		/// <summary>
		/// Runs upgrade process on the remote machine 
		/// </summary>
		/// <param name="oState">setup test object</param>
		/// <returns>true if successfull</returns>
		private bool UpgradeAgentVersion(Client.paMachineSetupItem oState, bool openTestConnection) {
			// Unlike InstallAndStart, a failed stage sets Failed and progress -14 and then throws
			// an exception carrying the description, so this method either returns true or throws.
			// Progress moves through 14, 33, 67 and 100.
			oState.Success = Client.eTestState.Waiting;
			oState.Progress = GetProgress(1);
			oState.Description = "";

			if (oState.bReady) {
				oState.Install = Client.eTestState.Skip;
				oState.Run = Client.eTestState.Skip;
				oState.Connection = Client.eTestState.Skip;

				oState.Success = Client.eTestState.Success;
				oState.Progress = 100;
				oState.Description = "The server agent is ready to use.";

				return true;
			}

			//upgrade
			//if the upgrade process fail, a message is set to the state object and the function fails
			try {
				CheckAborted(oState);
				oAgentProcessControl.Upgrade(oState);
				oState.Install = Client.eTestState.Success;
				oState.Progress = 33;

			}
			catch (Exception exp) {
				oState.Install = Client.eTestState.Failed;
				oState.Description = "Failed to replace agent files to match version " + Utils.Version + ". " + sxDebug.GetRecursiveException(exp);
				oState.Progress = GetProgress(-1);
				oState.Success = Client.eTestState.Failed;
				throw new Exception(oState.Description);
			}

			//Try to start the remote agent process using WMI and the authenticatable binding
			try {
				CheckAborted(oState);
				oAgentProcessControl.VarifyListeningPort(oState.Port);
				oAgentProcessControl.Start();

				oState.Run = Client.eTestState.Success;
				oState.Progress = 67;
			}
			catch (Exception exp) {
				oState.Run = Client.eTestState.Failed;
				oState.Description = "Failed to start agent. " + sxDebug.GetRecursiveException(exp);
				oState.Progress = GetProgress(-1);
				oState.Success = Client.eTestState.Failed;
				throw new Exception(oState.Description);
			}

			//Try to open communication to the remote agent using the authenticatible binding
			try {
				// Without a test connection, as when PerformAgentControlInternal upgrades, the
				// Connection stage is Skip and reconnecting is left to the caller.
				if (openTestConnection) {
					Open(10, true);
					oState.Connection = Client.eTestState.Success;
				}
				else {
					oState.Connection = Client.eTestState.Skip;
				}
			}
			catch (Exception exp) {
				oState.Connection = Client.eTestState.Failed;
				oState.Description = "Failed to open connection to remote agent. " + sxDebug.GetRecursiveException(exp);
				oState.Progress = GetProgress(-1);
				oState.Success = Client.eTestState.Failed;
				throw new Exception(oState.Description);
			}

			oState.Progress = 100;
			oState.Success = Client.eTestState.Success;
			oState.bReady = true;
			return true;
		}


		/// <summary>
		/// Run setup test
		/// </summary>
		/// <param name="oState">set up test object</param>
		/// <returns>true if success</returns>
		private bool RunSetup(Client.paMachineSetupItem oState) {
			// The requested port is stored first because GetUri builds every endpoint from _iPort.
			_iPort = oState.Port;

			// A prerequisite failure ends setup; an OldVersionException from the tests propagates
			// to the caller.
			if (!TestPreRequisites(oState)) {
				return false;
			}

			bool bRes = false;

			bRes = InstallAndStart(oState);

			return bRes;
		}

		private void InstallDotNet(Client.paMachineSetupItem oState) {
			string sTargetMachine = (String.IsNullOrEmpty(_sServerFQDN) ? _sOriginalName : _sServerFQDN);

			oState.Success = Client.eTestState.Waiting;
			oState.Progress = GetProgress(1);
			oState.Description = "Verifying compatible operating system version";

			//Step 1: find out the OS version
			string version;
			Version osVersion = oProcessControl.GetOSVersionUsingWMI(out version);
			string msg;
			// Only major version 6 or higher is accepted; below that the error includes the
			// version string that WMI reported.
			if (osVersion.Major < 6) {
				msg = "ZalriVio supports installing DotNet framework only on computers running Vista operating system or later version.";
				throw new Exception(String.Format("{0}.\r\nVersion found on {1} - {2}.", msg, sTargetMachine, version));
			}

			//Step 2: chose the correct commandline that will start DotNet installation
			
			string sCommandLine = "";
			// A minor version below 2 picks the pkgmgr command, otherwise the PowerShell feature
			// command; for example, 6.1 gives pkgmgr and 6.2 gives PowerShell.
			if (osVersion.Minor < 2) {
				//DotNet Vista installation command line
				sCommandLine = String.Format("pkgmgr.exe /iu:\"NetFx3\"");
			}
			else {
				//DotNet windows 7 installation command line
				sCommandLine = String.Format("powershell.exe Enable-WindowsOptionalFeature -Online -FeatureName netfx3");
			}

			oState.Description = String.Format("Running command line '{0}' on the remote computer.", sCommandLine);
			oState.Progress = GetProgress(2);

			//Step 3: run the commandline using Win32_Process
			int iProcessId = oProcessControl.StartProcessUsingWMI(sCommandLine);
			// Waits up to two minutes for the remote process to disappear, then a fixed 30 seconds
			// more before checking the result.
			WaitForProcessToEnd(iProcessId, TimeSpan.FromMinutes(2));
			System.Threading.Thread.Sleep(30 * 1000);
			oState.Progress = GetProgress(4);

			//Step 4: dotnet is expected to be installed at this point.
			oState.Description = "Verifying installation result";
			Client.paPreRequisitesTester oTester = new Client.paPreRequisitesTester(sTargetMachine, _userContext);
			oTester.oTimeout = new TimeSpan(0, 0, 5);
			string sErrorMessage = string.Empty;
			bool bDotNetExists = false;

			//try for 10 seconds to make sure that it actually exists....
			DateTime dtTimeout = DateTime.Now.AddSeconds(10);
			// Polls TestDotNet about once a second for up to 10 seconds. An error message from the
			// tester stops at once, while a plain negative answer keeps polling until the
			// deadline.
			while (dtTimeout.Subtract(DateTime.Now).TotalSeconds > 0) {
				sErrorMessage = string.Empty;
				if (oTester.TestDotNet(out sErrorMessage)) {
					bDotNetExists = true;
					break; //success installing .net framework
				}

				if (!String.IsNullOrEmpty(sErrorMessage)) {
					throw new Exception(String.Format("Could not verify installation result. There was an error accessing remote registry using WMI.\r\n{0}", sErrorMessage));
				}

				System.Threading.Thread.Sleep(1000);
			}

			if (!bDotNetExists) {
				throw new Exception("Failed validating if DotNet installation completed successfully due to operation timeout.");
			}
		}

		/// <summary>
		/// Upgrades the agent on a target machine
		/// </summary>
		/// <param name="state">a machine setup object</param>
		public void UpgradeServerAgentAsync(object state) {
			// Ignores items without a machine record; in every other path the monitor is signalled
			// in finally.
			Client.paMachineSetupItem oState = state as Client.paMachineSetupItem;

			Client.Records.paMachineRecord machineRecord = null;
			if (oState == null || (machineRecord = oState.MachineRecord) == null) {
				return;
			}

			oState.Description = "";

			try {
				CheckAborted(oState);
				// The permission is checked before impersonation starts, so a refused right fails
				// the item through the catch below.
				Evaluate(machineRecord.SecurableRecord, "89db61ca-b533-4ffe-af41-42f79dd452fe");
				oAgentProcessControl.EnterUserContext();

				// UpgradeAgentVersion either returns true or throws, so failures arrive in the
				// catch and become sLastError.
				if (UpgradeAgentVersion(oState, true)) {
					oState.Success = Client.eTestState.Success;
					oState.Description = "Success";
				}
				else {
					oState.Success = Client.eTestState.Failed;
				}
			}
			catch (Exception ex) {
				oState.Success = Client.eTestState.Failed;
				sLastError = sxDebug.GetRecursiveException(ex);
				oState.Description = sLastError;
			}
			finally {
				oState.SignalMonitor();
				oAgentProcessControl.ExitUserContext();
			}
		}


		/// <summary>
		/// Polls the remote process once a second until the lookup returns null or the timeout
		/// passes. Lookup errors are ignored and polling goes on, and reaching the timeout returns
		/// silently.
		/// </summary>
		private void WaitForProcessToEnd(int procId, TimeSpan timeout) {
			DateTime dtTimeout = DateTime.Now.Add(timeout);
			while (DateTime.Now < dtTimeout) {
				try {
					using (ManagementBaseObject oProc = oProcessControl.GetProcess(procId)) {
						if (oProc == null) {
							break;
						}
					}
				} 
				catch (Exception) { }

				System.Threading.Thread.Sleep(1000);
			}
		}
		#endregion

		#region com methods

		/// <summary>
		/// The default open uses the authenticatable binding from Utils.
		/// </summary>
		private void OpenProxy() {
			OpenProxy(Utils.AuthenticatebleBinding);
		}
		private void OpenProxy(NetTcpBinding oBinding) {
			string sConnectionString = "";

			// An existing proxy that is open or still opening is reused, so repeated calls return
			// at once.
			if (_oProxy != null) {
                if (_oProxy.State == CommunicationState.Opened || _oProxy.State == CommunicationState.Opening)
                {
                    return;
                }
			}


            // Refuses to build a new channel once Dispose(bool) has set _bDisposed.
            lock (this)
            {
                if (_bDisposed)
                {
                    throw new Exception("Open proxy aborted. Client object was disposed.");
                }
            }

			try {
				sConnectionString = GetUri(oBinding);
				EndpointAddress oAddress = new EndpointAddress(new Uri(sConnectionString));

				//dispose prev proxy (in case of reconnection the prev proxy should be disposed)
				if (_oProxy != null) {
					// The old proxy's handler is detached before the proxy is replaced, so its
					// later faults no longer reach this client. The new handler is attached only
					// after Open succeeds.
					_oProxy.evntChannelUnavialable -= _oProxy_evntChannelUnavialable; 
				}
				_oProxy = new paClientSideGatway(new InstanceContext(this), oBinding, oAddress);
				
				_oProxy.Open();
				_oProxy.evntChannelUnavialable += _oProxy_evntChannelUnavialable;
			}
			catch (EndpointNotFoundException exEndPoint) {
				// EndpointNotFoundException passes through unwrapped, so callers can detect an
				// absent listener; other errors are wrapped with the URI and the exception type.
				throw exEndPoint;
			}
			catch (Exception exp) {
				throw new Exception("Failed to open proxy to service at '" + sConnectionString + "' (Exception: " + exp.GetType().ToString() + ").", exp);
			}
		}

		/// <summary>
		/// returns a connection URI for an agent according to binding. Override to provide a different URI logic (incase an agent with different behivior was developed or WCF binding usage)
		/// </summary>
		/// <param name="oBinding">NetTcpBinding</param>
		/// <returns>a string uri</returns>
		protected virtual string GetUri(NetTcpBinding oBinding) {
			// Joins the binding's scheme, "://", the FQDN or else the original name, ":", _iPort
			// and "/" plus SERVICENAME; for example, with name PC1 and port 9000 the host part
			// reads PC1:9000.
			string sAddress = String.IsNullOrEmpty(_sServerFQDN) ? _sOriginalName : _sServerFQDN;
			return oBinding.Scheme + "://" + sAddress + ":" + _iPort.ToString() + "/" + SERVICENAME;
		}

		private void _oProxy_evntChannelUnavialable(object sender, paChannelAbortedEventArgs e) {
			// Only a channel that was loading or ready is demoted to Unavailable; during Pending
			// or Connecting the event is ignored.
			if (_eState == eClientState.Loading || _eState == eClientState.Ready) {
				_eState = eClientState.Unavailable;
				FireChannelUnavailable(e);
			}
		}
		private void FireChannelUnavailable(paChannelAbortedEventArgs e) {
			// The flag is set even when the event is suppressed, so IsAlive reports false from
			// then on.
			channelUnavailable = true;
			if (managedShutDown) {
				return;
			}

			if (evntChannelUnavailable != null) {
				evntChannelUnavailable(this, e);
			}
		}

		/// <summary>
		/// Joins the fault detail's message and each nested inner message, one per line, outermost
		/// first.
		/// </summary>
		private string GetRecorsiveMessage(ExceptionDetail details) {
			System.Text.StringBuilder oDescription = new System.Text.StringBuilder();
			oDescription.AppendLine(details.Message);

			if (details.InnerException != null) {
				oDescription.AppendLine(GetRecorsiveMessage(details.InnerException));
			}

			return oDescription.ToString();
		}
		/// <summary>
		/// Register for event
		/// </summary>
		public void Register(Client.ClientConnectionTrackItem connectionItem) {
			// The handshake order matters: PrepareConnection returns key material, and the user's
			// identity is encrypted with the resulting symmetric key. Register is sent next, and
			// the local-admin answer feeds the security policy. Subscribers may then veto, and
			// only after that does StartRecieving ask the agent to begin callbacks.
			try {
				if (connectionItem.IsAborted) {
					return;
				}

				//1. encrypt a key
				paUserInfo oUserInfo = connectionItem.UserInfo;
				oUserInfo.OperatorMachine = Environment.MachineName;
				oUserInfo.ProtectData();
				byte[] bTmp = PrepareConnection(oUserInfo);
				// The decrypted reply must be exactly 24 bytes, which InitSymmetricEncryptor
				// splits into a 16-byte key and an 8-byte IV.
				bTmp = _oEncryptor.Decrypt(bTmp);
				
				if (bTmp.Length != 24)
                {
					throw new Exception("Invalid Key information recieved from server.");
				}

                InitSymmetricEncryptor(bTmp);

				//2 validate user
				Common.paAuthenticationManager oAuthenticator = new Common.paAuthenticationManager();
				// Credentials are validated locally first. The string "valid@" plus the
				// authenticator's identity is then encoded with the system default encoding and
				// encrypted with the new symmetric key.
				IsxCredential oCredentials = _userContext.GetImpersonationCredential();
				CredentialsCache.Validate(oCredentials);
				string auth = "valid@" + oAuthenticator.Identify(oCredentials);
				byte[] bIden = System.Text.Encoding.Default.GetBytes(auth);
				bIden = oSymmetricEncryptor.Encrypt(bIden);
				oUserInfo.UserTokens = bIden;
				oUserInfo.ProtectData(oSymmetricEncryptor);

				//3. Regiter for CallBacks
				RegisterRequest regRequest = new RegisterRequest();
				regRequest.UserInfo = oUserInfo;
				RegisterResponse regResponse = Register(regRequest);

				// The agent's answer is read through the session key and recorded on this
				// connection's securable record.
				bool isAdmin = regResponse.IsLocalAdmin(oSymmetricEncryptor);

				//4. Register done. Update security info
				var record = connectionItem.Securable;
				SecurityPolicyFactory.Instance.SetIsLocalAdmin(record, isAdmin);

				//5. Connection event
				Client.ConnectingToAgentEventArgs ev = new Client.ConnectingToAgentEventArgs{
					Client = this,
					SecurableObject = record
				};
				FireConnectingToAgent(ev);
				if (ev.Cancel) {
					// A vetoed connection throws with the subscriber's reason, which the generic
					// catch then wraps as a registration failure.
					throw new Exception(ev.CancelReason);
				}

				//6. Ack to start recieving call backs
				StartRecieving();

				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Information, "ClientAgent", "{0} is connected.", sOriginalName);
			}
			catch (FaultException<ExceptionDetail> fault) {
				// Fault details become a flat message chain. Authentication errors are wrapped,
				// credential validation errors pass unchanged, and anything else is wrapped as a
				// registration failure.
				throw new Exception(GetRecorsiveMessage(fault.Detail));
			}

			catch (AuthenticationException exp) {
				throw new Exception("Authentication failed.", exp);
			}
			
			catch (CredentialValidationException) {
				throw;
			}
			
			catch (Exception exp) {
				throw new Exception("Failed to register for information events.", exp);
			}
		}

		private void InitSymmetricEncryptor(byte[] token) {
			// Bytes 0 to 15 become the key and bytes 16 to 23 the IV; this relies on Register's
			// check that the token is 24 bytes.
			byte[] bKey = new byte[16];
			byte[] bIV = new byte[8];

			for (int i = 0; i < token.Length; i++) {
				if (i < 16) {
					bKey[i] = token[i];
				}
				else {
					bIV[i - 16] = token[i];
				}
			}
            oSymmetricEncryptor = new paSymmetricEncryptor(bKey, bIV);
		}

		/// <summary>
		/// UnRegister for CallBacks
		/// </summary>
		public void UnRegister() {
			try {
				// Errors are swallowed so that Dispose can continue tearing down.
				if (_oProxy != null && _oProxy.bIsOpened) {
					_oProxy.UnRegister();
				}
			}
			catch (Exception) { }
		}


		/// <summary>
		/// Override agent config file
		/// </summary>
		/// <param name="oConfig">cuAgentConfig object</param>
		public void SetAgentConfig(cuAgentConfig oConfig) {
			try {
				// As with the other proxy wrappers, a missing proxy and any call error are both
				// rethrown, wrapped in an operation-specific message.
				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}

				_oProxy.SetAgentConfig(oConfig);
			}
			catch (Exception exp) {
				throw new Exception("Failed to set agent config on remote machine.", exp);
			}
		}

		/// <summary>
		/// Check if communication with the remote service is allive, and return true if communication is open
		/// </summary>
		/// <returns>true if connection is up and running</returns>
		public bool IsAlive() {
			try {
				// Short-circuits to false after a channel loss, after disposal, or once disposal
				// is scheduled; with no proxy it also returns false.
				if (channelUnavailable || _bDisposed || markedForDisposal) {
					return false;
				}

				if (_oProxy != null) {
					return _oProxy.IsAlive();
				}
			}
			catch (Exception exp) {
				//On time outs, we have to make sure that the agent is still alive and well (chances are that there was a communication error only)
				try {
					// Any error from the liveness call is treated as an unresponsive agent and
					// raised as channel unavailable. That also sets channelUnavailable, so later
					// checks return false without calling out.
					paChannelAbortedEventArgs oArgs = new paChannelAbortedEventArgs();
					oArgs.Source = eChannelUnAvailableSource.NonReponsive;
					oArgs.ErrorMessage = String.Format("Remote agent appears non responsive. Communication may be lost.\r\n{0}", sxDebug.GetRecursiveException(exp));
					FireChannelUnavailable(oArgs);
				}
				catch { }
			}

			return false;
		}

		/// <summary>
		/// Query if this agent has the provided instrustion
		/// </summary>
		public bool HasCustomInstruction(string sInstructionId) {
			try {
				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}
				return _oProxy.HasCustomInstruction(sInstructionId);
			}
			catch (Exception exp) {
				throw new Exception("Failed to question remote agent about custom instruction.", exp);
			}
		}

		/// <summary>
		/// Add a custom instruction to this agent
		/// </summary>
		public void AddCustomInstruction(Instructions.InstructionInfo oInfo) {
			try {
				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}
				_oProxy.AddCustomInstruction(oInfo);
			}
			catch (Exception exp) {
				throw new Exception("Failed to add custom instruction to remote agent.", exp);
			}
		}

		/// <summary>
		/// Post an action message to agent
		/// </summary>
		public void PostActionMessage(Instructions.paAction oActionMessage) {
			try {
				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}
				_oProxy.PostActionMessage(oActionMessage);
			}
			catch (Exception exp) {
				throw new Exception("Failed to post action message.", exp);
			}
		}

        public byte[] PrepareConnection(paUserInfo userInfo)
        {
			try {
				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}
				byte[] buff =  _oProxy.PrepareConnection(userInfo);
				return buff;
			}
            catch (FaultException<ExceptionDetail>) {
				throw;
			}
			catch (Exception exp) {
				throw new Exception("Failed to prepare conection on remote machine.", exp);
			}
        }

		/// <summary>
		/// Follows the same wrapper pattern as PrepareConnection, including the unchanged fault
		/// rethrow.
		/// </summary>
		public void JoinDistributionList(paUserInfo userInfo) {
			try {
				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}
				_oProxy.JoinDistributionList(userInfo);
			}
			catch (FaultException<ExceptionDetail>) {
				throw;
			}
			catch (Exception exp) {
				throw new Exception("Failed to prepare conection on remote machine.", exp);
			}
		}

        public void StartRecieving()
        {
            try {
				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}
				_oProxy.StartRecieving();
			}
			catch (Exception exp) {
				throw new Exception("Failed to send ack to start recieving call back messages.", exp);
			}
        }

		/// <summary>
		/// Asks the server to remove its organization from the remote agent.
		/// Works by calling paClientSideGateway.RemoveOrganiztionFromAgent.
		/// </summary>
		/// <returns>true on success</returns>
		public bool RemoveOrganizationFromAgent() {
			try {
				if (_oProxy == null) {
					throw new Exception("You cannot remove this computer from its organization. This operation requires an active connection.");
				}

				// The agent is stopped only after it confirms the removal; a false answer leaves
				// it running.
				if (_oProxy.RemoveOrganizationFromAgent()) {
					//Attempt to stop the remote agent
					oAgentProcessControl.Stop();
					return true;
				}

				return false;
			}
			catch (FaultException<ExceptionDetail> exp) {
				throw exp;
			}
			catch (Exception exp) {
				throw new Exception("Error during Remove Organization From Agent.", exp);
			}
		}


		/// <summary>
		/// Get a short version of the agent info
		/// </summary>
		/// <returns>cuAgentInfo object</returns>
		public cuAgentInfo GetAgentInfo() {
			try {
				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}
				cuAgentInfo agentInfo = _oProxy.GetAgentInfo();
				// An empty organization id lets any organization connect; otherwise the id must
				// equal the current user's organization.
				if (agentInfo.OrganizationId.CompareTo(Guid.Empty) != 0) {
					if (agentInfo.OrganizationId.CompareTo(paUserInfo.Current.OrgId) != 0) {
						throw new DifferentOrganizationException(String.Format("This machine ('{0}') only accepts connections from organization {1}.\r\nTo change this, log on to organization {1} and uninstall the ZalriVio agent from this machine. Then, log back into organization {2} and add the computer.", sServerFQDN, agentInfo.OrganizationName, paUserInfo.Current.OrgName));
					}
				}
				DateTime now = DateTime.Now.ToUniversalTime();
				DateTime oGuessed;
				// Skew is local UTC minus the parsed agent time; for example, an agent reporting
				// 12:00:00 against a local UTC of 12:00:30 gives a TimeSkew of 30 seconds.
				if (DateTime.TryParseExact(agentInfo.SystemTime, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None , out oGuessed)) {
					_timeSkew = now.Subtract(oGuessed);
				}

				agentInfo.ClientID = Guid;

				if (!String.IsNullOrEmpty(agentInfo.MachineName)) {
					// Without a known NetBIOS name, the first dot-separated label of the FQDN
					// stands in for it and is kept for later calls.
					if (String.IsNullOrEmpty(_sNetBiosName)) {
						var arr = _sServerFQDN.Split(new char[] { '.' });
						if (arr != null && arr.Length > 0) {
							_sNetBiosName = arr[0];
						}
						else {
							_sNetBiosName = _sServerFQDN;
						}
					}
					//cause there might be an issue with Hyper-v infrastructure. Just alaram user, no need for any workaround
					if (String.Compare(_sNetBiosName, agentInfo.MachineName, true) != 0) {
						// Reached when the agent's machine name differs from the NetBIOS name even
						// ignoring case.
						string sMsg = String.Format("The name returned from the remote machine does not match the expected Netbios name.\r\nRemote name: {0}, expected: {1}.\r\nMake sure the Dns resolve process is correct, and that there are not IP conflicts.", agentInfo.MachineName, _sNetBiosName);
						throw new DnsResolveException(sMsg, _sServerFQDN);
					}
				}

				// Versions below ConnectionCompatibleVersion and versions above this client's own
				// version are both rejected with OldVersionException.
				if (agentInfo.Version < Utils.ConnectionCompatibleVersion || agentInfo.Version > Utils.Version) {
					throw new OldVersionException(agentInfo.Version);
				}

				return agentInfo;
			}
			catch (OldVersionException) {
				throw;
			}
			catch (DifferentOrganizationException) {
				throw;
			}
			catch (DnsResolveException) {
				throw;
			}
			catch (Exception exp) {
				throw new Exception("Failed to get server agent info.", exp);
			}
		}


		/// <summary>
		/// Get extended version of the agent info
		/// </summary>
		/// <returns>cuAgentInfoEx object</returns>
		public cuAgentInfoEx GetAgentInfoEx() {
			try {
				// Uses its own short-lived proxy with a 10-second open timeout and disposes it
				// after the call, leaving _oProxy untouched.
				NetTcpBinding oBinding = Utils.AuthenticatebleBinding;
				oBinding.OpenTimeout = TimeSpan.FromSeconds(10);
				string sConnectionString = GetUri(oBinding);
				
				EndpointAddress oAddress = new EndpointAddress(new Uri(sConnectionString));

				using (paClientSideGatway oProxy = new paClientSideGatway(new InstanceContext(this), oBinding, oAddress)) {
					oProxy.Open();
					return oProxy.GetAgentInfoEx();
				}

			}
			catch (EndpointNotFoundException exEndPoint) {
				throw exEndPoint;
			} 
			catch (Exception exp) {
				throw new Exception("Failed to open connection to running agent and query extended agent information", exp);
			}
		}
		/// <summary>
		/// Unlike the other wrappers it does not wrap errors, so Register(connectionItem) sees
		/// faults directly.
		/// </summary>
		public RegisterResponse Register(RegisterRequest request) {
			if (_oProxy == null) {
				throw new Exception("Proxy to remote machine was not successfully opened.");
			}
			return _oProxy.Register(request);
		}

		/// <summary>
		/// Ensure that a user organization exists on the remote machine.
		/// </summary>
		public void EnsureSecureOrganization() {
			try {
				NetTcpBinding oBinding = Utils.AuthenticatebleBinding;
				string sConnectionString = GetUri(oBinding);
				EndpointAddress oAddress = new EndpointAddress(new Uri(sConnectionString));
				paUserInfo oCurrentUser = paUserInfo.Current;

				using (paClientSideGatway oProxy = new paClientSideGatway(new InstanceContext(this), oBinding, oAddress)) {
					oProxy.Open();
					cuAgentInfo agentInfo = oProxy.GetAgentInfo();
					// A temporary proxy asks the agent to secure the organization only when the
					// agent already belongs to the current user's organization.
					if (agentInfo.OrganizationId == oCurrentUser.OrgId) {
						oProxy.EnsureSecureOrganization();
					}
				}
			}
			catch (EndpointNotFoundException) {
				// With no listener, the organization id is updated remotely instead.
				TrySetOrganizationRemotely();
			}
			catch (Exception exp) {
				throw new Exception("An error occurred while replacing organization security context.", exp);
			}
		}

		/// <summary>
		/// Reads the organization id from the remote machine with the impersonation credential and
		/// marks it secured only when it matches the current user's; all errors are swallowed.
		/// </summary>
		private void TrySetOrganizationRemotely() {
			try {
				IsxCredential cred = oAgentProcessControl.oUserContext.GetImpersonationCredential();
				Client.OrganizationId oOrgId = Client.OrganizationId.ReadOrganizationId(sServerFQDN, cred);
				if (oOrgId.Id == paUserInfo.Current.OrgId) {
					oOrgId.IsSecured = true;
					Client.OrganizationId.SaveRemoteOrganizationId(oOrgId, sServerFQDN, cred);
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Get agent status
		/// </summary>
		/// <returns>AgentStatusResponse instance</returns>
		public AgentStatusResponse GetAgentStatus() {
			if (_oProxy == null) {
				throw new Exception("Proxy to remote machine was not successfully opened.");
			}
			return _oProxy.GetAgentStatus();
		}

		/// <summary>
		/// Process as action request
		/// </summary>
		public void ProcessActionRequest(Instructions.paAction oRequest) {
			try {
				// Custom (non-built-in) instructions are uploaded first when the agent lacks them,
				// so the request finds its instruction.
				Instructions.Instruction Instruction = Instructions.InstructionFactory.GetInstructionByID(oRequest.InstructionId);
				if (!Instruction.bBuiltIn) {
					if (!HasCustomInstruction(oRequest.InstructionId)) {
						AddCustomInstruction(Instruction.CreateDetailedInfo());
					}
				}

				if (_oProxy == null) {
					throw new Exception("Proxy to remote machine was not successfully opened.");
				}
				_oProxy.ProcessActionRequest(oRequest);
			}
			catch (Exception exp) {
				throw new Exception("Failed to send action request params.", exp);
			}

		#endregion
		}

		#region IpaClientCallBack Members

		/// <summary>
		/// managedShutDown silences evntChannelUnavailable after a managed disconnect;
		/// channelUnavailable makes IsAlive return false.
		/// </summary>
		bool managedShutDown = false;
		bool channelUnavailable = false;

		public void RecieveServerMessage(paServerMessage message) {
			// A managed disconnect message is flagged before subscribers see it.
			if (message.IsManagedDisconnectMessage) {
				managedShutDown = true;
			}
			FireServerMessageRecieved(message);
		}

		public void RecieveBatchProcessCreated(paProcessStartInfo[] arrStartInfos) {
			// Every data callback stamps _dtLastUpdate, which feeds MessageIdleTime.
			SetUpdateTimeStamp();

			if (evntBatchProcessCreated != null) {
				evntBatchProcessCreated(this, arrStartInfos);
			}
		}
		public void RecieveBatchProcessExited(paProcessExitInfo[] arrExitInfos) {
			SetUpdateTimeStamp();

			if (evntBatchProcessExited != null) {
				evntBatchProcessExited(this, arrExitInfos);
			}
		}

		/// <summary>
		/// Recieve process active windows info
		/// </summary>
		/// <param name="arrDynamicInfos">array if paProcessDynamicInfo</param>
		public void RecieveProcessRefreshed(paProcessDynamicInfo[] arrDynamicInfos) {
			SetUpdateTimeStamp();
			if (evntProcessRefreshed != null) {
				evntProcessRefreshed(this, arrDynamicInfos);
			}
		}
		/// <summary>
		/// Recieve session info
		/// </summary>
		public void RecieveSessionInfo(paSessionStartInfo[] arrStartInfos) {
			SetUpdateTimeStamp();
			if (evntSessionsStarted != null) {
				evntSessionsStarted(this, arrStartInfos);
			}
		}
		/// <summary>
		/// Recieve Sessions dynamic info
		/// </summary>
		/// <param name="arrDynamicInfos"></param>
		public void RecieveSessionRefreshed(paSessionDynamicInfo[] arrDynamicInfos) {
			SetUpdateTimeStamp();
			if (evntSessionsRefreshed != null) {
				evntSessionsRefreshed(this, arrDynamicInfos);
			}
		}

		/// <summary>
		/// Recieve sessions device bandwidth and image sizes
		/// </summary>
		public void RecieveSessionsPerfData(paSessionPerfData[] arrPerfData) {
			SetUpdateTimeStamp();
			if (evntSessionsPerfData != null) {
				evntSessionsPerfData(this, arrPerfData);
			}
		}
		/// <summary>
		/// Recieve machine dynamic info
		/// </summary>
		public void RecieveMachineDynamicInfo(paMachineDynamicInfo oMachineInfo) {
			SetUpdateTimeStamp();
			if (evntMachineRefreshed != null) {
				evntMachineRefreshed(this, oMachineInfo);
			}
		}
		/// <summary>
		/// Recieve session exit info
		/// </summary>
		public void RecieveSessionExitInfo(paSessionExitInfo[] arrInfos) {
			SetUpdateTimeStamp();
			if (evntSessionExitInfoRecieved != null) {
				evntSessionExitInfoRecieved(this, arrInfos);
			}
		}
		/// <summary>
		/// Recieve event log entities
		/// </summary>
		public void RecieveEventLogInfo(paEventLogInfo[] arrInfos) {
			SetUpdateTimeStamp();
			if (evntEventLogEntryRecieved != null) {
				evntEventLogEntryRecieved(this, arrInfos);
			}
		}

		/// <summary>
		/// Recieve machine data
		/// </summary>
		public void ReciveMachineSnapshot(paMachineSnapshotInfo Info) {
			// Errors here are reported through evntConnectionError rather than thrown back to the
			// agent.
			try {
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Verbose, "ClientAgent", 0, "Received machine knowledge base on machine {0}", sOriginalName);
 
				SetUpdateTimeStamp();
				if (evntMachineSnapshotRecieved != null) {
					evntMachineSnapshotRecieved(this, new Client.MachineConnectedEventArgs(Info, this) { TimeSkew = TimeSkew.TotalSeconds });
				}
			}
			catch (Exception exp) {
				FireConnectionError(new Exception("Error while getting machine image.", exp));
			}
		}

		/// <summary>
		/// Starts at construction time, so MessageIdleTime counts from creation until the first
		/// callback arrives.
		/// </summary>
		private DateTime _dtLastUpdate = DateTime.Now;
		private void SetUpdateTimeStamp() {
			_dtLastUpdate = DateTime.Now;
		}
		public TimeSpan MessageIdleTime {
			get {
				return DateTime.Now.Subtract(_dtLastUpdate);
			}
		}

		/// <summary>
		/// The name the agent was created with, not the FQDN.
		/// </summary>
		public override string ToString() {
			return _sOriginalName;
		}

		public void ReciveActionStatus(paAction oActionResponse) {
			FireActionStatusRecieved(oActionResponse);
		}

		public void ReciveActionMessage(paAction oActionMessage) {
			try {
				if (oActionMessage == null) {
					return;
				}

				// Looks up a handler by instruction id; messages whose instruction has no handler
				// are ignored.
				InstructionFactory factory = InstructionFactory.CreateFactory();
				ActionEventHandler oHandler = factory.GetActionEventHandler(oActionMessage.InstructionId);
				if (oHandler != null) {
					oHandler.OnMessageReceived(oActionMessage);
				}
			}
			catch (Exception exp) {
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "ActionsManager", 0, "Error while receiving an action message:\r\n{0}", sxEventLog.GetExceptionDescription(exp));
				string sMsg = string.Format("An error occured while processing a message.\r\nError Description: {0}", sxDebug.GetRecursiveException(exp));
				// On failure the error text becomes the message or is appended to it, and the
				// message is reported back as an action status.
				if (string.IsNullOrEmpty(oActionMessage.sMessage)) {
					oActionMessage.sMessage = sMsg;
				}
				else {
					oActionMessage.sMessage = oActionMessage.sMessage + "\r\n" + sMsg;
				}
				FireActionStatusRecieved(oActionMessage);
			}
		}

		#region new callback interface

		paServerMessage IpaClientCallBack.QueryCallback(paServerMessage message) {
			try {
				int iMsgCode = message.Code;
				// For code 516 the current user's info is attached to the reply, protected with
				// the session key when Register has set one; other codes return the message as it
				// came.
				if (iMsgCode == 516) {
					paUserInfo oUserInfo = paUserInfo.Current;
					if (oSymmetricEncryptor != null) {
						oUserInfo.ProtectData(oSymmetricEncryptor);
					}
					message.SetConnectionObject(oUserInfo);
				}
			}
			catch (Exception exp) {
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Communication", 0, "An error occurred while processing remote agent query.\r\n{0}", sxEventLog.GetExceptionDescription(exp));
			}
			// Errors are traced, and the message is returned either way.
			return message;
		}

		#endregion
		#endregion //#region IpaClientCallBack Members

		#region Dispose

		/// <summary>
		/// _bDisposed is set once by Dispose(bool) and markedForDisposal by BeginDispose; both are
		/// read under lock(this).
		/// </summary>
		private bool _bDisposed = false;
		private bool markedForDisposal = false;
        private paUserContext _userContext;

        /// <summary>
        /// An IAsyncResult that is already complete, with a wait handle created in the signalled
        /// state, returned when there is nothing left to dispose.
        /// </summary>
        private class CompletedTaskResult : IAsyncResult
        {
            private System.Threading.WaitHandle wHndl = new System.Threading.ManualResetEvent(true);

            public object AsyncState
            {
                get { return null; }
            }

            public System.Threading.WaitHandle AsyncWaitHandle
            {
                get { return wHndl; }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }

        /// <summary>
        /// The first call marks the object and runs Dispose(true) asynchronously through the
        /// delegate's BeginInvoke. Later calls, and calls after disposal, get an already-completed
        /// result, and their callback is not invoked.
        /// </summary>
        public IAsyncResult BeginDispose(AsyncCallback callback)
        {
            lock (this)
            {
                if (_bDisposed || markedForDisposal)
                {
                    return new CompletedTaskResult();
                }

                markedForDisposal = true;

                Action<bool> d = Dispose;

                return d.BeginInvoke(true, callback, null);
            }
        }

        /// <summary>
        /// Returns without waiting when BeginDispose has already started disposal.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if (markedForDisposal)
                {
                    return;
                }
            }

            Dispose(true);
        }

        /// <summary>
        /// The lock makes teardown run once. The process control, encryptor and channel are
        /// released in that order, with errors swallowed.
        /// </summary>
        private void Dispose(bool managed)
        {
            lock (this)
            {
                if (_bDisposed)
                {
                    return;
                }
                _bDisposed = true;
            }
			try {
				DisposeProcessControl();
				DisposeEncryptor();
				DisposeChannel();
			}
			catch { }
			if (managed) {
				GC.SuppressFinalize(this);
			}
		}
		private void DisposeProcessControl() {
			try {
				if (_oAgentProcessControl != null) {
					_oAgentProcessControl.Dispose();
				}
			}
			catch (Exception) { }
		}
		private void DisposeEncryptor() {
			try {
				if (__oEncryptor != null && !__oEncryptor.IsDispose) {
					__oEncryptor.Dispose();
				}
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Unregisters first, then closes the proxy if it is open or opening.
		/// </summary>
		private void DisposeChannel() {
			try {
				UnRegister();
				if (_oProxy != null) {
					if (_oProxy.bIsOpened ||  _oProxy.State == CommunicationState.Opening) {
						_oProxy.Close();
					}
				}
			}
			catch (Exception) { }
		}
		#endregion

		#region Empty/Mock instance
		/// <summary>
		/// Returns a callback object with no connection state, built by the private constructor.
		/// </summary>
		public static IpaClientCallBack CreateEmptyClientCallback() {
			return new paClientCommAgent();
		}
		#endregion
	}
}
