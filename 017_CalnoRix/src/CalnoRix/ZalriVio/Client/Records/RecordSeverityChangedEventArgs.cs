/*
 * Event data for two kinds of record change. For a severity change, the new level and stress load
 * weight are read from the record when the object is built. For a scoring change, the caller
 * supplies both the old and new values. A severity change may also carry the
 * FolderStressLevelSettings that matched, set through the second constructor or later through
 * ApplyStressLevelSettings.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordSeverityChangedEventArgs
    {
        private CalnoRix.Common.eRecordSeverityLevel _oldSeverity;
        private CalnoRix.Common.eRecordSeverityLevel _newSeverity;
        private int _stressLoadWeight;
        private SeverityUpdateReason _reason;
        private paRecord _record;
        private FolderStressLevelSettings _stressLevelSettings;

        /// <summary>
        /// NewSeverity and StressLoadWeight are snapshots taken here, so later changes to the
        /// record do not show in this object; a null record throws.
        /// </summary>
        public RecordSeverityChangedEventArgs(paRecord record, eRecordSeverityLevel oldSeverity, SeverityUpdateReason reason)
        {
            this.Record = record;
            this.OldSeverity = oldSeverity;
            NewSeverity = record.RecordSeverityLevel;
            StressLoadWeight = record.StressLoadValue;
            Reason = reason;
        }
        /// <summary>
        /// Chains to the first constructor with reason ValueChanged, so data built from a settings
        /// match always reports a value change.
        /// </summary>
        public RecordSeverityChangedEventArgs(paRecord record, eRecordSeverityLevel oldSeverity, FolderStressLevelSettings match) : this(record, oldSeverity, SeverityUpdateReason.ValueChanged)
        {
            StressLevelSettings = match;
        }



        public eRecordSeverityLevel OldSeverity
        {
            get => _oldSeverity;
            set => _oldSeverity = value;
        }

        public eRecordSeverityLevel NewSeverity
        {
            get => _newSeverity;
            set => _newSeverity = value;
        }

        public int StressLoadWeight
        {
            get => _stressLoadWeight;
            set => _stressLoadWeight = value;
        }

        public SeverityUpdateReason Reason
        {
            get => _reason;
            set => _reason = value;
        }

        public paRecord Record
        {
            get => _record;
            set => _record = value;
        }

        /// <summary>
        /// Null unless set by the second constructor or by ApplyStressLevelSettings, which are the
        /// only ways to change it from outside.
        /// </summary>
        public FolderStressLevelSettings StressLevelSettings
        {
            get => _stressLevelSettings;
            private set => _stressLevelSettings = value;
        }

        public void ApplyStressLevelSettings(FolderStressLevelSettings stressLevelSettings)
        {
            StressLevelSettings = stressLevelSettings;
        }
    }

    /// <summary>
    /// Unlike the severity data, NewSeverity here is taken from the caller and not read from the
    /// record.
    /// </summary>
    public class RecordScoringChangedEventArgs
    {
        private eScoringValue _oldSeverity;
        private eScoringValue _newSeverity;
        private paRecord _record;

        public RecordScoringChangedEventArgs(paRecord record, eScoringValue oldSeverity, eScoringValue newSeverity)
        {
            this.Record = record;
            this.OldSeverity = oldSeverity;
            NewSeverity = newSeverity;
        }

        public eScoringValue OldSeverity
        {
            get => _oldSeverity;
            set => _oldSeverity = value;
        }

        public eScoringValue NewSeverity
        {
            get => _newSeverity;
            set => _newSeverity = value;
        }

        public paRecord Record
        {
            get => _record;
            set => _record = value;
        }
    }
}
