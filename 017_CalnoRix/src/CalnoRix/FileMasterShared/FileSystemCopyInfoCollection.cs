using System.Collections.Generic;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// The copies of one copy, move, distribute or gather operation, one per machine, which the
    /// dashboard follows in one progress report (by the collection's id).
    /// </summary>
    public class FileSystemCopyInfoCollection : List<FileSystemCopyInfo>
    {
        private static int nextOperationId;

        public int CollectionId { get; set; }

        /// <summary>True when the operation gathers files from the machines to this one.</summary>
        public bool IsGather { get; set; }

        /// <summary>
        /// Adds a copy for each machine, under an operation id of its own, and returns them keyed
        /// by the machine provider's hash code; a null provider gets no copy.
        /// </summary>
        public Dictionary<int, FileSystemCopyInfo> AddCopyOperations(IEnumerable<IFileSystemProvider> providers)
        {
            Dictionary<int, FileSystemCopyInfo> copies = new Dictionary<int, FileSystemCopyInfo>();
            foreach (IFileSystemProvider provider in providers)
            {
                if (provider == null)
                { continue; }

                FileSystemCopyInfo copy = new FileSystemCopyInfo
                {
                    OperationId = System.Threading.Interlocked.Increment(ref nextOperationId),
                    ProviderId = provider.GetHashCode(),
                    UniqueName = provider.Description.UniqueName
                };
                Add(copy);
                copies[copy.ProviderId] = copy;
            }

            return copies;
        }
    }
}
