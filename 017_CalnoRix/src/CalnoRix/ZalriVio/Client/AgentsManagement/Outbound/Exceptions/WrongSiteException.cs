/*
 * Declares an exception that carries only a message.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    public class WrongSiteException : Exception
    {
        public WrongSiteException(string message) : base(message)
        {
            
        }
    }
}
