/*
 * Stores one load index reading: an effective value, optional CPU, memory, disk, network and
 * session-count components, timestamps, and the owning machine by id and by reference.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class LoadIndex
    {
        public LoadIndex()
        {
        }
        /// <summary>
        /// Sets the id, the effective value and the dates. Every nullable component, MachineId and
        /// Machine stay null.
        /// </summary>
        public static LoadIndex CreateLoadIndex(long ID, int effectiveLoadIndex, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            LoadIndex loadIndex = new LoadIndex();
            loadIndex.Id = ID;
            loadIndex.EffectiveLoadIndex = effectiveLoadIndex;
            loadIndex.CreatedDate = createdDate;
            loadIndex.ModifiedDate = modifiedDate;
            return loadIndex;
        }
        public long Id { get; set; }
        /// <summary>
        /// Machine.IsAvailable blocks a multi-session machine only when this value is exactly
        /// 10000. A value of 9999 or 10001 does not block it.
        /// </summary>
        public int EffectiveLoadIndex { get; set; }
        public Nullable<int> Cpu { get; set; }
        public Nullable<int> Memory { get; set; }
        public Nullable<int> Disk { get; set; }
        public Nullable<int> Network { get; set; }
        public Nullable<int> SessionCount { get; set; }
        public Nullable<Guid> MachineId { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
    
        public Machine Machine { get; set; }
    }
}
