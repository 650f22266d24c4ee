/*
 * Shared base for incident responses: a response counts as successful from construction until
 * OnError marks it failed and stores error parameters built from the exception.
 */
using System;
using System.Runtime.Serialization;
using UserManagement.Exceptions;

namespace CalnoRix.ZalriVio.Incidents.Contracts {
    [DataContract]
    public class BaseIncidentResponse {
        public BaseIncidentResponse()
        {
            IsSuccess = true;
        }

        [DataMember]
        public bool IsSuccess { get; set; }
        [DataMember]
        public NotifierDescriptor NotifierDescriptor { get; set; }
        [DataMember]
        public ErrorParameters oException { get; set; }

        /// <summary>
        /// The service version that the web service client read from the reply's second result.
        /// </summary>
        public string WebServiceVersion { get; set; }

        public static ErrorParameters NewErrorParameters(Exception exp)
        {
            return new ErrorParameters(exp);
        }

        /// <summary>
        /// Sets the flag and the error together, so a failed response carries the exception's
        /// parameters for the caller.
        /// </summary>
        public void OnError(Exception exp)
        {
            IsSuccess = false;
            oException = new ErrorParameters(exp);
        }
    }
}
