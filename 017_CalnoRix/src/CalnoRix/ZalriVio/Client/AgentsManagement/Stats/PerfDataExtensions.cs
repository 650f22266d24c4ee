/*
 * Arithmetic and aggregation helpers for PerfData counters that carry disabled (NA) and faulted
 * (ERR) states through calculations instead of plain numbers. The pairwise operations first settle
 * null, faulted or disabled operands and only then combine fCurrentValue. The collection helpers
 * apply a selector to each record and skip unusable counters, so a set with nothing usable yields
 * NA or null rather than zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;


namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public static class PerfDataExtensions
    {
        /// <summary>
        /// A missing value or anything other than a CounterStat becomes NA.
        /// </summary>
        public static PerfData Perf(this ZalriVioRecordData data, string prop)
        {
            var value = data.GetPropertyValueOrDefault(prop, null);
            if (value == null || !(value is CounterStat))
                return PerfData.NA;
            return ((CounterStat)value).Perf();
        }

        /// <summary>
        /// Wraps a raw float as the LastValue of a new PerfData; the arithmetic helpers below build
        /// their results through this.
        /// </summary>
        public static PerfData Perf(this float fValue)
        {
            return new PerfData { LastValue = new HistoryValue(fValue) };
        }


        /// <summary>
        /// Faults win over disabled: ERR is returned if either side is faulted, even when the other
        /// is NA. A zero divisor gives NA, so 6 / 0 is NA while 6 / 3 is 2.
        /// </summary>
        public static PerfData Devide(this PerfData x, PerfData y)
        {
            if (x == null || y == null)
                return PerfData.NA;
            if (x.IsFaulted() || y.IsFaulted())
                return PerfData.ERR;
            if (x.IsDisabled() || y.IsDisabled())
                return PerfData.NA;
            if (y.fCurrentValue == 0)
                return PerfData.NA;
            return (x.fCurrentValue / y.fCurrentValue).Perf();
        }

        /// <summary>
        /// For 1 over 4, Devide gives 0.25 and this returns 25; NA and ERR from the division pass
        /// through unchanged.
        /// </summary>
        public static PerfData Percent(this PerfData x, PerfData y)
        {
            var p = x.Devide(y);
            if (p.IsDisabled() || p.IsFaulted())
                return p;
            return (p.fCurrentValue * 100).Perf();
        }

        public static PerfData Substract(this PerfData x, PerfData y)
        {
            if (x == null || x.IsDisabled())
                return PerfData.NA;
            if (x.IsFaulted())
                return PerfData.ERR;
            return (x.fCurrentValue - y.fCurrentValue).Perf();
        }

        /// <summary>
        /// A disabled or faulted side counts as absent and the other operand is returned as it is,
        /// so NA + 5 gives 5.
        /// </summary>
        public static PerfData Add(this PerfData x, PerfData y)
        {
            if (x == null || x.IsDisabled())
                return y;
            if (x.IsFaulted())
                return y;
            if (y == null || y.IsDisabled() || y.IsFaulted())
                return x;
            return (x.fCurrentValue + y.fCurrentValue).Perf();
        }

        /// <summary>
        /// Nulls count as NA; ERR or NA is returned only when both sides share that state,
        /// otherwise the two fCurrentValue values are compared.
        /// </summary>
        public static PerfData Max(this PerfData x, PerfData y)
        {
            if (x == null)
                x = PerfData.NA;
            if (y == null)
                y = PerfData.NA;
            if (x.IsFaulted())
            {
                if (y.IsFaulted())
                    return PerfData.ERR;
            }
            if (x.IsDisabled())
            {
                if (y.IsDisabled())
                    return PerfData.NA;
            }
            return Math.Max(x.fCurrentValue, y.fCurrentValue).Perf();
        }

        /// <summary>
        /// Values 3, NA and 4 give 7; if none of the properties is usable the result is NA.
        /// </summary>
        public static PerfData SumCounters(this paRecord record, params string[] props)
        {
            var array = props
                .Select(x => record.GetPropertyData<PerfData>(x))
                .Where(x => x != null && !x.IsDisabled() && !x.IsFaulted())
                .ToList();
            if (array.Count == 0)
                return PerfData.NA;
            return array.Sum(x => x.fCurrentValue).Perf();
        }

        /// <summary>
        /// Seeds from the first record's counter as returned, then folds the rest with Add; an
        /// empty sequence gives NA.
        /// </summary>
        public static PerfData Sum(this IEnumerable<paRecord> records, Func<paRecord, PerfData> getCounter)
        {
            PerfData total = null;
            foreach (var rec in records)
                if (total == null)
                    total = getCounter(rec);
                else
                    total = total.Add(getCounter(rec));
            return total ?? PerfData.NA;
        }

        /// <summary>
        /// A cutOffLimit of 0 turns the filter off; with 100, values 40, 150 and 60 give Total 100
        /// and Count 2. Returns null when nothing qualifies.
        /// </summary>
        public static CounterStat SumAndCounts(this IEnumerable<paRecord> records,
            Func<paRecord, PerfData> getCounter, int cutOffLimit = 0)
        {
            var res = new CounterStat();
            foreach (var rec in records)
            {
                var counter = getCounter(rec);
                if (counter == null || counter.IsDisabled())
                    continue;
                if (counter.IsFaulted())
                    continue;
                if (counter.fCurrentValue > cutOffLimit && cutOffLimit > 0)
                    continue;
                res.Total += counter.fCurrentValue;
                res.Count += 1;
            }
            if (res.Count == 0)
                return null;
            return res;
        }

        /// <summary>
        /// Filters like SumAndCounts but returns the mean: 2 and 4 give 3, and nothing usable gives
        /// NA.
        /// </summary>
        public static PerfData Avg(this IEnumerable<paRecord> records,
            Func<paRecord, PerfData> getCounter, int cutOffLimit = 0)
        {
            PerfData total = null;
            int nSumms = 0;
            foreach (var rec in records)
            {
                var counter = getCounter(rec);
                if (counter == null)
                    continue;
                if (counter.IsDisabled())
                    continue;
                if (counter.IsFaulted())
                    continue;
                if (counter.fCurrentValue > cutOffLimit && cutOffLimit > 0)
                    continue;
                nSumms += 1;
                if (total == null)
                    total = counter;
                else
                    total = (total.fCurrentValue +
                            counter.fCurrentValue).Perf();
            }
            if (nSumms == 0)
                return PerfData.NA;
            return (total.fCurrentValue / nSumms).Perf();
        }

        /// <summary>
        /// A disabled x becomes zero unless dependsUpon is given and is itself disabled.
        /// </summary>
        public static PerfData ChangeNAToZero(this PerfData x, PerfData dependsUpon = null)
        {
            if ((dependsUpon == null || !dependsUpon.IsDisabled()) &&
                x.IsDisabled())
                return new PerfData { LastValue = new HistoryValue(0) };
            return x;
        }
        /// <summary>
        /// Uses the same guard, but replaces any value at or below zero.
        /// </summary>
        public static PerfData ChangeNegativeValueToZero(this PerfData x, PerfData dependsUpon = null)
        {
            if ((dependsUpon == null || !dependsUpon.IsDisabled()) &&
                x.fCurrentValue <= 0)
                return new PerfData { LastValue = new HistoryValue(0) };
            return x;
        }
    }
}
