using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    /// <summary>
    /// Raised when the current session has no organization to work for.
    /// </summary>
    public class NoOrganizationAvailableException : Exception
    {
        public NoOrganizationAvailableException(string message) : base(message)
        {
        }
    }
}
