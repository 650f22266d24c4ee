using System;

namespace libCalnoRixCommon.CalnoRix.Threading
{
    /// <summary>
    /// The request that a background worker is about to run or has run.
    /// </summary>
    public class ExecutingEventArgs : EventArgs
    {
        public ExecutingEventArgs(sxExecutionRequest request)
        {
            Request = request;
        }

        public sxExecutionRequest Request { get; private set; }
    }
}
