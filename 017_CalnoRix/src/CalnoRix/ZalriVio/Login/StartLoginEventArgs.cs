/*
 * Coordinates a login between the thread that runs it and the threads that wait for it, using one
 * manual-reset event. Reset clears the results and unsignals the event. The worker fills the
 * result fields, then calls Set, and waiters blocked in WaitForCompletion go on to read them.
 * AsyncLogOffState wraps a log-off wait in the same way, optionally bound to an OperationRequest's
 * wait handle.
 */
using System;
using System.Threading;
using ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Login
{
    public class StartLoginEventArgs : EventArgs
    {
        public ManualResetEvent CompleteEvent = new ManualResetEvent(false);

        public bool bBadCreds { get; set; }
        public bool LoginSuccess { get; set; }
        public AsyncLogOffState LogOffState { get; set; }
        public Exception LogonException { get; set; }
        public bool AdvancedLoginFailed { get; set; }
        public bool MakLoginFailed { get; set; }

        /// <summary>
        /// A zero timeout only polls the event, so this is true from Reset until Set.
        /// </summary>
        public bool IsInLoginProcess { get { return !CompleteEvent.WaitOne(0, false); } }

        /// <summary>
        /// Reset clears bBadCreds, LoginSuccess, LogOffState and LogonException, then unsignals the
        /// event so new waiters block.
        /// </summary>
        public void Reset()
        {
            bBadCreds = false;
            LoginSuccess = false;
            LogOffState = null;
            LogonException = null;
            CompleteEvent.Reset();
        }

        public void Set()
        {
            CompleteEvent.Set();
        }

        public void WaitForCompletion()
        {
            CompleteEvent.WaitOne();
        }

        /// <summary>
        /// Callers use this after WaitForCompletion to raise any exception the login thread stored.
        /// </summary>
        public void ThrowExceptionIfNeeds()
        {
            if (LogonException != null)
            {
                throw LogonException;
            }
        }
    }

    public class AsyncLogOffState
    {
        private OperationRequest _request;
        
        public AsyncLogOffState()
        {
            ResetEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// The request's own wait handle is shared here, so completion of the request releases
        /// WaitForCompletion.
        /// </summary>
        public AsyncLogOffState(OperationRequest request)
        {
            _request = request;
            ResetEvent = request.WaitHandle;
        }
        
        public bool IsSucess { get; set; }
        public Exception Exception { get; set; }
        public ManualResetEvent ResetEvent { get; private set; }

        /// <summary>
        /// This blocks until the handle is signalled, then copies Success from the request's
        /// response. An exception is built only on failure with a non-empty ErrorDescription. A
        /// null response leaves IsSucess and Exception as they were.
        /// </summary>
        public void WaitForCompletion()
        {
            ResetEvent.WaitOne();
            if (_request != null)
            {
                if (_request.Response != null)
                {
                    IsSucess = _request.Response.Success;
                    if (!IsSucess)
                    {
                        if (string.IsNullOrEmpty(_request.Response.ErrorDescription) == false)
                        {
                            Exception = new Exception(_request.Response.ErrorDescription);
                        }
                    }
                }
            }
        }
    }
}
