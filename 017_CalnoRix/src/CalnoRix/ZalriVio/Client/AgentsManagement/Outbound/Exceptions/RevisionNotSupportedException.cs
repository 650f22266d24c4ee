/*
 * Declares an exception that carries, besides its message, the rejected revision number, which is
 * exposed read-only through Revision.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    public class RevisionNotSupportedException : Exception
    {
        private readonly int _revision;

        public RevisionNotSupportedException(string message, int revision) : base(message)
        {
            _revision = revision;
        }

        public int Revision => _revision;
    }
}
