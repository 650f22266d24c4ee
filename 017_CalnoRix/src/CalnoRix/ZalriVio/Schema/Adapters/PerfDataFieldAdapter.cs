using System;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// Counter fields: a property holds one PerfData for the life of the record and updates feed
    /// it samples rather than replacing it.
    /// </summary>
    public class PerfDataFieldAdapter : ZalriVioFieldAdapter
    {
        public override object CreateCacheObject(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
        {
            return CreateCounterInstance(fieldDescriptor, context);
        }

        /// <summary>
        /// An instance of the field's counter type, or a plain PerfData.
        /// </summary>
        protected virtual PerfData CreateCounterInstance(ZalriVioFieldDescriptor fieldDescriptor, CacheCreationContext context)
        {
            return CreateTypeInstance(fieldDescriptor.ColumnType) as PerfData ?? new PerfData();
        }

        /// <summary>
        /// The field's counter behaviour, set on the field or in its settings.
        /// </summary>
        protected CounterUpdateBehavior ReadCounterBehavior(ZalriVioFieldDescriptor fieldDescriptor)
        {
            return fieldDescriptor.CounterUpdateBehavior
                ?? fieldDescriptor.Settings.GetValueAs<CounterUpdateBehavior>("CounterUpdateBehavior");
        }

        /// <summary>
        /// A number becomes a new sample of the held counter and clears its tag; a request sets
        /// both the tag and the sample; a PerfData replaces the held one; null changes nothing.
        /// </summary>
        public override PropertyUpdateResult UpdateValue(RecordProperty property, object value, PropertyUpdateType updateType, PropertyUpdateContext context)
        {
            if (value == null)
            {
                return PropertyUpdateResult.NoUpdate;
            }
            var perf = value as PerfData;
            if (perf != null)
            {
                object old = property.Value;
                if (ReferenceEquals(old, perf))
                {
                    return PropertyUpdateResult.NoUpdate;
                }
                property.Value = perf;
                return new PropertyUpdateResult(perf, old);
            }

            var counter = property.Value as PerfData;
            if (counter == null)
            {
                counter = CreateCounterInstance(property.MetaData, context == null ? new CacheCreationContext() : context.GetCacheCreationContext());
                property.Value = counter;
            }

            var request = value as PerfCounterUpdateRequest;
            bool changed;
            if (request != null)
            {
                changed = counter.UpdateTag(request.Tag) | counter.UpdateValue(request.Value);
            }
            else
            {
                float number;
                try
                {
                    number = Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                    return PropertyUpdateResult.NoUpdate;
                }
                changed = counter.UpdateTag(null) | counter.UpdateValue(number);
            }
            return changed ? new PropertyUpdateResult(counter) : PropertyUpdateResult.NoUpdate;
        }

        public override object ConvertDataType(object value, ZalriVioFieldDescriptor field)
        {
            if (value == null || value is PerfData)
            {
                return value;
            }
            var perf = new PerfData();
            perf.UpdateValue(Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture));
            return perf;
        }

        public override PropertyUpdate CreateSpecificUpdate(ZalriVioFieldDescriptor field, IPropertyUpdateFactory factory, string propName, object value)
        {
            return new PerfDataUpdate { PropertyName = propName, InnerValue = (PerfData)ConvertDataType(value, field) };
        }
    }
}
