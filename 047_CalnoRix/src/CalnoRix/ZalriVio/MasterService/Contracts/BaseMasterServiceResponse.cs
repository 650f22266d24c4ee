/*
 * Base reply contract for the master service that reports success by default and records a failure
 * through OnError. Callers read IsSuccess first and read oException only after a failure.
 */
using System;
using UserManagement.Exceptions;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.MasterService.Contracts
{
    [DataContract]
    public class BaseMasterServiceResponse
    {
        #region Ctor
        public BaseMasterServiceResponse()
        {
            // New responses count as successful until OnError runs, so a handler that never fails
            // needs no extra step.
            IsSuccess = true;
            NotifierDescriptor = new MasterDescriptor();
        }
        #endregion
        #region Public Properties
        [DataMember]
        public bool IsSuccess
        {
            get;
            set;
        }

        [DataMember]
        public ErrorParameters oException
        {
            get;
            set;
        }

        [DataMember]
        public MasterDescriptor NotifierDescriptor
        {
            get;
            set;
        }

        #endregion



        /// <summary>
        /// Wraps an exception without changing any response's state, unlike OnError.
        /// </summary>
        public static ErrorParameters NewErrorParameters(Exception exp)
        {
            return new ErrorParameters(exp);
        }
        public void OnError(Exception exp)
        {
            // Clearing the flag and storing the wrapped exception together keeps IsSuccess and
            // oException consistent.
            IsSuccess = false;
            oException = new ErrorParameters(exp);
        }
    }
}
