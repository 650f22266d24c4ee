/*
 * Message-only exception that AllocateConnection throws when it cannot allocate yet.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    class AllocatorNotReadyException : Exception
    {
        public AllocatorNotReadyException(string message) : base(message)
        {
        }
    }
}
