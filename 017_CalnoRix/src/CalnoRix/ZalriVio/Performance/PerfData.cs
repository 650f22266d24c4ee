using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// A performance value with its recent history and statistics. A value that could not be
    /// read is not a number but a tag: N/A when the counter has no data, ERR when reading it
    /// failed.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class PerfData : IComparable, IComparableFieldValue
    {
        public const int DefaultHistoryLength = 50;

        /// <summary>No data for the counter.</summary>
        public static readonly PerfData NA = new PerfData { Tag = "N/A" };

        /// <summary>Reading the counter failed.</summary>
        public static readonly PerfData ERR = new PerfData { Tag = "ERR" };

        /// <summary>Sent to clear a counter; compared by reference.</summary>
        public static readonly PerfData Reset = new PerfData { Tag = "RESET" };

        /// <summary>Sent to remove a counter's value altogether.</summary>
        public static readonly PerfData NullData = new PerfData { Tag = "NULL" };

        protected float _fMaxValue;
        protected float _fMinValue;
        protected float _fMaxInHistory;
        protected float _fAvarageValue;
        protected float _fAvarageInHistory;
        protected int _iHistoryLength;
        protected Queue<HistoryValue> _History;
        private long samples;

        /// <summary>The last sample pushed out of the history.</summary>
        public HistoryValue _oLastRemovedFromQueue;

        /// <summary>What an update changed.</summary>
        [Flags]
        public enum PropertyChangeFlags
        {
            None = 0,
            CurrentValue = 1,
            AverageValue = 2,
            AverageValueInHistory = 4,
            MaxValue = 8,
            MinValue = 16,
            MaxInHistory = 32,
        }

        /// <summary>The largest sample in the history and when it was taken.</summary>
        protected struct MaxInHistoryRef
        {
            public float Value;
            public DateTime TimeStamp;
        }

        protected MaxInHistoryRef maxInHistRef;
        protected int sampleSize;
        protected float lastSignificantAVG;

        /// <summary>A change of the value by no more than this is not a new sample.</summary>
        protected float fCriticalValueDelta;

        protected bool _isCounfigurableStressCounter;

        public PerfData()
            : this(DefaultHistoryLength)
        {
        }

        public PerfData(int historyLength)
        {
            _iHistoryLength = historyLength;
        }

        [DataMember]
        [ProtoMember(1)]
        public string Tag { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public HistoryValue LastValue { get; set; }

        public float fCurrentValue
        {
            get { return LastValue == null ? 0f : LastValue.Value; }
        }

        [DataMember]
        [ProtoMember(3)]
        public float fMaxValue { get { return _fMaxValue; } set { _fMaxValue = value; } }

        [DataMember]
        [ProtoMember(4)]
        public float fMinValue { get { return _fMinValue; } set { _fMinValue = value; } }

        [DataMember]
        [ProtoMember(5)]
        public float fMaxInHistory { get { return _fMaxInHistory; } set { _fMaxInHistory = value; } }

        [DataMember]
        [ProtoMember(6)]
        public float fAvarageValue { get { return _fAvarageValue; } set { _fAvarageValue = value; } }

        [DataMember]
        [ProtoMember(7)]
        public float fAvarageInHistory { get { return _fAvarageInHistory; } set { _fAvarageInHistory = value; } }

        public virtual eSeverityLevel SeverityLevel { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public int SeverityLevelValue
        {
            get { return (int)SeverityLevel; }
            set { SeverityLevel = (eSeverityLevel)value; }
        }

        /// <summary>The most samples the history keeps.</summary>
        [DataMember]
        [ProtoMember(9)]
        public int HistorySize
        {
            get { return _iHistoryLength; }
            set { _iHistoryLength = value; }
        }

        /// <summary>The kept samples, oldest first.</summary>
        [DataMember]
        [ProtoMember(10)]
        public HistoryValue[] HistorySamples
        {
            get { return _History == null ? new HistoryValue[0] : _History.ToArray(); }
            set { _History = value == null ? null : new Queue<HistoryValue>(value); }
        }

        public bool IsDisabled()
        {
            return Tag == NA.Tag;
        }

        public bool IsFaulted()
        {
            return Tag == ERR.Tag;
        }

        /// <summary>
        /// A measured value: a sample was taken and the data is neither N/A nor ERR.
        /// </summary>
        public bool IsRealData()
        {
            return LastValue != null && !IsDisabled() && !IsFaulted();
        }

        /// <summary>
        /// Takes a new sample (see UpdateValueInternal). Returns whether the current value changed.
        /// </summary>
        public bool UpdateValue(float fValue)
        {
            return UpdateValue(fValue, null);
        }

        public virtual bool UpdateValue(float fValue, ITimeProvider timeProvider)
        {
            return (UpdateValueInternal(fValue, fCriticalValueDelta, timeProvider) & PropertyChangeFlags.CurrentValue) != 0;
        }

        /// <summary>How the counter's updates are rated (the field's CounterUpdateBehavior setting).</summary>
        protected void Init(CounterUpdateBehavior behavior)
        {
            _isCounfigurableStressCounter = behavior != null && behavior.IsCounfigurableStressCounter;
        }

        /// <summary>
        /// Takes a new sample stamped by the time provider (the local clock without one): a value
        /// within criticalDelta of the current one is no new sample. Otherwise it becomes the
        /// current value, enters the history (the oldest sample leaves once the history is full)
        /// and updates the statistics. The tag is left as it is. Returns what changed.
        /// </summary>
        protected PropertyChangeFlags UpdateValueInternal(float fValue, float criticalDelta, ITimeProvider timeProvider)
        {
            var sample = new HistoryValue(fValue);
            if (timeProvider != null)
            {
                sample.TimeStamp = timeProvider.Now();
            }
            if (sample.IsInsignificant(LastValue, criticalDelta))
            {
                return PropertyChangeFlags.None;
            }
            var changed = LastValue == null || LastValue.Value != fValue ? PropertyChangeFlags.CurrentValue : PropertyChangeFlags.None;
            LastValue = sample;

            if (_History == null)
            {
                _History = new Queue<HistoryValue>();
            }
            _History.Enqueue(LastValue);
            while (_iHistoryLength > 0 && _History.Count > _iHistoryLength)
            {
                _oLastRemovedFromQueue = _History.Dequeue();
            }

            samples++;
            sampleSize = _History.Count;
            float max = samples == 1 ? fValue : Math.Max(_fMaxValue, fValue);
            float min = samples == 1 ? fValue : Math.Min(_fMinValue, fValue);
            float avg = _fAvarageValue + (fValue - _fAvarageValue) / samples;
            var top = _History.OrderByDescending(h => h.Value).First();
            float avgInHistory = _History.Average(h => h.Value);
            changed |= Set(ref _fMaxValue, max, PropertyChangeFlags.MaxValue)
                | Set(ref _fMinValue, min, PropertyChangeFlags.MinValue)
                | Set(ref _fAvarageValue, avg, PropertyChangeFlags.AverageValue)
                | Set(ref _fMaxInHistory, top.Value, PropertyChangeFlags.MaxInHistory)
                | Set(ref _fAvarageInHistory, avgInHistory, PropertyChangeFlags.AverageValueInHistory);
            maxInHistRef = new MaxInHistoryRef { Value = top.Value, TimeStamp = top.TimeStamp };
            lastSignificantAVG = _fAvarageInHistory;
            OnUpdateValue();
            return changed;
        }

        private static PropertyChangeFlags Set(ref float field, float value, PropertyChangeFlags flag)
        {
            if (field == value)
            {
                return PropertyChangeFlags.None;
            }
            field = value;
            return flag;
        }

        /// <summary>
        /// Takes the statistics that came with a sample (the sender keeps its own history).
        /// Returns whether any of them changed.
        /// </summary>
        protected bool UpdateHistoryStatistics(PerfData oPerf)
        {
            var changed = Set(ref _fMaxValue, oPerf.fMaxValue, PropertyChangeFlags.MaxValue)
                | Set(ref _fMinValue, oPerf.fMinValue, PropertyChangeFlags.MinValue)
                | Set(ref _fAvarageValue, oPerf.fAvarageValue, PropertyChangeFlags.AverageValue)
                | Set(ref _fMaxInHistory, oPerf.fMaxInHistory, PropertyChangeFlags.MaxInHistory)
                | Set(ref _fAvarageInHistory, oPerf.fAvarageInHistory, PropertyChangeFlags.AverageValueInHistory);
            if (changed != PropertyChangeFlags.None)
            {
                lastSignificantAVG = _fAvarageInHistory;
            }
            return changed != PropertyChangeFlags.None;
        }

        /// <summary>
        /// Sets the tag; returns whether it changed.
        /// </summary>
        public virtual bool UpdateTag(string str)
        {
            if (Tag == str)
            {
                return false;
            }
            Tag = str;
            return true;
        }

        protected virtual bool UpdateTag(PerfData oPerf)
        {
            return UpdateTag(oPerf == null ? NA.Tag : oPerf.Tag);
        }

        protected virtual void OnUpdateValue()
        {
        }

        /// <summary>
        /// The value a comparison uses: disabled and faulted counters sort below every number.
        /// </summary>
        protected IComparable GetObjectCurrentValueForCompareOnly(object obj, float value, bool tagsFirst)
        {
            var perf = obj as PerfData;
            if (perf != null && (perf.IsDisabled() || perf.IsFaulted()))
            {
                return tagsFirst ? float.MinValue : float.MaxValue;
            }
            return value;
        }

        public virtual int CompareTo(object obj)
        {
            var other = obj as PerfData;
            var otherValue = GetObjectCurrentValueForCompareOnly(obj, other == null ? 0f : other.fCurrentValue, true);
            return GetComparableValue().CompareTo(otherValue);
        }

        public virtual IComparable GetComparableValue()
        {
            return GetObjectCurrentValueForCompareOnly(this, fCurrentValue, true);
        }

        public override string ToString()
        {
            return IsDisabled() || IsFaulted() || LastValue == null && Tag != null
                ? Tag
                : fCurrentValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
