/*
 * Runs paQueueItem work on one dedicated thread, which the constructor starts. Callers add items
 * with a priority through the Enqueue overloads, and the DoWork loop takes them from the queue one
 * at a time and executes them. evtIdle is reset while an item runs and set again afterwards, so
 * Stop can wait briefly for the running item. evtTerminated is passed to each item so that a
 * waiting item can give up when the worker stops. Events report each item as it is queued, when it
 * is about to run and when it has finished.
 */
using System;
using System.Threading;
using CalnoRix.Threading;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records;
using dlgNonCriticalErrorOccured = CalnoRix.WMI.wmiHelperFunctions.dlgNonCriticalErrorOccured;


namespace CalnoRix.ZalriVio.Components
{
	/// <summary>
	/// Runs queued work items on a dedicated background thread.
	/// </summary>
	public class paBackgroundWorker
	{
		#region Private Members
		private bool _bisStopped = false;
		private dlgNonCriticalErrorOccured NonCriticalErrorHandler;
		private ConsumerSupplierQueue<paQueueItem> oWorkQueue;
		private Thread oWorker;
		/// <summary>
		/// Starts signaled, so a worker with no running item counts as idle.
		/// </summary>
		private ManualResetEvent evtIdle = new ManualResetEvent(true);
		private ManualResetEvent evtTerminated = new ManualResetEvent(false);
		#endregion

		#region Public Members

		public paQueueItem CurrentItem;
		#endregion

		#region Constructors

		public paBackgroundWorker(dlgNonCriticalErrorOccured OnError)
		{
			NonCriticalErrorHandler = OnError;
			oWorkQueue = new ConsumerSupplierQueue<paQueueItem>();
			oWorker = new Thread(new ThreadStart(DoWork));
			oWorker.Name = "BKG_Worker";
			oWorker.Priority = ThreadPriority.Normal;
			oWorker.Start();
		}

		#endregion

		#region Methods

		private void DoWork()
		{
			while(!_bisStopped)
			{
				try
				{
					paQueueItem item = oWorkQueue.Dequeue();
					if(item!=null && !_bisStopped)
					{
						this.CurrentItem = item;
						// Cleared before the item runs and set again in the finally block, so
						// Stop's wait on evtIdle ends as soon as this item finishes or throws.
						bool bSuccessfull = evtIdle.Reset();
						OnTaskExecuting(item);
						item.Execute(evtTerminated);
						// TaskExecuted is skipped when Execute throws; the exception goes to
						// NonCriticalErrorHandler and the loop keeps running.
						OnTaskExecuted(item);
					}
				}
				catch(Exception ex)
				{
					NonCriticalErrorHandler(ex);
				}
				finally
				{

					bool bSuccessfull = evtIdle.Set();
				}

			}
			bool bSuccess= evtIdle.Set();

		}


		private void Stop()
		{
			_bisStopped = true;
			// Signaled before the queue is disposed, so an item currently waiting inside Execute
			// can stop waiting.
			evtTerminated.Set();
			((IDisposable)oWorkQueue).Dispose();
			// Waits at most 3000 ms for the running item, and the result is ignored, so Stop
			// returns even if that item is still busy.
			bool bSuccessfull = evtIdle.WaitOne(3000,false);
		}

		public void Dispose()
		{
			Stop();
		}

    public void Enqueue(paQueueItem oItem,int iPriority)
    {
      OnFunctionQueued(oItem);
      oWorkQueue.Enqueue(oItem, iPriority);
    }
    /// <summary>
    /// Compares each item's stored callback with the given delegate. Items created by the
    /// Enqueue&lt;T&gt; overloads store a wrapper delegate rather than func, so passing func does
    /// not match them.
    /// </summary>
    public void RemoveAll(Delegate function)
    {
      oWorkQueue.RemoveAll(delegate(paQueueItem oItem)
      {
        if(oItem!=null)
          return oItem.GetMethod() == function;
        return false;
      });
    }
    public void RemoveAll(paMachineRecord machine)
    {
      // Only the four-argument paQueueItem constructor sets DirectMachineOwner, so this removes
      // work queued through the owner overload of Enqueue for this machine.
      Guid oMachineGuid = machine.oGuid;
      oWorkQueue.RemoveAll(delegate(paQueueItem oItem)
      {
        return oItem!=null && oItem.DirectMachineOwner == oMachineGuid;
      });
    }
		public void Enqueue<T>(T state, WaiteCallBack<T> func, eExecutionType eType, int Priority, string Name)
		{
			SendOrPostCallback workCallback = delegate(object ignore) { func(state); };
			paQueueItem oItem = new paQueueItem(workCallback, state, eType);
			oItem.sName = Name;
			OnFunctionQueued(oItem);
			oWorkQueue.Enqueue(oItem, Priority);
		}
		/// <summary>
		/// Uses priority 1, the same value the owner overload passes.
		/// </summary>
		public void Enqueue<T>(T state, WaiteCallBack<T> func, eExecutionType eType, string Name)
		{
			this.Enqueue<T>(state, func, eType, 1, Name);
		}
    public void Enqueue<T>(T state, WaiteCallBack<T> func, eExecutionType eType,  string Name, Guid owner)
    {
      SendOrPostCallback workCallback = delegate(object ignore) { func(state); };
      paQueueItem oItem = new paQueueItem(workCallback, state, eType, owner);
      oItem.sName = Name;
      OnFunctionQueued(oItem);
      oWorkQueue.Enqueue(oItem, 1);
    }
		#endregion

		#region Properties
		public int Count
		{
			get
			{
				return oWorkQueue.Count;
			}
		}
		#endregion

   

		#region Events
		public event EventHandler<WorkerQueueAction> TaskQueued;
		/// <summary>
		/// Raised on the enqueuing thread before the item enters the queue.
		/// </summary>
		private void OnFunctionQueued(paQueueItem oItem)
		{
			if(TaskQueued !=null)
			{
				TaskQueued(this, new WorkerQueueAction(oItem));
			}
		}
		public event EventHandler<WorkerQueueAction> BeforeTaskExecuting;
		private void OnTaskExecuting(paQueueItem oItem)
		{
			if(BeforeTaskExecuting !=null)
			{
				BeforeTaskExecuting(this, new WorkerQueueAction(oItem));
			}
		}
		public event EventHandler<WorkerQueueAction> TaskExecuted;
		private void OnTaskExecuted(paQueueItem oItem)
		{
			if(TaskExecuted !=null)
			{
				TaskExecuted(this, new WorkerQueueAction(oItem));
			}
		}

    
		#endregion
	}

	public class WorkerQueueAction : EventArgs
	{

		public readonly paQueueItem QueueItem;

		internal WorkerQueueAction(paQueueItem oItem)
		{
			QueueItem = oItem;
		}

	}

}
