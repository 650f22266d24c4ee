/*
 * Exception type whose only constructor takes a message, with no inner exception.
 */
using System;
namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public class AgentInstallUpgradeException : Exception
    {
        public AgentInstallUpgradeException(string message) : base(message)
        { }
    }
}
