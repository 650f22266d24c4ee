/*
 * Threshold filter that is crossed only when every nested filter and every threshold parameter is
 * satisfied. With no nested filters and no parameters it returns true.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using log4net;
    using System.Collections.Generic;

    public class AllThresholdsFilter : ThresholdsFilterBase
    {
        public AllThresholdsFilter() { }

        #region Private members
        private static readonly ILog s_logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders.AllThresholdFilter");
        #endregion Private members

        public override bool IsCrossed(IReadOnlyDictionary<string, object> propName2Value)
        {
            // Nested filters are checked first, and the first one not crossed returns false
            // without evaluating the parameters.
            foreach (IThresholdFilter thresholdFilter in _thresholdFilters)
            {
                if (!thresholdFilter.IsCrossed(propName2Value))
                {
                    if (s_logger.IsDebugEnabled)
                    {
                        s_logger.Debug($"IsCrossed will return false on {thresholdFilter}");
                    }
                    return false;
                }
            }

            foreach (ThresholdParams thresholdParams in _thresholdsParams)
            {
                // A column missing from propName2Value counts as not meeting its threshold.
                if (!propName2Value.TryGetValue(thresholdParams.ColumnName, out object value) ||
                    !IsAnsweringCriteria(value, thresholdParams))
                {
                    if (s_logger.IsDebugEnabled)
                    {
                        s_logger.Debug($"IsCrossed will return false on {thresholdParams.ColumnName} with {value}");
                    }
                    return false;
                }
            }
            return true;
        }
    }

}
