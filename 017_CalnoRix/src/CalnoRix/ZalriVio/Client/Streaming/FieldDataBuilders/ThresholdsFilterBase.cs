/*
 * Base for threshold filters. It holds nested filters and threshold parameters, and each subclass
 * decides how to combine them in IsCrossed. IsAnsweringCriteria extracts a value, converts it to
 * the parameter's CLR type, and lets the parameter compare it. ToString renders the filter as
 * indented JSON, which debug logs use.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public abstract class ThresholdsFilterBase : IThresholdFilter
    {
        protected ThresholdsFilterBase() { }

        public abstract bool IsCrossed(IReadOnlyDictionary<string, object> propName2Value);

        /// <summary>
        /// Example: a column value "42" with ClrType int becomes 42 before Compare runs.
        /// </summary>
        protected bool IsAnsweringCriteria(object value, ThresholdParams thresholdParams)
        {
            var extractedValue = thresholdParams.ValueExtractor.ExtractValue(value);
            // A null extracted value reaches Compare as null. A converted value that is not
            // IComparable also becomes null through the "as" cast. Convert.ChangeType throws for
            // unsupported or malformed conversions, such as "abc" to int, and the exception goes
            // to the caller.
            IComparable comparable = extractedValue == null ? null : Convert.ChangeType(extractedValue, thresholdParams.ClrType) as IComparable;
            return thresholdParams.Compare(comparable);
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Nested filters are evaluated in the order they were added.
        /// </summary>
        public void Add(IThresholdFilter thresholdFilter)
        {
            _thresholdFilters.Add(thresholdFilter);
        }

        public void AddParams(ThresholdParams thresholdParams)
        {
            _thresholdsParams.Add(thresholdParams);
        }

        protected List<ThresholdParams> _thresholdsParams = new List<ThresholdParams>();

        protected List<IThresholdFilter> _thresholdFilters = new List<IThresholdFilter>();

    }
}
