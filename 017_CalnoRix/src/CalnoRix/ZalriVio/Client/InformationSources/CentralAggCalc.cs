using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// Rules that combine the readings of one folder property gathered from several nodes. Each
    /// rule takes the readings as they were collected and returns the combined value.
    /// </summary>
    public static class CentralAggCalc
    {
        /// <summary>
        /// Adds the readings. For example, "Sessions" reported as 3 by one node and 5 by another
        /// gives 8.
        /// </summary>
        public static object AggregateSum(IEnumerable<object> values)
        {
            return values.Sum(value => Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Keeps the smallest reading. For example, readings of 12 and 40 days give 12.
        /// </summary>
        public static object AggregateMin(IEnumerable<object> values)
        {
            return values.Min();
        }

        /// <summary>
        /// Combines sum-and-count pairs by total sum over total count. For example, 240/4 and 90/2
        /// combine to 330/6 = 55, not the 52.5 that averaging 60 and 45 would give.
        /// </summary>
        public static object AggregateAverage(IEnumerable<object> values)
        {
            float sum = 0;
            float count = 0;
            foreach (SumAndCount pair in values)
            {
                sum += pair.Sum;
                count += pair.Count;
            }
            return sum / count;
        }
    }
}
