/*
 * Holds repetitive jobs in a container and thread jobs in a list, each under its own lock, along
 * with a running flag. A job registered while the scheduler is running starts at once; otherwise
 * Start starts the container and resumes every thread job, and Stop stops the container and aborts
 * each thread job.
 */
namespace CalnoRix.ZalriVio.Client
{
	using CalnoRix.Threading;
	using System.Collections.Generic;
	using System.Linq;

	public class SystemTaskScheduler : ITaskScheduler
	{
		#region Data members

		private RepetitiveJobContainer _JobContainer;
		private object _RepetetiveJobWaitObj = new object();

		private List<Job> _ThreadJobContainer;
		private object _ThreadJobWaitObj = new object();
		private bool _IsRunning = false;

		#endregion

		#region Constructor

		public SystemTaskScheduler()
		{
			_JobContainer = new RepetitiveJobContainer();
			_ThreadJobContainer = new List<Job>();
		}

		#endregion

		#region ITaskScheduler Members

		public void RegisterJob(Job job)
		{
			lock (_ThreadJobWaitObj)
			{
				_ThreadJobContainer.Add(job);
				// BeginCore runs on every job at registration, but Resume runs only if the
				// scheduler is already running.
				job.BeginCore();
				if (_IsRunning)
					job.Resume();
			}
		}

		public void RegisterRepetetiveJob(IRepetitiveJob job)
		{
			lock (_RepetetiveJobWaitObj)
			{
				_JobContainer.Add(job);
				if (_IsRunning)
					job.Start();
			}
		}

		public void Start()
		{
			// Start and Stop take both locks in the same order, repetitive then thread, and set
			// the flag only once every job has been handled.
			lock (_RepetetiveJobWaitObj)
			{
				lock (_ThreadJobWaitObj)
				{
					_JobContainer.Start();
					foreach (Job job in _ThreadJobContainer)
					{
						job.Resume();
					}
					_IsRunning = true;
				}

			}
		}

		public void Stop()
		{
			lock (_RepetetiveJobWaitObj)
			{
				lock (_ThreadJobWaitObj)
				{
					_JobContainer.Stop();
					foreach (Job job in _ThreadJobContainer)
					{
						job.Abort(10000);
					}
					_IsRunning = false;
				}
			}
		}

		public IRepetitiveJob GetRepetetiveJob<T>() where T: IRepetitiveJob
		{
			return _JobContainer.OfType<T>().FirstOrDefault();
		}

        /// <summary>
        /// A repetitive job is stopped before it leaves the container; null skips the stop and goes
        /// straight to Remove.
        /// </summary>
        public bool Remove(IRepetitiveJob job)
        {
            if (job != null) { job.Stop(); }
            return _JobContainer.Remove(job);
        }

        /// <summary>
        /// Removes the job from the list without aborting it and without taking the thread-job
        /// lock.
        /// </summary>
        public bool Remove(Job job)
        {
            return _ThreadJobContainer.Remove(job);
        }
        #endregion
    }
}
