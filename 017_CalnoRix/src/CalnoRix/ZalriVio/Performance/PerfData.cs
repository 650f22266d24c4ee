using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// A performance value with its recent history and statistics. A value that could not be
    /// read is not a number but a tag: N/A when the counter has no data, ERR when reading it
    /// failed.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class PerfData : IComparable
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
        /// Takes a new sample: it becomes the current value, enters the history (the oldest
        /// sample leaves once the history is full) and updates the statistics. The tag is left as
        /// it is. Returns whether the current value changed.
        /// </summary>
        public virtual bool UpdateValue(float fValue)
        {
            bool changed = LastValue == null || LastValue.Value != fValue;
            LastValue = new HistoryValue(fValue);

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
            _fMaxValue = samples == 1 ? fValue : Math.Max(_fMaxValue, fValue);
            _fMinValue = samples == 1 ? fValue : Math.Min(_fMinValue, fValue);
            _fAvarageValue += (fValue - _fAvarageValue) / samples;
            _fMaxInHistory = _History.Max(h => h.Value);
            _fAvarageInHistory = _History.Average(h => h.Value);
            OnUpdateValue();
            return changed;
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
