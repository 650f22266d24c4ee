using System;

namespace App
{
    /// <summary>
    /// The time range of the collection pass under way, shared by the parts that stamp and date
    /// what they fetch: a pass runs from the end of the one before it to the moment it starts.
    /// </summary>
    internal sealed class PermissionChecker : ITimestamps
    {
        public PermissionChecker()
        {
            StartTime = EndTime = DateTimeOffset.UtcNow;
        }

        public DateTimeOffset StartTime { get; private set; }

        public DateTimeOffset EndTime { get; private set; }

        /// <summary>
        /// Moves the range on to a new pass that starts now.
        /// </summary>
        public void StartPass()
        {
            StartTime = EndTime;
            EndTime = DateTimeOffset.UtcNow;
        }
    }
}
