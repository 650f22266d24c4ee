/*
 * Contract that accepts weight configuration change requests. It runs from Start, which takes a
 * cancellation token, until Stop.
 */
using System.Threading;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges
{
    public interface IConfigurationChangeManager
    {
        void AddChangeRequest(AgentWeightConfigurationRequest request);
        void Start(CancellationToken token);
        void Stop();
    }
}
