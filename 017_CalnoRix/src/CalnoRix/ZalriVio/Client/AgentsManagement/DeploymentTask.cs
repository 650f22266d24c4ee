/*
 * Wraps one machine setup item so a caller can track and cancel its deployment. The constructor
 * subscribes to the setup's progress and description reports. Each report is stored through the
 * Progress or Description setter, which passes the value on to every callback registered through
 * OnProgress or OnDescription. Cancel signals a token whose registration aborts the setup item.
 * HandleSetupFailure records a failure as progress -1 together with the exception message.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
	public class DeploymentTask
	{
		private int _progress;

		private string _description;

		private CancellationTokenSource _cancellationSource;

		private paMachineSetupItem _setup;

		private Task _jobTask;

		private bool _anotherTaskRunning;

		/// <summary>
		/// ConcurrentBag lets callbacks be added from any thread; it keeps no order, so callbacks
		/// run in no fixed order, and none can be removed.
		/// </summary>
		private ConcurrentBag<Action<int>> _onProgressDelegates = new ConcurrentBag<Action<int>>();

		private ConcurrentBag<Action<string>> _onDescriptionDelegates = new ConcurrentBag<Action<string>>();

		public paMachineSetupItem SetupItem
		{
			get
			{
				return _setup;
			}
			private set
			{
				_setup = value;
			}
		}

		public int Progress
		{
			get
			{
				return _progress;
			}
			set
			{
				_progress = value;
				// Callbacks run synchronously on whichever thread sets the value, including the
				// setup item's own reporting thread.
				this.RaiseProgressEvent(value);
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
				this.RaiseDescription(value);
			}
		}

		public Task JobTask
		{
			get
			{
				return _jobTask;
			}
			set
			{
				_jobTask = value;
			}
		}

		public bool AnotherTaskRunning
		{
			get
			{
				return _anotherTaskRunning;
			}
			set
			{
				_anotherTaskRunning = value;
			}
		}

		public DeploymentTask(paMachineSetupItem setup)
		{
			this.SetupItem = setup;
			this._cancellationSource = new CancellationTokenSource();
			// The registration is not kept, so the abort stays attached for the life of the token
			// source; it runs once, on the thread that calls Cancel.
			CancellationTokenRegistration tokenRegistration = this._cancellationSource.Token.Register(() =>
			{
				this.SetupItem.Abort();
			});
			setup.OnProgress(new Action<int>(this.p_OnProgressEvent));
			setup.OnDescription(new Action<string>(this.p_OnDescriptionEvent));
		}

		public void OnProgress(Action<int> callback)
		{
			this._onProgressDelegates.Add(callback);
		}

		private void RaiseProgressEvent(int progress)
		{
			// Enumerating a ConcurrentBag takes a snapshot, so a callback added during this loop
			// is not called until the next report.
			foreach (Action<int> current in this._onProgressDelegates)
			{
				current(progress);
			}
		}

		private void p_OnProgressEvent(int progress)
		{
			this.Progress = progress;
		}

		/// <summary>                             
		/// register to recieve notification that the setup description has changed.
		/// </summary>
		public void OnDescription(Action<string> callback)
		{
			this._onDescriptionDelegates.Add(callback);
		}

		private void RaiseDescription(string description)
		{
			foreach (Action<string> current in this._onDescriptionDelegates)
			{
				current(description);
			}
		}

		private void p_OnDescriptionEvent(string description)
		{
			this.Description = description;
		}

		internal void HandleSetupFailure(Exception ex)
		{
			this.Description = ex.Message;
			// Progress -1 marks failure for progress subscribers; the message is set first, so
			// description subscribers see it before the -1 arrives.
			this.Progress = -1;
			this.SetupItem.Success = eTestState.Failed;
			// Replaces the job with an already completed task, so anything awaiting JobTask
			// afterwards does not block.
			this.JobTask = Task.Delay(0);
		}

		public void Cancel()
		{
			this._cancellationSource.Cancel();
		}

		public bool IsSuccess()
		{
			// Only the Success state counts; any other state, including Failed, returns false.
			return this.SetupItem.Success == eTestState.Success;
		}
	}
}
