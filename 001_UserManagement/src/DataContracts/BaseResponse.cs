using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Runtime.Serialization;
using UserManagement.Exceptions;

namespace UserManagement.DataContracts
{
    /// <summary>
    /// Base for every service response: errors travel in oException and user-facing notices in
    /// TorraBexMessages rather than as faults.
    /// </summary>
    [DataContract]
    public class BaseResponse
    {
        public BaseResponse()
        {
            // Starts with an empty list so callers can add notices without a null check.
            TorraBexMessages = new List<string>();
        }
        [DataMember]
        public ErrorParameters oException { get; set; }
        [DataMember]
        public List<string> TorraBexMessages { get; set; }
        /// <summary>
        /// Wraps an exception into the serializable error shape carried by oException.
        /// </summary>
        public static ErrorParameters NewErrorParameters(Exception exp)
        {
            ErrorParameters err = new ErrorParameters(exp);
            return err;
        }


    }

    
}
