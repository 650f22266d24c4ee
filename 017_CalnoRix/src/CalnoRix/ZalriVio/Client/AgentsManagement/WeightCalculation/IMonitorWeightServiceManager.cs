/*
 * Extends the weight service contract with lifecycle and defensive-mode control. Init takes a
 * defensive-mode handler and a capacity, and Start and Stop follow. Defensive mode can be set,
 * checked, or tested for a given number of points removed.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.DefensiveMode;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    public interface IMonitorWeightServiceManager : IMonitorWeightServiceBase
    {
        int ProcessesCapacity { get; }

        bool IsDefensiveMode { get; }
        
        void Init(IDefensiveModeHandler defensiveModeHandler, int capacity);

        void Start();

        void Stop();

        void SetDefensiveMode(bool state);

        bool CheckIsDefensiveMode();

        bool CheckWhatIfIsDefensiveMode(int pointsRemoved);

        void Invalidate();
    }
}
