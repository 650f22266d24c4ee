/*
 * Extension information source operations on their own: starting and stopping an extension source,
 * changing its settings, and validating or fetching details of VM connection settings against an
 * agent connection. IAgentConnectionProvider declares the same five signatures without inheriting
 * this interface.
 */
using CalnoRix.ZalriVio.Hypervisors;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public interface IExtensionConnectionProvider
    {
        Task InitiateExtensionInformationSource(ExtensionInformationSource informationSource);
        Task TerminateExtensionInformationSource(ExtensionInformationSource informationSource);
        Task ChangeExtensionSourceSettings(ExtensionInformationSource informationSource);
        Task<ExtensionConnectionInfo> ValidateExtensionConnectionSettings(AgentConnection connection, VMConnectionSettings settings);
        Task<ExtensionConnectionInfo> GetExtensionConnectionInfoDetails(AgentConnection connection, VMConnectionSettings settings);
    }
}
