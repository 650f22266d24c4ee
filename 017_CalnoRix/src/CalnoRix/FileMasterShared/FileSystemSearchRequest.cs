namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// A search for files and folders under a path: the term, the search session its results
    /// belong to, and whether the user stopped it.
    /// </summary>
    public class FileSystemSearchRequest
    {
        public string Term { get; set; }

        public string Path { get; set; }

        public int SearchSessionId { get; set; }

        public bool Aborted { get; set; }
    }
}
