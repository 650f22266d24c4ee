/*
 * Exception marking a session that is not authenticated, optionally wrapping an inner exception.
 */
using System;

namespace HorizonViewAccessor
{
   public class SessionNotAuthenticatedException : Exception
    {
        public SessionNotAuthenticatedException() { }
        public SessionNotAuthenticatedException(string message, Exception inner) : base(message, inner) { }
    }
}
