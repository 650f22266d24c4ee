/*
 * Carries the exception a timer callback threw to error subscribers.
 */
using System;

namespace CalnoRix.General.Timers
{
    public class ErrorEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }
}
