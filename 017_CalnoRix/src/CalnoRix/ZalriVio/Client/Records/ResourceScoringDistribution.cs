/*
 * Groups records into Low, Mid and High scoring buckets. The buckets are created once in the
 * constructor and then reused: Clear and Remove act on all buckets, and the indexer hands out the
 * bucket itself.
 */
using CalnoRix.ZalriVio.Performance;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class ResourceScoringDistribution
    {
        private Dictionary<eScoringValue, paRecordCollection> _scoringDistribution = new Dictionary<eScoringValue, paRecordCollection>();

        public ResourceScoringDistribution()
        {
            _scoringDistribution[eScoringValue.Low] = new paRecordCollection();
            _scoringDistribution[eScoringValue.Mid] = new paRecordCollection();
            _scoringDistribution[eScoringValue.High] = new paRecordCollection();
        }

        /// <summary>
        /// For Low, Mid and High this returns the live bucket, so changes made to the returned
        /// collection persist. For any other value it returns a new empty collection that is not
        /// stored, so anything added to it is lost.
        /// </summary>
        public paRecordCollection this[eScoringValue severityLevel]
        {
            get
            {
                paRecordCollection result = null;

                if (!_scoringDistribution.TryGetValue(severityLevel, out result))
                {
                    return new paRecordCollection();
                }

                return result;
            }
        }

        /// <summary>
        /// Empties each bucket but keeps all three keys, so the indexer keeps returning the same
        /// collection objects.
        /// </summary>
        public void Clear()
        {
            foreach (paRecordCollection collection in _scoringDistribution.Values)
            {
                collection.Clear();
            }
        }

        /// <summary>
        /// Removes the record from whichever buckets contain it.
        /// </summary>
        public void Remove(paRecord record)
        {
            foreach (paRecordCollection collection in _scoringDistribution.Values)
            {
                collection.Remove(record);
            }
        }
    }
}
