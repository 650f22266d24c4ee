using System;
using CalnoRix.FileMasterShared;

namespace CalnoRix.FileMasterEngine
{
    /// <summary>
    /// A copy, move, distribute or gather operation over several machines, given with its
    /// collection of copies so the dashboard can follow it by the collection's id.
    /// </summary>
    public class FileCopyInfoCollectionEventArgs : EventArgs
    {
        public FileSystemCopyInfoCollection Collection { get; set; }
    }
}
