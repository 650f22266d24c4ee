using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// The rules that combine the readings of one folder property reported by several nodes.
    /// Null readings carry no value and are skipped.
    /// </summary>
    public static class CentralAggCalc
    {
        /// <summary>
        /// Adds the readings. For example, 3 and 5 give 8.
        /// </summary>
        public static object AggregateSum(IEnumerable<object> values)
        {
            return values.Where(v => v != null).Sum(v => Convert.ToDouble(v));
        }

        /// <summary>
        /// Keeps the smallest reading. For example, 12 and 40 give 12.
        /// </summary>
        public static object AggregateMin(IEnumerable<object> values)
        {
            return values.Where(v => v != null).Min();
        }

        /// <summary>
        /// Combines sum-and-count pairs by total sum over total count, so 240/4 and 90/2 give
        /// 330/6 = 55. A pair of NaNs marks "no data" and is skipped.
        /// </summary>
        public static object AggregateAverage(IEnumerable<object> values)
        {
            float sum = 0;
            float count = 0;
            foreach (SumAndCount pair in values.Where(v => v != null))
            {
                if (float.IsNaN(pair.Sum) || float.IsNaN(pair.Count))
                {
                    continue;
                }
                sum += pair.Sum;
                count += pair.Count;
            }
            return sum / count;
        }
    }
}
