using System.Collections.Generic;

namespace paConsole.UI.Services.FolderTree
{
    /// <summary>
    /// A node of a folder tree: its details and its children.
    /// </summary>
    interface IFolder
    {
        IReadOnlyCollection<IFolder> Children { get; }

        FolderDetails Data { get; }

        void Add(IFolder child);

        void AddRange(IEnumerable<IFolder> children);
    }
}
