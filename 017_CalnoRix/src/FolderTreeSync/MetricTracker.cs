/*
 * Tracks float metrics reported per string key and per numbered instance, and reports either a sum
 * or a mean across keys. Each key's instance values are kept in a per-key tracker. That tracker's
 * sum is then written into an overall tracker under the key string, so Value reflects the latest
 * per-key sums. Both levels update their totals and means incrementally instead of re-summing.
 */
using System.Collections.Generic;

namespace FolderTreeSync
{
    class MetricTracker
    {
        bool useAverage;

        OverallTracker<string> overall = new OverallTracker<string>();

        Dictionary<string, OverallTracker<int>> perKey = new Dictionary<string, OverallTracker<int>>();

        public MetricTracker()
        {
        }

        public MetricTracker(bool useAverage)
        {  this.useAverage = useAverage; }

        /// <summary>
        /// A repeat instance replaces its earlier value. The key's new instance sum then replaces
        /// the key's previous entry in the overall tracker.
        /// </summary>
        public void Record(string key, int instance,float value)
        {
            if (!perKey.ContainsKey(key))
                perKey.Add(key, new OverallTracker<int>());

            perKey[key].Add(instance, value);

            overall.Add(key, perKey[key].Total);
        }

        /// <summary>
        /// Unknown keys are ignored.
        /// </summary>
        public void Remove(string key, int instance)
        {
            if (!perKey.ContainsKey(key))
                return;

            perKey[key].Remove(instance);

            //remove the key all together from the overall list once its last instance is removed
            if (perKey[key].Count == 0)
                Remove(key);
        }

        public void Remove(string key)
        {
            overall.Remove(key);
        }

        /// <summary>
        /// With useAverage set, this is the mean of the per-key sums, averaged over keys rather
        /// than instances.
        /// </summary>
        public float Value
        {
            get
            {
                if (useAverage)
                    return overall.Average;
                else
                    return overall.Total;
            }
        }


        /// <summary>
        /// Replacing a key's value shifts the total and the mean by the difference, not by the full
        /// value.
        /// </summary>
        private class OverallTracker<TKey>
        {
            float total;

            float average;

            Dictionary<TKey, float> values = new Dictionary<TKey, float>();

            public OverallTracker()
            {
            }

            public int Count
            {
                get { return values.Count; }
            }

            public void Add(TKey key, float value)
            {
                float delta = 0;
                int added = 0;

                if (!values.ContainsKey(key))
                {
                    values.Add(key, value);
                    added = 1;

                    total += value;
                    delta = value;
                }
                else
                {
                    delta = value - values[key];
                    total += delta;
                    values[key] = value;
                }

                // Example: a mean of 3 over two values, then adding a new key with value 6, gives
                // added=1 and Count=3, so (3*2+6)/3=4.
                if (Count > 0)
                    average = ((average * (Count - added)) + delta) / Count;
                else
                    average = 0;
            }

            public void Remove(TKey key)
            {
                if (!values.ContainsKey(key))
                    return;

                float removed = values[key];
                values.Remove(key);
                total -= removed;

                // Example: values {2,4} with mean 3, removing 4, gives (3*2-4)/1=2. An emptied set
                // resets the mean to 0.
                if (Count > 0)
                    average = ((average * (Count + 1)) - removed) / Count;
                else
                    average = 0;
            }

            public float Total
            {
                get { return total; }
            }

            public float Average
            {
                get { return average; }
            }
        }
    }
}
