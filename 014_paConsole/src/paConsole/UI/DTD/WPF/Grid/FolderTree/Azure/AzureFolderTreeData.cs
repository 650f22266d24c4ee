using System.Collections.Generic;

namespace paConsole.UI.DTD.WPF.Grid.FolderTree.Azure;

/// <summary>
/// A folder of the Azure folder tree with the child folders added under it, in the order added.
/// </summary>
internal class AzureFolderTreeData : IFolderTreeData
{
    private readonly List<IFolderTreeData> _children = new List<IFolderTreeData>();

    public AzureFolderTreeData(AzureFolderData data)
    {
        Data = data;
    }

    public AzureFolderData Data { get; }

    public IReadOnlyCollection<IFolderTreeData> Children => _children.AsReadOnly();

    public void AddChild(IEnumerable<IFolderTreeData> children)
    {
        _children.AddRange(children);
    }
}
