using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using log4net;

namespace CalnoRix.Threading
{
    /// <summary>
    /// A method that a runspace runs: once, after a delay (StartIn), or again and again
    /// (RepeatExecution). Begin hands it to its runspace. A suspended job does not run: begun while
    /// suspended, it waits for Resume; a timed job skips the ticks that come while it is suspended.
    /// An aborted job never runs again.
    /// </summary>
    public class Job
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Job));
        private static int s_LastId;

        private readonly object _sync = new object();
        private readonly ManualResetEvent _completed = new ManualResetEvent(true);
        private object[] _args = new object[0];
        private bool _beginPending;
        private Thread _runningThread;

        protected internal Job(Runspace runspace, Delegate method, object tag)
        {
            Id = Interlocked.Increment(ref s_LastId);
            Runspace = runspace;
            Method = method;
            Tag = tag;
            Name = method.Method.Name;
            Context = runspace.NewContext();
        }

        public int Id { get; private set; }

        public string Name { get; set; }

        public object Tag { get; set; }

        public Delegate Method { get; private set; }

        public Runspace Runspace { get; private set; }

        public JobContext Context { get; private set; }

        public bool IsAborted { get; private set; }

        public bool IsSuspended { get; private set; }

        /// <summary>
        /// The first run waits this long after Begin.
        /// </summary>
        public Job StartIn(TimeSpan dueIn)
        {
            Context.StartDelay = dueIn;
            return this;
        }

        /// <summary>
        /// Runs the job every interval after the first run; on a job already timed the new interval
        /// applies from the next tick.
        /// </summary>
        public Job RepeatExecution(TimeSpan interval)
        {
            Context.RepeatInterval = interval;
            Context.OnRepeatIntervalChanged();
            return this;
        }

        /// <summary>
        /// Hands the job with its arguments to the runspace (or, while suspended, keeps it until
        /// Resume). An aborted job is not handed on.
        /// </summary>
        public Job BeginCore(params object[] args)
        {
            lock (_sync)
            {
                if (IsAborted)
                    return this;
                _args = args ?? new object[0];
                _completed.Reset();
                if (IsSuspended)
                {
                    _beginPending = true;
                    return this;
                }
            }
            Runspace.Schedule(this);
            return this;
        }

        public void Suspend()
        {
            lock (_sync)
                IsSuspended = true;
        }

        /// <summary>
        /// Lets the job run again, and hands it on if it was begun while suspended.
        /// </summary>
        public void Resume()
        {
            bool schedule;
            lock (_sync)
            {
                IsSuspended = false;
                schedule = _beginPending && !IsAborted;
                _beginPending = false;
            }
            if (schedule)
                Runspace.Schedule(this);
        }

        /// <summary>
        /// Stops the job for good and waits up to timeoutMs for a run in progress to end.
        /// </summary>
        public void Abort(int timeoutMs)
        {
            lock (_sync)
            {
                if (IsAborted)
                    return;
                IsAborted = true;
                _beginPending = false;
                if (Context.State != JobState.Running)
                {
                    Context.State = JobState.Aborted;
                    _completed.Set();
                }
            }
            Runspace.Remove(this);
            // A job that aborts itself does not wait for its own run.
            if (_runningThread != Thread.CurrentThread)
                _completed.WaitOne(timeoutMs);
        }

        /// <summary>
        /// Blocks until the run begun last has ended (or the job was aborted).
        /// </summary>
        public void WaitForCompletion()
        {
            _completed.WaitOne();
        }

        /// <summary>
        /// Throws again what the last run threw, if it threw.
        /// </summary>
        public void ThrowExceptionIfNeeds()
        {
            Exception e = Context.Exception;
            if (e != null)
                ExceptionDispatchInfo.Capture(e).Throw();
        }

        internal void Queued()
        {
            // A run still going keeps its state, so the runspace does not start a second one.
            lock (_sync)
            {
                if (Context.State != JobState.Running)
                    Context.State = JobState.Queued;
            }
        }

        /// <summary>
        /// One run on the calling thread. What the method throws is kept in the context and
        /// logged, not passed on.
        /// </summary>
        internal void Run()
        {
            object[] args;
            lock (_sync)
            {
                if (IsAborted)
                    return;
                Context.State = JobState.Running;
                _runningThread = Thread.CurrentThread;
                args = _args;
            }

            try
            {
                Execute(args);
                Context.Exception = null;
            }
            catch (Exception e)
            {
                Context.Exception = e;
                _log.Error(string.Format("Job {0} ({1}) of runspace '{2}' failed.", Id, Name, Runspace.Name), e);
            }
            finally
            {
                bool leaves;
                lock (_sync)
                {
                    _runningThread = null;
                    leaves = IsAborted || !Context.IsRepetative;
                    Context.State = IsAborted ? JobState.Aborted : (Context.IsRepetative ? JobState.Queued : JobState.Completed);
                }
                // A waiter wakes only once the job has left its runspace, so a runspace disposed
                // right after does not abort a job that has completed.
                if (leaves)
                    Runspace.Remove(this);
                _completed.Set();
            }
        }

        protected virtual void Execute(object[] args)
        {
            try
            {
                Method.DynamicInvoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
