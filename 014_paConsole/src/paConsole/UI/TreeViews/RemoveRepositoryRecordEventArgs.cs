using System;
using CalnoRix.ZalriVio.Client.Records;

namespace paConsole.UI.TreeViews
{
    /// <summary>
    /// Raised when a record leaves a repository tree, so views drop the record and stop listening
    /// to it.
    /// </summary>
    public class RemoveRepositoryRecordEventArgs : EventArgs
    {
        public RemoveRepositoryRecordEventArgs(paRepositoryRecord repositoryRecord)
        {
            RepositoryRecord = repositoryRecord;
        }

        public paRepositoryRecord RepositoryRecord { get; private set; }
    }
}
