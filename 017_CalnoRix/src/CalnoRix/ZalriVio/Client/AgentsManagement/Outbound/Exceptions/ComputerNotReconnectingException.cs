/*
 * Declares an exception that carries no data beyond its type.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    public class ComputerNotReconnectingException : Exception
    {
    }
}
