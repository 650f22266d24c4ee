/*
 * Contract with a single call that handles defensive mode under a cancellation token.
 */
using System.Threading;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.DefensiveMode
{
    public interface IDefensiveModeHandler
    {
        void HandleDefensiveMode(CancellationToken token);
    }
}
