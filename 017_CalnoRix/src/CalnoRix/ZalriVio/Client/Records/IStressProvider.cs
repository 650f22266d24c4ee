/*
 * Provides stress settings for a record and counter, returning the record's stress filter through
 * an out parameter. It queues delayed stress evaluations, each with a delay and a cancellation
 * token. Results and severity changes are delivered through two events. It is ICloneable.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.Records
{
    public interface IStressProvider : ICloneable
    {
        CachedCounterStressSettings GetStressSetting(paRecord paRecord, string counterName, out string recordStressFilter);
        string GetRecordStressFilter(paRecord paRecord);
        void QueueDelayedStessEvaluation(paRecord record, string counterName, TimeSpan delay, CancellationToken cancellationToken);
        FolderAlertSettings GetSeveritySettings(paRecord paRecord);
        event EventHandler<RecordSeverityChangedEventArgs> RecordSeverityChanged;
        event EventHandler<DB.DelayedCounterStressEvaluationEventArgs> DelayedCounterStressEvaluation;
        void SeverityLevelChanged(RecordSeverityChangedEventArgs stressLevelChanges);
    }
}
