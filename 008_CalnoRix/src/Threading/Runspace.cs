using System;
using CalnoRix.Threading.Declarations;
using CalnoRix.Threading.Jobs;

namespace CalnoRix.Threading
{
    /// <summary>
    /// Where jobs run. Create makes a job of a method; the job's Begin comes back here, and each
    /// kind of runspace decides in DoQueue (a job to run now) and DoTimeJob (a job with a start
    /// delay or a repeat interval) on which thread it runs. Disposing aborts the jobs still held.
    /// Runspaces are made through RunspaceFactory.Create, which names them.
    /// </summary>
    public abstract class Runspace : IDisposable
    {
        private readonly JobCollection _jobs = new JobCollection();
        private string _name;
        private bool _disposed;

        protected Runspace()
        {
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnNameChanged();
            }
        }

        /// <summary>
        /// The jobs begun and not yet done (a repeating job stays until aborted).
        /// </summary>
        public Job[] GetJobs()
        {
            lock (_jobs)
                return _jobs.ToArray();
        }

        public ActionJob Create(JobActionMethod method, object tag = null)
        {
            return new ActionJob(this, method, tag);
        }

        public ActionJob<T> Create<T>(JobActionMethod<T> method)
        {
            return new ActionJob<T>(this, method);
        }

        public ActionJob<T1, T2> Create<T1, T2>(JobActionMethod<T1, T2> method)
        {
            return new ActionJob<T1, T2>(this, method);
        }

        /// <summary>
        /// Runs one run of the job on the calling thread.
        /// </summary>
        protected static void Invoke(Job job)
        {
            job.Run();
        }

        protected abstract void DoQueue(Job job);

        protected abstract void DoTimeJob(Job job, TimeSpan dueIn, TimeSpan interval);

        protected virtual JobContext CreateContext()
        {
            return new JobContext();
        }

        protected virtual void OnNameChanged()
        {
        }

        /// <summary>
        /// Called when a job leaves this runspace (done or aborted) before it could run.
        /// </summary>
        protected virtual void OnJobRemoved(Job job)
        {
        }

        protected virtual void OnDisposing(bool managed)
        {
        }

        /// <summary>
        /// Logs a failure of the runspace's own (a job that could not be run) under its type.
        /// </summary>
        protected void LogError(string message, Exception ex)
        {
            log4net.LogManager.GetLogger(GetType()).Error((Name ?? GetType().Name) + ": " + message, ex);
        }

        internal JobContext NewContext()
        {
            return CreateContext();
        }

        /// <summary>
        /// A job with a start delay or a repeat interval is timed; any other is queued at once.
        /// </summary>
        internal void Schedule(Job job)
        {
            if (_disposed)
                throw new ObjectDisposedException(Name ?? GetType().Name);
            lock (_jobs)
            {
                _jobs.Remove(job);
                _jobs.Add(job);
            }
            job.Queued();
            if (job.Context.StartDelay != TimeSpan.Zero || job.Context.IsRepetative)
                DoTimeJob(job, job.Context.StartDelay, job.Context.RepeatInterval);
            else
                DoQueue(job);
        }

        internal void Remove(Job job)
        {
            lock (_jobs)
                _jobs.Remove(job);
            job.Context.Release();
            OnJobRemoved(job);
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            foreach (Job job in GetJobs())
                job.Abort(0);
            OnDisposing(true);
            RunspaceFactory.Forget(this);
            GC.SuppressFinalize(this);
        }
    }
}
