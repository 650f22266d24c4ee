using System.Collections.Generic;

namespace paConsole.UI.Services.FolderTree
{
    /// <summary>
    /// A node of a folder tree to synchronise: its details and its children.
    /// </summary>
    interface ISyncFolder
    {
        IReadOnlyCollection<ISyncFolder> Children { get; }

        SyncFolderDetails Data { get; }

        void Add(ISyncFolder child);

        void AddRange(IEnumerable<ISyncFolder> children);
    }
}
