/*
 * Shared contract for monitor weight services. Agents are added from machine records, with a bool
 * result, and removed by id; per-agent counts move by table through Increment and Decrement.
 * Extension connections are updated with a weight or on disconnect. Totals for agents, extensions
 * and weight points are read back, along with points per agent and a configuration change manager.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    public interface IMonitorWeightServiceBase
    {
        int CurrentWeightPointsFromExtensions { get; }

        int AgentsConnected { get; }

        int ExtensionsConnected { get; }
        
        int CurrentWeightFromMachineCount { get;  }

        void UpdateAgentExtensionSnapShot(IExtensionConnectionRecord connection, double weight);

        bool AddAgent(paMachineRecord record);

        void RemoveAgent(string agentId);

        void Increment(string agentId, string table);

        void Decrement(string agentId, string table);

        void UpdateAgentExtensionDisconnect(IExtensionConnectionRecord connection);

        int GetPointsByAgent(string agentId);

        IConfigurationChangeManager GetConfigurationChangeManager();
    }
}
