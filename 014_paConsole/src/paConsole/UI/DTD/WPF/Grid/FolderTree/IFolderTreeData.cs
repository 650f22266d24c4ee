namespace paConsole.UI.DTD.WPF.Grid.FolderTree;

/// <summary>
/// A folder of a built folder tree.
/// </summary>
internal interface IFolderTreeData
{
}
