namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    /// <summary>
    /// Runs a sync's commands and hands back each command's result.
    /// </summary>
    internal interface SmartRunner
    {
        T Run<T>(SmartCommand<T> command);
    }
}
