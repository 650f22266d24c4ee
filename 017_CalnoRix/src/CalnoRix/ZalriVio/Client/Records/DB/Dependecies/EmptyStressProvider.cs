/*
 * A stress provider that does nothing: every lookup returns null, the queue and severity-change
 * calls do nothing, and neither event is ever raised.
 */
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.Records.DB.Dependecies
{
    public class EmptyStressProvider : IStressProvider, ICloneable
    {
        public event EventHandler<DelayedCounterStressEvaluationEventArgs> DelayedCounterStressEvaluation;
        public event EventHandler<RecordSeverityChangedEventArgs> RecordSeverityChanged;

        /// <summary>
        /// A fresh instance is enough for a clone, since the class keeps no state.
        /// </summary>
        public object Clone()
        {
            return new EmptyStressProvider();
        }

        public string GetRecordStressFilter(paRecord paRecord)
        {
            return null;
        }

        public FolderAlertSettings GetSeveritySettings(paRecord paRecord)
        {
            return null;
        }

        /// <summary>
        /// The out filter must be assigned before returning, so it is set to null to match the null
        /// result.
        /// </summary>
        public CachedCounterStressSettings GetStressSetting(paRecord paRecord, string counterName, out string recordStressFilter)
        {
            recordStressFilter = null;
            return null;
        }

        public void QueueDelayedStessEvaluation(paRecord record, string counterName, TimeSpan delay, CancellationToken cancellationToken)
        {
        }

        public void SeverityLevelChanged(RecordSeverityChangedEventArgs stressLevelChanges)
        {
        }
    }
}
