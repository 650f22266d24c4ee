using System;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// The field adapters InitCustomizations hands to ReplaceFieldType and ReplaceAllTypes. Each
    /// New... property gives a fresh adapter, so no two columns share adapter state.
    /// </summary>
    public partial class ConsoleSchemaFactory
    {
        private static ZalriVioFieldAdapter NewPerformanceSchemaAdapter => new PerfCounterFieldAdapter();

        private static ZalriVioFieldAdapter NewLabeledPerformanceSchemaAdapter => new LabeledFieldAdapter();

        private static ZalriVioFieldAdapter NewSeverityLevelSchemaAdapter => new SeverityLevelFieldAdapter();

        private static ZalriVioFieldAdapter NewScoringSchemaAdapter => new ScoringCounterFieldAdapter();

        private static ZalriVioFieldAdapter NewConfigurableSeverityLevelAdapter => new ConfigurableSeverityLevelFieldAdapter();

        private static ZalriVioFieldAdapter NewNaNConverterFieldAdapter => new NaNConverterFieldAdapter();

        private static ZalriVioFieldAdapter NewLongFieldAdapter => new LongFieldAdapter();

        /// <summary>
        /// TimeSpan columns keep the schema's adapter for TimeSpan: text is read as a TimeSpan,
        /// numbers as ticks.
        /// </summary>
        private static ZalriVioFieldAdapter TimeSpanFieldAdapter => ZalriVioFieldAdapter.GetDefaultAdapter(typeof(TimeSpan));

        /// <summary>
        /// A number that is NaN (or the text "NaN") means the value is unknown, so the property
        /// gets no value instead of failing the conversion to the column's type.
        /// </summary>
        private sealed class NaNConverterFieldAdapter : DefaultFieldAdapter
        {
            public override object ConvertDataType(object value, ZalriVioFieldDescriptor field)
            {
                if ((value is double && double.IsNaN((double)value)) || (value is float && float.IsNaN((float)value))
                    || string.Equals(value as string, "NaN", StringComparison.OrdinalIgnoreCase))
                    return null;
                return base.ConvertDataType(value, field);
            }
        }

        /// <summary>
        /// The column stays typed as string in the schema while its values are held, compared and
        /// sent as long numbers.
        /// </summary>
        private sealed class LongFieldAdapter : DefaultFieldAdapter
        {
            public override Type GetDataType(ZalriVioFieldDescriptor field)
            {
                return typeof(long);
            }
        }
    }
}
