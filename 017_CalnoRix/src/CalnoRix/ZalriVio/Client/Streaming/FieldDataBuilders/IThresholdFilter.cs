using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    /// <summary>
    /// Filters nest: Add joins another filter, so a single IsCrossed call evaluates the whole
    /// expression.
    /// </summary>
    public interface IThresholdFilter
    {
        /// <summary>
        /// Evaluates Filters
        /// </summary>
        bool IsCrossed(IReadOnlyDictionary<string, object> propName2Value);

        /// <summary>
        /// Support AND/OR Expression
        /// [A OR/AND B OR/AND C...]
        /// </summary>
        void Add(IThresholdFilter thresholdFilter);

        void AddParams(ThresholdParams thresholdParams);
    }
}
