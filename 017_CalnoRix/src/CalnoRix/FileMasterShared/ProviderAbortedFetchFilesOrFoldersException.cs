using System;

namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// A machine's provider aborted a request for the files or the folders of a folder.
    /// </summary>
    [Serializable]
    public class ProviderAbortedFetchFilesOrFoldersException : Exception
    {
    }
}
