using System.Collections.Generic;

namespace A
{
    internal abstract partial class RecordDataComparer
    {
        /// <summary>
        /// Priority of each record event type, shared by all comparers.
        /// </summary>
        private static readonly Dictionary<RecordEventType, int> P;

        /// <summary>
        /// The event type of the records this comparer orders; deletes are ordered in reverse.
        /// </summary>
        private readonly RecordEventType eventType;
    }
}
