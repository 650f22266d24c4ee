using System;

namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// A field value that sorts by another value than itself (a counter by its current value).
    /// </summary>
    public interface IComparableFieldValue
    {
        IComparable GetComparableValue();
    }
}
