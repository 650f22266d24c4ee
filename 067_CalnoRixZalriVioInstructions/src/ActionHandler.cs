/*
 * Runs an instruction's action, either in the current process or by starting this same executable
 * inside a chosen Windows session, and reports the outcome back to an instruction manager. Status,
 * messages and aborts go through an IInsructionManager: either the one passed to Start, or a
 * named-pipe duplex proxy that Start(string) builds. The proxy passes this handler as the callback
 * instance. Action messages can be sent and their reply awaited through an IAsyncResult. The
 * handler also listens for Windows session ending, aborts the running action and posts its status.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Instructions
{
  using General;
	

  /// <summary>
  /// ConcurrencyMode.Multiple lets callbacks such as RecieveActionMessage arrive on several threads
  /// at once, which is why the message state below is guarded by a lock;
  /// UseSynchronizationContext=false keeps callbacks off any UI context.
  /// </summary>
  [CallbackBehavior(ConcurrencyMode=ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults=true, UseSynchronizationContext=false, MaxItemsInObjectGraph=Int32.MaxValue)]
  public abstract class ActionHandler : ICloneable, IActionRunner, IDisposable
  {
    /// <summary>
    /// Adapts IInsructionManager calls onto named-pipe duplex channels, opening a channel for each
    /// call and closing it afterwards unless the instruction asks for a persistent connection.
    /// </summary>
    private class SessionActionTaskProxy : IInsructionManager
    {
      private ActionHandler owner;

      /// <summary>
      /// Holds the single channel reused by every call when isPersistent is true; unused otherwise.
      /// </summary>
      private IInsructionManager persistentConnection;
      private bool isPersistent;

      public SessionActionTaskProxy(ActionHandler callBackInstance)
      {
        owner = callBackInstance;

        // isPersistent is still false while CreateChannel runs here, so that call always builds a
        // new channel, which is then kept for the proxy's lifetime.
        if (callBackInstance.Instruction != null && callBackInstance.Instruction.IsPersistentConnection)
        {
          persistentConnection = this.CreateChannel();
          isPersistent = true;
        }
      }

      private IInsructionManager CreateChannel()
      {
        if (isPersistent && this.persistentConnection != null) return this.persistentConnection;

        NetNamedPipeBinding pipeBinding = ActionHandler.CreatePipeBinding();
        var addr = new Uri(String.Format("net.pipe://localhost/{0}", pipeBinding.Name));
        return DuplexChannelFactory<IInsructionManager>.CreateChannel(new System.ServiceModel.InstanceContext(owner), pipeBinding, new EndpointAddress(addr.ToString()));  
      }

      /// <summary>
      /// Persistent channels are left open. Other channels are closed, then disposed, and failures
      /// from either step are traced rather than rethrown, so cleanup never hides the result of the
      /// call itself.
      /// </summary>
      private void CloseChannel(IInsructionManager channel)
      {
        if (this.isPersistent) return;

        if (channel is ICommunicationObject)
        {
          try
          {
            ((ICommunicationObject)channel).Close();
          }
          catch (Exception ex)
          {
            System.Diagnostics.Trace.WriteLine(String.Format("An error occured while closing agent / session action channel:\r\n{0}", sxEventLog.GetExceptionDescription(ex)));
          }

          if (channel is IDisposable)
          {
            try
            {
              ((IDisposable)channel).Dispose();
            }
            catch (Exception ex2)
            {
              System.Diagnostics.Trace.WriteLine(String.Format("An error occured while disposing agent / session action channel:\r\n{0}", sxEventLog.GetExceptionDescription(ex2)));
            }
          } 
        }
      }
      
      #region IInsructionManager Members

      /// <summary>
      /// Each member follows the same shape: get a channel, forward the call, and close the channel
      /// in finally so it is released even when the remote call throws.
      /// </summary>
      void IInsructionManager.ProcessActionRequest(paAction oRequest)
      {
        IInsructionManager chl = CreateChannel();
        try
        {
          chl.ProcessActionRequest(oRequest);        
        }
        finally
        {
          CloseChannel(chl);
        }
      }

      paAction IInsructionManager.QueryActionByPath(string sActionPath)
      {
        IInsructionManager chl = CreateChannel();
        try
        {
          return chl.QueryActionByPath(sActionPath);
        }
        finally
        {
          CloseChannel(chl);
        }
      }

      void IInsructionManager.PostActionStatus(paAction oAction)
      {
        IInsructionManager chl = null;

        chl = CreateChannel();      
        try
        {
          chl.PostActionStatus(oAction);        
        }
        finally
        {
          CloseChannel(chl);
        }
      }

      void IInsructionManager.PostActionMessage(paAction oActionMessage)
      {
        IInsructionManager chl = null;

        chl = CreateChannel();      
        try
        {
          chl.PostActionMessage(oActionMessage);        
        }
        finally
        {
          CloseChannel(chl);
        }
      }

      void IInsructionManager.AbortAction(paAction oAction)
      {
        IInsructionManager chl = null;

        chl = CreateChannel();
        try
        {
          chl.AbortAction(oAction);        
        }
        finally
        {
          CloseChannel(chl);
        }
      }

      #endregion
    }

    /// <summary>
    /// Completion token for SendActionMessage. The reply is stored as AsyncState, and the
    /// manual-reset event signals waiters once SetResponse or Dispose runs.
    /// </summary>
    protected class AsyncActionMessage: IAsyncResult
    {
      /// <summary>
      /// Shared sentinel meaning no message is awaited. It is compared by reference, so it must
      /// never be replaced or signalled as a real request.
      /// </summary>
      public static readonly AsyncActionMessage Empty = new AsyncActionMessage();
     
      private paAction response;
      private ManualResetEvent manEvent;
      private bool completed;

      public AsyncActionMessage()
      {
        manEvent = new ManualResetEvent(false);
      }

      /// <summary>
      /// Stores the reply before setting the event, so a waiter woken by AsyncWaitHandle already
      /// sees AsyncState and IsCompleted.
      /// </summary>
      public void SetResponse(paAction oAction)
      {
        response = oAction;
        completed = true;
        this.manEvent.Set();
      }

      #region IAsyncResult Members

      public object AsyncState
      {
        get { return response; }
      }

      public WaitHandle AsyncWaitHandle
      {
        get { return this.manEvent; }
      }

      public bool CompletedSynchronously
      {
        get { return false; }
      }

      public bool IsCompleted
      {
        get { return this.completed; }
      }

      #endregion

      /// <summary>
      /// Only signals the event. Anyone waiting on a superseded request wakes with IsCompleted
      /// false and a null AsyncState.
      /// </summary>
      internal void Dispose()
      {
        this.manEvent.Set();
      }

      public void Reset()
      {
        this.manEvent.Reset();
      }
    }

    /// <summary>
    /// Target for status, message and abort calls. It is either the manager given to Start or the
    /// SessionActionTaskProxy built by Start(string).
    /// </summary>
    private IInsructionManager oInstructionManager;

	  protected ActionHandler()
	  {
		  // Registered for every instance and removed again in Dispose, so an undisposed handler
		  // stays reachable from the static SystemEvents.
		  Microsoft.Win32.SystemEvents.SessionEnding += this.SystemEvents_SessionEnding;
	  }

    /// <summary>
    /// Binding shared by client channels. All size quotas are raised to Int32.MaxValue and security
    /// is off. The pipe name is the product name plus "TaskManager", so a ProductName of Foo gives
    /// FooTaskManager.
    /// </summary>
    public static NetNamedPipeBinding CreatePipeBinding()
    {
      return new NetNamedPipeBinding()
      {
        MaxReceivedMessageSize = Int32.MaxValue,
        MaxBufferSize = Int32.MaxValue,
        MaxBufferPoolSize = Int32.MaxValue,
        ReaderQuotas =
        {
          MaxArrayLength = Int32.MaxValue,
          MaxStringContentLength = Int32.MaxValue
        },
        Security =
        {
          Mode = NetNamedPipeSecurityMode.None
        },
        MaxConnections = 100,
        Name = String.Format("{0}TaskManager", InstructionFactory.ProductName)
      };
    }
    
    /// <summary>
    /// Entry point when the manager hands an action over directly. Session context delegates to
    /// StartActionInSession, which reports its own failures. Otherwise Run executes here, and the
    /// result is always posted in finally.
    /// </summary>
    public void Start(paAction oAction, IInsructionManager Manager, eActionExecutionContext ExecutionContext)
    {
      this.oInstructionManager = Manager;

      this.PullActionPropertiesFromLocalFactory(oAction);

      // handle execution in session
      if (ExecutionContext == eActionExecutionContext.Session)
      {
        // No status is posted on this path after a successful launch. Only failures caught inside
        // StartActionInSession are reported from here.
        this.StartActionInSession(oAction);
      }
      else
      {
        try
        {
          this.__action = oAction;
          
          // execute action logic
          this.Run(oAction);

          // Run may set its own result. An untouched result counts as success.
          if (oAction.eResult == eActionResult.Unset) oAction.eResult = eActionResult.Success;
        }
        catch (WarningException wex)
        {
          // WarningException is caught before the general handler, so it yields Warning rather
          // than Error. sMessage gets the full description only when ShowExceptionDetails is set.
          oAction.eResult = eActionResult.Warning;
          oAction.ExceptionDescription = sxEventLog.GetExceptionDescription(wex);
          oAction.sMessage = oAction.ShowExceptionDetails ? oAction.ExceptionDescription : sxDebug.GetRecursiveException(wex);
        }
        catch (Exception ex)
        {

          oAction.eResult = eActionResult.Error;
          oAction.ExceptionDescription =  sxEventLog.GetExceptionDescription(ex);
          oAction.sMessage = oAction.ShowExceptionDetails ? oAction.ExceptionDescription : sxDebug.GetRecursiveException(ex);

        }
        finally
        {
          // Marks the action finished and posts it whether Run succeeded, warned or failed.
          oAction.eExecutionStatus = eActionState.Done;

          this.SendActionStatus(oAction);
        }
      }
    }

    private bool IsWarning(Exception exp)
    {
      for (Exception ex = exp; ex != null; ex = ex.InnerException)
        if (ex is WarningException) return true;

      return false;
    }

    /// <summary>
    /// Counterpart entry point that takes only an action path. It connects through a new pipe proxy
    /// and fetches the action from the manager. It returns quietly when the action is unknown or
    /// already Done, and otherwise runs and reports it like the in-process path.
    /// </summary>
    public void Start(string sActionPath)
    {
      this.IsInUserSession = true;
      this.oInstructionManager = ConnectToManager();

      paAction oRunningAction = null;

      try
      {
        oRunningAction = oInstructionManager.QueryActionByPath(sActionPath);
        if (oRunningAction == null)
        {
          System.Diagnostics.Trace.WriteLine(String.Format("Action '{0}' was not found in pending actions.", sActionPath));
          return;
        }

        if (oRunningAction.eExecutionStatus == eActionState.Done)
        {
          System.Diagnostics.Trace.WriteLine(String.Format("Action '{0}' was aborted.", sActionPath));
          return;
        }
      }
      catch (Exception ex)
      {
        // Lookup or connection failures are wrapped and rethrown. The early returns above skip the
        // finally below, so nothing is posted for them.
        throw new Exception("Failed to get attached action.", ex);
      }

      // Called outside the try, so a missing instruction throws before Run and no status is
      // posted.
      this.PullActionPropertiesFromLocalFactory(oRunningAction);
      try
      {
        this.__action = oRunningAction;
        // execute action logic
        this.Run(oRunningAction);
        if (oRunningAction.eResult == eActionResult.Unset) oRunningAction.eResult = eActionResult.Success;
      }
      catch (WarningException wex)
      {
        oRunningAction.eResult = eActionResult.Warning;
        oRunningAction.ExceptionDescription = sxEventLog.GetExceptionDescription(wex);
        oRunningAction.sMessage = oRunningAction.ShowExceptionDetails ? oRunningAction.ExceptionDescription : sxDebug.GetRecursiveException(wex);
      }
      catch (Exception ex)
      {
        oRunningAction.eResult = eActionResult.Error;
        oRunningAction.ExceptionDescription = sxEventLog.GetExceptionDescription(ex);
        oRunningAction.sMessage = oRunningAction.ShowExceptionDetails ? oRunningAction.ExceptionDescription : sxDebug.GetRecursiveException(ex);
      }
      finally
      {
        oRunningAction.eExecutionStatus = eActionState.Done;
        this.SendActionStatus(oRunningAction);
        // Runs after the final status is posted, so the connection is still open for that post.
        this.CloseInstructionManager();
      }
    }

    /// <summary>
    /// Overwrites the action's Title and Description with those of the locally registered
    /// instruction. Any failure, including an unknown InstructionId, becomes one wrapped exception.
    /// </summary>
    private void PullActionPropertiesFromLocalFactory(paAction oAction)
    {

      try
      {
        InstructionFactory oFactory = InstructionFactory.CreateFactory();

        Instruction oInstruction = oFactory.GetInstruction(oAction.InstructionId);
        oAction.Title = oInstruction.Title;
        oAction.Description = oInstruction.Description;
      }
      catch (Exception ex)
      {        
        throw new Exception("Could not locate the target instruction for the action request.", ex);
      }

    }

    //returns unsigned value.
    public int GetActionTimeout(paAction oAction)
    {
      // GetTimeOut uses Int32.MaxValue for no limit. This method maps that to 0, so a missing or
      // invalid timeout is reported as 0 while real limits pass through in milliseconds.
      int iActionTimeout = this.GetTimeOut(oAction);
      
      if (iActionTimeout == Int32.MaxValue) return 0;

      return iActionTimeout;
    }

    /// <summary>
    /// Closes the manager only if it is a WCF communication object, and swallows any error so
    /// shutdown cannot throw.
    /// </summary>
    private void CloseInstructionManager()
    {
      try
      {
        if (this.oInstructionManager == null) return;

        var chl = this.oInstructionManager as System.ServiceModel.ICommunicationObject;
        if (chl != null) chl.Close(); 
      }
      catch (Exception) { }
    }

    private IInsructionManager ConnectToManager()
    {
      return new SessionActionTaskProxy(this);
    }

    protected void SendActionStatus(paAction oRunningAction)
    {
      this.oInstructionManager.PostActionStatus(oRunningAction);
    }

    protected void AbortAction(paAction oAction)
    {
      this.oInstructionManager.AbortAction(oAction);
    }

    protected paAction GetRunningAction()
    {
      return __action;
    }

    /// <summary>
    /// Starts this same executable in the target session with /action:&lt;path&gt;
    /// /instruction:&lt;id&gt;, then waits up to the timeout and turns the exit code into a result.
    /// Every failure is caught and posted as an Error status. A zero timeout skips the wait, so the
    /// outcome is not checked here.
    /// </summary>
    private void StartActionInSession(paAction oAction)
    {
      bool bActionHasStarted = false;

      try
      {
        // determine the session id in which the process will start
        UInt32 iSessionId = 0;
        string sSessionId = String.Empty;
        // A "sessionId" property wins. Only without it is sTargetObject parsed, so sSessionId in
        // the error message below is empty when the property path fails.
        object oSessionId = oAction.GetProperty("sessionId");

        try
        {
          if (oSessionId == null)
          {
            sSessionId = oAction.sTargetObject;
            iSessionId = Convert.ToUInt32(sSessionId);
          }
          else
          {
            iSessionId = Convert.ToUInt32(oSessionId);
          } 
        }
        catch (Exception ex)
        {
          throw new Exception(String.Format("Failed to start action handler on session context. Unable to resolve session id {0}.", sSessionId), ex);
        }

        Audit.ActionAuditEntry oAuditEntry = Audit.InstructionsAudit.Instance.GetAuditEntry(oAction);

        // The audit entry gets the session id before validation, so even a rejected session is
        // recorded.
        oAuditEntry.SessionId = (int)iSessionId;

        // Throws when the id exceeds Int16.MaxValue or when OnBeforeRunInSession cancels.
        this.CheckSessionIdValid(iSessionId, oAction);

        SessionInfo desSession = new SessionInfo((int)iSessionId);
        string sUserName = desSession.GetParameter(WTS_INFO_CLASS.WTSUserName);
        // Sessions with no logged-on user are rejected before any process is started.
        if (String.IsNullOrEmpty(sUserName)) throw new Exception(String.Format("There is no user logged on to session {0}. Action '{1}' cannot run on sessions with no user context", iSessionId, oAction.Title));

        // construct command line
        string sModulePath = this.GetAssemblyPath();
        
        // add a process switch to distinguish between processes
        string sCommandLine = "/action:" + oAction.sPath + " /instruction:" + oAction.InstructionId.ToString();

        // start the process
        UInt32 iProcessId = 0;
        IntPtr hProcess = IntPtr.Zero;
        System.Diagnostics.Process desProcess;
        CalnoRix.API.apiRunInSession.ExecuteInSession(iSessionId, sModulePath, sCommandLine, out iProcessId, out hProcess, out desProcess);

        // From here on, failures are reported as errors while waiting rather than errors while
        // starting.
        bActionHasStarted = true;
        
        int iTimeOut = GetTimeOut(oAction);
      
        // Int32.MaxValue, the no-limit value, still takes this branch and waits about 24.8 days.
        if (iTimeOut > 0) 
        {
          desProcess.WaitForExit(iTimeOut);

          int iProcExitCode;
          if (!CalnoRix.API.apiProcess.GetExitCodeProcess(hProcess, out iProcExitCode))
          {
            // An exit code that cannot be read downgrades the result to Warning instead of
            // failing.
            oAction.eResult = eActionResult.Warning;
          }
          else
          {
            // check for exit code that indicates a running process (STILL_ACTIVE)
            if (iProcExitCode == 259)
            {
              throw new Exception("Operation timeout. Timeout is set on " + TimeSpan.FromMilliseconds(iTimeOut).ToString());
            }
            else if (iProcExitCode != 0)
            {
              // The child's error text is looked up by action path with commas turned into dots,
              // so a path "a,b" reads the file "a.bError" next to the executable.
              string sInnerError = this.ReadProcError(oAction.sPath.Replace(",", "."));
              if (String.IsNullOrEmpty(sInnerError) == false) sInnerError = "\r\nDescription:" + sInnerError;

              throw new Exception("Process exited with error. Error code: " + iProcExitCode + sInnerError);
            }
          }         
        }
      }
      catch (Exception ex)
      {
        // bActionHasStarted tells a failed launch apart from a failure while waiting for the
        // process or reading its exit code.
        string sErrorMessage = bActionHasStarted ? "An error occured while waiting for session process to end." : "An error occured while starting a process in the user session.";

        oAction.eResult = eActionResult.Error;
        oAction.sMessage = String.Format("{0}\r\n{1}", sErrorMessage, sxDebug.GetRecursiveException(ex));
        oAction.eExecutionStatus = eActionState.Done;
        
        SendActionStatus(oAction);
      }
    }

    private void CheckSessionIdValid(UInt32 iSessionId, paAction oAction)
    {
      // For example, session 40000 is rejected here, while 5 goes on to the cancellable check.
      if (iSessionId > Int16.MaxValue) throw new Exception("Session id is invalid. Value is too big.");

      string sInstrctionId = oAction.InstructionId;
      // Derived handlers may veto the run through OnBeforeRunInSession. A veto is turned into an
      // exception carrying the instruction title, session, OS and the handler's Error text.
      BeforeRunInSessionEventArgs eArgs = new BeforeRunInSessionEventArgs((int)iSessionId, this.GetOSVersion(), oAction);
      this.OnBeforeRunInSession(eArgs);
      if (eArgs.Cancel)
      {
        Instruction oInstruction = InstructionFactory.CreateFactory().GetInstruction(sInstrctionId);
        throw new Exception(String.Format("Failed to run Instruction '{0}' on session {1}.\r\nOperating system: {2}\r\n{3}", oInstruction.Title, iSessionId, OperatingSystemVersion.Current.OSVersionString, eArgs.Error));
      }
    }

    /// <summary>
    /// Passed to OnBeforeRunInSession. Setting Cancel to true, and optionally Error, stops the
    /// session launch.
    /// </summary>
    protected class BeforeRunInSessionEventArgs : CancelEventArgs
    {
      public BeforeRunInSessionEventArgs(int sessionId, OperatingSystemVersion os, paAction action)
      {
        this.SessionId = sessionId;
        this.OSVersion = os;
        this.InstrctionId = action.InstructionId;
        this.oAction = action;
      }

      public bool Cancel { get; set; }
      public string Error { get; set; }
      public OperatingSystemVersion OSVersion { get; private set; }
      public int SessionId { get; private set; }
      public paAction oAction { get; private set; }
      public string InstrctionId { get; set; }
    }

    /// <summary>
    /// Caches the current OS version in the factory's object store under "OSVersion", so later
    /// calls return the stored value.
    /// </summary>
    protected OperatingSystemVersion GetOSVersion()
    {
      InstructionFactory oFactory = InstructionFactory.CreateFactory();
      OperatingSystemVersion oVer = oFactory.GetStoredObject("OSVersion") as OperatingSystemVersion;
      if (oVer == null)
      {
        oVer = OperatingSystemVersion.Current;
        oFactory.StoreObject("OSVersion", oVer);
      }

      return oVer;
    }

    /// <summary>
    /// Reads the error text left by the session process in "&lt;exe directory&gt;\&lt;p&gt;Error".
    /// It returns empty when the file is missing or unreadable.
    /// </summary>
    private string ReadProcError(string p)
    {
      string sErrFile = "";
      bool bFileExists = false;
      try
      {
        sErrFile = System.IO.Path.GetDirectoryName(GetAssemblyPath()) + "\\" + p + "Error";
        if (System.IO.File.Exists(sErrFile) == false) return String.Empty; //no file

        bFileExists = true;
        string sError = String.Empty;
        using (System.IO.StreamReader rdr = new System.IO.StreamReader(sErrFile))
        {
          sError = rdr.ReadToEnd();
          rdr.Close();
        }

        return sError;
      }
      catch
      {
        return String.Empty;
      }
      finally
      {
        // An existing file is deleted after the read, even when reading failed, so a stale message
        // is not shown for a later run.
        if (bFileExists)
        {
          try
          {
            System.IO.File.Delete(sErrFile);
          }
          catch { }
        }
      }
    }

    /// <summary>
    /// Returns the timeout in milliseconds, with Int32.MaxValue meaning run until finished. A
    /// "Timeout" property overrides oAction.Timeout: negative gives Int32.MaxValue, 0 gives 0, and
    /// 5000 gives 5000. Any conversion error also gives Int32.MaxValue.
    /// </summary>
    protected Int32 GetTimeOut(paAction oAction)
    {
      try
      {
        TimeSpan tsTimeOut = TimeSpan.MaxValue;

        object oTimeOut = oAction.GetProperty("Timeout");
        if (oTimeOut != null)
        {
          Int64 iTimeOutVal = Convert.ToInt64(oTimeOut);
          if (iTimeOutVal < 0) return Int32.MaxValue; // Timespan.MaxValue
          else if (iTimeOutVal == 0) return 0;

          tsTimeOut = TimeSpan.FromMilliseconds(iTimeOutVal);
        }
        else
        {
          tsTimeOut = oAction.Timeout;
        }

        // Spans that do not fit an Int32 count, such as TimeSpan.MaxValue, are treated as
        // unlimited rather than truncated.
        if (tsTimeOut.TotalMilliseconds > Int32.MaxValue || tsTimeOut.TotalMilliseconds < 0)
        {
          return Int32.MaxValue;
        }

        return (Int32)tsTimeOut.TotalMilliseconds;
      }
      catch
      {
        return Int32.MaxValue; //default value to make the action run until it finishes
      }
    }

    /// <summary>
    /// Path of the running executable. The session launch and the error file both rely on it.
    /// </summary>
    private string GetAssemblyPath()
    {
      System.Diagnostics.Process desProcess = System.Diagnostics.Process.GetCurrentProcess();

      return desProcess.MainModule.FileName;
    }

    /// <summary>
    /// Action logic supplied by derived handlers. It may set eResult itself, and it may throw
    /// WarningException for a warning result.
    /// </summary>
    public abstract void Run(paAction oAction);

    /// <summary>
    /// Set only by Start(string), so it is true only in the process started inside a session.
    /// </summary>
    protected bool IsInUserSession
    {
      get;
      private set;
    }
    
    public Instruction Instruction { get; internal set; }

    #region ICloneable Members

    /// <summary>
    /// Builds a new instance of the concrete runtime type through its parameterless constructor and
    /// copies only Instruction. The running action and message state start fresh.
    /// </summary>
    public object Clone()
    {
      ActionHandler oHandlerInstance = (ActionHandler)System.Activator.CreateInstance(GetType());
      oHandlerInstance.Instruction = this.Instruction;
      
      return oHandlerInstance;
    }

    #endregion

    private paAction __action; //when in async it hold the currently running action
    private object actionMessageLocker = new Object();
    /// <summary>
    /// Holds the Empty sentinel unless a SendActionMessage reply is outstanding.
    /// </summary>
    private AsyncActionMessage asyncMessageState = AsyncActionMessage.Empty;

    /// <summary>
    /// Callback from the manager. When a SendActionMessage token exists, it receives the message.
    /// Otherwise OnMessageRecieved is called outside the lock so derived code cannot block senders.
    /// The token is not reset afterwards, so later messages also go to it until the next send
    /// replaces it.
    /// </summary>
    public void RecieveActionMessage(paAction oActionMessage)
    {
      bool bHandled = false;
      lock (actionMessageLocker)
      {
        bHandled = asyncMessageState != AsyncActionMessage.Empty;
        if (bHandled)
        {
          asyncMessageState.SetResponse(oActionMessage);
        }
      }

      if (bHandled == false) OnMessageRecieved(oActionMessage);
    }

    /// <summary>
    /// Lets derived handlers release channel resources. Errors are traced, never rethrown.
    /// </summary>
    public void RemoveChannelResources()
    {
      try
      {
        OnRemovoingChannelResources();
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine("Unexpected error has occurred during remove channel resources.\r\n" + sxEventLog.GetExceptionDescription(ex));
      }
    }

    /// <summary>
    /// Unregister any resources provided to channel i.e InstanceContext
    /// </summary>
    protected virtual void OnRemovoingChannelResources()
    {
    }

    /// <summary>
    /// Receives manager messages that no SendActionMessage call is waiting for. It does nothing by
    /// default.
    /// </summary>
    protected virtual void OnMessageRecieved(paAction oActionMessage)
    {}

    /// <summary>
    /// Fire-and-forget message to the manager. It fails early when no manager has been set by
    /// either Start.
    /// </summary>
    protected void PostActionMessage(paAction oActionMessage)
    {
      if (this.oInstructionManager == null)
      {
        throw new Exception("Failed to send message due to bad connection to instruction manager.");
      }

      this.oInstructionManager.PostActionMessage(oActionMessage);

    }

    /// <summary>
    /// Posts a message and returns a token that completes when the manager's reply arrives through
    /// RecieveActionMessage. Only one request is tracked at a time.
    /// </summary>
    protected IAsyncResult SendActionMessage(paAction oAction)
    {
      AsyncActionMessage oMessageResult = null;
      lock (actionMessageLocker)
      {
        // A newer request supersedes the old one. Dispose signals the old token so its waiters are
        // released without a response.
        if (this.asyncMessageState != AsyncActionMessage.Empty) asyncMessageState.Dispose();
        
        this.asyncMessageState = new AsyncActionMessage();
        try
        {
          PostActionMessage(oAction);
          oMessageResult = asyncMessageState;
        }
        catch (Exception ex)
        {
          // Restores the sentinel when posting fails, so no incoming message is mistaken for a
          // reply to a request that was never sent.
          this.asyncMessageState = AsyncActionMessage.Empty;
          throw ex;
        }
      }

      return oMessageResult;
    }

    
    #region SESSION

    /// <summary>
    /// Ids of 2 or more count as interactive without a check. Session 0 is interactive only when
    /// WTSActive. Session 1 is checked only on Vista or later, and counts as interactive without a
    /// check on earlier systems.
    /// </summary>
    protected bool IsInteractiveSession(int sessionId)
    {
      //if session is connected and its a remote desktop session
      //than its interactive i.e queryUserToken will success
      if (sessionId < 2)
      {
        OperatingSystemVersion osVer = this.GetOSVersion();
        if (osVer >= OperatingSystemVersion.Vista || sessionId == 0)
        {
          if (this.GetSessionConnectState(sessionId) != CalnoRix.WTS.wtsHelperFunctions.WTS_CONNECTSTATE_CLASS.WTSActive) return false;
        }
      }

      return true;
    }

    protected CalnoRix.WTS.wtsHelperFunctions.WTS_CONNECTSTATE_CLASS GetSessionConnectState(int iSessionId)
    {
      SessionInfo info = new SessionInfo(iSessionId);
      int iState = info.GetNumericParameter(WTS_INFO_CLASS.WTSConnectState);

      // Negative values from the WTS query map to WTSDown, so they are never reported as active.
      return iState >= 0 ? (CalnoRix.WTS.wtsHelperFunctions.WTS_CONNECTSTATE_CLASS)iState : CalnoRix.WTS.wtsHelperFunctions.WTS_CONNECTSTATE_CLASS.WTSDown;
    }

    /// <summary>
    /// The default veto applies only when IsRequiresInteractiveSession is true. It cancels when the
    /// session has no user name or the lookup throws; otherwise it records the user name in the
    /// action's audit entry.
    /// </summary>
    protected virtual void OnBeforeRunInSession(ActionHandler.BeforeRunInSessionEventArgs e)
    {
      if (this.IsRequiresInteractiveSession())
      {
        try
        {
          SessionInfo info = new SessionInfo(e.SessionId);
          string sessionUserName = info.GetParameter(WTS_INFO_CLASS.WTSUserName);
          if (String.IsNullOrEmpty(sessionUserName))
          {
            string sInstructionTitle = CalnoRix.ZalriVio.Instructions.InstructionFactory.CreateFactory().GetInstruction(e.InstrctionId).Title;

            e.Cancel = true;
            e.Error = String.Format("'{0}' instruction cannot run on a non interactive session.", sInstructionTitle);
          }
          else
          {
            Audit.ActionAuditEntry oActionAudit = Audit.InstructionsAudit.Instance.GetAuditEntry(e.oAction);
            oActionAudit.SessionUserName = sessionUserName;
          }
        }
        catch (Exception)
        {
          e.Cancel = true;
          e.Error = String.Format("Failed to determine if session {0} is interactive.", e.SessionId);
        }
      }
    }

    /// <summary>
    /// Returns false by default. Derived handlers return true to make OnBeforeRunInSession demand a
    /// logged-on user.
    /// </summary>
    protected virtual bool IsRequiresInteractiveSession()
    {
      return false;
    }

    #endregion


    /// <summary>
    /// A handler that was never disposed still unsubscribes from SessionEnding when finalized,
    /// though its OnDispose receives false.
    /// </summary>
    ~ActionHandler()
    {
      this.Dispose(false);
    }
    private volatile bool __isDisposed = false;
    private Object guardDisposed = new Object();

    public void Dispose()
    {
      this.Dispose(true);
    }

    private void Dispose(bool @managed)
    {
      // The lock with the flag lets only the first of Dispose or the finalizer go on to
      // unsubscribe and call OnDispose.
      lock (this.guardDisposed)
      {
        if (this.__isDisposed) return;

        this.__isDisposed = true;
      }

      Microsoft.Win32.SystemEvents.SessionEnding -= new Microsoft.Win32.SessionEndingEventHandler(this.SystemEvents_SessionEnding);

      this.OnDispose(@managed);
    }

    protected virtual void OnDispose(bool @managed)
    {
    }

    /// <summary>
    /// On logoff or shutdown, aborts the action currently held in __action with the behavior's
    /// message and result, then posts its status. Handlers with no action yet do nothing, and
    /// errors are only traced.
    /// </summary>
    private void SystemEvents_SessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
    {
      // log off, system shutdown, etc...
	    if (this.__action == null) return;
      try
      {
        InstrcutionShutdownBehavior shutdownBehavior = this.GetSessionEndingBehavior(e);

        __action.AbortExecution(shutdownBehavior.ActionMessage);
        __action.eResult = shutdownBehavior.ActionResult;
        this.SendActionStatus(__action);
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine(String.Format("An error occured while handling Session Ending event.\r\n{0}", sxEventLog.GetExceptionDescription(ex)));
      }
    }

    /// <summary>
    /// Default shutdown outcome is Error, with a message naming the reason: "session logoff" for
    /// Logoff, and the shutdown wording for any other reason.
    /// </summary>
    protected virtual InstrcutionShutdownBehavior GetSessionEndingBehavior(Microsoft.Win32.SessionEndingEventArgs e)
    {
      return new InstrcutionShutdownBehavior()
      {
        Reason = e.Reason,
        ActionResult = eActionResult.Error,
        ActionMessage = String.Format("The current process is ending due to {0}. Action may have not completed its task.", (e.Reason == Microsoft.Win32.SessionEndReasons.Logoff ? "session logoff" : "system shutdwon"))
      };
    }
  }
}
