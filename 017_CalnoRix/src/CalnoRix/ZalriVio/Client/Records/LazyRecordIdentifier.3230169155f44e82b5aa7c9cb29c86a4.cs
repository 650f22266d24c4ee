using System;
using paCommon.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Cache;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// Represent a record identifier, based on basic data.
    /// </summary>
    public abstract class LazyRecordIdentifier<T> : RecordIdentifier
        where T : paRecord
    {
        readonly object @lock = new object();

        /// <summary>
        /// Generate the identifier string of the record.
        /// </summary>
        protected abstract string GenerateId(T record);

        /// <summary>
        /// Create a new instance for the given record.
        /// </summary>
        public LazyRecordIdentifier(paRecord r) : base(r)
    {
    }

        /// <summary>
        /// Return a string representing the record's unique identifier.
        /// </summary>
        public override string ToString()
    {
        try
        {
                    // Read the cached value once so the common path returns without taking the
                    // lock. An empty string counts as not yet generated.
                    var local = base.toString;
                    if (!string.IsNullOrEmpty(local)) return local;
                    lock (@lock)
                    {
                        // Check again under the lock so that callers racing past the first check
                        // generate the id only once.
                        if (!string.IsNullOrEmpty(base.toString)) return base.toString;
                        base.toString = GenerateId((T)base.record);
                    }

                    return base.toString;
                }
        catch (Exception ex)
        {
                    ZalriVioBaseRecord.InformationEvents.Error("An error occurred while getting a record unique identifier", ex);
                    // Any failure, including a record that is not a T, falls back to the base text
                    // instead of throwing.
                    return base.ToString();
        }
    }
}
}
