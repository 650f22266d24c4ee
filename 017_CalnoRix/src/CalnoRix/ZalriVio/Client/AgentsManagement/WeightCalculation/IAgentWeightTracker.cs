/*
 * Contract exposing current and peak weight counts with increment, decrement and process calls. It
 * also has session increments and decrements that each return an int.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    public interface IAgentWeightTracker
    {
        int PeakWeightCount { get; }

        int CurrentWeightCount { get; }

        void Increment();
        void Decrement();

        void Process();

        int IncrementSession();
        int DecrementSession();
    }
}
