using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    /// <summary>
    /// More about a connection to make: the extension connection an outbound agent connection is
    /// opened for.
    /// </summary>
    public class AgentConnectionBuilderAdditionalInfo
    {
        public Guid? ExtensionConnectionId { get; set; }
    }
}
