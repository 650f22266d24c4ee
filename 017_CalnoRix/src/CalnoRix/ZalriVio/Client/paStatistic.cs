/*
 * Two-level running statistic over values keyed by a string and an int. The lower layer keeps, for
 * each string key, the value of every int key and their sum; the higher layer keeps each string
 * key's sum. Value returns either the total or the average of those per-string sums, chosen by the
 * constructor flag. Sums and averages are adjusted by each change, so nothing is rescanned.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Config;

namespace CalnoRix.ZalriVio.Client
{
    class paStatistic
    {
        /// <summary>
        /// One entry per string key, holding that key's lower-layer sum.
        /// </summary>
        private paSimpleStatistics<string> higherLayer = new paSimpleStatistics<string>();
        private Dictionary<string, paSimpleStatistics<int>> lowerLayer = new Dictionary<string, paSimpleStatistics<int>>();
        /// <summary>
        /// False with the parameterless constructor, so Value then returns the total.
        /// </summary>
        private bool _bAvg;

        public paStatistic()
        {
        }

        public paStatistic(bool AvarageUpperLayer)
        {
            _bAvg = AvarageUpperLayer;
        }

        /// <summary>
        /// Example: Update("a",1,2) and Update("a",2,3) give a lower-layer sum of 5 for a;
        /// Update("b",1,4) then makes the higher-layer sum 9 and its average 4.5.
        /// </summary>
        public void Update(string sKey, int iKey, float value)
        {
            if (!lowerLayer.ContainsKey(sKey))
            {
                lowerLayer.Add(sKey, new paSimpleStatistics<int>());
            }

            lowerLayer[sKey].Update(iKey, value);
            higherLayer.Update(sKey, lowerLayer[sKey].Sum);
        }

        /// <summary>
        /// When the last int key under a string key goes, the string key leaves the higher layer;
        /// otherwise its higher-layer value is reset to the new sum.
        /// </summary>
        public void Remove(string sKey, int iKey)
        {
            if (!lowerLayer.ContainsKey(sKey))
            {
                return;
            }

            lowerLayer[sKey].Remove(iKey);
            if (lowerLayer[sKey].Count == 0)
            {
                Remove(sKey);
            }
            else
            {
                higherLayer.Update(sKey, lowerLayer[sKey].Sum);
            }
        }

        /// <summary>
        /// Touches only the higher layer; the lower-layer entry for sKey stays, so a later Update
        /// for that key sums whatever values are still held there.
        /// </summary>
        public void Remove(string sKey)
        {
            higherLayer.Remove(sKey);
        }

       
        public float Value
        {
            get
            {
                if (_bAvg)
                {
                    return higherLayer.Avg;
                }
                else
                {
                    return higherLayer.Sum;
                }
            }
        }

        /// <summary>
        /// Keeps the sum and the average of its values, updated with each change; the average is
        /// stored, not recomputed from the dictionary.
        /// </summary>
        private class paSimpleStatistics<T>
        {
            private Dictionary<T, float> _dict = new Dictionary<T, float>();
            private float sum;
            private float avg;
        
            public int Count
            {
                get
                {
                    return _dict.Count;
                }
            }
            
            public void Update(T source, float value)
            {
                float delta = 0;
                int increase = 0;
                //update
                if (!_dict.ContainsKey(source))
                {
                    _dict.Add(source, value);
                    increase = 1;
                    sum += value;
                    delta = value;
                }
                else
                {
                    delta = value - _dict[source];
                    sum += delta;

                    _dict[source] = value;
                }

                // update avg
                if (Count > 0)
                {
                    // Count - increase is the count before this call. New key example: average 4
                    // over 2 values, add 7, gives (8 + 7) / 3 = 5. Changed value example: average
                    // 5 over 3 values, one value goes from 7 to 10, delta 3, gives (15 + 3) / 3 =
                    // 6.
                    avg = ((avg * (Count - increase)) + delta) / Count;
                }
                else
                {
                    avg = 0;
                }
            }

            public void Remove(T source)
            {
                if (!_dict.ContainsKey(source))
                {
                    return;
                }

                //remove
                float oldValue = _dict[source];
                _dict.Remove(source);
                sum -= oldValue;

                // update avg
                if (Count > 0)
                {
                    // Count + 1 is the count before removal, so avg times it is the old total.
                    // Example: values 2, 4 and 9, average 5; removing 9 gives (15 - 9) / 2 = 3.
                    // Removing the last value resets the average to 0.
                    avg = ((avg * (Count + 1)) - oldValue) / Count;
                }
                else
                {
                    avg = 0;
                }
            }

            public float Sum
            {
                get
                {
                    return sum;
                }
            }
            
            public float Avg
            {
                get
                {
                    return avg;
                }
            }
        }
    }
}
