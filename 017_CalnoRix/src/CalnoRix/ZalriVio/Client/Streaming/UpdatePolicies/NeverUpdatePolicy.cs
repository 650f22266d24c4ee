/*
 * Update policy that rejects every update. It returns false whatever the current field, new value,
 * timestamp or event type.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies
{
    public class NeverUpdatePolicy : INeedUpdatePolicy
    {
        public bool IsNeedUpdate(DateTime progressiveRecordData, IFieldData currField, object newValue, DateTime timestamp, EventTypeEnum eventType)
        {
            return false;
        }
    }
}
