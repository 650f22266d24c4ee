namespace paConsole.UI.DTD.WPF.Grid.FolderTree.Azure;

/// <summary>
/// One folder of the Azure folder tree: its display name, its lowercased path, the location name
/// it belongs to (empty for the subscription) and its kind.
/// </summary>
internal class AzureFolderData
{
    public enum FolderType
    {
        Subscription,
        Region,
        ResourceGroup
    }

    public AzureFolderData(string name, string path, string locationName, FolderType type)
    {
        Name = name;
        Path = path;
        LocationName = locationName;
        Type = type;
    }

    public string Name { get; }

    public string Path { get; }

    public string LocationName { get; }

    public FolderType Type { get; }
}
