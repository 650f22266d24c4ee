/*
 * Runs one agent operation (start, stop, restart, remove, upgrade or set listening port) against a
 * remote machine on a thread-pool thread and reports progress to bound UI through PropertyChanged.
 * Start marks the instance running, registers it with its Collection and queues InternalStart,
 * which enters the user context, evaluates a permission for the operation and drives procControl.
 * Operations that launch the agent finish later: ConnectToMachine hands a callback to the engine,
 * and OnRemoteMachineConnection retries through delayedExecutions for up to two minutes before
 * calling OnOperationComplete. Other operations, and any exception, complete in InternalStart's
 * finally block.
 */
using paConsole.UI;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.General;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{

	public class RemoteAgentOperation : INotifyPropertyChanged
    {

		/// <summary>
		/// Shared icons chosen by Image; being static fields, they stay null until assigned, and
		/// Image then returns null.
		/// </summary>
		public static Image SuccessImage;
		public static Image BusyImage;
		public static Image ErrorImage;

		private paProcessControl procControl;

		private paMachineRecord machineRecord;

		public AgentOperations eOperation;

		public RemoteAgentOperationCollection Collection { get; internal set; }

		private object _args;

		private DelayedExecutions delayedExecutions;
		
		/// <summary>
		/// Returns false when there is no machine record or its state is unreachable, access denied
		/// or offline; every other state yields true.
		/// </summary>
		public bool NeedPerformUpgrade()
		{
			if (machineRecord == null)
			{
				return false;
			}
			if ((machineRecord.eState == eClientState.Unreachable) || (machineRecord.eState == eClientState.AccessDenied) || (machineRecord.eState == eClientState.Offline))
            {
				return false;
            }
			return true;
		}

		public bool IsRunning;

		public bool IsCompleted;

		public bool IsSuccess;

		/// <summary>
		/// Stays MinValue until completion; ShouldDeleteAsCompleted measures its five seconds from
		/// here.
		/// </summary>
		DateTime completedTime = DateTime.MinValue;

		/// <summary>
		/// Reset each time StartAgent runs, so a restart or upgrade gets a fresh two-minute retry
		/// window.
		/// </summary>
		DateTime connectionStartTime = DateTime.MinValue;

		private OpenClientResponse openResponse;

		/// <summary>
		/// Set once a connection attempt ends, whether it succeeded or gave up; this class never
		/// resets it.
		/// </summary>
		private System.Threading.ManualResetEvent connectedAfterRestart = new System.Threading.ManualResetEvent(false);

		public RemoteAgentOperation(paMachineRecord machine, paProcessControl control, AgentOperations op, DelayedExecutions delayedExecutions, object args)
		{
			_args = args;
			Name = control.sRemoteMachine;
			machineRecord = machine;
			procControl = control;
			eOperation = op;
			Operation = eOperation.ToString();
			this.delayedExecutions = delayedExecutions;
		}

		public RemoteAgentOperation(paMachineRecord machine, paProcessControl control, AgentOperations op, DelayedExecutions delayedExecutions)
		{
			Name = control.sRemoteMachine;
			machineRecord = machine;
			procControl = control;
			eOperation = op;
			Operation = eOperation.ToString();
			this.delayedExecutions = delayedExecutions;
		}

		public string Name { get; set; }
		public string Operation { get; set; }

		/// <summary>
		/// Running wins over success; a finished failure, or an instance that never ran, shows
		/// ErrorImage.
		/// </summary>
		public Image Image {
			get {
				if (IsRunning)
					return BusyImage;
				if (IsSuccess)
					return SuccessImage;
				return ErrorImage;
			}
			
		}

		/// <summary>
		/// Example: completed at 10:00:00, it returns true only after 10:00:05. An instance that
		/// never ran keeps MinValue and returns true at once.
		/// </summary>
		public bool ShouldDeleteAsCompleted()
		{
			if (IsRunning)
				return false;
			return (DateTime.Now.Subtract(completedTime).TotalSeconds > 5);
		}

		public string Description { get; set; }

		private void SetDescription(string value)
		{
			Description = value;
			FirePropertyChanged("Description");
		}

		/// <summary>
		/// waitForResult marks branches whose completion arrives later through
		/// OnRemoteMachineConnection; the finally block completes the operation here when nothing
		/// is awaited or an exception occurred, and ExitUserContext runs first on every path.
		/// </summary>
		private void InternalStart()
		{
			bool waitForResult = false;
			bool needSendResult = false;
			try {
			procControl.EnterUserContext();
			procControl.EnsureUserOrganization(machineRecord.sName);
			switch (eOperation) {
					case AgentOperations.Start:
						StartAgent();
						waitForResult = true;
						break;
					case AgentOperations.Stop:
						// Each branch evaluates its permission before acting, so an exception from
						// the evaluation lands in the catch and the agent is left untouched.
						Evaluate(machineRecord.SecurableRecord, "5406adc5-beb5-466d-8f27-5c66848be2d3");
						procControl.Stop();
						break;
					case AgentOperations.Restart:
						RestartAgent();
						waitForResult = true;
						break;
					case AgentOperations.Remove:
						Evaluate(machineRecord.SecurableRecord, "e978deb1-e425-4a1e-9efc-592a3dfa56df");
						procControl.UnInstall();
						break;
					case AgentOperations.Upgrade:
						Evaluate(machineRecord.SecurableRecord, "89db61ca-b533-4ffe-af41-42f79dd452fe");
						procControl.Upgrade();
						StartAgent();
						waitForResult = true;
						break;
					case AgentOperations.SetListeningPort:
						Evaluate(machineRecord.SecurableRecord, "c714624c-4511-4d28-a33f-82d3cd83abc5");
						if (SetListeningPort())
						{
							RestartAgent();
							waitForResult = true;
						}
						break;
				}
				// Also set for the asynchronous branches; OnRemoteMachineConnection later
				// overwrites it with the connection result.
				IsSuccess = true;
			} catch (Exception ex) {
			IsSuccess = false;
			Description = sxDebug.GetRecursiveException(ex);
			needSendResult = true;
			} finally {
				procControl.ExitUserContext();
				if (needSendResult || !waitForResult)
					OnOperationComplete();

			}
		}


		/// <summary>
		/// Reads _args as a boxed int; any other type throws and InternalStart records it. The
		/// machine record always receives the port. Returns true when procControl had to change the
		/// port or the agent is not running, which makes the caller restart; example: port 8080
		/// already OK with the agent running returns false and the operation completes immediately.
		/// </summary>
		private bool SetListeningPort()
		{
			int port = (int)_args;
			bool needSet = false;
			if (port < 1024)
				throw new Exception("Port must be larger than 1024.");
			int owner = -1;
			if (!procControl.IsPortOK(port,out owner))
			{
				procControl.SetListeningPort(port);
				needSet = true;
			}
			machineRecord.SetListeningPort(port);
			needSet = needSet || procControl.IsRunning() == false;
			return needSet;
		}

		

		private void InternalStart(object state)
		{
			InternalStart();
		}

		/// <summary>
		/// May run on a thread-pool or engine callback thread; FireProperteyChanged moves the
		/// events to the UI thread. On failure the error text already in Description is kept.
		/// </summary>
		private void OnOperationComplete()
		{
			IsCompleted = true;
			Collection.RemoveRunning(this);
			IsRunning = false;
			completedTime = DateTime.Now;
			if (IsSuccess)
				Description = "Success";
			FireProperteyChanged();
		}

		/// <summary>
		/// Raises Image and Description on ApplicationRunner.Current's thread, posting with
		/// BeginInvoke when called from another thread.
		/// </summary>
		private void FireProperteyChanged()
		{

			MethodInvoker method = () =>
			{
				FirePropertyChanged("Image");
				FirePropertyChanged("Description");
			};
			if (ApplicationRunner.Current.InvokeRequired)
				ApplicationRunner.Current.BeginInvoke(method);
			else
				method();
		}
		/// <summary>
		/// State is reset and events fire synchronously on the caller's thread before work is
		/// queued; if anything here throws, the instance is marked finished with IsSuccess still
		/// false.
		/// </summary>
		public void Start()
		{
			try {
				completedTime = DateTime.MinValue;
				IsSuccess = false;
				IsRunning = true;
				IsCompleted = false;
				Description = GetDescription(eOperation);
				Collection.AddRunning(this);
				FirePropertyChanged("Image");
				FirePropertyChanged("Description");
				ThreadPool.QueueUserWorkItem(InternalStart);
			} catch (Exception ex) {
			Description = sxDebug.GetRecursiveException(ex);
			IsCompleted = true;
				Collection.RemoveRunning(this);
				IsRunning = false;
				completedTime = DateTime.Now;
				FirePropertyChanged("Image");
				FirePropertyChanged("Description");
			}
		}

		/// <summary>
		/// Example: Restart gives "Restarting remote agent."; an unlisted value gives just " remote
		/// agent.".
		/// </summary>
		private string GetDescription(AgentOperations agentOperations)
		{
			string txt = "";
			switch (agentOperations) {
				case AgentOperations.Start:
					txt = "Starting";
					break;
				case AgentOperations.Stop:
					txt = "Stopping";
					break;
				case AgentOperations.Restart:
					txt = "Restarting";
					break;
				case AgentOperations.Remove:
					txt = "Uninstalling";
					break;
				case AgentOperations.Upgrade:
					txt = "Upgrading";
					break;
				case AgentOperations.SetListeningPort:
					txt = "Set listening port";
					break;
			}
			txt += " remote agent.";
			return txt;
		}

		/// <summary>
		/// Refuses while IsRunning so one instance never runs two operations at once; this overload
		/// keeps the previous _args.
		/// </summary>
		public void StartOperation(AgentOperations op)
		{
			if (IsRunning)
				throw new InvalidOperationException(string.Format("Operation {0} counld not be completed. {1} is already busy." ,op,Name));
			this.eOperation = op;
			this.Operation = op.ToString();
			this.FirePropertyChanged("Operation");
			Start();
		}


		/// <summary>
		/// Replaces _args, which SetListeningPort reads on the worker thread.
		/// </summary>
		public void StartOperation(AgentOperations op, object args)
		{
			if (IsRunning)
				throw new InvalidOperationException(string.Format("Operation {0} counld not be completed. {1} is already busy.", op, Name));
			this._args = args;
			this.eOperation = op;
			this.Operation = op.ToString();
			this.FirePropertyChanged("Operation");
			Start();
		}

		public void SetError(string err)
		{
			Description = err;
			FirePropertyChanged("Description");
		}

		/// <summary>
		/// Only starts the process and begins connecting; success or failure is reported later by
		/// the connection callback.
		/// </summary>
		private void StartAgent()
		{
			Evaluate(machineRecord.SecurableRecord, "7dc89daa-18f0-4bb7-a943-9fb62b22d034");
			procControl.Start();
			SetDescription("Connecting..");
			connectionStartTime = DateTime.Now;
			ConnectToMachine();
		}

		private void Evaluate(ISecurableRecord record,string entryId)
		{
			SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(record,entryId);
		}

		/// <summary>
		/// Looks up the stored "uiManager" and registers the machine with its engine, which answers
		/// through OnRemoteMachineConnection; retries re-enter here via delayedExecutions.
		/// </summary>
		private void ConnectToMachine()
		{
			Trace.WriteLine("Connect to machine " + machineRecord.FQDN);
			var zalrivio = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager;
			zalrivio.Engine.AddClient(machineRecord, OnRemoteMachineConnection);
		}

		/// <summary>
		/// Checks the restart permission, then StartAgent checks the start permission too, so both
		/// are needed.
		/// </summary>
		private void RestartAgent()
		{
			Evaluate(machineRecord.SecurableRecord, "5ee8a81d-a46d-4feb-b445-499215c6adff");
			procControl.Stop();
			StartAgent();
		}


		/// <summary>
		/// Retries only when the open failed, the agent is not reported up, the exception is
		/// neither already-connecting nor aborted, and under two minutes have passed since
		/// connectionStartTime. Example: such a failure at 1m30s is requeued; at 2m05s it completes
		/// as failed.
		/// </summary>
		private void OnRemoteMachineConnection(OpenClientResponse response)
		{
			openResponse = response;
			if (!response.Success && !response.IsAgentUp && !(response.Exception is ClientAlreadyConnectingException) && !(response.Exception is ClientOpenAbortedException))
			{
				if (DateTime.Now.Subtract(connectionStartTime).TotalMinutes < 2)
				{
					delayedExecutions.Enqueue(new MethodInvoker(ConnectToMachine));
					return;
				}
			}
			connectedAfterRestart.Set();
			IsSuccess = this.openResponse.Success;
			if (!IsSuccess)
				Description = string.Format("Failed to connect to the remote machine.\r\n {0}",(openResponse.Exception != null ? sxDebug.GetRecursiveException(openResponse.Exception) : ""));
			OnOperationComplete();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Copying to a local avoids invoking a handler list that became null between the check and
		/// the call.
		/// </summary>
		private void FirePropertyChanged(string prop)
		{
			var local = PropertyChanged;
			if (local != null)
				local(this, new PropertyChangedEventArgs(prop));
		}
	}
}
