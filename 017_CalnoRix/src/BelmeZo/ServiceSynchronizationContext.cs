/*
 * A synchronization context that sends every callback through one sxBackgroundWorker queue. Post
 * enqueues and returns at once, while Send enqueues and blocks until the item finishes or ten
 * minutes pass. The worker's start and finish events drive OperationStarted and
 * OperationCompleted.
 */
namespace BelmeZo
{
	using libCalnoRixCommon.CalnoRix.Threading;
	using log4net;
	using System;
	using System.Reflection;
	using System.Threading;
	using CalnoRix.General;

	public class ServiceSynchronizationContext : SynchronizationContext
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private sxBackgroundWorker worker;

		public ServiceSynchronizationContext()
		{
			this.worker = new sxBackgroundWorker();
			this.worker.ExecutingItem += this.OnOperationStarted;
			this.worker.ItemExecuted += this.OnOperationCompleted;
			// The worker starts before any item is queued, including the thread-recording action
			// below.
			this.worker.Start();

			log.Info("Service synchronization context was created.");

			// The first queued item records the thread that runs the worker's items as
			// sxGeneralHelper.MainSTAThread.
			sxExecutionRequest task = this.worker.Add(new Action(() => sxGeneralHelper.MainSTAThread = Thread.CurrentThread));
		}

		public override SynchronizationContext CreateCopy()
		{
			// Each copy creates and starts its own worker, so copies do not share a queue.
			return new ServiceSynchronizationContext();
		}

		private void OnOperationCompleted(object source, ExecutingEventArgs e)
		{
			this.OperationCompleted();
		}

		private void OnOperationStarted(object source, ExecutingEventArgs e)
		{
			this.OperationStarted();
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			sxExecutionRequest task = this.worker.Add(d, state);
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			sxExecutionRequest task = this.worker.Add(d, state);

			TimeSpan waitTime = TimeSpan.FromMinutes(10);
			// A callback still running after ten minutes raises TimeoutException, and the queued
			// item is not cancelled.
			if (!task.AsyncWaitHandle.WaitOne(waitTime, false))
				throw new TimeoutException(string.Format("Callback was not completed in time frame allocated. ({0})", waitTime));
		}
	}
}
