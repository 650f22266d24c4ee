/*
 * Pairs a target folder with the repository records to move into it. Both references are stored as
 * given and exposed read-only, but holders can still change the list's contents.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class MoveRecordsRequest
    {
        private readonly
            paFolderRecord targetFolder;

        private readonly List
            <paRepositoryRecord> records;

        public MoveRecordsRequest(paFolderRecord folder,
            List<paRepositoryRecord> records)
        {
            targetFolder = folder;
            this.records = records;
        }

        public paFolderRecord Target =>
            targetFolder;

        public List<paRepositoryRecord> Records =>
            records;
    }
}
