/*
 * Tracks one cloud request for a script descriptor, which a caller can wait on or subscribe to.
 * The wait handle starts unsignaled. SetResult records the outcome, signals the handle so that
 * waiters and IsCompleted see completion, and then raises Completed. Exceptions thrown by handlers
 * are logged and not rethrown.
 */
using System;
using System.Threading;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public class SBACloudRequest
    {
        public SBACloudRequest(SBACloudRequestType type, SBADescriptor desc)
        {
            RequestType = type;
            WaitHandle = new ManualResetEvent(false);
            SBADescriptor = desc;
        }

        public SBACloudRequestType RequestType { get; private set; }
        public ManualResetEvent WaitHandle { get; private set; }
        public SBADescriptor SBADescriptor { get; private set; }
        public bool Success { get; private set; }
        public string ErrorMessage { get; private set; }
        /// <summary>
        /// A zero-timeout wait only polls whether the handle is signaled, without blocking.
        /// </summary>
        public bool IsCompleted { get { return WaitHandle.WaitOne(0); } }

        /// <summary>
        /// Completed's custom accessors combine handlers into this delegate, so SetResult can
        /// invoke it directly.
        /// </summary>
        private EventHandler _completedEventHandlers;
        public event EventHandler Completed
        {
            add { _completedEventHandlers += value; }
            remove { _completedEventHandlers -= value; }
        }
        public bool IsBackgroundOperation { get; set; }

        public void SetSuccess()
        {
            SetResult(true, null);
        }
        /// <summary>
        /// Only the exception's message is kept, and a null exp would throw here.
        /// </summary>
        public void SetError(Exception exp)
        {
            SetResult(false, exp.Message);
        }
        public void SetResult(bool sucess, string errorMessage)
        {
            Success = sucess;
            ErrorMessage = errorMessage;
            // The handle is set before handlers run, so a handler that reads IsCompleted sees
            // true.
            WaitHandle.Set();

            try
            {
                if (_completedEventHandlers != null)
                    _completedEventHandlers(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                ZalriVioStore.Log.Error(string.Format("An error occurred while completing Cloud {0} request. Operation succeeded: {1}", RequestType, Success), e);
            }
        }
        
        public bool IsInstalling { get; set; }
    }
}
