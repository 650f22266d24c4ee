/*
 * Defines an exception type that carries only a caller-supplied message.
 */
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Exceptions
{
    public class SiteForDomainNotFoundException : Exception
    {
        public SiteForDomainNotFoundException(string message) :
            base(message)
        {
        }
    }
}
