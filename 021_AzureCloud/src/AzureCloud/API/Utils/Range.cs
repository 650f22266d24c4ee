using System;

namespace AzureCloud.API.Utils
{
    /// <summary>
    /// A closed range of values: both ends count as inside.
    /// </summary>
    public class Range<T> where T : IComparable<T>
    {
        public Range(T start, T end)
        {
            Start = start;
            End = end;
        }

        public T Start { get; }

        public T End { get; }

        public bool IsInRange(T value)
        {
            return value.CompareTo(Start) >= 0 && value.CompareTo(End) <= 0;
        }
    }
}
