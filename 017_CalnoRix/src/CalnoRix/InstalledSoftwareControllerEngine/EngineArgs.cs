/*
 * Event argument types that carry engine outcomes to listeners. One reports a machine that could
 * not be reached, with its exception and provider descriptor. One wraps a set of retrieved
 * software results. One reports a finished action with per-provider results, a message and an
 * operation code. Each type only stores what its constructor receives, and its properties stay
 * settable afterwards.
 */
using System;

using CalnoRix.Collections;
using CalnoRix.InstalledSoftwareControllerShared;

using Dashboards.Shared;


namespace CalnoRix.InstalledSoftwareControllerEngine
{
    public class MachineUnavailableEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are stored as given, with no null check on the exception or the descriptor.
        /// </summary>
        public MachineUnavailableEventArgs(Exception oException, ProviderDescriptor description)
        {
            Exception = oException;
            Description = description;
        }

        public Exception Exception { get; set; }
        public ProviderDescriptor Description { get; set; }
    }

    public class SoftwaresRetrievedEventArgs : EventArgs
    {
        public SoftwaresRetrievedEventArgs(SoftwaresResults results)
        {
            Results = results;
        }

        public SoftwaresResults Results { get; set; }
    }

    public class ActionCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Results is keyed by provider descriptor, so each provider holds at most one result
        /// value; the dictionary reference is stored, not copied.
        /// </summary>
        public ActionCompletedEventArgs(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> results, 
                                        string msg, InstalledSoftwareProviderOperationCode code)
        {
            Results = results;
            Message = msg;
            Code = code;
        }

        /// <summary>
        /// The final results
        /// </summary>
        public SynchronizedDictionary<ProviderDescriptor, ActionResultValue> Results { get; set; }

        /// <summary>
        /// The main message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The operation code
        /// </summary>
        public InstalledSoftwareProviderOperationCode Code { get; set; }
    }

}
