/*
 * Keeps alert criteria as two plain numbers marked as configuration attributes, a uint record type
 * and a UInt16 level, and converts them back to the enum-based EventCriteria. It has no key and is
 * merged as a single nested element.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AlertsEvents
{
    public class EventCriteriaConfig
    {
        private uint _EventCriteriaRecordType;
        private UInt16 _EventCriteriaLevel;

        /// <summary>
        /// Leaves both numbers at zero, which ToEventCriteria turns into zero-valued enum values.
        /// </summary>
        public EventCriteriaConfig()
        { }

        public EventCriteriaConfig(uint recordType, UInt16 level)
        {
            this._EventCriteriaRecordType = recordType;
            this._EventCriteriaLevel = level;
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public uint EventCriteriaRecordType
        {
            get { return this._EventCriteriaRecordType; }
            set { this._EventCriteriaRecordType = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public UInt16 EventCriteriaLevel
        {
            get { return this._EventCriteriaLevel; }
            set { this._EventCriteriaLevel = value; }
        }

        public EventCriteria ToEventCriteria()
        {
            // The number is widened to long and cast to the enum without a range check, so a
            // stored value with no named member comes back as that raw number instead of failing.
            eEntityType r = (CalnoRix.ZalriVio.eEntityType) Convert.ToInt64(this.EventCriteriaRecordType);
            eEventCriteriaLevel l = (eEventCriteriaLevel)Convert.ToInt32(this._EventCriteriaLevel);
            EventCriteria o = new EventCriteria(r, l);
            return o;
        }

        public EventCriteriaConfig Clone()
        {
            return CalnoRix.Configuration.ConfigManager.CloneElement(this);
        }

        /// <summary>
        /// Overwrites both values unconditionally; other must not be null.
        /// </summary>
        public void SyncElement(EventCriteriaConfig other)
        {
            this.EventCriteriaLevel = other.EventCriteriaLevel;
            this.EventCriteriaRecordType = other.EventCriteriaRecordType;
        }
    }
}
