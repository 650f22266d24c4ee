/*
 * Decides whether a record crosses any of several thresholds and returns true as soon as one child
 * filter or one column threshold matches. It walks the child filters and column parameters kept by
 * ThresholdsFilterBase in that order, so the result is an OR over both and is false when both are
 * empty.
 */
using System.Collections.Generic;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    public class AnyThresholdFilter : ThresholdsFilterBase
    {
        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public override bool IsCrossed(IReadOnlyDictionary<string, object> propName2Value)
        {
            foreach (var thresholdFilter in _thresholdFilters)
            {
                if (thresholdFilter.IsCrossed(propName2Value))
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.Debug($"IsCrossed will return true on {thresholdFilter}");
                    }
                    return true;
                }
            }
            // Reached only when no child filter matched; a column that is absent from the record
            // is skipped rather than treated as a failure.
            foreach (var thresholdParams in _thresholdsParams)
            {
                if (propName2Value.TryGetValue(thresholdParams.ColumnName, out var value) && IsAnsweringCriteria(value, thresholdParams))
                {
                    if (Logger.IsDebugEnabled)
                    {
                        Logger.Debug($"IsCrossed will return true on {thresholdParams.ColumnName} with {value}");
                    }
                    return true;
                }
            }

            return false;
        }
    }
}
