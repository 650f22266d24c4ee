/*
 * Cache of folder paths that checks exclusion, lists child paths, and removes a single item, a
 * path by name, or everything.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal interface IFolderPathCache
    {
        bool IsPathExcluded(string path);

        IEnumerable<string> GetChildPaths(string path);

        void RemoveItem(cuComputerTreeItem item);

        void RemovePath(string name);

        void ClearCache();
    }
}
