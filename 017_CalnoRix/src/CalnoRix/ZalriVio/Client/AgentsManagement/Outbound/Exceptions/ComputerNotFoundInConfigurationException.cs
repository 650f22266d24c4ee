using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions
{
    /// <summary>
    /// Represents an exception that indicates the requested computer was not found in configuration
    /// </summary>
    public class ComputerNotFoundInConfigurationException : Exception
    {
        /// <summary>
        /// Always uses the same fixed message, so the message carries no detail about which
        /// computer was missing.
        /// </summary>
        public ComputerNotFoundInConfigurationException() : base("Computer was not found in configuration")
        {
        }
    }
}
