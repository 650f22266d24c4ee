using System;
using System.Threading;

namespace CalnoRix.Threading
{
    /// <summary>
    /// The state and timing of one job. A job runs once at once unless StartIn delays it or
    /// RepeatExecution sets an interval; an infinite interval (the default) means no repeat.
    /// </summary>
    public class JobContext
    {
        public JobContext()
        {
            State = JobState.Created;
            StartDelay = TimeSpan.Zero;
            RepeatInterval = Timeout.InfiniteTimeSpan;
        }

        public JobState State { get; internal set; }

        public TimeSpan StartDelay { get; internal set; }

        public TimeSpan RepeatInterval { get; internal set; }

        public bool IsRepetative
        {
            get { return RepeatInterval != Timeout.InfiniteTimeSpan && RepeatInterval > TimeSpan.Zero; }
        }

        /// <summary>
        /// What the last run threw, or null when it ended well.
        /// </summary>
        public Exception Exception { get; internal set; }

        /// <summary>
        /// Called when RepeatExecution changes the interval of a job that is already timed.
        /// </summary>
        protected internal virtual void OnRepeatIntervalChanged()
        {
        }

        /// <summary>
        /// Called once the job leaves its runspace (its last run is done, or it was aborted).
        /// </summary>
        protected internal virtual void Release()
        {
        }
    }
}
