/*
 * Defines an exception type with no message or data of its own.
 */
using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.Exceptions
{
    public class UserByUpnNotFoundException : Exception
    {
        public UserByUpnNotFoundException()
        { }
    }
}
