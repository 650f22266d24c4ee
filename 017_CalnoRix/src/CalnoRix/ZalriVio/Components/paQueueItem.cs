/*
 * Wraps a callback and its state as one queued unit of work, optionally tagged with the Guid of
 * the machine that owns it. Depending on the execution type, Execute either calls the callback
 * directly or hands it to ApplicationRunner.Current.BeginInvoke. It records the elapsed time in
 * ExecutionTime whether or not the call throws.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System.Threading;

namespace CalnoRix.ZalriVio.Components
{
	/// <summary>
	/// A unit of work queued on the background worker.
	/// </summary>
	public class paQueueItem
	{
		#region Properties
		
		private SendOrPostCallback method;
		private object State;
		private eExecutionType eType;
		private string _sName;
		public  readonly System.Guid DirectMachineOwner;

		public string sName
		{
			get { return _sName; }
			set { _sName = value; }
		}
		private TimeSpan _paExecutionTime;

		public TimeSpan ExecutionTime
		{
			get { return _paExecutionTime; }
			set { _paExecutionTime = value; }
		}
 
		#endregion
		public paQueueItem(SendOrPostCallback method, object state,eExecutionType eType)
		{
			this.method = method;
			this.State = state;
			this.eType = eType;
			// The display name defaults to the callback's method name and can be replaced through
			// sName.
			sName = method.Method.Name;
		}
    public paQueueItem(SendOrPostCallback method, object state, eExecutionType eType, Guid owner)
    {
      this.method = method;
      this.State = state;
      this.eType = eType;
      sName = method.Method.Name;
      DirectMachineOwner = owner;
    }
    public Delegate GetMethod()
    {
      return method;
    }
		public void Execute()
		{
			Execute(null);
		}
    public void Execute(ManualResetEvent abortEvent)
		{
			DateTime dtStart = DateTime.Now;
			try
      {

        // Async items run at once on the calling thread, which for paBackgroundWorker is its own
        // worker thread.
        if (eType == eExecutionType.Async)
        {
          method(State);
          return;
        }
        IAsyncResult oAsyncResult = null;
				// Other execution types go through BeginInvoke, which does not itself wait for the
				// call to complete.
				oAsyncResult =  ApplicationRunner.Current.BeginInvoke((System.Delegate)this.method,new object[]{State});
        // Without an abort event the method returns right after dispatch, so ExecutionTime then
        // measures only the dispatch. With one, it blocks until the invocation completes or the
        // event is signaled.
        if (abortEvent != null)
        {
          WaitHandle.WaitAny(new WaitHandle[] { oAsyncResult.AsyncWaitHandle, abortEvent });
        }
			}
			finally
			{
				ExecutionTime = DateTime.Now.Subtract(dtStart);
			}
		}
    /// <summary>
    /// Runs the callback directly on the calling thread, whatever the execution type.
    /// </summary>
    public void ExecuteSynchronicaly()
    {
      DateTime dtStart = DateTime.Now;
      try
      {

        method(State);
      }
      finally
      {
        ExecutionTime = DateTime.Now.Subtract(dtStart);
      }
    }
		public override string ToString()
		{
			return this.sName;
		}

	}
}
