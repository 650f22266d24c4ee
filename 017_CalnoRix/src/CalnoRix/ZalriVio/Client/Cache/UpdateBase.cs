using System;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>
    /// One change the activity cache collects: what kind it is, the record it belongs to and,
    /// when the change came with one, its time.
    /// </summary>
    public abstract class UpdateBase
    {
        protected DateTime? _time;

        public UpdateKind UpdateKind { get; protected set; }

        public RecordIdentifier RecordId { get; protected set; }

        /// <summary>Whether the change came with its own time.</summary>
        public bool HasDate => _time.HasValue;
    }
}
