/*
 * Update policy that approves every update. It returns true whatever the current field, new value,
 * timestamp or event type.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies
{
    public class AlwaysUpdatePolicy : INeedUpdatePolicy
    {
        public bool IsNeedUpdate(DateTime progressiveRecordData, IFieldData currField, object newValue, DateTime timestamp, EventTypeEnum eventType)
        {
            return true;
        }
    }
}
