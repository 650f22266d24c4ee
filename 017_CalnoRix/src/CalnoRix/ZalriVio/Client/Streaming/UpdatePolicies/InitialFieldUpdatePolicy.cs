/*
 * Approves an update only when the new value is non-null and the field is still null. This keeps
 * the first non-null value, and subclasses may override.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies
{
    public class InitialFieldUpdatePolicy : INeedUpdatePolicy
    {
        public virtual bool IsNeedUpdate(DateTime progressiveRecordData, IFieldData currField, object newValue, DateTime timestamp, EventTypeEnum eventType)
        {
            return (newValue == null) ? false : (currField.Value == null);
        }
    }
}
