namespace paConsole.UI.Services.FolderTree
{
    /// <summary>
    /// Gives the root of a folder tree to synchronise.
    /// </summary>
    interface IFolderTree
    {
        ISyncFolder Root();
    }
}
