/*
 * Carries the details of an uploader service change: the unavailability exception, the descriptor
 * raising it, timing and size data, and a TryAgain flag the receiver sets.
 */
using System;
using CalnoRix.Configuration.Exceptions;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public class HRUploaderServiceUnavailableEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are stored only here; the remaining properties are set by callers.
        /// </summary>
        public HRUploaderServiceUnavailableEventArgs(ServiceUnavailableException exp,HRUploaderServiceDescriptor instance)
        {
            ExceptionDetails = exp;
            Descriptor = instance;
        }

        public ServiceUnavailableException ExceptionDetails { get; private set; }

        public HRUploaderServiceDescriptor Descriptor { get; private set; }

        //Tell the recieve where to send another retry
        public bool TryAgain { get; set; }

        public DateTime InvocationTime { get; set; }

        public int EnvelopSize { get; set; }

        public DateTime FailureTime { get; set; }

        public string FailedMethod { get; set; }
    }
}
