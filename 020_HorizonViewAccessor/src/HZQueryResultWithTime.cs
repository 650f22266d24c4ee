using System;

namespace HorizonViewAccessor
{
    /// <summary>
    /// Holds one cached query result and the UTC time it was stored, so its age can be checked
    /// against the shared maximum validity period.
    /// </summary>
    public class HZQueryResultWithTime
    {
        object quresult;
        DateTime resultTime;

        public HZQueryResultWithTime(object queryResult) {
            Update(queryResult);
        }

        public void Update(object queryResult) {
            LastResultTime = System.DateTime.UtcNow;
            QueryResult = queryResult;
        }

        public object QueryResult { get => quresult; private set => quresult = value; }
        public DateTime LastResultTime { get => resultTime; private set => resultTime = value; }

        /// <summary>
        /// Valid only while the entry is younger than maxValidTime; with a zero period every entry
        /// is already stale.
        /// </summary>
        public bool IsValid() {
            return (DateTime.UtcNow - LastResultTime) < HZCachedQueries.maxValidTime;
        }
    }
}
