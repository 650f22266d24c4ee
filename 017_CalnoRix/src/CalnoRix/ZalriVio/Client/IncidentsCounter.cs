/*
 * Keeps a running incident total that concurrent callers can add to atomically, and records the
 * local time of the latest addition.
 */
using System;
using System.Threading;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// This class represents a thread safe counter of incidents.
    /// </summary>
    public class IncidentsCounter
    {
        #region private members

        long _Count;
        DateTime _last; 

        #endregion private members

        public IncidentsCounter()
        {
        }

        public DateTime last
        {
            get { return _last; }
            private set { _last = value; }
        }

        #region public methods

        /// <summary>
        /// Any count is added as given, so zero still refreshes last and a negative count lowers
        /// the total.
        /// </summary>
        public void Increment(long count)
        {
            Interlocked.Add(ref _Count, count);
            last = DateTime.Now;
        }

        public long SampleCount()
        {
            return _Count;
        } 

        #endregion public methods

    }
}
