/*
 * Runtime form of an alert's criteria: an entity type and a criteria level, both enums,
 * convertible to the numeric EventCriteriaConfig.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AlertsEvents
{
    public class EventCriteria
    {
        public EventCriteria(CalnoRix.ZalriVio.eEntityType recordType, eEventCriteriaLevel level)
        {
            this.EventCriteriaRecordType = recordType;
            this.EventCriteriaLevel = level;
        }

        public CalnoRix.ZalriVio.eEntityType EventCriteriaRecordType { get; set; }

        public eEventCriteriaLevel EventCriteriaLevel { get; set; }

        public EventCriteriaConfig ToEventCriteriaConfig()
        {
            // Convert on an enum uses its underlying value. A negative value, or one too large for
            // UInt32 or UInt16, throws OverflowException.
            return new EventCriteriaConfig(Convert.ToUInt32(this.EventCriteriaRecordType), Convert.ToUInt16(this.EventCriteriaLevel));
        }
    }
}
