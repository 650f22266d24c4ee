/*
 * Exception type that takes an optional message and adds nothing else to Exception.
 */
using System;

namespace CalnoRix.Configuration.Exceptions
{
    public class ClientNotUpToDateException : Exception
    {
        public ClientNotUpToDateException()
        {


        }

        public ClientNotUpToDateException(String message) : base(message)
        {
        }
    }
}
