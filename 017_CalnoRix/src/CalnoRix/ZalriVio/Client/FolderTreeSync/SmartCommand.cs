namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    /// <summary>
    /// One step of a folder-tree sync that computes its result when asked.
    /// </summary>
    internal interface SmartCommand<T>
    {
        T GetResult();
    }
}
