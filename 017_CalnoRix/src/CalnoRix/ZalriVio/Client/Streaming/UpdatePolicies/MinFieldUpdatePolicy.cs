/*
 * Approves a non-null new value if the field is empty or the value is smaller, keeping a running
 * minimum. For example, current 5f and new 3f gives true.
 */
using System;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.UpdatePolicies
{
    public class MinFieldUpdatePolicy : INeedUpdatePolicy
    {

        public bool IsNeedUpdate(DateTime progressiveRecordData, IFieldData currField, object newValue, DateTime timestamp, EventTypeEnum eventType)
        {
            if (newValue == null)
            {
                return false;
            }

            // Both values are unboxed as float, so each must be a boxed float. A boxed int or
            // double throws InvalidCastException.
            return (currField.Value != null) ? ((float)currField.Value > (float)newValue) : true;
        }
    }
}
