/*
 * Approves a non-null new value if the field is empty or the value is larger, keeping a running
 * maximum. For example, current 3f and new 5f gives true.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies
{
    public class MaxFieldUpdatePolicy : INeedUpdatePolicy
    {
        public bool IsNeedUpdate(DateTime progressiveRecordData, IFieldData currField, object newValue, DateTime timestamp, EventTypeEnum eventType)
        {
            if (newValue == null)
            {
                return false;
            }

            // Both values are unboxed as float, so each must be a boxed float. A boxed int throws
            // InvalidCastException.
            return (currField.Value != null) ? ((float)currField.Value < (float)newValue) : true;
        }
    }
}
