/*
 * Exception tied to the ADConnection involved, with a message and an inner exception. The
 * constructor rejects a null connection with ArgumentNullException, so ADConnection is never null.
 */
using System;

namespace CalnoRix.DS.Exceptions
{
    public class InvalidDomainIdentityException : Exception
    {
        private readonly ADConnection _adConnection;

        public InvalidDomainIdentityException(ADConnection adConnection, string message, Exception innerException) : base(message, innerException)
        {
            if (adConnection == null)
                throw new ArgumentNullException("adConnection");

            _adConnection = adConnection;
        }

        public ADConnection ADConnection
        {
            get { return _adConnection; }
        }
    }

}
