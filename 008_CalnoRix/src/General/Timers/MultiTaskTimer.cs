/*
 * Runs callbacks at given wall-clock times on one background thread. Added tasks go into a
 * min-heap ordered by UTC due time, guarded by a lock on the heap. The scanner thread reads the
 * heap top, waits until that task is due or a new task arrives, then removes and invokes it. One
 * manual-reset event stays set while tasks are queued, and another is set by each add so a pending
 * wait re-reads the top. Dispose sets an end event that wakes either wait, and callback exceptions
 * are reported through ErrorOccured.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CalnoRix.General.Timers
{
	public delegate void MultiTimerCallBack<T>(T state);
	public class MultiTaskTimer
	{
		CalnoRix.Collections.sxHeap<MyTask> m_sorted;
		ManualResetEvent m_flagAddTask;
		ManualResetEvent m_flagEnd;
		ManualResetEvent m_flagUpdateCurrentTask;
		/// <summary>
		/// Pairs the has-tasks event with the end event, so the scanner sleeps while the heap is
		/// empty.
		/// </summary>
		WaitHandle[] m_waitCurrentTask;
		/// <summary>
		/// Pairs the new-task event with the end event, so a timed wait ends early on an add or on
		/// Dispose.
		/// </summary>
		WaitHandle[] m_waitNewTask;
		Thread m_thdScanner;
		static log4net.ILog Logger = log4net.LogManager.GetLogger("CalnoRix.General.Timers.MultiTaskTimer");
		public MultiTaskTimer()
		{
			// 初始化
			m_sorted = new CalnoRix.Collections.sxHeap<MyTask>(Collections.HeapType.MinHeap, new MyTaskComparer());
			m_flagAddTask = new ManualResetEvent(false);
			m_flagEnd = new ManualResetEvent(false);
			m_flagUpdateCurrentTask = new ManualResetEvent(false);
			m_waitCurrentTask = new WaitHandle[] { m_flagAddTask, m_flagEnd };
			m_waitNewTask = new WaitHandle[] { m_flagUpdateCurrentTask, m_flagEnd };
			m_thdScanner = new Thread(PullTasks);
			m_thdScanner.IsBackground = true;
			m_thdScanner.Start();
		}
		public MultiTaskTimer(string threadName)
		{
			// 初始化
			m_sorted = new CalnoRix.Collections.sxHeap<MyTask>(Collections.HeapType.MinHeap, new MyTaskComparer());
			m_flagAddTask = new ManualResetEvent(false);
			m_flagEnd = new ManualResetEvent(false);
			m_flagUpdateCurrentTask = new ManualResetEvent(false);
			m_waitCurrentTask = new WaitHandle[] { m_flagAddTask, m_flagEnd };
			m_waitNewTask = new WaitHandle[] { m_flagUpdateCurrentTask, m_flagEnd };
			m_thdScanner = new Thread(PullTasks);
			if (!String.IsNullOrEmpty(threadName))
			{
				m_thdScanner.Name = threadName;
			}
			m_thdScanner.IsBackground = true;
			m_thdScanner.Start();
		}

		void PullTasks()
		{
			while (!m_IsDisposed)
			{
				int index = WaitHandle.WaitAny(m_waitCurrentTask);
				if (m_IsDisposed || m_sorted.Count == 0)
				{
					return;
				}
				// 需要重新计算当前是否有要执行的任务
				bool bExecute = false;
				while (!m_IsDisposed && !bExecute)
				{
					MyTask task;
					// 根据最小堆获取下一次要执行的任务
					lock (m_sorted)
					{
						// Reset happens before reading the top, under the same lock, so an add
						// that lands after this read sets the event again and cuts the coming wait
						// short.
						m_flagUpdateCurrentTask.Reset();
						task = m_sorted.Top as MyTask;
					}
					if (task == null)
					{
						// 没任务了
						return;
					}
					// 读取任务的时间
					double time2Exe = task.Remain;
					if (time2Exe > 0)
					{
						// The wait's result is not used. Whether it timed out or was woken, the
						// loop reads the top again and recomputes the remaining time, which also
						// covers waits shortened by the Int32.MaxValue cap.
						try
						{
							// 等到任务执行 或者 添加新任务
							int i = WaitHandle.WaitAny(m_waitNewTask, (int)time2Exe, false);
						}
						catch (Exception ex)
						{
							Logger.Error(string.Format("PullTasks | time2Exe: {0} | {1}", time2Exe, ex));
							// 捕获异常并跳出循环
							return;
						}
						// 要结束了
						if (m_IsDisposed)
						{
							return;
						}
					}
					else
					{
						// 时间已经到了
						bExecute = true;
					}
				}
				// 从任务队列里清除
				// 是从堆顶清除的
				MyTask task2Exe = null;
				// 每次只会取一个任务
				lock (m_sorted)
				{
					// 取堆顶
					task2Exe = m_sorted.RemoveRoot() as MyTask;
					// The has-tasks event is cleared only when the heap empties, so the outer wait
					// returns at once while tasks remain.
					if (m_sorted.Count == 0)
					{
						m_flagAddTask.Reset();
					}
				}

				// 调用
				try
				{
					// Runs on the scanner thread, so a slow callback delays every later task;
					// exceptions go to OnError instead of ending the loop.
					task2Exe.Function(task2Exe.State);
				}
				catch (Exception ex)
				{
					OnError(ex);
				}
			}
		}
		/// <summary>
		/// 添加定时任务
		/// </summary>
		/// <param name="dueTime">任务执行的时间</param>
		/// <param name="callBack">任务的方法</param>
		/// <param name="state">任务的参数</param>
		public void AddTask(DateTime dueTime, WaitCallback callBack, object state)
		{
			MyTask task = new MyTask(dueTime, callBack, state);
			lock (m_sorted)
			{
				m_sorted.Add(task);
			   
				m_flagAddTask.Set();
				m_flagUpdateCurrentTask.Set();
			}
		}

		public void AddGenericTask<T>(DateTime dueTime, MultiTimerCallBack<T> func, T state)
		{
			// The closure captures state and ignores the WaitCallback argument, so the typed
			// callback receives the value as T.
			WaitCallback cb = (cs) => { func(state); };
			AddTask(dueTime, cb, state);
		}
		bool m_IsDisposed = false;
		
		public void Dispose()
		{
			m_IsDisposed = true;
			// 通知定时器线程结束
			m_flagEnd.Set();
		}

		EventHandler<ErrorEventArgs> Error;

		public event EventHandler<ErrorEventArgs> ErrorOccured
		{
			// Lock-free add: read the delegate, combine, and swap only if no other thread changed
			// it meanwhile; otherwise retry with the value just seen.
			add
			{
				EventHandler<ErrorEventArgs> errOccuredHandler;
				EventHandler<ErrorEventArgs> currentHandler;
				errOccuredHandler = Error;
				do
				{
					currentHandler = errOccuredHandler;
					EventHandler<ErrorEventArgs> desiredHandler = (EventHandler<ErrorEventArgs>)Delegate.Combine(currentHandler, value);
					errOccuredHandler = System.Threading.Interlocked.CompareExchange(ref Error, desiredHandler, currentHandler);
				}
				while (errOccuredHandler != currentHandler);
			}
			remove
			{
				EventHandler<ErrorEventArgs> errOccuredHandler;
				EventHandler<ErrorEventArgs> currentHandler;
				errOccuredHandler = Error;
				do
				{
					currentHandler = errOccuredHandler;
					EventHandler<ErrorEventArgs> desiredHandler = (EventHandler<ErrorEventArgs>)Delegate.Remove(currentHandler, value);
					errOccuredHandler = System.Threading.Interlocked.CompareExchange(ref Error, desiredHandler, currentHandler);
				}
				while (errOccuredHandler != currentHandler);
			}
		}
		void OnError(Exception ex)
		{
			if (Error != null)
			{
				Error(this, new ErrorEventArgs() { Exception = ex });
			}
		}
		class MyTask
		{
			public MyTask(DateTime due, WaitCallback cb, object state)
			{
				// Stored in UTC so Remain can compare it directly with DateTime.UtcNow.
				this.DueTime = due.ToUniversalTime();
				this.Function = cb;
				this.State = state;
			}
			public DateTime DueTime { get; set; }
			public WaitCallback Function { get; set; }
			public object State { get; set; }
			/// <summary>
			/// Milliseconds until due, clamped to 0..Int32.MaxValue so the scanner's int cast stays
			/// in range. For example, a task due 1.5 s ahead gives 1500, and one already past gives
			/// 0, meaning run now. A task 30 days ahead (2,592,000,000 ms) is capped at
			/// 2,147,483,647.
			/// </summary>
			public double Remain
			{
				get
				{
					//计算剩余时间（毫秒）
					var poor = DueTime.Subtract(DateTime.UtcNow);
					var total = poor.TotalMilliseconds;
					if (total < 0)
						total = 0;
					return Math.Min(total, Int32.MaxValue);
				}
			}
		}

		//排序规则
		class MyTaskComparer : IComparer<MyTask>
		{
			public int Compare(MyTask x, MyTask y)
			{

				// Earlier due time sorts first, so the min-heap top is the next task to run; equal
				// times compare as 0.
				return x.DueTime.CompareTo(y.DueTime);
			}
		}
	}
}
