/*
 * Holds one load index sample for a machine: an effective load value, optional per-resource values
 * and a session count, with record dates. Machine keeps its current sample in CurrentLoadIndex and
 * earlier ones in its LoadIndex list.
 */
using System;
using XenDesktopMonitor.Internal;

namespace XenDesktopMonitor.Model
{
    public class LoadIndex
    {
        public LoadIndex()
        {
        }

        public static LoadIndex CreateLoadIndex(long ID, int effectiveLoadIndex, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            LoadIndex loadIndex = new LoadIndex()
            {
                Id = ID,
                EffectiveLoadIndex = effectiveLoadIndex,
                CreatedDate = createdDate,
                ModifiedDate = modifiedDate
            };
            return loadIndex;
        }

        public long Id { get; set; }

        /// <summary>
        /// Machine.IsAvailable treats a value of exactly 10000 as making a multi-session machine
        /// unavailable.
        /// </summary>
        public int EffectiveLoadIndex { get; set; }

        public Nullable<int> Cpu { get; set; }

        public Nullable<int> Memory { get; set; }

        public Nullable<int> Disk { get; set; }

        public Nullable<int> Network { get; set; }

        public Nullable<int> SessionCount { get; set; }

        public Nullable<Guid> MachineId { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public Machine Machine { get; set; }

    }
}
