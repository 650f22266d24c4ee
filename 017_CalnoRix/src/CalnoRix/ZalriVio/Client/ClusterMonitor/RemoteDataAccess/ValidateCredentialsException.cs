/*
 * Exception that pairs its message with a ValidateCredentialsErrorCode value, so handlers can
 * branch on the enum instead of parsing text. The constructor takes the code first and the message
 * second, which is the reverse of ServerBusyException. The public setter allows the code to be
 * changed after construction.
 */
using CalnoRix.ZalriVio.Client.Enums;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class ValidateCredentialsException : Exception
    {
        private CalnoRix.ZalriVio.Client.Enums.ValidateCredentialsErrorCode validateCredentialsErrorCode;

        public CalnoRix.ZalriVio.Client.Enums.ValidateCredentialsErrorCode ValidateCredentialsErrorCode
        {
            get
            {
                return this.validateCredentialsErrorCode;
            }
            set
            {
                this.validateCredentialsErrorCode = value;
            }
        }

        public ValidateCredentialsException(CalnoRix.ZalriVio.Client.Enums.ValidateCredentialsErrorCode errorCode, string message) : base(message)
        {
            this.ValidateCredentialsErrorCode = errorCode;
        }
    }
}
