using System;
using CalnoRix.Configuration.Exceptions;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    /// <summary>
    /// The master service failed or was replaced: why, on which descriptor, and what the failed
    /// call was.
    /// </summary>
    public class MasterServiceUnavailableEventArgs : EventArgs
    {
        public MasterServiceUnavailableEventArgs(ServiceUnavailableException exceptionDetails, MasterServiceDescriptor descriptor)
        {
            ExceptionDetails = exceptionDetails;
            Descriptor = descriptor;
        }

        public ServiceUnavailableException ExceptionDetails { get; }

        public MasterServiceDescriptor Descriptor { get; }

        public DateTime InvocationTime { get; set; }

        public DateTime FailureTime { get; set; }

        public string FailedMethod { get; set; }

        /// <summary>The size of the last message sent to the service, when the client tracks it.</summary>
        public int EnvelopSize { get; set; }

        /// <summary>Set by a handler to keep the current service and retry rather than go offline.</summary>
        public bool TryAgain { get; set; }
    }
}
