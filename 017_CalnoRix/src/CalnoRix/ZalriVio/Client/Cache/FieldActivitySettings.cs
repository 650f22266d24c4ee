/*
 * Holds one field's activity-cache options, read from the field's "ActivityCacheFieldSettings"
 * entry. If that entry is missing, everything except Enabled stays false or null. VirtualField
 * extends it with a delegate that derives the field's value from a record.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Cache
{
    public class FieldActivitySettings
    {
        public FieldActivitySettings(ZalriVioFieldDescriptor field)
        {
            Field = field;
            Enabled = true;
            // A null settings object leaves SnapshotOnly, DoubleCounterMode and the other options
            // at their defaults.
            var settings = field.Settings.GetValueAs<ActivityCacheFieldSettings>("ActivityCacheFieldSettings");
            if (settings != null)
            {
                DoubleCounterMode = settings.CreateTagField;
                SnapshotOnly = settings.IgnoreUpdates;
                EnableUpdateDetectionTime = settings.UseUpdateDiscoveryTime;
                UseCounterAsHeaderField = settings.UserCounterInHeader;
                IsMapped = settings.IsMapped;
                ValueMapping = settings.ValueMapping;

                // Double-counter mode adds a companion field named after the source, e.g. "Cpu"
                // gives "Cpu_Tag", in the same table.
                if (DoubleCounterMode)
                {
                    TagValueField = new ZalriVioFieldDescriptor
                    {
                        Name = string.Format("{0}_Tag", field.Name),
                        TableName = field.TableName
                    };
                }
            }
        }

        public ZalriVioFieldDescriptor Field { get; private set; }

        public string FieldName { get { return Field.Name; } }

        public bool Enabled { get; set; }
        public bool SnapshotOnly { get; set; }
        public bool DoubleCounterMode { get; set; }
        public bool EnableUpdateDetectionTime { get; set; }
        /// <summary>
        /// The constructor does not set NAEnableMode or ZeroNotAccepted; they stay false unless
        /// assigned through their setters.
        /// </summary>
        public bool NAEnableMode { get; set; }
        public bool IsMapped { get; set; }
        public bool ZeroNotAccepted { get; set; }

        public Dictionary<string, int> ValueMapping { get; set; }

        public ZalriVioFieldDescriptor TagValueField { get; set; }
        public bool UseCounterAsHeaderField { get; set; }
    }

    /// <summary>
    /// FieldDescriptor repeats the descriptor passed to the base constructor; GetRecordValue
    /// computes the value from a paRecord.
    /// </summary>
    public class VirtualField : FieldActivitySettings
    {
        public ZalriVioFieldDescriptor FieldDescriptor;
        public Func<CalnoRix.ZalriVio.Client.Records.paRecord, object> GetRecordValue;

        public VirtualField(ZalriVioFieldDescriptor vField, Func<CalnoRix.ZalriVio.Client.Records.paRecord, object> m) : base(vField)
        {
            FieldDescriptor = vField;
            GetRecordValue = m;
        }
    }
}
