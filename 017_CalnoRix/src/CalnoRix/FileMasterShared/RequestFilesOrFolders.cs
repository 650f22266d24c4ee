namespace CalnoRix.FileMasterShared
{
    /// <summary>
    /// A request for the files or the sub folders of one folder: its path, and whether the request
    /// was aborted. It travels to the machine XML-serialized in the action's property bag
    /// ("filesRequest", "foldersRequest").
    /// </summary>
    public class RequestFilesOrFolders
    {
        public string Path { get; set; }

        public bool IsAborted { get; set; }
    }
}
