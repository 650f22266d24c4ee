/*
 * A base for queues whose subclasses supply PullTasks: items are appended or prepended to a linked
 * list under a lock on that list, and each timer pulse runs PullTasks at most once at a time. A
 * pulse records its start, its duration and its end time, so subclasses can time work in progress
 * or since the last pulse. A subclass may skip a pulse through DismissPulse, and it receives any
 * failure through OnException.
 */
namespace CalnoRix.ZalriVio.Client
{
	using System;
	using System.Collections.Generic;
	using CalnoRix.ZalriVio.Client.Logging;

	public abstract class SyncTaskQueue<T>
	{
		protected LinkedList<T> queue = new LinkedList<T>();
		private object waitObj = new object();

		protected ISyncTimer timer;

		/// <summary>
		/// Stays at MinValue until the first pulse ends, so before then GetTimeFromLastPulse
		/// returns a very large span.
		/// </summary>
		private DateTime saveTime = DateTime.MinValue;
		private bool _Handling;

		protected TimeSpan LastPulseDuration
		{
			get;
			private set;
		}

		private DateTime HandlingStart
		{
			get;
			set;
		}

		protected SyncTaskQueue()
		{
			LastPulseDuration = TimeSpan.FromSeconds(0);
		}

		protected abstract void PullTasks();
		protected abstract void OnException(Exception exp);

		protected virtual void OnItemQueued(T item)
		{}

		protected TimeSpan GetCurrentPulseDuration()
		{
			return DateTime.Now.Subtract(HandlingStart);
		}

		protected TimeSpan GetTimeFromLastPulse()
		{
			return DateTime.Now.Subtract(saveTime);
		}

		public int Interval
		{
			get
			{
				if (timer != null)
					return timer.Interval;
				return -1;
			}
		}

		public void SetTimer(ISyncTimer timer)
		{

		}

		public void Enqueue(T item)
		{
			lock (queue)
				queue.AddLast(item);
			OnItemQueued(item);
		}

		/// <summary>
		/// Unlike Enqueue, this puts the item at the head of the list and calls Signal on the
		/// timer, if one is set, before notifying the subclass.
		/// </summary>
		public void AddFirst(T item)
		{
			lock (queue)
			{
				LinkedListNode<T> node = queue.AddFirst(item);
			}
			if(timer!=null)
				timer.Signal();
			OnItemQueued(item);
		}

		private void OnTimer(object sender, EventArgs e)
		{
			lock (waitObj)
			{
				// The check and the setting of _Handling happen together under waitObj, so two
				// overlapping pulses cannot both reach PullTasks.
				if (_Handling || DismissPulse())
				{
					PerformanceLogs.DBAdapter.Debug("DB Adapter timer pulse dismissed.");
					return;
				}
				_Handling = true;
			}
			try
			{
				PerformanceLogs.DBAdapter.Debug("DB Adapter Start pulling tasks");
				// Set before PullTasks so that GetCurrentPulseDuration, called during the pull,
				// measures time elapsed in this pulse.
				HandlingStart = DateTime.Now;
				PullTasks();
			}
			catch (Exception ex)
			{
				PerformanceLogs.DBAdapter.Error("Error while pulling tasks.", ex);
				OnException(ex);
			}
			finally
			{
				// The finally block runs after success or failure, so the flag is always cleared
				// and the duration and end time are always recorded.
				_Handling = false;
				LastPulseDuration = GetCurrentPulseDuration();
				PerformanceLogs.DBAdapter.DebugFormat("DB Adapter finished pulling tasks. Duration: {0}", LastPulseDuration);
				saveTime = DateTime.Now;
			}
		}

		protected virtual bool DismissPulse()
		{
			return false;
		}

		public virtual void Dispose()
		{
			try
			{
				if (timer != null)
					timer.Dispose();
			}
			catch (Exception)
			{ }
		}
	}
}
