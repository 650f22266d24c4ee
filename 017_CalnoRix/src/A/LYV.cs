/*
 * Holds the most recent aggregation snapshot in memory. P stores prepared clones of the given
 * records, replacing the previous snapshot, and W returns the current snapshot, which is null
 * before the first P call.
 */
using System.Collections.Generic;

namespace A
{
    internal partial class LYV : RYV, MYV, SYV
    {
        private IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> J;

        public LYV()
        {
        }

        private IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> AggregationData
        {
            get
            {
                return J;
            }
            set
            {
                J = value;
            }
        }

        /// <summary>
        /// Works on clones, so PrepareUpdatesForSerializations runs on copies rather than on the
        /// caller's records.
        /// </summary>
        public void P(IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> records)
        {
            List<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> list = new List<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>();
            foreach (CalnoRix.ZalriVio.Schema.ZalriVioRecordData item in records)
            {
                CalnoRix.ZalriVio.Schema.ZalriVioRecordData clone = item.Clone();
                clone.PrepareUpdatesForSerializations();
                list.Add(clone);
            }

            // Replaces the previous snapshot as a whole; records are never merged.
            AggregationData = list;
        }

        public IReadOnlyCollection<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> W()
        {
            return AggregationData;
        }
    }
}
