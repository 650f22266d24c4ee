/*
 * Runs one hypervisor operation as an IAsyncResult. It builds an action property bag holding the
 * operation code, the target agent GUID and, optionally, the connection settings, submits it
 * through the console engine's action manager, and dispatches on the finished action's
 * "OperationCode" property. Failures are recorded in Exception and Success through FailDelayed. If
 * the result says the extension is not installed, AllowDeployment is set and a CLR runtime is
 * known, it sends an install operation (code 4) carrying embedded assemblies, then sends the
 * original operation again. Complete signals the wait handle and runs Callback at most once; Abort
 * stops further submissions.
 */
using System;
using System.Threading;
using ZalriVio.Common.Enums;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    public partial class HypervisorCommand : IAsyncResult
    {
        #region Texts

        /// <summary>
        /// Message passed to EnsurePasswordNotEmptyOrThrow when the settings still have no password
        /// after CompletePasswordOrThrow has run.
        /// </summary>
        private const string PASSWORD_NOT_SYNCED_TEXT =
           "The password was not yet synced to this Monitor." +
           "Please verify that other Monitors containing the password are available or re-enter the password in the Monitors settings screen.";

        #endregion // Texts
        /// <summary>
        /// All state starts at its defaults: not aborted, not complete, wait handle unsignalled, no
        /// action awaited.
        /// </summary>
        public HypervisorCommand()
        {
        }

        /// <summary>
        /// Record that wraps a server folder: it takes the folder's entity name and object id,
        /// reports itself as a BizAppFolder, exposes the folder as its securable record and has an
        /// empty property collection.
        /// </summary>
        private class HypervisorCommandRecord : paRecord
        {
            private paFolderRecord _serverFolder;

            public HypervisorCommandRecord(paFolderRecord serverFolder)
                : base(serverFolder.EntityName)
            {
                _serverFolder = serverFolder;
                this._iObjectId = serverFolder.ObjectId;
            }

            protected override RecordPropertyCollection CreateProperties()
            {
                return new RecordPropertyCollection();
            }

            public override eEntityType EntityType
            {
                get { return eEntityType.BizAppFolder; }
            }

            public override CalnoRix.ZalriVio.Client.SecurityPolicy.ISecurableRecord SecurableRecord
            {
                get { return _serverFolder; }
            }

            public override string Identity
            {
                get { return "Hypervisor Control Command"; }
            }
        }

        #region Members

        /// <summary>
        /// Object used to synchronize access to this CommandHandle object. This is used for locking.
        /// </summary>
        private object _mainSyncObject = new Object();

        /// <summary>
        /// The action currently being awaited. OnActionUpdate ignores updates from any other
        /// action, and the field is cleared on Done or Abort, so later updates from that action are
        /// dropped.
        /// </summary>
        private paAction _instructionAction;

        /// <summary>
        /// Set by Abort under _mainSyncObject; IssueInstructionOperation checks it under the same
        /// lock before submitting.
        /// </summary>
        private bool _aborted;

        public HypervisorConnectViaSettings ConnectionViaSettings { get; set; }

        public VMConnectionSettings Settings { get; set; }

        /// <summary>
        /// Filled from the action's "ConnectionInfo" property by ConnectionInfoActionComplete, even
        /// when that info reports a failure.
        /// </summary>
        public ExtensionConnectionInfo ConnectionInfo { get; private set; }

        /// <summary>
        /// Holds the failure recorded by FailDelayed; ErrorDescription and GetKnownError read it.
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// Taken from the action result in OnActionUpdate, where it is true only for
        /// SuccessWithInfo, and reset to false by FailDelayed.
        /// </summary>
        public bool Success { get; private set; }

        /// <summary>
        /// Invoked once by Complete with this command as its argument; any exception it throws is
        /// swallowed.
        /// </summary>
        public AsyncCallback Callback { get; set; }

        /// <summary>
        /// Permits one automatic extension install when ExtensionNotInstalledException is caught.
        /// It is cleared before deployment starts, so a second such failure is reported instead of
        /// retried.
        /// </summary>
        public bool AllowDeployment { get; set; }

        #region IAsyncResult

        public object AsyncState { get; set; }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get { return this._waitHandle; }
        }

        /// <summary>
        /// Manual reset event: once Set it stays signalled, so current and later waiters are all
        /// released.
        /// </summary>
        private ManualResetEvent _waitHandle = new ManualResetEvent(false);

        public bool CompletedSynchronously { get; private set; }

        //true if the opration has been completed, no matter if with faliure or success.
        private bool _isComplete;

        /// <summary>
        /// Polls the wait handle with a zero timeout, so this turns true as soon as Complete calls
        /// Set, which can be before the callback finishes.
        /// </summary>
        public bool IsCompleted
        {
            get { return this.AsyncWaitHandle.WaitOne(0, false); }
        }

        /// <summary>
        /// Returns Undefined on success, or when the stored exception is not an
        /// ExtensionConnectionException; otherwise returns that exception's error code.
        /// </summary>
        public ExtensionErrorReason GetKnownError()
        {
            if (Success) return ExtensionErrorReason.Undefined;
            var connException = Exception as ExtensionConnectionException;
            if (connException == null) return ExtensionErrorReason.Undefined;
            return connException.ErrorCode;
        }

        /// <summary>
        /// Text from sxDebug.GetRecursiveException for the stored exception, or "Unknown Error"
        /// when none has been recorded.
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                return Exception != null ?
                    CalnoRix.General.sxDebug.GetRecursiveException(Exception) :
                    "Unknown Error";
            }
        }

        /// <summary>
        /// Only records an InvalidServiceUUID failure; it neither signals the wait handle nor
        /// invokes the callback.
        /// </summary>
        public void FailDueToInvalidServiceUUID()
        {
            Success = false;
            Exception = new ExtensionConnectionException("The specified settings addresses a different service instance then the one initially configured.", ExtensionErrorReason.InvalidServiceUUID);
        }
        #endregion // IAsyncResult

        /// <summary>
        /// Type of the extension used in this connection, if applicable
        /// </summary>
        public global::ZalriVio.Common.Enums.ExtensionTypes ExtensionType { get; private set; }

        /// <summary>
        /// The code sent by TestConnection(). CreateActionPropertyBag stores it under
        /// "OperationCode", and OnActionUpdate reads that property back from the finished action to
        /// pick its handler.
        /// </summary>
        public int OperationCode { get; private set; }

        public bool StartAgent { get; set; }

        #endregion // Members

        #region Events

        public event EventHandler<CommandPhaseChangeEventArgs> PhaseChanged;

        /// <summary>
        /// Raises PhaseChanged synchronously on the calling thread with the given phase.
        /// </summary>
        private void OnPhaseChanged(HypervisorCommandPhases phase)
        {
            if (this.PhaseChanged != null)
            {
                this.PhaseChanged(this, new CommandPhaseChangeEventArgs(phase));
            }
        }

        #endregion // Events

        #region Private Methods

        /// <summary>
        /// Sends an install operation (code 4) whose bag carries the extension assemblies for the
        /// given runtime but no connection settings. If building or submitting it throws, the
        /// command is failed and completed at once.
        /// </summary>
        private void DeploymentPhase(string clrRuntime)
        {
            this._instructionAction = null;
            try
            {
                OnPhaseChanged(HypervisorCommandPhases.InstallingExtension);
                var assemblies = GetExtensionAssemblies(clrRuntime);
                // Code 4 is the case in OnActionUpdate that routes to
                // InstallExtensionActionComplete and marks the state as final.
                const int type = 4;
                var pbInstall = CreateActionPropertyBag(type, false);
                var isSet = pbInstall.TrySetValue("ExtensionData", assemblies);
                // Completion continues in OnActionUpdate, either immediately if the action is
                // already Done or later from StatusUpdated.
                IssueInstructionOperation(type, pbInstall);
            }
            catch (Exception ex)
            {
                FailDelayed(ex);
                Complete();
            }
        }

        /// <summary>
        /// Chooses embedded assemblies by extension type and runtime prefix: "v2" gets the base
        /// resources and "v4" the resources with the 45 suffix. For example, XenClassic on
        /// "v4.0.30319" yields XenServer.dll and CookComputing.XmlRpcV2.dll from XenServer45 and
        /// CookComputing_XmlRpcV245. Any other runtime, or HyperV, VMware or an unlisted type,
        /// throws ExtensionNotInstalledException.
        /// </summary>
        private ExtetnsionAssemblyCollection GetExtensionAssemblies(string clrRuntime)
        {
            var assemblies = new ExtetnsionAssemblyCollection();
            switch (Settings.ExtensionType)
            {
                case global::ZalriVio.Common.Enums.ExtensionTypes.XenClassic:
                    if (clrRuntime.StartsWith("v2"))
                    {
                        assemblies.Add(new ExtensionAssemblyData
                                           {
                                               FileName = "XenServer.dll",
                                               AssemblyName = "XenServer, Version=6.2.0.1, Culture=neutral, PublicKeyToken=a9122cc80fba8740",
                                               Content = ClientResources.XenServer

                                           });
                        assemblies.Add(new ExtensionAssemblyData
                                           {
                                               FileName = "CookComputing.XmlRpcV2.dll",
                                               AssemblyName = "CookComputing.XmlRpcV2.dll, Version=2.1.0.6, Culture=neutral, PublicKeyToken=0291d06f112bdfad",
                                               Content = ClientResources.CookComputing_XmlRpcV2

                                           });
                    }
                    else if (clrRuntime.StartsWith("v4"))
                    {
                        assemblies.Add(new ExtensionAssemblyData
                                           {
                                               FileName = "XenServer.dll",
                                               AssemblyName = "XenServer, Version=6.2.0.1, Culture=neutral, PublicKeyToken=a9122cc80fba8740",
                                               Content = ClientResources.XenServer45

                                           });
                        assemblies.Add(new ExtensionAssemblyData
                                           {
                                               FileName = "CookComputing.XmlRpcV2.dll",
                                               AssemblyName = "CookComputing.XmlRpcV2.dll, Version=2.1.0.6, Culture=neutral, PublicKeyToken=0291d06f112bdfad",
                                               Content = ClientResources.CookComputing_XmlRpcV245

                                           });
                    }
                    else
                    {
                        throw new ExtensionNotInstalledException(
                            string.Format("Error while installing extension. Failed to find XenServer files for runtime {0}", clrRuntime));
                    }
                    break;
                // VMwareClassic follows the same runtime rule, using Vim25Service and its
                // XmlSerializers assembly.
                case global::ZalriVio.Common.Enums.ExtensionTypes.VMwareClassic:
                    if (clrRuntime.StartsWith("v2"))
                    {
                        assemblies.Add(new ExtensionAssemblyData
                                           {
                                               FileName = "Vim25Service.dll",
                                               AssemblyName = "Vim25Service, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0c6d6415a9f5b477",
                                               Content = ClientResources.Vim25Service

                                           });
                        assemblies.Add(new ExtensionAssemblyData
                                           {
                                               FileName = "Vim25Service.XmlSerializers.dll",
                                               AssemblyName = "Vim25Service.XmlSerializers.dll, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0c6d6415a9f5b477",
                                               Content = ClientResources.Vim25Service_XmlSerializers

                                           });
                    }
                    else if (clrRuntime.StartsWith("v4"))
                    {
                        assemblies.Add(new ExtensionAssemblyData
                                           {
                                               FileName = "Vim25Service.dll",
                                               AssemblyName = "Vim25Service, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0c6d6415a9f5b477",
                                               Content = ClientResources.Vim25Service45

                                           });
                        assemblies.Add(new ExtensionAssemblyData
                                           {
                                               FileName = "Vim25Service.XmlSerializers.dll",
                                               AssemblyName = "Vim25Service.XmlSerializers.dll, Version=1.0.0.0, Culture=neutral, PublicKeyToken=0c6d6415a9f5b477",
                                               Content = ClientResources.Vim25Service_XmlSerializers45

                                           });
                    }
                    else
                    {
                        throw new ExtensionNotInstalledException(
                            string.Format("Error while installing extension. Failed to find Vim25Service files for runtime {0}", clrRuntime));
                    }
                    break;
                // Nutanix and Horizon need no shipped assemblies, so the collection stays empty
                // and the install operation is still sent.
                case global::ZalriVio.Common.Enums.ExtensionTypes.Nutanix:
                case global::ZalriVio.Common.Enums.ExtensionTypes.Horizon:
                    break;
                case global::ZalriVio.Common.Enums.ExtensionTypes.HyperV:
                case global::ZalriVio.Common.Enums.ExtensionTypes.VMware:
                default:
                    // This exception is caught by DeploymentPhase, not OnActionUpdate, so it fails
                    // the command rather than triggering another deployment.
                    throw new ExtensionNotInstalledException(
                        string.Format("Hypervisor type is not supported as extension."));
            }
            return assemblies;
        }

        /// <summary>
        /// Guards _instructionAction, the StatusUpdated subscription and _isComplete, so the event
        /// path and the registration in IssueInstructionOperation agree on which action is awaited.
        /// </summary>
        private object _instructionSyncObject = new object();

        /// <summary>
        /// StatusUpdated handler. Only the awaited action reaching Done passes. Inside the lock it
        /// unsubscribes and clears _instructionAction, so a repeated Done update is ignored. It
        /// then dispatches outside the lock, so handlers and follow-up submissions run without
        /// holding it.
        /// </summary>
        private void OnActionUpdate(object sender, EventArgs e)
        {
            paAction action = sender as paAction;

            lock (_instructionSyncObject)
            {
                action = sender as paAction;
                if (action != this._instructionAction) return;
                if (action.eExecutionStatus != eActionState.Done) return;
                action.StatusUpdated -= OnActionUpdate;
                this._instructionAction = null;
            }

            OnActionUpdate(action);
        }

        /// <summary>
        /// Success is first taken from the action result, and the operation code then picks a
        /// handler; the handlers throw on failure. An ExtensionNotInstalledException, with
        /// AllowDeployment set and a non-empty "CLR_Runtime", starts one deployment instead of
        /// completing. Other failures are recorded, and the finally block completes the command
        /// unless the state was marked final.
        /// </summary>
        private void OnActionUpdate(paAction action)
        {
            var operationCode = Convert.ToInt32(action.GetProperty("OperationCode"));
            var isFinalState = false;
            try
            {
                this.Success = (action.eResult == eActionResult.SuccessWithInfo);
                switch (operationCode)
                {
                    case 0:
                        TestConnection(action);
                        break;
                    case 1:
                        ConnectionInfoActionComplete(action);
                        break;
                    case 2:
                        GetHostRecordsActionComplete(action);
                        break;
                    case 3:
                        GetServerRecordsActionComplete(action);
                        break;
                    case 4:
                        InstallExtensionActionComplete(action);
                        // InstallExtensionActionComplete has already sent the operation again, so
                        // this action must not complete the command; the follow-up action will.
                        isFinalState = true;
                        break;
                }
                // The return still runs the finally block, which completes the command for codes 0
                // to 3 and for any code the switch does not list.
                return;
            }
            catch (ExtensionNotInstalledException extNotInstalledEx)
            {
                var clrRuntime = Convert.ToString(action.GetProperty("CLR_Runtime"));
                if (this.AllowDeployment && !string.IsNullOrEmpty(clrRuntime))
                {
                    // Deployment takes over completion: either its install action reaches
                    // OnActionUpdate, or DeploymentPhase fails and completes the command itself.
                    isFinalState = true;
                    // Cleared first, so a second ExtensionNotInstalledException, for example one
                    // raised after the install, is recorded as a failure instead of deploying
                    // again.
                    this.AllowDeployment = false;
                    DeploymentPhase(clrRuntime);
                }
                else
                {
                    FailDelayed(extNotInstalledEx);
                }
            }
            catch (Exception ex)
            {
                FailDelayed(ex);
            }
            finally
            {
                if (!isFinalState)
                    Complete();
            }
        }

        /// <summary>
        /// Marks the command aborted under _mainSyncObject, drops the awaited action so its later
        /// update is ignored, and overwrites any recorded result with OperationCanceledException.
        /// It then completes outside the lock; the callback runs only if Complete has not already
        /// run.
        /// </summary>
        public void Abort()
        {
            lock (this._mainSyncObject)
            {
                this._aborted = true;
                this._instructionAction = null;
                FailDelayed(new OperationCanceledException("The operation was canceled."));
            }
            Complete();
        }

        /// <summary>
        /// Will update state and make sure all waiting are still live.
        /// </summary>
        private void Complete()
        {
            // Set runs before the lock and before the _isComplete check, so waiters are released
            // on every call, even after the callback has already run.
            var isSet = this._waitHandle.Set();
            lock (this._instructionSyncObject)
            {
                if (this._isComplete) return;
                try
                {
                    if (this.Callback != null)
                    {
                        // Runs while holding _instructionSyncObject; exceptions are swallowed, and
                        // _isComplete is set in finally either way.
                        this.Callback(this);
                    }
                }
                catch (Exception)
                { }
                finally
                {
                    this._isComplete = true;
                }
            }
        }

        /// <summary>
        /// Only records the failure; the wait handle and callback wait until Complete is called.
        /// </summary>
        private void FailDelayed(Exception ex)
        {
            this.Exception = ex;
            this.Success = false;
        }

        /// <summary>
        /// Throws with the action message unless the result is SuccessWithInfo. Otherwise it stores
        /// the "ConnectionInfo" property, which is null if the property is absent or of another
        /// type. When that info reports failure, error code 3 becomes
        /// ExtensionNotInstalledException and other codes go through
        /// ExtensionConnectionException.FromErrorCode.
        /// </summary>
        private ExtensionConnectionInfo ConnectionInfoActionComplete(paAction action)
        {
            if (action.eResult != eActionResult.SuccessWithInfo)
                throw new Exception(action.sMessage);
            var res = action.GetProperty("ConnectionInfo") as
                ExtensionConnectionInfo;
            ConnectionInfo = res;
            if (res != null)
            {
                if (!res.Success)
                {
                    // A null message becomes empty before it reaches either exception.
                    if (res.ErrorMessage == null)
                        res.ErrorMessage = string.Empty;

                    // Code 3 is the only failure here that can lead to deployment in
                    // OnActionUpdate.
                    if (res.ErrorCode == 3)
                        throw new ExtensionNotInstalledException(res.ErrorMessage);
                    throw ExtensionConnectionException.FromErrorCode(res.ErrorCode, res.ErrorMessage, Settings.ExtensionType, res.ErrorDetails);
                }
            }
            return res;
        }

        /// <summary>
        /// After the install action finishes, drops the assembly payload from its bag, checks its
        /// connection info, then sends the original operation again through TestConnection().
        /// </summary>
        private void InstallExtensionActionComplete(paAction action)
        {
            var removedData = action.PropertyBag.Remove("ExtensionData");
            var connInfo = ConnectionInfoActionComplete(action);
            TestConnection();
        }

        /// <summary>
        /// Like GetServerRecordsActionComplete and TestConnection(paAction), this only validates
        /// the action's connection info, leaving the result in ConnectionInfo.
        /// </summary>
        private void GetHostRecordsActionComplete(paAction action)
        {
            var infoAction = ConnectionInfoActionComplete(action);
        }

        private void GetServerRecordsActionComplete(paAction action)
        {
            var infoAction = ConnectionInfoActionComplete(action);
        }

        private void TestConnection(paAction action)
        {
            var serverInfo = ConnectionInfoActionComplete(action);
        }

        /// <summary>
        /// Sends OperationCode with the connection settings attached. If building the bag or
        /// submitting throws, the command is failed and completed at once.
        /// </summary>
        private void TestConnection()
        {
            try
            {
                var type = OperationCode;
                OnPhaseChanged(HypervisorCommandPhases.SendingAction);
                var pb = CreateActionPropertyBag(type, true);
                IssueInstructionOperation(type, pb);
            }
            catch (Exception ex)
            {
                FailDelayed(ex);
                Complete();
            }
        }

        /// <summary>
        /// Submits the operation through the stored "zalriVioEngine" console engine unless the
        /// command was aborted. An action that is already Done is dispatched at once on this
        /// thread; otherwise it becomes the awaited action with a StatusUpdated handler.
        /// </summary>
        private void IssueInstructionOperation(int operationCode, ActionPropertyBag pb)
        {
            var factory = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory();
            const string virtualCenterActionTypeId = "58646DFF-10A4-4144-A4EF-9F92EE484E25";
            paConsoleEngine engine = factory.GetStoredObject("zalriVioEngine") as paConsoleEngine;
            paAction act;
            lock (this._mainSyncObject)
            {
                // Checked under the same lock Abort uses, so nothing is submitted after Abort;
                // Abort has already completed the command.
                if (this._aborted)
                    return;
                act =
                    engine.ActionManager.AddOperation(virtualCenterActionTypeId,
                                                      new paRecord[0], pb).GetSingleOperationAtomicAction();
            }
            bool completed = false;
            // The handler is attached under this lock, so a concurrent StatusUpdated call waits
            // until _instructionAction refers to this action.
            lock (this._instructionSyncObject)
            {
                if (act.eExecutionStatus != eActionState.Done)
                {
                    this._instructionAction = act;
                    act.StatusUpdated += OnActionUpdate;
                }
                else
                {
                    completed = true;
                }
            }
            // Dispatched outside the lock, as on the event path.
            if (completed)
                OnActionUpdate(act);
        }

        /// <summary>
        /// Starts from the default bag of the handler registered under the same type id that
        /// IssueInstructionOperation submits. It sets OperationCode and targetAgentGuid from
        /// ConnectionViaSettings.ObjectGuid. With passSettings it also adds the settings once the
        /// password has been completed and checked as non-empty; those checks throw, and callers
        /// turn that into a failed, completed command.
        /// </summary>
        private ActionPropertyBag CreateActionPropertyBag(int operationCode, bool passSettings)
        {
            var pb =
                InstructionFactory.CreateFactory().GetActionEventHandler(
                    "58646DFF-10A4-4144-A4EF-9F92EE484E25").CreateDefaultActionPropertyBag();
            string agentId = ConnectionViaSettings.ObjectGuid;
            var pp1 =
                pb.TrySetValue("OperationCode", operationCode);
            var pp2 =
              pb.TrySetValue("targetAgentGuid", agentId);
            if (passSettings)
            {
                CredentialsHelper.CompletePasswordOrThrow(Settings);
                CredentialsHelper.EnsurePasswordNotEmptyOrThrow(Settings, PASSWORD_NOT_SYNCED_TEXT);
                var pp =
                    pb.TrySetValue("ConnectionSettings", Settings);
            }
            return pb;
        }

        #endregion // Private Methods
    }
}
