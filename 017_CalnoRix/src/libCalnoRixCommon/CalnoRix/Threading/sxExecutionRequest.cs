using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace libCalnoRixCommon.CalnoRix.Threading
{
    /// <summary>
    /// A call of a method with its arguments that runs once, on whatever thread Run is called
    /// (a worker, a synchronization context, the main thread). Waiters see it through
    /// IAsyncResult; what the method returned or threw is kept for them.
    /// </summary>
    public class sxExecutionRequest : IAsyncResult
    {
        private readonly Delegate _method;
        private readonly object[] _args;
        private readonly ManualResetEvent _done = new ManualResetEvent(false);

        public sxExecutionRequest(Delegate method, params object[] args)
        {
            _method = method;
            _args = args;
        }

        public object Result { get; private set; }

        /// <summary>
        /// What the method threw, or null.
        /// </summary>
        public Exception Exception { get; private set; }

        public bool IsCompleted { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _done; }
        }

        public object AsyncState
        {
            get { return null; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        /// <summary>
        /// Runs the method and gives its result; a failure is kept in Exception, not thrown.
        /// </summary>
        public object Run()
        {
            try
            {
                Result = _method.DynamicInvoke(_args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Exception = e.InnerException;
            }
            catch (Exception e)
            {
                Exception = e;
            }
            finally
            {
                IsCompleted = true;
                _done.Set();
            }
            return Result;
        }

        /// <summary>
        /// Throws again what the method threw, if it threw.
        /// </summary>
        public void ThrowExceptionIfNeeds()
        {
            if (Exception != null)
                ExceptionDispatchInfo.Capture(Exception).Throw();
        }
    }
}
