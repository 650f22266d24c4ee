namespace paConsole.UI.DTD.WPF.Grid.FolderTree;

/// <summary>
/// Builds a folder tree and returns its root.
/// </summary>
internal interface IFolderTreeBuilderImp
{
    IFolderTreeData Build();
}
