/*
 * An exception that can carry a SwitchToOfflineEventArgs in Request, alongside the standard
 * message and inner-exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    [Serializable]
    public class SwitchToOfflineException : Exception
    {
        public SwitchToOfflineException()
        {

        }

        public SwitchToOfflineException(string message) :
            base(message)
        {

        }

        public SwitchToOfflineException(string message, Exception inner) :
            base(message, inner)
        {

        }

        /// <summary>
        /// The args' Exp becomes the inner exception, so e must not be null because e.Exp is read
        /// before the body runs.
        /// </summary>
        public SwitchToOfflineException(string message, SwitchToOfflineEventArgs e) :
            base(message, e.Exp)
        {
            this.Request = e;
        }

        public SwitchToOfflineEventArgs Request { get; set; }

        /// <summary>
        /// Only base exception data is restored here, so Request is null after deserialization.
        /// </summary>
        protected SwitchToOfflineException(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {

        }
    }
}
