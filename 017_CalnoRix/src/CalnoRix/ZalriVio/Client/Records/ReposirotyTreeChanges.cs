/*
 * Collects the repository records created, removed and renamed in a tree update. The three lists
 * start empty, and callers fill them through the getters.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class ReposirotyTreeChanges
    {
        private readonly List<paRepositoryRecord> m_CreatedRecords =
            new List<paRepositoryRecord>();

        private readonly List<paRepositoryRecord> m_RemovedRecords =
            new List<paRepositoryRecord>();

        private readonly List<paRepositoryRecord> m_RenamedRecords =
            new List<paRepositoryRecord>();

        public List<paRepositoryRecord> CreatedRecords =>
            m_CreatedRecords;

        public List<paRepositoryRecord> RemovedRecords =>
            m_RemovedRecords;

        public List<paRepositoryRecord> RenamedRecords =>
            m_RenamedRecords;

        /// <summary>
        /// Computed on each read, so it counts records added after construction and is true when
        /// any of the three lists holds at least one record.
        /// </summary>
        public bool HasChanges =>
            CreatedRecords.Any() ||
            RemovedRecords.Any() ||
            RenamedRecords.Any();
    }
}
