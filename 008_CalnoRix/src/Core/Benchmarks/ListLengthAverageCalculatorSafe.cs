using System.Collections.Concurrent;
using System.Linq;

namespace CalnoRix.Core.Benchmarks
{
	/// <summary>
    /// This library keeps track of the number of times a certain List object was created and filled with data.
    /// It can be used in order to calculate the average number of times a list was created with up to a number of elements.
	/// </summary>
	public class ListLengthAverageCalculatorSafe
    {
        #region Constructors

        /// <summary>
        /// Keeps at most maxHistoryCount recent lengths. With zero or less, each add is dropped
        /// right away.
        /// </summary>
        public ListLengthAverageCalculatorSafe(int maxHistoryCount)
        {
            _maxHistoryCount = maxHistoryCount;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Method to be invoked by the user whenever the Monitored list is created. The length paramters should equal the number of items
        /// in the created list.
        /// </summary>
        public void AddListLength(int listLength)
        {
            _storedListLengths.Enqueue(listLength);
            // Count and dequeue are separate steps, so under concurrent adds the queue can briefly
            // go past the limit.
            if ( _storedListLengths.Count > this._maxHistoryCount)
            {
                float tmp;
                bool dequeued = _storedListLengths.TryDequeue(out tmp);
            }
        }

        #endregion

        /// <summary>
        /// This property calculates the average list length of the monitored list over the stored history.
        /// </summary>
        public float CalculateAverageListLength
        {
            get
            {
                // Returns 0 for an empty history instead of letting Average throw.
                if (_storedListLengths.Count == 0) return 0f;
                return _storedListLengths.Average();
            }
        }




        private readonly int _maxHistoryCount;
        private readonly ConcurrentQueue<float> _storedListLengths = new ConcurrentQueue<float>();
    }
}
