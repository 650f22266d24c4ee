/*
 * Fetches alert and stress settings for records from AlertsFactory.Current, and relays severity
 * changes and delayed stress evaluations as events. GetStressSetting reads the named property as a
 * PerfCounter and asks the factory for its cached settings. QueueDelayedStessEvaluation waits on a
 * background task and then raises DelayedCounterStressEvaluation. SeverityLevelChanged fills in
 * stress level settings when they are missing, then raises RecordSeverityChanged. Clone returns a
 * new instance with no subscribers.
 */
using System;
using System.Reflection;
using CalnoRix.ZalriVio.Performance;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Common;



namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordsStressProvider : IStressProvider, ICloneable
	{
		#region Members

		private static readonly ILog LOG = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		public event EventHandler<RecordSeverityChangedEventArgs> RecordSeverityChanged;

        /// <summary>
        /// An event indicating that a counter updated and is having a delay. 
        /// </summary>
        public event EventHandler<DelayedCounterStressEvaluationEventArgs> DelayedCounterStressEvaluation;

        #endregion Members

        #region IStressProvider Members

        public virtual string GetRecordStressFilter(paRecord record)
		{
            return AlertsFactory.Current.GetRecordFilter(record);
        }

        public virtual FolderAlertSettings GetSeveritySettings(paRecord record)
		{
            return AlertsFactory.Current.GetFolderAlertSettings(record);
        }

        public virtual CachedCounterStressSettings GetStressSetting(paRecord record, string counterName, out string recordStressFilter)
		{
            // A property value that is not a PerfCounter reaches the factory as null.
            var counter = record.Properties[counterName].Value as PerfCounter;
            return AlertsFactory.Current.GetCachedCounterStressSettings(counter, out recordStressFilter);
        }

        public virtual void QueueDelayedStessEvaluation(paRecord record, string counterName, TimeSpan delay, CancellationToken cancellationToken)
		{
			// The id string is captured now, before the wait.
			string recId = record.recordGuid.ToString();

			Task.Run(async () =>
				{
					// If the token is cancelled during the wait, Task.Delay throws and ends the
					// task without raising the event; the check below covers cancellation that
					// arrives just after the delay completes.
					await Task.Delay(delay, cancellationToken);
					if (!cancellationToken.IsCancellationRequested)
					{
                        // The event is raised on a thread-pool thread, not the caller's. It is
                        // skipped when the record was disposed during the wait.
                        if (record.IsDisposed == false && DelayedCounterStressEvaluation != null)
                            DelayedCounterStressEvaluation(this, new DelayedCounterStressEvaluationEventArgs(record.EntityName, recId, counterName));

					}
				});
		}

        public virtual void SeverityLevelChanged(RecordSeverityChangedEventArgs e)
		{
			// Runs only when the caller gave no settings. NewSeverity is converted to an int load
			// level. With no folder settings, null is applied.
			if (e.StressLevelSettings == null)
			{
				eRecordSeverityLevel severityLevel = eRecordSeverityLevel.None;
				FolderStressLevelSettings stressSettings = null;
				FolderAlertSettings severitySettings = GetSeveritySettings(e.Record);
				if (severitySettings != null)
					stressSettings = severitySettings.GetLevelForLoad(Convert.ToInt32(e.NewSeverity), out severityLevel);


				e.ApplyStressLevelSettings(stressSettings);

			}

			// Raised whether or not settings were filled in above.
			if (RecordSeverityChanged != null)
				RecordSeverityChanged(this, e);

		}

		#endregion IStressProvider Members

		#region ICloneable Members

		public virtual object Clone()
		{
			return(new RecordsStressProvider());
		}

		#endregion ICloneable Members
	}
}
