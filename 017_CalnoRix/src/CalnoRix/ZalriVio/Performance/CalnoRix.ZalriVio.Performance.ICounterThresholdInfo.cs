/*
 * Contract for the threshold state of a performance counter: its severity, its status (None,
 * Pending or InStress), when it was crossed and with what value, and where its settings live.
 * Update takes either a numeric value or an already decided crossed flag; Reset clears the state.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public interface ICounterThresholdInfo
    {
        CalnoRix.Common.eSeverityLevel SeverityType { get; }

        ThresholdStatus ThresholdStatus { get; }

        System.DateTime CrossTimestamp { get; }

        int LoadValue { get; }

        double CrossedValue { get; }

        string SettingsLocation { get; }

        double ValueWhenCrossed { get; }

        void Reset();

        void Update(PerfCounter counter, CalnoRix.ZalriVio.Client.CounterThresholdDescriptor config, double value, string definedOn);

        void Update(PerfCounter counter, CalnoRix.ZalriVio.Client.CounterThresholdDescriptor config, bool crossed, string definedOn);

        void DismmissRevisitRequest();
    }
}
