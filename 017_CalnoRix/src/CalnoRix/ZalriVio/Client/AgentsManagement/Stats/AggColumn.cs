/*
 * Holds one named field together with a loose list of its values, and lets callers read those
 * values as a typed sequence with null entries dropped.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class AggColumn
    {
        string _field;

        List<object> _values;

        public AggColumn()
        {
        }

        public string Field
        {
            get
            {
                return _field;
            }
            set
            {
                _field = value;
            }
        }
        public List<object> Values
        {
            get
            {
                return _values;
            }
            set
            {
                _values = value;
            }
        }

        /// <summary>
        /// This is lazy: the cast runs only when the result is enumerated, so an element that is
        /// not a T throws at that point, and nulls are filtered out after the cast.
        /// </summary>
        public IEnumerable<T> Cast<T>()
        {
            return Values
                .Cast<T>()
                .Where(en => en != null);
        }
    }
}
